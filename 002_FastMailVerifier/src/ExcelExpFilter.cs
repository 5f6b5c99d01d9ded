/*
 * Presents a wizard step where the user picks which verification outcomes to export (valid,
 * invalid, unknown, timed out, unverified) and which extra columns to leave out, then reports
 * Back, Next or Cancel to its owner through events. The owner reads the choices straight from the
 * public check box and radio fields and from FilterCode, which the Load handler sets to 1. Five
 * CheckedChanged handlers keep Next enabled only while at least one outcome is ticked, and the
 * result-code check box enables or disables the integer/string format radios. Next hides the form
 * instead of closing it, so its field values stay readable after the step.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Export filter form.
	/// </summary>
	public class ExcelExpFilter : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button CancelBtn;
		/// <summary>
		/// next button
		/// </summary>
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button BackBtn;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		/// <summary>
		/// result column type
		/// </summary>
		public System.Windows.Forms.RadioButton radioInt;
		/// <summary>
		/// result column type
		/// </summary>
		public System.Windows.Forms.RadioButton radioStr;
		/// <summary>
		/// without result code column
		/// </summary>
		public System.Windows.Forms.CheckBox WithoutCodeCheck;
		/// <summary>
		/// export unverified addresses
		/// </summary>
		public System.Windows.Forms.CheckBox ExpUnverCheck;
		/// <summary>
		/// export broken addresses
		/// </summary>
		public System.Windows.Forms.CheckBox ExpBrokenCheck;
		/// <summary>
		/// without SMTP server name column
		/// </summary>
		public System.Windows.Forms.CheckBox WithoutSMTPCheck;
		/// <summary>
		/// export unknown addresses
		/// </summary>
		public System.Windows.Forms.CheckBox ExpUnknCheck;
		/// <summary>
		/// export invalid addresses
		/// </summary>
		public System.Windows.Forms.CheckBox ExpInvalidCheck;
		/// <summary>
		/// export valid addresses
		/// </summary>
		public System.Windows.Forms.CheckBox ExpValidCheck;
		/// <summary>
		/// without comments column
		/// </summary>
		public System.Windows.Forms.CheckBox WithoutComCheck;
		/// <summary>
		/// without result column
		/// </summary>
		public System.Windows.Forms.CheckBox WithoutResultCheck;
		/// <summary>
		/// result filter
		/// </summary>
		public int FilterCode;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExcelExpFilter()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExcelExpFilter));
			this.CancelBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.BackBtn = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.radioInt = new System.Windows.Forms.RadioButton();
			this.radioStr = new System.Windows.Forms.RadioButton();
			this.WithoutCodeCheck = new System.Windows.Forms.CheckBox();
			this.ExpUnverCheck = new System.Windows.Forms.CheckBox();
			this.ExpBrokenCheck = new System.Windows.Forms.CheckBox();
			this.WithoutSMTPCheck = new System.Windows.Forms.CheckBox();
			this.ExpUnknCheck = new System.Windows.Forms.CheckBox();
			this.ExpInvalidCheck = new System.Windows.Forms.CheckBox();
			this.ExpValidCheck = new System.Windows.Forms.CheckBox();
			this.WithoutComCheck = new System.Windows.Forms.CheckBox();
			this.WithoutResultCheck = new System.Windows.Forms.CheckBox();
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
			this.groupBox1.Location = new System.Drawing.Point(-1, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabIndex = 24;
			this.groupBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 52);
			this.label1.TabIndex = 25;
			this.label1.Text = "You can filter exported data.  Please, check necessary option. By default will be" +
				" exported only valid addresses.";
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 26;
			this.groupBox2.TabStop = false;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																																							this.radioInt,
																																							this.radioStr,
																																							this.WithoutCodeCheck});
			this.groupBox3.Location = new System.Drawing.Point(220, 64);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(156, 56);
			this.groupBox3.TabIndex = 47;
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
			// WithoutCodeCheck
			// 
			this.WithoutCodeCheck.Checked = true;
			this.WithoutCodeCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.WithoutCodeCheck.Location = new System.Drawing.Point(8, 12);
			this.WithoutCodeCheck.Name = "WithoutCodeCheck";
			this.WithoutCodeCheck.Size = new System.Drawing.Size(120, 24);
			this.WithoutCodeCheck.TabIndex = 31;
			this.WithoutCodeCheck.Text = "Without result code";
			this.WithoutCodeCheck.CheckedChanged += new System.EventHandler(this.WithoutCodeCheck_CheckedChanged);
			// 
			// ExpUnverCheck
			// 
			this.ExpUnverCheck.Location = new System.Drawing.Point(2, 180);
			this.ExpUnverCheck.Name = "ExpUnverCheck";
			this.ExpUnverCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpUnverCheck.TabIndex = 46;
			this.ExpUnverCheck.Text = "Export unverified addresses";
			this.ExpUnverCheck.CheckedChanged += new System.EventHandler(this.ExpUnverCheck_CheckedChanged);
			// 
			// ExpBrokenCheck
			// 
			this.ExpBrokenCheck.Location = new System.Drawing.Point(2, 152);
			this.ExpBrokenCheck.Name = "ExpBrokenCheck";
			this.ExpBrokenCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpBrokenCheck.TabIndex = 45;
			this.ExpBrokenCheck.Text = "Export broken by timeout addresses";
			this.ExpBrokenCheck.CheckedChanged += new System.EventHandler(this.ExpBrokenCheck_CheckedChanged);
			// 
			// WithoutSMTPCheck
			// 
			this.WithoutSMTPCheck.Checked = true;
			this.WithoutSMTPCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.WithoutSMTPCheck.Location = new System.Drawing.Point(226, 124);
			this.WithoutSMTPCheck.Name = "WithoutSMTPCheck";
			this.WithoutSMTPCheck.Size = new System.Drawing.Size(164, 24);
			this.WithoutSMTPCheck.TabIndex = 44;
			this.WithoutSMTPCheck.Text = "Without SMTP server name";
			// 
			// ExpUnknCheck
			// 
			this.ExpUnknCheck.Location = new System.Drawing.Point(2, 124);
			this.ExpUnknCheck.Name = "ExpUnknCheck";
			this.ExpUnknCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpUnknCheck.TabIndex = 43;
			this.ExpUnknCheck.Text = "Export addresses with unknown status";
			this.ExpUnknCheck.CheckedChanged += new System.EventHandler(this.ExpUnknCheck_CheckedChanged);
			// 
			// ExpInvalidCheck
			// 
			this.ExpInvalidCheck.Location = new System.Drawing.Point(2, 96);
			this.ExpInvalidCheck.Name = "ExpInvalidCheck";
			this.ExpInvalidCheck.Size = new System.Drawing.Size(152, 24);
			this.ExpInvalidCheck.TabIndex = 42;
			this.ExpInvalidCheck.Text = "Export invalid addresses";
			this.ExpInvalidCheck.CheckedChanged += new System.EventHandler(this.ExpInvalidCheck_CheckedChanged);
			// 
			// ExpValidCheck
			// 
			this.ExpValidCheck.Checked = true;
			this.ExpValidCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ExpValidCheck.Location = new System.Drawing.Point(2, 68);
			this.ExpValidCheck.Name = "ExpValidCheck";
			this.ExpValidCheck.Size = new System.Drawing.Size(144, 24);
			this.ExpValidCheck.TabIndex = 41;
			this.ExpValidCheck.Text = "Export valid addresses";
			this.ExpValidCheck.CheckedChanged += new System.EventHandler(this.ExpValidCheck_CheckedChanged);
			// 
			// WithoutComCheck
			// 
			this.WithoutComCheck.Checked = true;
			this.WithoutComCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.WithoutComCheck.Location = new System.Drawing.Point(226, 152);
			this.WithoutComCheck.Name = "WithoutComCheck";
			this.WithoutComCheck.Size = new System.Drawing.Size(120, 24);
			this.WithoutComCheck.TabIndex = 40;
			this.WithoutComCheck.Text = "Without comments";
			// 
			// WithoutResultCheck
			// 
			this.WithoutResultCheck.Checked = true;
			this.WithoutResultCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.WithoutResultCheck.Location = new System.Drawing.Point(226, 180);
			this.WithoutResultCheck.Name = "WithoutResultCheck";
			this.WithoutResultCheck.Size = new System.Drawing.Size(136, 24);
			this.WithoutResultCheck.TabIndex = 39;
			this.WithoutResultCheck.Text = "Without result column";
			// 
			// ExcelExpFilter
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.groupBox3,
																																	this.ExpUnverCheck,
																																	this.ExpBrokenCheck,
																																	this.WithoutSMTPCheck,
																																	this.ExpUnknCheck,
																																	this.ExpInvalidCheck,
																																	this.ExpValidCheck,
																																	this.WithoutComCheck,
																																	this.WithoutResultCheck,
																																	this.groupBox2,
																																	this.label1,
																																	this.groupBox1,
																																	this.CancelBtn,
																																	this.NextBtn,
																																	this.BackBtn});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExcelExpFilter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Filter data";
			this.Load += new System.EventHandler(this.ExpFilter_Load);
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			// The step closes itself before BackClick is raised, so the handler can show the
			// previous step, enabled again, without both being on screen.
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
		/// Hide, unlike Close on a form shown modelessly, leaves the form undisposed, so the
		/// NextClick handler and later steps can still read the check boxes and FilterCode.
		/// </summary>
		private void NextBtn_Click(object sender, System.EventArgs e)
		{
			this.Hide();

			NextClick(this, new EventArgs());
		}

		/// <summary>
		/// next event handler type
		/// </summary>
		public delegate void NextHandler(object sender, EventArgs args);
		/// <summary>
		/// next event handler
		/// </summary>
		public event NextHandler NextClick;

		/// <summary>
		/// Only raises CancelClick; the form stays visible and open, so closing or hiding it is
		/// left to the subscriber.
		/// </summary>
		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			CancelClick(this, new EventArgs());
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
		/// FilterCode is set when the form loads, not in the constructor, so it holds 0 until the
		/// form is first shown; no shown code changes it afterwards.
		/// </summary>
		private void ExpFilter_Load(object sender, System.EventArgs e)
		{
			this.FilterCode = 1;
		}

		/// <summary>
		/// changed event
		/// </summary>
		public event ChangedHandler ChangedClick;

		/// <summary>
		/// changed event handler
		/// </summary>
		public delegate void ChangedHandler(object sender, System.EventArgs args);

		/// <summary>
		/// Next is enabled only while at least one of the five export check boxes is ticked, and
		/// each export box repeats this test so any toggle re-evaluates it. Example: in the default
		/// state only valid is ticked, so unticking it leaves all five false and disables Next;
		/// ticking unknown then enables Next again.
		/// </summary>
		private void ExpValidCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			if(ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpBrokenCheck.Checked || ExpUnverCheck.Checked)
				this.NextBtn.Enabled = true;
			else
				this.NextBtn.Enabled = false;
		}

		/// <summary>
		/// Same five-box test as the valid handler; a change to the rule must be made in all five
		/// copies.
		/// </summary>
		private void ExpInvalidCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			if(ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpBrokenCheck.Checked || ExpUnverCheck.Checked)
				this.NextBtn.Enabled = true;
			else
				this.NextBtn.Enabled = false;
		}

		private void ExpUnknCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			if(ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpBrokenCheck.Checked || ExpUnverCheck.Checked)
				this.NextBtn.Enabled = true;
			else
				this.NextBtn.Enabled = false;
		}

		/// <summary>
		/// The format radios only matter when the result-code column is exported, so they are
		/// enabled exactly when "Without result code" is cleared. The designer disables them by
		/// hand because Checked is set to true before this handler is attached, so the handler does
		/// not run for the initial state.
		/// </summary>
		private void WithoutCodeCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			this.radioInt.Enabled = !WithoutCodeCheck.Checked;
			this.radioStr.Enabled = !WithoutCodeCheck.Checked;
		}

		private void ExpBrokenCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			if(ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpBrokenCheck.Checked || ExpUnverCheck.Checked)
				this.NextBtn.Enabled = true;
			else
				this.NextBtn.Enabled = false;
		}

		private void ExpUnverCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			if(ExpValidCheck.Checked || ExpInvalidCheck.Checked || ExpUnknCheck.Checked || ExpBrokenCheck.Checked || ExpUnverCheck.Checked)
				this.NextBtn.Enabled = true;
			else
				this.NextBtn.Enabled = false;
		}
		#endregion
	}
}
