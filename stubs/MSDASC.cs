// Stand-in for the OLE DB Data Link dialog (MSDASC, a Windows component), written from its caller:
// a small dialog asking for a connection string (for the ADODB stand-in, "Data Source=" a SQLite
// database file or a folder of .dbf tables).
using System;
using System.Windows.Forms;

namespace MSDASC
{
	public class DataLinksClass
	{
		/// <summary>The owner window's handle; 0 means none.</summary>
		public int hWnd { get; set; }

		/// <summary>A Connection holding the string typed, or null on Cancel.</summary>
		public object PromptNew()
		{
			using (Form form = new Form())
			{
				form.Text = "Data Link Properties";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.ClientSize = new System.Drawing.Size(420, 100);
				Label label = new Label() { Text = "Connection string:", Left = 10, Top = 12, Width = 400 };
				TextBox text = new TextBox() { Name = "ConnectionText", Text = "Data Source=", Left = 10, Top = 34, Width = 400 };
				Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK, Left = 250, Top = 66 };
				Button cancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 335, Top = 66 };
				form.Controls.AddRange(new Control[] { label, text, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				IWin32Window owner = hWnd != 0 ? Control.FromHandle(new IntPtr(hWnd)) : null;
				if (form.ShowDialog(owner) != DialogResult.OK)
					return null;
				ADODB.ConnectionClass con = new ADODB.ConnectionClass();
				con.ConnectionString = text.Text;
				return con;
			}
		}
	}
}
