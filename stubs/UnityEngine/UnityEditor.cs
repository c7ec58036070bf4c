// Stand-in for Unity's UnityEditor namespace (engine stand-in; not the real engine). Nothing in it is used.
namespace UnityEditor
{
}
