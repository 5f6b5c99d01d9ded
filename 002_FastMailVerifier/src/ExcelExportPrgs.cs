/*
 * Shows the final export step: the Export button raises Progress for the owner to do the work,
 * while the form locks its Back and Export buttons and offers a status label and progress bar that
 * the owner updates through public fields. Cancel is a two-state button: the first click requests
 * cancellation and relabels itself Close, and a click on Close hides the form and raises
 * CloseClick. Back closes the form and raises BackClick.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Export file progress form.
	/// </summary>
	public class ExcelExportPrgs : System.Windows.Forms.Form
	{
		/// <summary>
		/// cancel button
		/// </summary>
		public System.Windows.Forms.Button CancelBtn;
		/// <summary>
		/// back button
		/// </summary>
		public System.Windows.Forms.Button BackBtn;
		/// <summary>
		/// progress bar
		/// </summary>
		public System.Windows.Forms.ProgressBar PrgsBar;
		/// <summary>
		/// export button
		/// </summary>
		public System.Windows.Forms.Button ImpBtn;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// status label
		/// </summary>
		public System.Windows.Forms.Label StatusLab;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// state
		/// </summary>
		public bool Completed;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExcelExportPrgs()
		{
			InitializeComponent();
		}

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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExcelExportPrgs));
			this.PrgsBar = new System.Windows.Forms.ProgressBar();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.BackBtn = new System.Windows.Forms.Button();
			this.ImpBtn = new System.Windows.Forms.Button();
			this.StatusLab = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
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
			this.StatusLab.Location = new System.Drawing.Point(88, 96);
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
			this.label2.Location = new System.Drawing.Point(16, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 16);
			this.label2.TabIndex = 20;
			this.label2.Text = "Status:";
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-1, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabIndex = 25;
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 27;
			this.groupBox2.TabStop = false;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 52);
			this.label1.TabIndex = 28;
			this.label1.Text = "During export process all data specified in last step will be inserted in specifi" +
				"ed excel workbook.";
			// 
			// ExcelExportPrgs
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.groupBox2,
																																	this.label1,
																																	this.groupBox1,
																																	this.label2,
																																	this.StatusLab,
																																	this.ImpBtn,
																																	this.BackBtn,
																																	this.PrgsBar,
																																	this.CancelBtn});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExcelExportPrgs";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Exporting";
			this.Load += new System.EventHandler(this.ImportPrgs_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		/// <summary>
		/// The button's caption is its state. "Cancel" raises CancelClick and switches the caption
		/// to "Close"; "Close" hides the form and raises CloseClick. Example: two clicks during an
		/// export first request cancellation, then dismiss the form.
		/// </summary>
		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			if(this.CancelBtn.Text.Equals("Close"))
			{
				this.Hide();
				CloseClick(this, new EventArgs());
			}
			else
			{
				CancelClick(this, new EventArgs());
				this.CancelBtn.Text = "Close";
			}
		}

		/// <summary>
		/// cancel event handler type
		/// </summary>
		public delegate void CancelHandler(object sender, EventArgs args);
		/// <summary>
		/// cancel event handler
		/// </summary>
		public event CancelHandler CancelClick;

		/// <summary>
		/// close event handler type
		/// </summary>
		public delegate void CloseHandler(object sender, EventArgs args);
		/// <summary>
		/// close event handler
		/// </summary>
		public event CloseHandler CloseClick;

		/// <summary>
		/// Completed is reset to false when the form first loads; no shown code here sets it to
		/// true.
		/// </summary>
		private void ImportPrgs_Load(object sender, System.EventArgs e)
		{
			this.Completed = false;
		}

		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			// Closed before BackClick is raised, so the handler can bring back the previous step
			// alone, enabled again.
			this.Close();

			BackClick(this, new EventArgs());
		}

		/// <summary>
		/// back event handler type
		/// </summary>
		public delegate void BackHandler(object sender, EventArgs args);
		/// <summary>
		/// back event handler
		/// </summary>
		public event BackHandler BackClick;

		/// <summary>
		/// Progress runs before the buttons are locked, so its handlers still see Back and Export
		/// enabled, and any status text they set is replaced with "Exporting" once they return.
		/// Resetting the caption to "Cancel" puts a form that was cancelled earlier back into its
		/// cancel state for a new run.
		/// </summary>
		private void ImpBtn_Click(object sender, System.EventArgs e)
		{
			Progress(this, new EventArgs());
			this.CancelBtn.Text = "Cancel";
			this.BackBtn.Enabled = false;
			this.ImpBtn.Enabled = false;
			this.StatusLab.Text = "Exporting";
		}

		/// <summary>
		/// progress event handler
		/// </summary>
		public delegate void ProgressHandler(object sender, EventArgs args);
		/// <summary>
		/// progress event handler
		/// </summary>
		public event ProgressHandler Progress;

		private void StatusLab_Click(object sender, System.EventArgs e)
		{
		
		}

		private void StatusLab_TextChanged(object sender, System.EventArgs e)
		{
		
		}
		#endregion
	}
}
