/*
 * Shows the export progress page. Export raises Progress for the owner to run the export, and the
 * public progress bar and status label let the owner report back. The Cancel button has two states
 * keyed on its caption: the first press raises CancelClick and relabels it Close, and the next
 * press hides the page and raises CloseClick. Back closes the page and raises BackClick.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;


using System.Data.OleDb;

namespace FastMailVerifier
{
	/// <summary>
	/// Summary description for ExportPrgs.
	/// </summary>
	public class ExportPrgs : System.Windows.Forms.Form
	{
		#region Event handler
		public System.Windows.Forms.Button CancelBtn;
		public System.Windows.Forms.Button BackBtn;
		public System.Windows.Forms.ProgressBar PrgsBar;

		public delegate void BackHandler(object sender, System.EventArgs args);
		public event BackHandler BackClick;

		public delegate void CancelHandler(object sender, System.EventArgs args);
		public event CancelHandler CancelClick;

		public delegate void CloseHandler(object sender, System.EventArgs args);
		public event CloseHandler CloseClick;
		/// <summary>
		/// Public flag reset to false each time the form loads; nothing in this class sets it to
		/// true.
		/// </summary>
		public bool Completed;

		public delegate void ProgressHandler(object sender, System.EventArgs args);
		public event ProgressHandler Progress;
	
		#endregion
		public System.Windows.Forms.Button ImpBtn;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.Label StatusLab;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExportPrgs()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportPrgs));
			this.PrgsBar = new System.Windows.Forms.ProgressBar();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.BackBtn = new System.Windows.Forms.Button();
			this.ImpBtn = new System.Windows.Forms.Button();
			this.StatusLab = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// PrgsBar
			// 
			this.PrgsBar.Location = new System.Drawing.Point(12, 128);
			this.PrgsBar.Name = "PrgsBar";
			this.PrgsBar.Size = new System.Drawing.Size(368, 24);
			this.PrgsBar.TabIndex = 0;
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(312, 240);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 16;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// BackBtn
			// 
			this.BackBtn.Location = new System.Drawing.Point(152, 240);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(72, 24);
			this.BackBtn.TabIndex = 17;
			this.BackBtn.Text = "Back";
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// ImpBtn
			// 
			this.ImpBtn.Location = new System.Drawing.Point(232, 240);
			this.ImpBtn.Name = "ImpBtn";
			this.ImpBtn.Size = new System.Drawing.Size(72, 24);
			this.ImpBtn.TabIndex = 18;
			this.ImpBtn.Text = "Export";
			this.ImpBtn.Click += new System.EventHandler(this.ImpBtn_Click);
			// 
			// StatusLab
			// 
			this.StatusLab.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.StatusLab.Location = new System.Drawing.Point(88, 104);
			this.StatusLab.Name = "StatusLab";
			this.StatusLab.Size = new System.Drawing.Size(80, 16);
			this.StatusLab.TabIndex = 19;
			this.StatusLab.Text = "Exporting";
			this.StatusLab.Click += new System.EventHandler(this.StatusLab_Click);
			this.StatusLab.TextChanged += new System.EventHandler(this.StatusLab_TextChanged);
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label2.Location = new System.Drawing.Point(16, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 20;
			this.label2.Text = "Status:";
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 52);
			this.label1.TabIndex = 22;
			this.label1.Text = "During export process all data specified in last step will be inserted in the da" +
				"tabase.";
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-1, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabIndex = 23;
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 24;
			this.groupBox2.TabStop = false;
			// 
			// ExportPrgs
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.StatusLab);
			this.Controls.Add(this.ImpBtn);
			this.Controls.Add(this.BackBtn);
			this.Controls.Add(this.PrgsBar);
			this.Controls.Add(this.CancelBtn);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExportPrgs";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Exporting";
			this.Load += new System.EventHandler(this.ImportPrgs_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			// The state is chosen by comparing the exact caption "Close", so changing the button
			// text changes the behaviour. Example: the caption reads Cancel, so a press raises
			// CancelClick and sets Close; a second press hides the page and raises CloseClick.
			if (CancelBtn.Text.Equals("Close")) { this.Hide(); 
				CloseClick(this, new System.EventArgs());
			}
			else 
			{
				CancelClick(this, new System.EventArgs());
				CancelBtn.Text = "Close";
			}
		}

		private void ImportPrgs_Load(object sender, System.EventArgs e)
		{
			Completed = false;
		}

		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			this.Close();	
			BackClick(this, new System.EventArgs());
		}

		private void ImpBtn_Click(object sender, System.EventArgs e)
		{
			Progress(this, new System.EventArgs());
			// Events run synchronously, so the caption returns to Cancel only after every Progress
			// handler has returned. This rearms the cancel path even if an earlier cancel left it
			// reading Close.
			CancelBtn.Text = "Cancel";
		}
		private void StatusLab_Click(object sender, System.EventArgs e)
		{
		
		}

		private void StatusLab_TextChanged(object sender, System.EventArgs e)
		{
		
		}

	}
}
