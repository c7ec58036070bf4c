// Stand-in for the com.sellalio namespace (plain stand-in, not the original code): the game only names it in
// `using` directives, so it is empty.
namespace com.sellalio
{
}
