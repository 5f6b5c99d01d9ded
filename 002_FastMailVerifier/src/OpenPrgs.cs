using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Progress form of a long job on the list; Conveyer shows it while a verification stops.
	/// </summary>
	public class OpenPrgs : System.Windows.Forms.Form
	{
		public System.Windows.Forms.ProgressBar LoadPrgs;
		public System.Windows.Forms.Button CancelBtn;

		public delegate void CancelHandler(object sender, System.EventArgs args);
		public event CancelHandler CancelClick;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OpenPrgs()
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
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OpenPrgs));
			this.LoadPrgs = new System.Windows.Forms.ProgressBar();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LoadPrgs
			// 
			this.LoadPrgs.Location = new System.Drawing.Point(12, 16);
			this.LoadPrgs.Name = "LoadPrgs";
			this.LoadPrgs.Size = new System.Drawing.Size(368, 24);
			this.LoadPrgs.TabIndex = 0;
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(160, 52);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 1;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// OpenPrgs
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 88);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.LoadPrgs);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OpenPrgs";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Opening";
			this.ResumeLayout(false);

		}
		#endregion

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			CancelClick(this, new System.EventArgs());
		}
	}
}
