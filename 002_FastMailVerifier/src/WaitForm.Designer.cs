namespace FastMailVerifier
{
	// The designer half of WaitForm: a caption-less box with one line of text, shown while the
	// main window fills its list.
	public partial class WaitForm
	{
		public System.Windows.Forms.Label WaitLab;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.WaitLab = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// WaitLab
			// 
			this.WaitLab.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.WaitLab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WaitLab.Name = "WaitLab";
			this.WaitLab.TabIndex = 0;
			this.WaitLab.Text = "Loading the list, please wait...";
			this.WaitLab.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// WaitForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(285, 164);
			this.ControlBox = false;
			this.Controls.Add(this.WaitLab);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "WaitForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Please wait";
			this.Load += new System.EventHandler(this.WaitForm_Load);
			this.Activated += new System.EventHandler(this.WaitForm_Activated);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
