// Stand-in for Unity's UnityEngine.SocialPlatforms namespace (engine stand-in; not the real engine). Nothing in it is used.
namespace UnityEngine.SocialPlatforms
{
}
