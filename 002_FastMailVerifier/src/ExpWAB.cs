/*
 * Wizard page that picks a Windows address book file and hands control back through three events.
 * On Load it reads the default file name from the current user's WAB registry key, puts it in the
 * text box and checks the default-file radio, which locks the text box and the Select button.
 * Every change of the text tests the path again, so Next is enabled only while the named file
 * exists. Next hides the page and raises NextClick, Back closes it and raises BackClick, and
 * Cancel only raises CancelClick; the owner of the page decides what follows each.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;

namespace FastMailVerifier
{
	public class ExpWAB : Form
	{
		public delegate void NextHandler(object sender, EventArgs args);

		public delegate void BackHandler(object sender, EventArgs args);

		public delegate void CancelHandler(object sender, EventArgs args);

		private Button CancelBtn;

		public Button NextBtn;

		private Button BackBtn;

		private RadioButton CurrentRadio;

		private RadioButton FindRadio;

		public TextBox FileName;

		public Button FindBtn;

		private Label FilenameLab;

		private Label label1;

		private GroupBox groupBox2;

		private GroupBox groupBox1;

		private IContainer components = null;

		private string DefaultFilename;

		public event NextHandler NextClick;

		public event BackHandler BackClick;

		public event CancelHandler CancelClick;

		public ExpWAB()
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
			ResourceManager resourceManager = new ResourceManager(typeof(ExpWAB));
			CancelBtn = new Button();
			NextBtn = new Button();
			BackBtn = new Button();
			CurrentRadio = new RadioButton();
			FindRadio = new RadioButton();
			FileName = new TextBox();
			FindBtn = new Button();
			FilenameLab = new Label();
			label1 = new Label();
			groupBox2 = new GroupBox();
			groupBox1 = new GroupBox();
			SuspendLayout();
			CancelBtn.Location = new Point(312, 240);
			CancelBtn.Name = "CancelBtn";
			CancelBtn.Size = new Size(72, 24);
			CancelBtn.TabIndex = 6;
			CancelBtn.Text = "Cancel";
			CancelBtn.Click += new EventHandler(CancelBtn_Click);
			NextBtn.Location = new Point(232, 240);
			NextBtn.Name = "NextBtn";
			NextBtn.Size = new Size(72, 24);
			NextBtn.TabIndex = 5;
			NextBtn.Text = "Next";
			NextBtn.Click += new EventHandler(NextBtn_Click);
			BackBtn.Location = new Point(152, 240);
			BackBtn.Name = "BackBtn";
			BackBtn.Size = new Size(72, 24);
			BackBtn.TabIndex = 4;
			BackBtn.Text = "Back";
			BackBtn.Click += new EventHandler(BackBtn_Click);
			CurrentRadio.Location = new Point(8, 76);
			CurrentRadio.Name = "CurrentRadio";
			CurrentRadio.Size = new Size(216, 16);
			CurrentRadio.TabIndex = 7;
			CurrentRadio.Text = "Use default addressbook file.";
			CurrentRadio.CheckedChanged += new EventHandler(CurrentRadio_CheckedChanged);
			FindRadio.Location = new Point(8, 100);
			FindRadio.Name = "FindRadio";
			FindRadio.Size = new Size(200, 16);
			FindRadio.TabIndex = 8;
			FindRadio.Text = "Specify another location.";
			FileName.Location = new Point(8, 152);
			FileName.Name = "FileName";
			FileName.Size = new Size(376, 20);
			FileName.TabIndex = 9;
			FileName.Text = "";
			FileName.TextChanged += new EventHandler(FileName_TextChanged);
			FindBtn.Location = new Point(288, 196);
			FindBtn.Name = "FindBtn";
			FindBtn.Size = new Size(96, 24);
			FindBtn.TabIndex = 10;
			FindBtn.Text = "Select";
			FindBtn.Click += new EventHandler(FindBtn_Click);
			FilenameLab.Location = new Point(8, 128);
			FilenameLab.Name = "FilenameLab";
			FilenameLab.Size = new Size(56, 16);
			FilenameLab.TabIndex = 12;
			FilenameLab.Text = "File name";
			FilenameLab.TextAlign = ContentAlignment.TopRight;
			label1.BackColor = SystemColors.ActiveCaptionText;
			label1.Dock = DockStyle.Top;
			label1.Name = "label1";
			label1.Size = new Size(392, 52);
			label1.TabIndex = 21;
			label1.Text = "This wizard will synchronize verified addresses with Windows address book file. Windows address book files have wab extension. You can specify a file name or use by defaut, imported file name.";
			groupBox2.Location = new Point(-1, 48);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new Size(395, 4);
			groupBox2.TabIndex = 23;
			groupBox2.TabStop = false;
			groupBox1.Location = new Point(-1, 228);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new Size(395, 4);
			groupBox1.TabIndex = 24;
			groupBox1.TabStop = false;
			AutoScaleBaseSize = new Size(5, 13);
			base.ClientSize = new Size(392, 269);
			base.Controls.AddRange(new Control[11]
			{
				groupBox1,
				groupBox2,
				label1,
				CancelBtn,
				NextBtn,
				BackBtn,
				FilenameLab,
				CurrentRadio,
				FileName,
				FindRadio,
				FindBtn
			});
			base.Icon = (Icon)resourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "ExpWAB";
			base.StartPosition = FormStartPosition.CenterScreen;
			Text = "Select address book file";
			base.Load += new EventHandler(ImpWAB_Load);
			ResumeLayout(false);
		}

		/// <summary>
		/// Runs on both check and uncheck, so either radio choice puts the default name back in the
		/// box; while the default radio is checked the name cannot be edited.
		/// </summary>
		private void CurrentRadio_CheckedChanged(object sender, EventArgs e)
		{
			FilenameLab.Enabled = !CurrentRadio.Checked;
			FileName.Enabled = !CurrentRadio.Checked;
			FindBtn.Enabled = !CurrentRadio.Checked;
			FileName.Text = DefaultFilename;
		}

		private void FindBtn_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Windows Address Books (*.wab)|*.wab";
			// A file that does not exist yet may be picked; OnFileOk copies its name into the box,
			// and FileName_TextChanged then keeps Next disabled until that file exists.
			openFileDialog.CheckFileExists = false;
			openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(OnFileOk);
			openFileDialog.ShowDialog();
			openFileDialog.Dispose();
		}

		public void OnFileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			FileName.Text = ((OpenFileDialog)sender).FileName;
		}

		private void BackBtn_Click(object sender, EventArgs e)
		{
			Close();
			BackClick(this, new EventArgs());
		}

		private void NextBtn_Click(object sender, EventArgs e)
		{
			Hide();
			NextClick(this, new EventArgs());
		}

		private void CancelBtn_Click(object sender, EventArgs e)
		{
			CancelClick(this, new EventArgs());
		}

		private void groupBox_Enter(object sender, EventArgs e)
		{
		}

		private void ImpWAB_Load(object sender, EventArgs e)
		{
			RegistryKey registryKey = Registry.CurrentUser;
			RegistryKey wabFileKey = registryKey.OpenSubKey("Software\\Microsoft\\WAB\\WAB4\\Wab File Name");
			// OpenSubKey gives null when the key is missing, and GetValue("") reads the key's
			// default value. With no key, DefaultFilename stays null, the box is left empty and
			// Next starts disabled.
			DefaultFilename = wabFileKey != null ? (string)wabFileKey.GetValue("") : null;
			registryKey.Close();
			if (wabFileKey != null)
			{
				wabFileKey.Close();
			}
			FileName.Text = DefaultFilename;
			CurrentRadio.Checked = true;
		}

		private void FileName_TextChanged(object sender, EventArgs e)
		{
			if (File.Exists(FileName.Text))
			{
				NextBtn.Enabled = true;
			}
			else
			{
				NextBtn.Enabled = false;
			}
		}
	}
}
