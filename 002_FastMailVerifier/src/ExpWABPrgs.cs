/*
 * A Windows Forms dialog that shows the progress of an export to a Windows address book and does
 * no exporting itself. Its buttons raise the BackClick, CancelClick, CloseClick and Progress
 * events for an owner to handle. The Cancel button's caption decides whether it raises CloseClick
 * or CancelClick.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FastMailVerifier
{
	public class ExpWABPrgs : Form
	{
		public delegate void CancelHandler(object sender, EventArgs args);

		public delegate void CloseHandler(object sender, EventArgs args);

		public delegate void ProgressHandler(object sender, EventArgs args);

		public delegate void BackHandler(object sender, EventArgs args);

		public Button CancelBtn;

		public Button BackBtn;

		public ProgressBar PrgsBar;

		public Button ImpBtn;

		private Label label2;

		public Label StatusLab;

		private Label label1;

		private GroupBox groupBox2;

		private GroupBox groupBox1;

		private IContainer components = null;

		/// <summary>
		/// Reset to false on each Load.
		/// </summary>
		public bool Completed;

		public event BackHandler BackClick;

		public event CancelHandler CancelClick;

		public event CloseHandler CloseClick;

		public event ProgressHandler Progress;

		public ExpWABPrgs()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ResourceManager resourceManager = new ResourceManager(typeof(ExpWABPrgs));
			PrgsBar = new ProgressBar();
			CancelBtn = new Button();
			BackBtn = new Button();
			ImpBtn = new Button();
			StatusLab = new Label();
			label2 = new Label();
			label1 = new Label();
			groupBox2 = new GroupBox();
			groupBox1 = new GroupBox();
			SuspendLayout();
			PrgsBar.Location = new Point(12, 128);
			PrgsBar.Name = "PrgsBar";
			PrgsBar.Size = new Size(368, 24);
			PrgsBar.TabIndex = 0;
			CancelBtn.Location = new Point(312, 240);
			CancelBtn.Name = "CancelBtn";
			CancelBtn.Size = new Size(72, 24);
			CancelBtn.TabIndex = 16;
			CancelBtn.Text = "Cancel";
			CancelBtn.Click += new EventHandler(CancelBtn_Click);
			BackBtn.Location = new Point(152, 240);
			BackBtn.Name = "BackBtn";
			BackBtn.Size = new Size(72, 24);
			BackBtn.TabIndex = 17;
			BackBtn.Text = "Back";
			BackBtn.Click += new EventHandler(BackBtn_Click);
			ImpBtn.Location = new Point(232, 240);
			ImpBtn.Name = "ImpBtn";
			ImpBtn.Size = new Size(72, 24);
			ImpBtn.TabIndex = 18;
			ImpBtn.Text = "Export";
			ImpBtn.Click += new EventHandler(ImpBtn_Click);
			StatusLab.Font = new Font("Verdana", 10f, FontStyle.Regular, GraphicsUnit.Point, 204);
			StatusLab.Location = new Point(88, 96);
			StatusLab.Name = "StatusLab";
			StatusLab.Size = new Size(80, 16);
			StatusLab.TabIndex = 19;
			StatusLab.Text = "Exporting";
			StatusLab.Click += new EventHandler(StatusLab_Click);
			StatusLab.TextChanged += new EventHandler(StatusLab_TextChanged);
			label2.Font = new Font("Verdana", 10f, FontStyle.Regular, GraphicsUnit.Point, 204);
			label2.Location = new Point(16, 96);
			label2.Name = "label2";
			label2.Size = new Size(56, 16);
			label2.TabIndex = 20;
			label2.Text = "Status:";
			label1.BackColor = SystemColors.ActiveCaptionText;
			label1.Dock = DockStyle.Top;
			label1.Name = "label1";
			label1.Size = new Size(392, 52);
			label1.TabIndex = 27;
			label1.Text = "During export process specified type of addresses will be deleted from specified Windows address book file.";
			groupBox2.Location = new Point(-1, 228);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new Size(395, 4);
			groupBox2.TabIndex = 28;
			groupBox2.TabStop = false;
			groupBox1.Location = new Point(-1, 48);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(395, 4);
			groupBox1.TabIndex = 29;
			groupBox1.TabStop = false;
			AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(392, 269);
			base.Controls.AddRange(new Control[9]
			{
				groupBox1,
				groupBox2,
				label1,
				label2,
				StatusLab,
				ImpBtn,
				BackBtn,
				PrgsBar,
				CancelBtn
			});
			base.Icon = (Icon)resourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ExpWABPrgs";
			base.StartPosition = FormStartPosition.CenterScreen;
			Text = "Export to Windows Address Book";
			base.Load += new EventHandler(ImportPrgs_Load);
			ResumeLayout(false);
		}

		private void CancelBtn_Click(object sender, EventArgs e)
		{
			// When the caption reads "Close", the form hides and then raises CloseClick; any other
			// caption raises CancelClick.
			if (CancelBtn.Text.Equals("Close"))
			{
				Hide();
				CloseClick(this, new EventArgs());
			}
			else
			{
				CancelClick(this, new EventArgs());
			}
		}

		private void ImportPrgs_Load(object sender, EventArgs e)
		{
			Completed = false;
		}

		private void BackBtn_Click(object sender, EventArgs e)
		{
			// The form closes before BackClick is raised.
			Close();
			BackClick(this, new EventArgs());
		}

		private void ImpBtn_Click(object sender, EventArgs e)
		{
			StatusLab.Text = "Exporting";
			BackBtn.Enabled = false;
			ImpBtn.Enabled = false;
			CancelBtn.Text = "Cancel";
			// Back and Export are disabled first, so neither can be clicked again while the
			// Progress handler runs.
			Progress(this, new EventArgs());
		}

		private void StatusLab_Click(object sender, EventArgs e)
		{
		}

		private void StatusLab_TextChanged(object sender, EventArgs e)
		{
		}
	}
}
