/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace FastMailVerifier
{
	public class SaveDlg
	{
		public SaveDlg()
		{
		}
	}
}
