using System;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Folder picker for SearchPrgs' Select button. The Windows shell's folder browser (BROWSEINFO)
	/// is missing under Mono, so WinForms' own folder dialog asks. Selected is the chosen folder,
	/// or "" on cancel.
	/// </summary>
	public class DirectoryDialog
	{
		public string Selected = "";

		public DialogResult ShowDialog(IWin32Window owner)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			DialogResult res = dlg.ShowDialog(owner);
			Selected = res == DialogResult.OK ? dlg.SelectedPath : "";
			dlg.Dispose();
			return res;
		}
	}
}
