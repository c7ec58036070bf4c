// Stand-in for the Google Play Games plugin's namespaces (plain stand-in, not the vendor's code): the game only
// names them in `using` directives, so they are empty.
namespace GooglePlayGames
{
}

namespace GooglePlayGames.BasicApi
{
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
}
