/*
 * Builds the export wizard's filter page, where the user picks which address statuses to export
 * and which columns to leave out. The page does not act on these choices itself: the owner
 * subscribes to its button events and reads the public check boxes and radio buttons. The Next
 * button stays enabled only while at least one status box is checked. The result-code format
 * radios are enabled only while the result code is included. Next hides the page rather than
 * closing it, so the selections stay readable for the Next handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


using System.Data.OleDb;

namespace FastMailVerifier
{
	/// <summary>
	/// Summary description for ExpFilter.
	/// </summary>
	public class ExpFilter : System.Windows.Forms.Form
	{
		#region Event handler

		private System.Windows.Forms.Button CancelBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button BackBtn;

		/// <summary>
		/// Each button handler below raises one of these events directly, so the subscriber decides
		/// which page to show next.
		/// </summary>
		public delegate void NextHandler(object sender, System.EventArgs args);
		public event NextHandler NextClick;

		public delegate void CancelHandler(object sender, System.EventArgs args);
		public event CancelHandler CancelClick;

		public delegate void BackHandler(object sender, System.EventArgs args);
		public event BackHandler BackClick;

		public delegate void ChangedHandler(object sender, System.EventArgs args);
		public event ChangedHandler ChangedClick;

		#endregion
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// The five Exp... boxes choose which address statuses to export and drive the Next
		/// button's state. The Without... boxes only choose columns and have no effect on Next.
		/// </summary>
		public System.Windows.Forms.CheckBox ExpBrokenCheck;
		public System.Windows.Forms.CheckBox WithoutSMTPCheck;
		public System.Windows.Forms.CheckBox ExpUnknCheck;
		public System.Windows.Forms.CheckBox ExpInvalidCheck;
		public System.Windows.Forms.CheckBox ExpValidCheck;
		public System.Windows.Forms.CheckBox WithoutCodeCheck;
		public System.Windows.Forms.CheckBox WithoutComCheck;
		public System.Windows.Forms.CheckBox WithoutResultCheck;
		public System.Windows.Forms.CheckBox ExpUnverCheck;
		private System.Windows.Forms.GroupBox groupBox3;
		public System.Windows.Forms.RadioButton radioStr;
		public System.Windows.Forms.RadioButton radioInt;
	
		/// <summary>
		/// Reset to 1 each time the form loads; nothing in this class reads or changes it
		/// afterwards.
		/// </summary>
		public int FilterCode;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExpFilter()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExpFilter));
			this.CancelBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.BackBtn = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.ExpBrokenCheck = new System.Windows.Forms.CheckBox();
			this.WithoutSMTPCheck = new System.Windows.Forms.CheckBox();
			this.ExpUnknCheck = new System.Windows.Forms.CheckBox();
			this.ExpInvalidCheck = new System.Windows.Forms.CheckBox();
			this.ExpValidCheck = new System.Windows.Forms.CheckBox();
			this.WithoutCodeCheck = new System.Windows.Forms.CheckBox();
			this.WithoutComCheck = new System.Windows.Forms.CheckBox();
			this.WithoutResultCheck = new System.Windows.Forms.CheckBox();
			this.ExpUnverCheck = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.radioInt = new System.Windows.Forms.RadioButton();
			this.radioStr = new System.Windows.Forms.RadioButton();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(312, 240);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 17;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// NextBtn
			// 
			this.NextBtn.Location = new System.Drawing.Point(232, 240);
			this.NextBtn.Name = "NextBtn";
			this.NextBtn.Size = new System.Drawing.Size(72, 24);
			this.NextBtn.TabIndex = 16;
			this.NextBtn.Text = "Next";
			this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
			// 
			// BackBtn
			// 
			this.BackBtn.Location = new System.Drawing.Point(152, 240);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(72, 24);
			this.BackBtn.TabIndex = 15;
			this.BackBtn.Text = "Back";
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(0, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabIndex = 25;
			this.groupBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(392, 52);
			this.label2.TabIndex = 26;
			this.label2.Text = "You can filter exported data.  Please, check necessary option. By default will be" +
				" exported only valid addresses.";
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 27;
			this.groupBox2.TabStop = false;
			// 
			// ExpBrokenCheck
			// 
			this.ExpBrokenCheck.Location = new System.Drawing.Point(4, 156);
			this.ExpBrokenCheck.Name = "ExpBrokenCheck";
			this.ExpBrokenCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpBrokenCheck.TabIndex = 36;
			this.ExpBrokenCheck.Text = "Export broken by timeout addresses";
			this.ExpBrokenCheck.CheckedChanged += new System.EventHandler(this.ExpBrokenCheck_CheckedChanged);
			// 
			// WithoutSMTPCheck
			// 
			this.WithoutSMTPCheck.Checked = true;
            this.WithoutSMTPCheck.CheckState = CheckState.Checked;
			this.WithoutSMTPCheck.Location = new System.Drawing.Point(228, 128);
			this.WithoutSMTPCheck.Name = "WithoutSMTPCheck";
			this.WithoutSMTPCheck.Size = new System.Drawing.Size(164, 24);
			this.WithoutSMTPCheck.TabIndex = 35;
			this.WithoutSMTPCheck.Text = "Without SMTP server name";
			// 
			// ExpUnknCheck
			// 
			this.ExpUnknCheck.Location = new System.Drawing.Point(4, 128);
			this.ExpUnknCheck.Name = "ExpUnknCheck";
			this.ExpUnknCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpUnknCheck.TabIndex = 34;
			this.ExpUnknCheck.Text = "Export addresses with unknown status";
			this.ExpUnknCheck.CheckedChanged += new System.EventHandler(this.ExpUnknCheck_CheckedChanged);
			// 
			// ExpInvalidCheck
			// 
			this.ExpInvalidCheck.Location = new System.Drawing.Point(4, 100);
			this.ExpInvalidCheck.Name = "ExpInvalidCheck";
			this.ExpInvalidCheck.Size = new System.Drawing.Size(152, 24);
			this.ExpInvalidCheck.TabIndex = 33;
			this.ExpInvalidCheck.Text = "Export invalid addresses";
			this.ExpInvalidCheck.CheckedChanged += new System.EventHandler(this.ExpInvalidCheck_CheckedChanged);
			// 
			// ExpValidCheck
			// 
			this.ExpValidCheck.Checked = true;
            this.ExpValidCheck.CheckState = CheckState.Checked;
			this.ExpValidCheck.Location = new System.Drawing.Point(4, 72);
			this.ExpValidCheck.Name = "ExpValidCheck";
			this.ExpValidCheck.Size = new System.Drawing.Size(144, 24);
			this.ExpValidCheck.TabIndex = 32;
			this.ExpValidCheck.Text = "Export valid addresses";
			this.ExpValidCheck.CheckedChanged += new System.EventHandler(this.ExpValidCheck_CheckedChanged);
			// 
			// WithoutCodeCheck
			// 
			this.WithoutCodeCheck.Checked = true;
            this.WithoutCodeCheck.CheckState = CheckState.Checked;
			this.WithoutCodeCheck.Location = new System.Drawing.Point(8, 12);
			this.WithoutCodeCheck.Name = "WithoutCodeCheck";
			this.WithoutCodeCheck.Size = new System.Drawing.Size(120, 24);
			this.WithoutCodeCheck.TabIndex = 31;
			this.WithoutCodeCheck.Text = "Without result code";
			this.WithoutCodeCheck.CheckedChanged += new System.EventHandler(this.WithoutCodeCheck_CheckedChanged);
			// 
			// WithoutComCheck
			// 
			this.WithoutComCheck.Checked = true;
            this.WithoutComCheck.CheckState = CheckState.Checked;
			this.WithoutComCheck.Location = new System.Drawing.Point(228, 156);
			this.WithoutComCheck.Name = "WithoutComCheck";
			this.WithoutComCheck.Size = new System.Drawing.Size(120, 24);
			this.WithoutComCheck.TabIndex = 30;
			this.WithoutComCheck.Text = "Without comments";
			// 
			// WithoutResultCheck
			// 
			this.WithoutResultCheck.Checked = true;
            this.WithoutResultCheck.CheckState = CheckState.Checked;
			this.WithoutResultCheck.Location = new System.Drawing.Point(228, 184);
			this.WithoutResultCheck.Name = "WithoutResultCheck";
			this.WithoutResultCheck.Size = new System.Drawing.Size(136, 24);
			this.WithoutResultCheck.TabIndex = 29;
			this.WithoutResultCheck.Text = "Without result column";
			// 
			// ExpUnverCheck
			// 
			this.ExpUnverCheck.Location = new System.Drawing.Point(4, 184);
			this.ExpUnverCheck.Name = "ExpUnverCheck";
			this.ExpUnverCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpUnverCheck.TabIndex = 37;
			this.ExpUnverCheck.Text = "Export unverified addresses";
			this.ExpUnverCheck.CheckedChanged += new System.EventHandler(this.ExpUnverCheck_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.radioInt);
			this.groupBox3.Controls.Add(this.radioStr);
			this.groupBox3.Controls.Add(this.WithoutCodeCheck);
			this.groupBox3.Location = new System.Drawing.Point(224, 68);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(156, 56);
			this.groupBox3.TabIndex = 38;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Result code";
			// 
			// radioInt
			// 
			this.radioInt.Checked = true;
			this.radioInt.Enabled = false;
			this.radioInt.Location = new System.Drawing.Point(8, 36);
			this.radioInt.Name = "radioInt";
			this.radioInt.Size = new System.Drawing.Size(76, 16);
			this.radioInt.TabIndex = 33;
			this.radioInt.TabStop = true;
			this.radioInt.Text = "As integer";
			// 
			// radioStr
			// 
			this.radioStr.Enabled = false;
			this.radioStr.Location = new System.Drawing.Point(84, 36);
			this.radioStr.Name = "radioStr";
			this.radioStr.Size = new System.Drawing.Size(68, 16);
			this.radioStr.TabIndex = 32;
			this.radioStr.Text = "As string";
			// 
			// ExpFilter
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.ExpUnverCheck);
			this.Controls.Add(this.ExpBrokenCheck);
			this.Controls.Add(this.WithoutSMTPCheck);
			this.Controls.Add(this.ExpUnknCheck);
			this.Controls.Add(this.ExpInvalidCheck);
			this.Controls.Add(this.ExpValidCheck);
			this.Controls.Add(this.WithoutComCheck);
			this.Controls.Add(this.WithoutResultCheck);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.NextBtn);
			this.Controls.Add(this.BackBtn);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExpFilter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Filter data";
			this.Load += new System.EventHandler(this.ExpFilter_Load);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			// The page is closed first, so a handler that shows the neighbouring page never leaves
			// both on screen and finds it enabled again.
			this.Close();	
			BackClick(this, new System.EventArgs());
		}

		private void NextBtn_Click(object sender, System.EventArgs e)
		{
			this.Hide();	
			// Hidden, not closed, so the subscriber can still read the check boxes after the event
			// fires.
			NextClick(this, new System.EventArgs());
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			// Only the event is raised; the page stays open and unchanged unless the subscriber
			// acts.
			CancelClick(this, new System.EventArgs());
		}

		private void ExpFilter_Load(object sender, System.EventArgs e)
		{
			FilterCode = 1;
		}

		private void ExpValidCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			// Example: unchecking Valid while the other four are unchecked gives false, which
			// disables Next; checking any one of them enables it again. Valid starts checked, so
			// Next starts enabled. The same expression is repeated in all five status handlers, so
			// adding a status box means updating each one.
			NextBtn.Enabled = ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpUnverCheck.Checked || ExpBrokenCheck.Checked;
		}

		private void ExpInvalidCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			NextBtn.Enabled = ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpUnverCheck.Checked || ExpBrokenCheck.Checked;
		}

		private void ExpUnknCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			NextBtn.Enabled = ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpUnverCheck.Checked || ExpBrokenCheck.Checked;
		}

		private void ExpUnverCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			NextBtn.Enabled = ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpUnverCheck.Checked || ExpBrokenCheck.Checked;
		}

		private void ExpBrokenCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			NextBtn.Enabled = ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpUnverCheck.Checked || ExpBrokenCheck.Checked;
		}

		private void WithoutCodeCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			// Without result code starts checked, so both radios start disabled. As integer stays
			// selected while they are disabled.
			radioInt.Enabled = !WithoutCodeCheck.Checked;
			radioStr.Enabled = !WithoutCodeCheck.Checked;
		}
	}
}
