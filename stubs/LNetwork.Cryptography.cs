// Stand-in for the maker's LNetwork.Cryptography: the code only names it in a `using`
// (Conveyer.cs), which needs one type in the namespace.
namespace LNetwork.Cryptography
{
	internal class NamespaceAnchor { }
}
