/*
 * Lets the user pick a key field from Fields and choose what each address is matched against. Each
 * time the page is shown, the field list is rebuilt from Fields. Whether Next is enabled is
 * decided by the virtual FieldsChanged, which UpdCol overrides with its own test. Next hides the
 * form and raises NextClick, Back closes it and raises BackClick, and Cancel only raises
 * CancelClick, so the wizard's handlers decide what follows. None of the three events is checked
 * for null, so each needs a handler attached before its button is clicked.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Update wizard step: the key field of the table (FieldsCombo) and the value of each address
	/// it must match (ValuesCombo: 0 address, 1 numeric id, 2 string id). UpdCol derives from it.
	/// </summary>
	public class UpdCondForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button BackBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.Label InfoLab;
		private System.Windows.Forms.GroupBox groupBox2;
		public System.Windows.Forms.Label FieldLab;
		public System.Windows.Forms.ComboBox FieldsCombo;
		public System.Windows.Forms.Label ValueLab;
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
			this.InfoLab = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.FieldLab = new System.Windows.Forms.Label();
			this.FieldsCombo = new System.Windows.Forms.ComboBox();
			this.ValueLab = new System.Windows.Forms.Label();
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
			// InfoLab
			// 
			this.InfoLab.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.InfoLab.Dock = System.Windows.Forms.DockStyle.Top;
			this.InfoLab.Name = "InfoLab";
			this.InfoLab.Size = new System.Drawing.Size(392, 52);
			this.InfoLab.Text = "A record is updated when its key field equals the value below of one of the " +
				"addresses.";
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabStop = false;
			// 
			// FieldLab
			// 
			this.FieldLab.Location = new System.Drawing.Point(8, 60);
			this.FieldLab.Name = "FieldLab";
			this.FieldLab.Size = new System.Drawing.Size(144, 16);
			this.FieldLab.Text = "Key field";
			// 
			// FieldsCombo
			// 
			this.FieldsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.FieldsCombo.Location = new System.Drawing.Point(8, 78);
			this.FieldsCombo.Name = "FieldsCombo";
			this.FieldsCombo.Size = new System.Drawing.Size(144, 21);
			this.FieldsCombo.TabIndex = 1;
			this.FieldsCombo.SelectedIndexChanged += new System.EventHandler(this.FieldsCombo_SelectedIndexChanged);
			// 
			// ValueLab
			// 
			this.ValueLab.Location = new System.Drawing.Point(8, 106);
			this.ValueLab.Name = "ValueLab";
			this.ValueLab.Size = new System.Drawing.Size(144, 16);
			this.ValueLab.Text = "must equal the";
			// 
			// ValuesCombo
			// 
			this.ValuesCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ValuesCombo.Items.AddRange(new object[] {
															 "Address",
															 "Numeric ID",
															 "String ID"});
			this.ValuesCombo.Location = new System.Drawing.Point(8, 124);
			this.ValuesCombo.Name = "ValuesCombo";
			this.ValuesCombo.Size = new System.Drawing.Size(144, 21);
			this.ValuesCombo.TabIndex = 2;
			this.ValuesCombo.SelectedIndex = 0;
			// 
			// UpdCondForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ValuesCombo,
																		  this.ValueLab,
																		  this.FieldsCombo,
																		  this.FieldLab,
																		  this.groupBox2,
																		  this.InfoLab,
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
			// VisibleChanged also fires when the page is hidden; returning here keeps a hide from
			// rebuilding the list.
			if (!Visible) return;
			// Fields is refilled by the wizard each time the page opens; the key chosen before is
			// kept when the table still has it.
			string key = FieldsCombo.Text;
			FieldsCombo.Items.Clear();
			FieldsCombo.Items.AddRange(Fields.ToArray());
			// IndexOf gives -1 when the old key is missing from the new Fields, or when nothing
			// was chosen yet, which leaves no selection and Next disabled.
			FieldsCombo.SelectedIndex = FieldsCombo.Items.IndexOf(key);
			// Called directly so the check runs even when the selection did not change, as when
			// UpdCol must prune its list against the new Fields.
			FieldsChanged();
		}

		private void FieldsCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FieldsChanged();
		}

		/// <summary>
		/// Next needs a key field here; a derived page may ask for something else.
		/// </summary>
		protected virtual void FieldsChanged()
		{
			NextBtn.Enabled = FieldsCombo.SelectedIndex != -1;
		}

		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			this.Close();
			BackClick(this, new EventArgs());
		}

		private void NextBtn_Click(object sender, System.EventArgs e)
		{
			// Hide rather than Close keeps this instance and its choices, so showing it again
			// after Back restores the key through VisibleChanged.
			this.Hide();
			NextClick(this, new EventArgs());
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			CancelClick(this, new EventArgs());
		}
	}
}
