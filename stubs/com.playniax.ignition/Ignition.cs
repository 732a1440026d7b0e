// Stand-in for the com.playniax.ignition package, which a script imports and does not use.
namespace com.playniax.ignition
{
	internal static class NamespaceOnly { }
}
