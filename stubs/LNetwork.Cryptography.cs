// Stand-in for the maker's LNetwork.Cryptography: Conveyer.cs only names it in a using directive,
// which needs the namespace to hold a type.
namespace LNetwork.Cryptography
{
	internal class Placeholder
	{
	}
}
