// Stand-in for Unity's UnityEngine.Networking namespace, which a script imports and does not use.
namespace UnityEngine.Networking
{
	internal static class NamespaceOnly { }
}
