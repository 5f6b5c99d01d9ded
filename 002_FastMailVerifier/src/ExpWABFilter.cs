using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Wizard page that lets the user choose address categories by status: the checkboxes are
	/// public so the code handling NextClick can read their Checked state, and the three buttons
	/// only raise events for the owner to act on.
	/// </summary>
	public class ExpWABFilter : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button CancelBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button BackBtn;
		public System.Windows.Forms.CheckBox ExpValidCheck;
		public System.Windows.Forms.CheckBox ExpInvalidCheck;
		public System.Windows.Forms.CheckBox ExpUnknCheck;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		public System.Windows.Forms.CheckBox ExpDelBrokenCheck;
		public System.Windows.Forms.CheckBox ExpUnvCheck;
   /// <summary>
   /// Starts at 0 and is set to 1 when the form loads; nothing else in this class changes it.
   /// </summary>
   public int FilterCode = 0;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

			
		public ExpWABFilter()
		{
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExpWABFilter));
			this.CancelBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.BackBtn = new System.Windows.Forms.Button();
			this.ExpValidCheck = new System.Windows.Forms.CheckBox();
			this.ExpInvalidCheck = new System.Windows.Forms.CheckBox();
			this.ExpUnknCheck = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.ExpDelBrokenCheck = new System.Windows.Forms.CheckBox();
			this.ExpUnvCheck = new System.Windows.Forms.CheckBox();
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
			// ExpValidCheck
			// 
			this.ExpValidCheck.Checked = true;
			this.ExpValidCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ExpValidCheck.Location = new System.Drawing.Point(20, 96);
			this.ExpValidCheck.Name = "ExpValidCheck";
			this.ExpValidCheck.Size = new System.Drawing.Size(144, 24);
			this.ExpValidCheck.TabIndex = 21;
			this.ExpValidCheck.Text = "Export valid addresses";
			this.ExpValidCheck.CheckedChanged += new System.EventHandler(this.ExpValidCheck_CheckedChanged);
			// 
			// ExpInvalidCheck
			// 
			this.ExpInvalidCheck.Location = new System.Drawing.Point(20, 120);
			this.ExpInvalidCheck.Name = "ExpInvalidCheck";
			this.ExpInvalidCheck.Size = new System.Drawing.Size(152, 24);
			this.ExpInvalidCheck.TabIndex = 22;
			this.ExpInvalidCheck.Text = "Export invalid addresses";
			this.ExpInvalidCheck.CheckedChanged += new System.EventHandler(this.ExpInvalidCheck_CheckedChanged);
			// 
			// ExpUnknCheck
			// 
			this.ExpUnknCheck.Location = new System.Drawing.Point(20, 144);
			this.ExpUnknCheck.Name = "ExpUnknCheck";
			this.ExpUnknCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpUnknCheck.TabIndex = 23;
			this.ExpUnknCheck.Text = "Export addresses with unknown status";
			this.ExpUnknCheck.CheckedChanged += new System.EventHandler(this.ExpUnknCheck_CheckedChanged);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 52);
			this.label1.TabIndex = 26;
			this.label1.Text = "You can specify which addresses will be deleted from Windows address book file.";
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-1, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabIndex = 27;
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 28;
			this.groupBox2.TabStop = false;
			// 
			// ExpDelBrokenCheck
			// 
			this.ExpDelBrokenCheck.Location = new System.Drawing.Point(20, 168);
			this.ExpDelBrokenCheck.Name = "ExpDelBrokenCheck";
			this.ExpDelBrokenCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpDelBrokenCheck.TabIndex = 29;
			this.ExpDelBrokenCheck.Text = "Export  broken by timeout addresses";
			this.ExpDelBrokenCheck.CheckedChanged += new System.EventHandler(this.ExpDelBrokenCheck_CheckedChanged);
			// 
			// ExpUnvCheck
			// 
			this.ExpUnvCheck.Location = new System.Drawing.Point(20, 192);
			this.ExpUnvCheck.Name = "ExpUnvCheck";
			this.ExpUnvCheck.Size = new System.Drawing.Size(216, 24);
			this.ExpUnvCheck.TabIndex = 30;
			this.ExpUnvCheck.Text = "Export  unverified addresses";
			this.ExpUnvCheck.CheckedChanged += new System.EventHandler(this.ExpUnvCheck_CheckedChanged);
			// 
			// ExpWABFilter
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.ExpUnvCheck,
                                                                    this.ExpDelBrokenCheck,
                                                                    this.groupBox2,
                                                                    this.groupBox1,
                                                                    this.label1,
                                                                    this.ExpUnknCheck,
                                                                    this.ExpInvalidCheck,
                                                                    this.ExpValidCheck,
                                                                    this.CancelBtn,
                                                                    this.NextBtn,
                                                                    this.BackBtn});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Location = new System.Drawing.Point(400, 296);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExpWABFilter";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Filter data";
			this.Load += new System.EventHandler(this.ExpFilter_Load);
			this.ResumeLayout(false);

		}
		#endregion
		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			Close();
   // The form is closed before BackClick is raised, so the owner's handler runs after this page is
   // gone.
   BackClick(this, new System.EventArgs());
		}

 private void NextBtn_Click(object sender, System.EventArgs e)
		{
			// Hide, unlike Close, keeps the form and its checkbox states available while NextClick
			// handlers read them.
			Hide();
   NextClick(this, new System.EventArgs());
		}

 private void CancelBtn_Click(object sender, System.EventArgs e)
		{
   // Cancel does not hide or close the form itself; whatever happens next is left to CancelClick
   // subscribers.
   CancelClick(this, new System.EventArgs());
		}

		/// <summary>
		/// Runs when the form is first shown, so FilterCode reads 1 from then on.
		/// </summary>
		private void ExpFilter_Load(object sender, System.EventArgs e)
		{
   FilterCode = 1;
		}

 /// <summary>
 /// The form's button actions reach the owner only through these events; each carries this form as
 /// sender.
 /// </summary>
 public delegate void NextHandler(object sender, System.EventArgs args);
 public event NextHandler NextClick;
 public delegate void BackHandler(object sender, System.EventArgs args);
 public event BackHandler BackClick;
 public delegate void CancelHandler(object sender, System.EventArgs args);
 public event CancelHandler CancelClick;
 public delegate void ChangedHandler(object sender, System.EventArgs args);
 public event ChangedHandler ChangedClick;
 

 /// <summary>
 /// All five CheckedChanged handlers apply the same rule: Next is enabled only while at least one
 /// box is checked. For example, valid is checked by default, so Next starts enabled; unchecking it
 /// with the other four clear disables Next until any box is checked again.
 /// </summary>
 private void ExpValidCheck_CheckedChanged(object sender, System.EventArgs e)
		{
   NextBtn.Enabled = this.ExpValidCheck.Checked || this.ExpInvalidCheck.Checked  || this.ExpUnknCheck.Checked || ExpDelBrokenCheck.Checked || ExpUnvCheck.Checked;
		}

		private void ExpInvalidCheck_CheckedChanged(object sender, System.EventArgs e)
		{
   NextBtn.Enabled = this.ExpValidCheck.Checked || this.ExpInvalidCheck.Checked || this.ExpUnknCheck.Checked || ExpDelBrokenCheck.Checked || ExpUnvCheck.Checked;;
		}

		private void ExpUnknCheck_CheckedChanged(object sender, System.EventArgs e)
		{
   NextBtn.Enabled = this.ExpValidCheck.Checked || this.ExpInvalidCheck.Checked || this.ExpUnknCheck.Checked || ExpDelBrokenCheck.Checked || ExpUnvCheck.Checked;;
		}

  private void ExpDelBrokenCheck_CheckedChanged(object sender, System.EventArgs e)
		{
   NextBtn.Enabled = this.ExpValidCheck.Checked || this.ExpInvalidCheck.Checked  || this.ExpUnknCheck.Checked || ExpDelBrokenCheck.Checked || ExpUnvCheck.Checked;;
		}

		private void ExpUnvCheck_CheckedChanged(object sender, System.EventArgs e)
		{
   NextBtn.Enabled = this.ExpValidCheck.Checked || this.ExpInvalidCheck.Checked || this.ExpUnknCheck.Checked || ExpDelBrokenCheck.Checked || ExpUnvCheck.Checked;;
		}
	}
}
