// Stand-in for the maker's LNetwork.MSWindows.WinINet.APIWrapper: the code only names it in a
// `using` (CaldaVio Registration.cs), which needs one type in the namespace.
namespace LNetwork.MSWindows.WinINet.APIWrapper
{
	internal class NamespaceAnchor { }
}
