/*
 * Two wizard steps for exporting verification data: one picks the export database type from
 * DataSource.TypeStrings, the other collects text-file format options (fixed width or a column
 * separator, a text qualifier, whether the first row holds field names). The forms keep their
 * choices in public fields and controls and report button presses and selection changes through
 * events, so the owning wizard reads the values inside its handlers. Next hides a step rather than
 * closing it, so the step and its choices stay available to be read and shown again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CaldaVio;
using SylaRa;
using ADODB;


namespace FastMailVerifier
{
	/// <summary>
	/// Wizard step for selecting the type of the export database.
	/// </summary>
	public class SelectExpDbType : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button BackBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button CancelBtn;
		public System.Windows.Forms.ListBox TypeListBox;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox2;

		/// <summary>
		/// Index into DataSource.TypeStrings of the chosen type; a caller can set it before the
		/// form loads to preselect an entry, and after that it follows the list selection.
		/// </summary>
		public int TypeIndex;

		public delegate void NextHandler(object sender,System.EventArgs args);
		private NextHandler NextEvent;
		public delegate void BackHandler(object sender,System.EventArgs args);
		private BackHandler BackEvent;
		public delegate void CancelHandler(object sender,System.EventArgs args);
		private CancelHandler CancelEvent;
		public delegate void ChangedHandler(object sender,System.EventArgs args);
		private ChangedHandler ChangedEvent;

		/// <summary>
		/// Each accessor locks the form while changing the delegate field, so handlers added or
		/// removed from different threads cannot overwrite one another's update.
		/// </summary>
		public event NextHandler NextClick
		{
			add
			{
				lock(this)
				{
					NextEvent+=value;
				}
			}
			remove
			{
				lock(this)
				{
					NextEvent-=value;
				}
			}
		}
		public event BackHandler BackClick
		{
			add
			{
				lock(this)
				{
					BackEvent+=value;
				}
			}
			remove
			{
				lock(this)
				{
					BackEvent-=value;
				}
			}
		}
		public event CancelHandler CancelClick
		{
			add
			{
				lock(this)
				{
					CancelEvent+=value;
				}
			}
			remove
			{
				lock(this)
				{
					CancelEvent-=value;
				}
			}
		}
		public event ChangedHandler ChangedClick
		{
			add
			{
				lock(this)
				{
					ChangedEvent+=value;
				}
			}
			remove
			{
				lock(this)
				{
					ChangedEvent-=value;
				}
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SelectExpDbType()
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectExpDbType));
			this.BackBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.TypeListBox = new System.Windows.Forms.ListBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// BackBtn
			// 
			this.BackBtn.Location = new System.Drawing.Point(152, 240);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(72, 24);
			this.BackBtn.TabIndex = 1;
			this.BackBtn.Text = "Back";
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// NextBtn
			// 
			this.NextBtn.Location = new System.Drawing.Point(232, 240);
			this.NextBtn.Name = "NextBtn";
			this.NextBtn.Size = new System.Drawing.Size(72, 24);
			this.NextBtn.TabIndex = 2;
			this.NextBtn.Text = "Next";
			this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(312, 240);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 3;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// TypeListBox
			// 
			this.TypeListBox.Location = new System.Drawing.Point(12, 60);
			this.TypeListBox.Name = "TypeListBox";
			this.TypeListBox.Size = new System.Drawing.Size(128, 95);
			this.TypeListBox.TabIndex = 4;
			this.TypeListBox.SelectedValueChanged += new System.EventHandler(this.TypeListBox_SelectedValueChanged);
			this.TypeListBox.SelectedIndexChanged += new System.EventHandler(this.TypeListBox_SelectedIndexChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-1, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabIndex = 23;
			this.groupBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(392, 52);
			this.label2.TabIndex = 24;
			this.label2.Text = "This wizard will export verification data to specified database. Below you can se" +
				"lect type of the database.";
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 25;
			this.groupBox2.TabStop = false;
			// 
			// SelectExpDbType
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox2,
																		  this.label2,
																		  this.groupBox1,
																		  this.TypeListBox,
																		  this.CancelBtn,
																		  this.NextBtn,
																		  this.BackBtn});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectExpDbType";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select database type";
			this.Load += new System.EventHandler(this.ImportDatabase_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ImportDatabase_Load(object sender, System.EventArgs e) 
		{
			// Items are added in TypeStrings order, so a list index equals the matching index into
			// TypeStrings.
			foreach(SourceType s in DataSource.TypeStrings)
			{
				TypeListBox.Items.Add(s.SourceName);
			}
			// Moving the selection away from its initial -1 raises both selection handlers, so
			// TypeIndex is rewritten and ChangedClick subscribers are notified while the form is
			// still loading. TypeIndex must be -1 or a valid index into the filled list, or the
			// ListBox throws.
			TypeListBox.SelectedIndex=TypeIndex;
		}

		private void TypeListBox_SelectedValueChanged(object sender, System.EventArgs e) 
		{
			TypeIndex=TypeListBox.SelectedIndex;
		}

		private void BackBtn_Click(object sender, System.EventArgs e) 
		{
			this.Close();
		}

		private void NextBtn_Click(object sender, System.EventArgs e) 
		{
			// Hiding instead of closing keeps TypeIndex and the list readable by the NextClick
			// handler.
			this.Hide();
			NextEvent(this, new EventArgs());
		}

		private void CancelBtn_Click(object sender, System.EventArgs e) 
		{
			CancelEvent(this, new EventArgs());
		}

		private void TypeListBox_SelectedIndexChanged(object sender, System.EventArgs e) 
		{
            ChangedEvent(this, new EventArgs());
		}

	}


	/// <summary>
	/// Wizard step for specifying the format of the text database file.
	/// </summary>
	public class TxtFormat : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button BackBtn;
		private System.Windows.Forms.Button CancelBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// These controls are public so the wizard can read the chosen format straight from them
		/// once the step is finished.
		/// </summary>
		public System.Windows.Forms.CheckBox FixedCheck;
		public System.Windows.Forms.RadioButton SemiRadio;
		public System.Windows.Forms.RadioButton SpaceRadio;
		public System.Windows.Forms.RadioButton CommaRadio;
		public System.Windows.Forms.TextBox WidthText;
		public System.Windows.Forms.TextBox OtherSep;
		private System.Windows.Forms.Label WidthLab;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.CheckBox FirstColNameCheck;
		public System.Windows.Forms.CheckBox HaveQcheck;
		private System.Windows.Forms.Label QualLab;
		public System.Windows.Forms.TextBox QualText;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox3;
		public System.Windows.Forms.RadioButton radioButton1;

		public delegate void NextHandler(object sender,System.EventArgs args);
		private NextHandler NextEvent;
		public delegate void BackHandler(object sender,System.EventArgs args);
		private BackHandler BackEvent;
		public delegate void CancelHandler(object sender,System.EventArgs args);
		private CancelHandler CancelEvent;
		public delegate void ChangedHandler(object sender,System.EventArgs args);
		private ChangedHandler ChangedEvent;

		public event NextHandler NextClick
		{
			add
			{
				lock(this)
				{
					NextEvent+=value;
				}
			}
			remove
			{
				lock(this)
				{
					NextEvent-=value;
				}
			}
		}
		public event BackHandler BackClick
		{
			add
			{
				lock(this)
				{
					BackEvent+=value;
				}
			}
			remove
			{
				lock(this)
				{
					BackEvent-=value;
				}
			}
		}
		public event CancelHandler CancelClick
		{
			add
			{
				lock(this)
				{
					CancelEvent+=value;
				}
			}
			remove
			{
				lock(this)
				{
					CancelEvent-=value;
				}
			}
		}
		public event ChangedHandler ChangedClick
		{
			add
			{
				lock(this)
				{
					ChangedEvent+=value;
				}
			}
			remove
			{
				lock(this)
				{
					ChangedEvent-=value;
				}
			}
		}


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TxtFormat()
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TxtFormat));
			this.FixedCheck = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.FirstColNameCheck = new System.Windows.Forms.CheckBox();
			this.BackBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.OtherSep = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.SpaceRadio = new System.Windows.Forms.RadioButton();
			this.SemiRadio = new System.Windows.Forms.RadioButton();
			this.CommaRadio = new System.Windows.Forms.RadioButton();
			this.WidthText = new System.Windows.Forms.TextBox();
			this.WidthLab = new System.Windows.Forms.Label();
			this.HaveQcheck = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.QualLab = new System.Windows.Forms.Label();
			this.QualText = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// FixedCheck
			// 
			this.FixedCheck.Location = new System.Drawing.Point(91, 80);
			this.FixedCheck.Name = "FixedCheck";
			this.FixedCheck.Size = new System.Drawing.Size(16, 16);
			this.FixedCheck.TabIndex = 2;
			this.FixedCheck.CheckedChanged += new System.EventHandler(this.FixedCheck_CheckedChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 80);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Fixed width";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 184);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "First row contains field names";
			// 
			// FirstColNameCheck
			// 
			this.FirstColNameCheck.Location = new System.Drawing.Point(179, 184);
			this.FirstColNameCheck.Name = "FirstColNameCheck";
			this.FirstColNameCheck.Size = new System.Drawing.Size(16, 16);
			this.FirstColNameCheck.TabIndex = 5;
			// 
			// BackBtn
			// 
			this.BackBtn.Location = new System.Drawing.Point(152, 240);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(72, 24);
			this.BackBtn.TabIndex = 12;
			this.BackBtn.Text = "Back";
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(312, 240);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 14;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// NextBtn
			// 
			this.NextBtn.Location = new System.Drawing.Point(232, 240);
			this.NextBtn.Name = "NextBtn";
			this.NextBtn.Size = new System.Drawing.Size(72, 24);
			this.NextBtn.TabIndex = 13;
			this.NextBtn.Text = "Next";
			this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
			// 
			// OtherSep
			// 
			this.OtherSep.Enabled = false;
			this.OtherSep.Location = new System.Drawing.Point(332, 20);
			this.OtherSep.Name = "OtherSep";
			this.OtherSep.Size = new System.Drawing.Size(24, 20);
			this.OtherSep.TabIndex = 0;
			this.OtherSep.Text = "";
			this.OtherSep.TextChanged += new System.EventHandler(this.OtherSep_TextChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.radioButton1,
																					this.SpaceRadio,
																					this.SemiRadio,
																					this.OtherSep,
																					this.CommaRadio});
			this.groupBox1.Location = new System.Drawing.Point(8, 104);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(368, 48);
			this.groupBox1.TabIndex = 15;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Column separator";
			// 
			// radioButton1
			// 
			this.radioButton1.Location = new System.Drawing.Point(272, 20);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(56, 24);
			this.radioButton1.TabIndex = 6;
			this.radioButton1.Text = "Other";
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
			// 
			// SpaceRadio
			// 
			this.SpaceRadio.Location = new System.Drawing.Point(192, 20);
			this.SpaceRadio.Name = "SpaceRadio";
			this.SpaceRadio.Size = new System.Drawing.Size(56, 24);
			this.SpaceRadio.TabIndex = 5;
			this.SpaceRadio.Text = "Space";
			// 
			// SemiRadio
			// 
			this.SemiRadio.Checked = true;
			this.SemiRadio.Location = new System.Drawing.Point(13, 17);
			this.SemiRadio.Name = "SemiRadio";
			this.SemiRadio.Size = new System.Drawing.Size(75, 24);
			this.SemiRadio.TabIndex = 3;
			this.SemiRadio.TabStop = true;
			this.SemiRadio.Text = "Semicolon";
			// 
			// CommaRadio
			// 
			this.CommaRadio.Location = new System.Drawing.Point(108, 15);
			this.CommaRadio.Name = "CommaRadio";
			this.CommaRadio.Size = new System.Drawing.Size(64, 29);
			this.CommaRadio.TabIndex = 4;
			this.CommaRadio.Text = "Comma";
			// 
			// WidthText
			// 
			this.WidthText.Enabled = false;
			this.WidthText.Location = new System.Drawing.Point(212, 76);
			this.WidthText.Name = "WidthText";
			this.WidthText.Size = new System.Drawing.Size(57, 20);
			this.WidthText.TabIndex = 16;
			this.WidthText.Text = "3";
			this.WidthText.Validating += new System.ComponentModel.CancelEventHandler(this.WidthText_Validating);
			this.WidthText.TextChanged += new System.EventHandler(this.WidthText_TextChanged);
			// 
			// WidthLab
			// 
			this.WidthLab.Enabled = false;
			this.WidthLab.Location = new System.Drawing.Point(146, 80);
			this.WidthLab.Name = "WidthLab";
			this.WidthLab.Size = new System.Drawing.Size(52, 12);
			this.WidthLab.TabIndex = 17;
			this.WidthLab.Text = "Width";
			// 
			// HaveQcheck
			// 
			this.HaveQcheck.Location = new System.Drawing.Point(179, 160);
			this.HaveQcheck.Name = "HaveQcheck";
			this.HaveQcheck.Size = new System.Drawing.Size(16, 16);
			this.HaveQcheck.TabIndex = 19;
			this.HaveQcheck.CheckedChanged += new System.EventHandler(this.HaveQcheck_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 160);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(160, 16);
			this.label1.TabIndex = 18;
			this.label1.Text = "Have text qualifier";
			// 
			// QualLab
			// 
			this.QualLab.Enabled = false;
			this.QualLab.Location = new System.Drawing.Point(206, 160);
			this.QualLab.Name = "QualLab";
			this.QualLab.Size = new System.Drawing.Size(72, 16);
			this.QualLab.TabIndex = 20;
			this.QualLab.Text = "Text qualifier";
			// 
			// QualText
			// 
			this.QualText.Enabled = false;
			this.QualText.Location = new System.Drawing.Point(285, 156);
			this.QualText.MaxLength = 1;
			this.QualText.Name = "QualText";
			this.QualText.Size = new System.Drawing.Size(24, 20);
			this.QualText.TabIndex = 21;
			this.QualText.Text = "";
			this.QualText.Validating += new System.ComponentModel.CancelEventHandler(this.QualText_Validating);
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 228);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 24;
			this.groupBox2.TabStop = false;
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label4.Dock = System.Windows.Forms.DockStyle.Top;
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(392, 52);
			this.label4.TabIndex = 25;
			this.label4.Text = "In this step you can specify format of the textual database file.";
			// 
			// groupBox3
			// 
			this.groupBox3.Location = new System.Drawing.Point(-1, 48);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(395, 4);
			this.groupBox3.TabIndex = 26;
			this.groupBox3.TabStop = false;
			// 
			// TxtFormat
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox3,
																		  this.label4,
																		  this.groupBox2,
																		  this.QualText,
																		  this.QualLab,
																		  this.HaveQcheck,
																		  this.label1,
																		  this.WidthText,
																		  this.WidthLab,
																		  this.groupBox1,
																		  this.CancelBtn,
																		  this.NextBtn,
																		  this.BackBtn,
																		  this.FirstColNameCheck,
																		  this.label3,
																		  this.label2,
																		  this.FixedCheck});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TxtFormat";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Specifying format of the text file";
			this.Load += new System.EventHandler(this.TxtFormat_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void FixedCheck_CheckedChanged(object sender, System.EventArgs e) 
		{
			// Fixed width and a column separator exclude each other: the separator choices are
			// enabled only when fixed width is off (the custom box only with Other), and the width
			// field only when it is on.
			radioButton1.Enabled=!FixedCheck.Checked;
			CommaRadio.Enabled=!FixedCheck.Checked;
			SemiRadio.Enabled=!FixedCheck.Checked;
			SpaceRadio.Enabled=!FixedCheck.Checked;
			OtherSep.Enabled=!FixedCheck.Checked && radioButton1.Checked;
			WidthLab.Enabled=FixedCheck.Checked;
			WidthText.Enabled=FixedCheck.Checked;
		}

		private void BackBtn_Click(object sender, System.EventArgs e) 
		{
			// The form is closed before BackClick is raised, so its handler runs after this step
			// has left the screen.
			this.Close();
			BackEvent(this, new EventArgs());
		}

		private void NextBtn_Click(object sender, System.EventArgs e) 
		{
			// As in the type step, hiding keeps every checked option readable in the NextClick
			// handler.
			this.Hide();
			NextEvent(this, new EventArgs());
		}

		private void CancelBtn_Click(object sender, System.EventArgs e) 
		{
			CancelEvent(this, new EventArgs());
		}

		private void OtherSep_TextChanged(object sender, System.EventArgs e) 
		{
		
		}

		private void WidthText_TextChanged(object sender, System.EventArgs e) 
		{
		
		}

		/// <summary>
		/// This check only reports a problem; e.Cancel is never set and the text stays as typed.
		/// For example, "0" or "-5" parse but fail the t&lt;=0 test and show the first message.
		/// "abc" throws FormatException and "99999999999" throws OverflowException, and both show
		/// the second message.
		/// </summary>
		private void WidthText_Validating(object sender, System.ComponentModel.CancelEventArgs e) 
		{
			try
			{
				int t=int.Parse(WidthText.Text);
				if(t<=0) 
				{
					MessageBox.Show(this, "Width must be greater then 0!",
						"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch(Exception)
			{
				MessageBox.Show(this, "Width must be an positive integer!",
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void TxtFormat_Load(object sender, System.EventArgs e) 
		{
		}

		private void HaveQcheck_CheckedChanged(object sender, System.EventArgs e) 
		{
			// The qualifier label and box are usable only while the check is on. Unchecking
			// disables them but leaves their text in place.
			QualLab.Enabled=HaveQcheck.Checked;
			QualText.Enabled=HaveQcheck.Checked;
		}

		private void radioButton1_CheckedChanged(object sender, System.EventArgs e) 
		{
			// This runs on both check and uncheck, so picking Semicolon, Comma or Space disables
			// the custom separator box again.
			OtherSep.Enabled=radioButton1.Checked;
		}

		private void QualText_Validating(object sender, System.ComponentModel.CancelEventArgs e) 
		{
			// An empty qualifier falls back to a double quote. Because MaxLength is 1, any
			// qualifier the user enters is a single character.
			if(QualText.Text.Length==0) QualText.Text="\"";
		}
	}
}
