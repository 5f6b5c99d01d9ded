using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Summary description for WaitForm.
	/// </summary>
	public partial class WaitForm : System.Windows.Forms.Form
	{
		public bool close;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WaitForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void WaitForm_Load(object sender, System.EventArgs e)
		{
			// The flag is reset every time the form loads.
			close = false;

			// The size is fixed at 285 by 164 and the current position is kept.
			SetBounds(Location.X, Location.Y, 285, 164);
		}

		private void WaitForm_Activated(object sender, System.EventArgs e)
		{
		}
	}
}
