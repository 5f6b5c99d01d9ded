using System;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Update wizard step: the fields of the table to set and what each receives. It is the key
	/// page with Add and Remove: each FieldsList item is a field name whose Tag is the value,
	/// 0 address, 1 result code, 2 result text, 3 comment, 4 SMTP server.
	/// </summary>
	public class UpdCol : UpdCondForm
	{
		private System.Windows.Forms.Button AddBtn;
		private System.Windows.Forms.Button RemoveBtn;
		public System.Windows.Forms.ListView FieldsList;
		private System.Windows.Forms.ColumnHeader FieldHeader;
		private System.Windows.Forms.ColumnHeader ValueHeader;

		public UpdCol()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.AddBtn = new System.Windows.Forms.Button();
			this.RemoveBtn = new System.Windows.Forms.Button();
			this.FieldsList = new System.Windows.Forms.ListView();
			this.FieldHeader = new System.Windows.Forms.ColumnHeader();
			this.ValueHeader = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// InfoLab, FieldLab, ValueLab, ValuesCombo
			// 
			this.InfoLab.Text = "Select the fields of the table to update and what each of them receives, then " +
				"press Add.";
			this.FieldLab.Text = "Field";
			this.ValueLab.Text = "Receives";
			this.ValuesCombo.Items.Clear();
			this.ValuesCombo.Items.AddRange(new object[] {
															 "Address",
															 "Result code",
															 "Result text",
															 "Comment",
															 "SMTP server"});
			this.ValuesCombo.SelectedIndex = 1;
			// 
			// AddBtn
			// 
			this.AddBtn.Location = new System.Drawing.Point(8, 156);
			this.AddBtn.Name = "AddBtn";
			this.AddBtn.Size = new System.Drawing.Size(68, 24);
			this.AddBtn.TabIndex = 6;
			this.AddBtn.Text = "Add >>";
			this.AddBtn.Click += new System.EventHandler(this.AddBtn_Click);
			// 
			// RemoveBtn
			// 
			this.RemoveBtn.Location = new System.Drawing.Point(84, 156);
			this.RemoveBtn.Name = "RemoveBtn";
			this.RemoveBtn.Size = new System.Drawing.Size(68, 24);
			this.RemoveBtn.TabIndex = 7;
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
			this.FieldsList.TabIndex = 8;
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
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.FieldsList,
																		  this.RemoveBtn,
																		  this.AddBtn});
			this.Name = "UpdCol";
			this.Text = "Select fields to update";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Next needs at least one field to set. The wizard refills Fields each time the page
		/// opens, and choices naming a field the table lacks are dropped.
		/// </summary>
		protected override void FieldsChanged()
		{
			for (int i = FieldsList.Items.Count - 1; i >= 0; i--)
				if (!Fields.Contains(FieldsList.Items[i].Text)) FieldsList.Items.RemoveAt(i);
			NextBtn.Enabled = FieldsList.Items.Count > 0;
		}

		private void AddBtn_Click(object sender, System.EventArgs e)
		{
			if (FieldsCombo.SelectedIndex == -1) return;
			// A field is set once: choosing it again replaces what it receives.
			foreach (ListViewItem old in FieldsList.Items)
				if (old.Text == FieldsCombo.Text) { FieldsList.Items.Remove(old); break; }
			ListViewItem item = FieldsList.Items.Add(FieldsCombo.Text);
			item.SubItems.Add(ValuesCombo.Text);
			item.Tag = ValuesCombo.SelectedIndex;
			FieldsChanged();
		}

		private void RemoveBtn_Click(object sender, System.EventArgs e)
		{
			while (FieldsList.SelectedItems.Count > 0)
				FieldsList.Items.Remove(FieldsList.SelectedItems[0]);
			FieldsChanged();
		}
	}
}
