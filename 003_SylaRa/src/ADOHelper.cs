namespace SylaRa
{
	/// <summary>
	/// Summary description for ADOHelper.
	/// </summary>

	public class ADOHelper
	{
		/// <summary>
		/// Holds a single shared object for the whole process; nothing shown here sets or reads it.
		/// </summary>
		public static object obj;
		public ADOHelper()
		{
		}
	}
}
