/*
 * Wizard page for exporting verified addresses to an Eudora address book text file, with Back,
 * Next and Cancel buttons. The user either keeps the imported file or types or selects another
 * path. The host subscribes to BackClick, NextClick and CancelClick; each button handler calls the
 * matching private delegate, so a handler is expected on each event before its button is clicked.
 * Next stays disabled until FileName holds text.
 */
namespace FastMailVerifier {
	using System;
	using System.IO;
	using System.ComponentModel;
	using System.Windows.Forms;
	using LNWABHlp;
	using LNetwork;
	using CaldaVio;

	public class ExpEud : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button CancelBtn;
		/// <summary>
		/// Public so the host can reach it; starts disabled and is enabled from
		/// FileName_TextChanged or NextBtn_TextChanged.
		/// </summary>
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button BackBtn;
		private System.Windows.Forms.RadioButton CurrentRadio;
		private System.Windows.Forms.RadioButton FindRadio;
		public System.Windows.Forms.TextBox FileName;
		public System.Windows.Forms.Button FindBtn;
		private System.Windows.Forms.Label FilenameLab;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExpEud()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExpEud));
			this.CancelBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.BackBtn = new System.Windows.Forms.Button();
			this.CurrentRadio = new System.Windows.Forms.RadioButton();
			this.FindRadio = new System.Windows.Forms.RadioButton();
			this.FileName = new System.Windows.Forms.TextBox();
			this.FindBtn = new System.Windows.Forms.Button();
			this.FilenameLab = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(312, 236);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 6;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// NextBtn
			// 
			this.NextBtn.Enabled = false;
			this.NextBtn.Location = new System.Drawing.Point(232, 236);
			this.NextBtn.Name = "NextBtn";
			this.NextBtn.Size = new System.Drawing.Size(72, 24);
			this.NextBtn.TabIndex = 5;
			this.NextBtn.Text = "Next";
			this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
			this.NextBtn.TextChanged += new System.EventHandler(this.NextBtn_TextChanged);
			// 
			// BackBtn
			// 
			this.BackBtn.Location = new System.Drawing.Point(152, 236);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(72, 24);
			this.BackBtn.TabIndex = 4;
			this.BackBtn.Text = "Back";
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// CurrentRadio
			// 
			this.CurrentRadio.Location = new System.Drawing.Point(14, 70);
			this.CurrentRadio.Name = "CurrentRadio";
			this.CurrentRadio.Size = new System.Drawing.Size(254, 19);
			this.CurrentRadio.TabIndex = 7;
			this.CurrentRadio.Text = "Use imported address book file.";
			this.CurrentRadio.CheckedChanged += new System.EventHandler(this.CurrentRadio_CheckedChanged);
			// 
			// FindRadio
			// 
			this.FindRadio.Location = new System.Drawing.Point(14, 96);
			this.FindRadio.Name = "FindRadio";
			this.FindRadio.Size = new System.Drawing.Size(235, 19);
			this.FindRadio.TabIndex = 8;
			this.FindRadio.Text = "Specify another location.";
			// 
			// FileName
			// 
			this.FileName.Location = new System.Drawing.Point(16, 152);
			this.FileName.Name = "FileName";
			this.FileName.Size = new System.Drawing.Size(368, 20);
			this.FileName.TabIndex = 9;
			this.FileName.Text = "";
			this.FileName.TextChanged += new System.EventHandler(this.FileName_TextChanged);
			// 
			// FindBtn
			// 
			this.FindBtn.Location = new System.Drawing.Point(300, 184);
			this.FindBtn.Name = "FindBtn";
			this.FindBtn.Size = new System.Drawing.Size(72, 24);
			this.FindBtn.TabIndex = 10;
			this.FindBtn.Text = "Select";
			this.FindBtn.Click += new System.EventHandler(this.FindBtn_Click);
			// 
			// FilenameLab
			// 
			this.FilenameLab.Location = new System.Drawing.Point(16, 126);
			this.FilenameLab.Name = "FilenameLab";
			this.FilenameLab.Size = new System.Drawing.Size(66, 19);
			this.FilenameLab.TabIndex = 12;
			this.FilenameLab.Text = "File name";
			this.FilenameLab.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 61);
			this.label1.TabIndex = 20;
			this.label1.Text = "This wizard will synchronize verified addresses with Eudora address book file. " +
				" Eudora address book files have txt extension. You can specify a file name or " +
				"use by defaut, imported file name.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-1, 220);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(464, 5);
			this.groupBox1.TabIndex = 21;
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 57);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(464, 4);
			this.groupBox2.TabIndex = 22;
			this.groupBox2.TabStop = false;
			// 
			// ExpEud
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.NextBtn);
			this.Controls.Add(this.BackBtn);
			this.Controls.Add(this.CurrentRadio);
			this.Controls.Add(this.FindBtn);
			this.Controls.Add(this.FilenameLab);
			this.Controls.Add(this.FileName);
			this.Controls.Add(this.FindRadio);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExpEud";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export to Eudora Address Book";
			this.Load += new System.EventHandler(this.ImpWAB_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void CurrentRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both radios sit directly on the form, so they form one group: choosing FindRadio
			// unchecks CurrentRadio and re-enables the path controls through this handler.
			FilenameLab.Enabled = !CurrentRadio.Checked;
			FileName.Enabled = !CurrentRadio.Checked;
			FindBtn.Enabled = !CurrentRadio.Checked;
		}

		private void FindBtn_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog Filedlg = new OpenFileDialog();
			Filedlg.Filter = "Windows Address Books (*.txt)|*.txt";
			// FileOk fires only when the user confirms a file, so cancelling the dialog leaves
			// FileName unchanged.
			Filedlg.FileOk += new System.ComponentModel.CancelEventHandler(OnFileOk);
			Filedlg.ShowDialog();
			Filedlg.Dispose();
		}

		public  void OnFileOk(object sender, System.ComponentModel.CancelEventArgs e)
		{
			OpenFileDialog dlg = (OpenFileDialog)sender;
			FileName.Text = dlg.FileName;
		}

		public delegate void BackHandler(object sender, System.EventArgs args);
		public delegate void NextHandler(object sender, System.EventArgs args);
		public delegate void CancelHandler(object sender, System.EventArgs args);

		private event BackHandler BackHandlerDel;
		private event NextHandler NextHandlerDel;
		private event CancelHandler CancelHandlerDel;
		
		public event BackHandler BackClick 
		{
			// Explicit accessors store subscribers in the private delegates that the button
			// handlers invoke.
			add {this.BackHandlerDel = (BackHandler)Delegate.Combine(this.BackHandlerDel, value);}
			remove {this.BackHandlerDel = (BackHandler)Delegate.Remove(this.BackHandlerDel, value);}
		}

		public event NextHandler NextClick 
		{
			add {this.NextHandlerDel = (NextHandler)Delegate.Combine(this.NextHandlerDel, value);}
			remove {this.NextHandlerDel = (NextHandler)Delegate.Remove(this.NextHandlerDel, value);}
		}

		public event CancelHandler CancelClick 
		{
			add {this.CancelHandlerDel = (CancelHandler)Delegate.Combine(this.CancelHandlerDel, value);}
			remove {this.CancelHandlerDel = (CancelHandler)Delegate.Remove(this.CancelHandlerDel, value);}
		}

		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			// Back closes the form before notifying; Next only hides it, so the same instance can
			// be shown again.
			this.Close();
			BackHandlerDel(this, new EventArgs());
		}

		private void NextBtn_Click(object sender, System.EventArgs e)
		{
			this.Hide();
			NextHandlerDel(this, new EventArgs());
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			CancelHandlerDel(this, new EventArgs());
		}

		private void groupBox_Enter(object sender, System.EventArgs e)
		{
		
		}

		private void ImpWAB_Load(object sender, System.EventArgs e)
		{
			// Checking CurrentRadio on load runs CurrentRadio_CheckedChanged, which disables the
			// label, path box and Select button.
			CurrentRadio.Checked = true;
		}

		private void FileName_TextChanged(object sender, System.EventArgs e)
		{
			// Only emptiness is tested here: "" disables Next, while any non-empty path such as
			// "x.txt" enables it, whether or not the file exists.
			NextBtn.Enabled = !FileName.Text.Equals("");
		}

		private void NextBtn_TextChanged(object sender, System.EventArgs e)
		{
			// Runs only when Next's Text changes, and then enables Next only if FileName names an
			// existing file.
			FileInfo fi = new FileInfo(FileName.Text);
			if (fi.Exists)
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
