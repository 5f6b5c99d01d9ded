using System;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Import wizard's last step: the export progress page with import captions.
	/// </summary>
	public class ImportPrgs : ExportPrgs
	{
		public ImportPrgs()
		{
			this.Text = "Importing";
			this.ImpBtn.Text = "Import";
			this.StatusLab.Text = "Importing";
			this.Controls["label1"].Text = "During import the addresses of the chosen source are put in the list.";
		}
	}
}
