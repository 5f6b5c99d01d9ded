using System;
using System.Collections;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Update wizard step: the key field of the table (FieldsCombo) and the value of each address
	/// it must match (ValuesCombo: 0 address, 1 numeric id, 2 string id).
	/// </summary>
	public class UpdCondForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button BackBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.ComboBox FieldsCombo;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.ComboBox ValuesCombo;

		/// <summary>
		/// Field names of the chosen table, filled by the wizard before the page is shown.
		/// </summary>
		public ArrayList Fields = new ArrayList();

		public delegate void NextHandler(object sender, System.EventArgs args);
		public event NextHandler NextClick;
		public delegate void BackHandler(object sender, System.EventArgs args);
		public event BackHandler BackClick;
		public delegate void CancelHandler(object sender, System.EventArgs args);
		public event CancelHandler CancelClick;

		public UpdCondForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.BackBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.FieldsCombo = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.ValuesCombo = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// BackBtn
			// 
			this.BackBtn.Location = new System.Drawing.Point(152, 240);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(72, 24);
			this.BackBtn.TabIndex = 3;
			this.BackBtn.Text = "Back";
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// NextBtn
			// 
			this.NextBtn.Enabled = false;
			this.NextBtn.Location = new System.Drawing.Point(232, 240);
			this.NextBtn.Name = "NextBtn";
			this.NextBtn.Size = new System.Drawing.Size(72, 24);
			this.NextBtn.TabIndex = 4;
			this.NextBtn.Text = "Next";
			this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(312, 240);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 5;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-1, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(392, 52);
			this.label2.Text = "A record is updated when its key field equals the value below of one of the " +
				"addresses.";
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabStop = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 76);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.Text = "Key field";
			// 
			// FieldsCombo
			// 
			this.FieldsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.FieldsCombo.Location = new System.Drawing.Point(140, 72);
			this.FieldsCombo.Name = "FieldsCombo";
			this.FieldsCombo.Size = new System.Drawing.Size(180, 21);
			this.FieldsCombo.TabIndex = 1;
			this.FieldsCombo.SelectedIndexChanged += new System.EventHandler(this.FieldsCombo_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 116);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.Text = "must equal the";
			// 
			// ValuesCombo
			// 
			this.ValuesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ValuesCombo.Items.AddRange(new object[] {
															 "Address",
															 "Numeric ID",
															 "String ID"});
			this.ValuesCombo.Location = new System.Drawing.Point(140, 112);
			this.ValuesCombo.Name = "ValuesCombo";
			this.ValuesCombo.Size = new System.Drawing.Size(180, 21);
			this.ValuesCombo.TabIndex = 2;
			this.ValuesCombo.SelectedIndex = 0;
			// 
			// UpdCondForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ValuesCombo,
																		  this.label3,
																		  this.FieldsCombo,
																		  this.label1,
																		  this.groupBox2,
																		  this.label2,
																		  this.groupBox1,
																		  this.CancelBtn,
																		  this.NextBtn,
																		  this.BackBtn});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdCondForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select the key field";
			this.VisibleChanged += new System.EventHandler(this.UpdCondForm_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		private void UpdCondForm_VisibleChanged(object sender, System.EventArgs e)
		{
			if (!Visible) return;
			// Fields is refilled by the wizard each time the page opens; the key chosen before is
			// kept when the table still has it.
			string key = FieldsCombo.Text;
			FieldsCombo.Items.Clear();
			FieldsCombo.Items.AddRange(Fields.ToArray());
			FieldsCombo.SelectedIndex = FieldsCombo.Items.IndexOf(key);
			NextBtn.Enabled = FieldsCombo.SelectedIndex != -1;
		}

		private void FieldsCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			NextBtn.Enabled = FieldsCombo.SelectedIndex != -1;
		}

		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			this.Hide();
			BackClick(this, new EventArgs());
		}

		private void NextBtn_Click(object sender, System.EventArgs e)
		{
			this.Hide();
			NextClick(this, new EventArgs());
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			CancelClick(this, new EventArgs());
		}
	}
}
