using System;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Import wizard step for choosing the source type: the export type page with import text.
	/// </summary>
	public class SelectDatabase : SelectExpDbType
	{
		public SelectDatabase()
		{
			this.Text = "Select source type";
			this.Controls["label2"].Text = "This wizard will import addresses from a database, a worksheet, a Data Link source or a text file. Below you can select the type of the source.";
		}
	}
}
