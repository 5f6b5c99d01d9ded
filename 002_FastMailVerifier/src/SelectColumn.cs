using System;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Import wizard step for choosing the address column: a table page whose list holds the
	/// field names the wizard adds.
	/// </summary>
	public class SelectColumn : SelectTable
	{
		public System.Windows.Forms.ListBox ColListBox { get { return TableListBox; } }

		public SelectColumn()
		{
			this.Text = "Select address column";
			this.InfoLab.Text = "Select the column that holds the e-mail addresses.";
		}
	}
}
