// Stand-in for the maker's second XML settings store (IxdaFen), which CaldaVio's Registrator
// uses with the same calls as LNXMLHelper: it is that store under another name.
namespace IxdaFen
{
	public class IxdaFen : LNXMLHelper.LNXMLHelper { }
}
