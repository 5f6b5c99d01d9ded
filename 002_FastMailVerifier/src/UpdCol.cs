using System;
using System.Collections;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Update wizard step: the fields of the table to set and what each receives. Each FieldsList
	/// item is a field name whose Tag is the value: 0 address, 1 result code, 2 result text,
	/// 3 comment, 4 SMTP server.
	/// </summary>
	public class UpdCol : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button BackBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.ComboBox FieldCombo;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.ComboBox ValueCombo;
		private System.Windows.Forms.Button AddBtn;
		private System.Windows.Forms.Button RemoveBtn;
		public System.Windows.Forms.ListView FieldsList;
		private System.Windows.Forms.ColumnHeader FieldHeader;
		private System.Windows.Forms.ColumnHeader ValueHeader;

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

		public UpdCol()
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
			this.FieldCombo = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.ValueCombo = new System.Windows.Forms.ComboBox();
			this.AddBtn = new System.Windows.Forms.Button();
			this.RemoveBtn = new System.Windows.Forms.Button();
			this.FieldsList = new System.Windows.Forms.ListView();
			this.FieldHeader = new System.Windows.Forms.ColumnHeader();
			this.ValueHeader = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// BackBtn
			// 
			this.BackBtn.Location = new System.Drawing.Point(152, 240);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(72, 24);
			this.BackBtn.TabIndex = 7;
			this.BackBtn.Text = "Back";
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// NextBtn
			// 
			this.NextBtn.Enabled = false;
			this.NextBtn.Location = new System.Drawing.Point(232, 240);
			this.NextBtn.Name = "NextBtn";
			this.NextBtn.Size = new System.Drawing.Size(72, 24);
			this.NextBtn.TabIndex = 8;
			this.NextBtn.Text = "Next";
			this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(312, 240);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 9;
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
			this.label2.Text = "Select the fields of the table to update and what each of them receives, then " +
				"press Add.";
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
			this.label1.Location = new System.Drawing.Point(8, 60);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(144, 16);
			this.label1.Text = "Field";
			// 
			// FieldCombo
			// 
			this.FieldCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.FieldCombo.Location = new System.Drawing.Point(8, 78);
			this.FieldCombo.Name = "FieldCombo";
			this.FieldCombo.Size = new System.Drawing.Size(144, 21);
			this.FieldCombo.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 106);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 16);
			this.label3.Text = "Receives";
			// 
			// ValueCombo
			// 
			this.ValueCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ValueCombo.Items.AddRange(new object[] {
															"Address",
															"Result code",
															"Result text",
															"Comment",
															"SMTP server"});
			this.ValueCombo.Location = new System.Drawing.Point(8, 124);
			this.ValueCombo.Name = "ValueCombo";
			this.ValueCombo.Size = new System.Drawing.Size(144, 21);
			this.ValueCombo.TabIndex = 2;
			this.ValueCombo.SelectedIndex = 1;
			// 
			// AddBtn
			// 
			this.AddBtn.Location = new System.Drawing.Point(8, 156);
			this.AddBtn.Name = "AddBtn";
			this.AddBtn.Size = new System.Drawing.Size(68, 24);
			this.AddBtn.TabIndex = 3;
			this.AddBtn.Text = "Add >>";
			this.AddBtn.Click += new System.EventHandler(this.AddBtn_Click);
			// 
			// RemoveBtn
			// 
			this.RemoveBtn.Location = new System.Drawing.Point(84, 156);
			this.RemoveBtn.Name = "RemoveBtn";
			this.RemoveBtn.Size = new System.Drawing.Size(68, 24);
			this.RemoveBtn.TabIndex = 4;
			this.RemoveBtn.Text = "<< Remove";
			this.RemoveBtn.Click += new System.EventHandler(this.RemoveBtn_Click);
			// 
			// FieldsList
			// 
			this.FieldsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.FieldHeader,
																						 this.ValueHeader});
			this.FieldsList.FullRowSelect = true;
			this.FieldsList.HideSelection = false;
			this.FieldsList.Location = new System.Drawing.Point(164, 60);
			this.FieldsList.Name = "FieldsList";
			this.FieldsList.Size = new System.Drawing.Size(220, 160);
			this.FieldsList.TabIndex = 5;
			this.FieldsList.View = System.Windows.Forms.View.Details;
			// 
			// FieldHeader
			// 
			this.FieldHeader.Text = "Field";
			this.FieldHeader.Width = 110;
			// 
			// ValueHeader
			// 
			this.ValueHeader.Text = "Receives";
			this.ValueHeader.Width = 100;
			// 
			// UpdCol
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.FieldsList,
																		  this.RemoveBtn,
																		  this.AddBtn,
																		  this.ValueCombo,
																		  this.label3,
																		  this.FieldCombo,
																		  this.label1,
																		  this.groupBox2,
																		  this.label2,
																		  this.groupBox1,
																		  this.CancelBtn,
																		  this.NextBtn,
																		  this.BackBtn});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdCol";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select fields to update";
			this.VisibleChanged += new System.EventHandler(this.UpdCol_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		private void UpdCol_VisibleChanged(object sender, System.EventArgs e)
		{
			if (!Visible) return;
			// Fields is refilled by the wizard each time the page opens; choices naming a field
			// the table lacks are dropped.
			FieldCombo.Items.Clear();
			FieldCombo.Items.AddRange(Fields.ToArray());
			if (FieldCombo.Items.Count > 0) FieldCombo.SelectedIndex = 0;
			for (int i = FieldsList.Items.Count - 1; i >= 0; i--)
				if (!Fields.Contains(FieldsList.Items[i].Text)) FieldsList.Items.RemoveAt(i);
			NextBtn.Enabled = FieldsList.Items.Count > 0;
		}

		private void AddBtn_Click(object sender, System.EventArgs e)
		{
			if (FieldCombo.SelectedIndex == -1) return;
			// A field is set once: choosing it again replaces what it receives.
			foreach (ListViewItem old in FieldsList.Items)
				if (old.Text == FieldCombo.Text) { FieldsList.Items.Remove(old); break; }
			ListViewItem item = FieldsList.Items.Add(FieldCombo.Text);
			item.SubItems.Add(ValueCombo.Text);
			item.Tag = ValueCombo.SelectedIndex;
			NextBtn.Enabled = true;
		}

		private void RemoveBtn_Click(object sender, System.EventArgs e)
		{
			while (FieldsList.SelectedItems.Count > 0)
				FieldsList.Items.Remove(FieldsList.SelectedItems[0]);
			NextBtn.Enabled = FieldsList.Items.Count > 0;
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
