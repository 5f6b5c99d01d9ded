using System;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Import wizard step for choosing the ID column and whether its values are text or numbers,
	/// or for importing without an ID (NotUseCheck, which sets ItemData.noId).
	/// </summary>
	public class SelectId : SelectColumn
	{
		public System.Windows.Forms.CheckBox NotUseCheck;
		private System.Windows.Forms.Label IdTypeLab;
		public System.Windows.Forms.ComboBox IdTypeCom;

		public SelectId()
		{
			InitializeComponent();
			// A new wizard starts with the ID in use, whatever an earlier import chose.
			ItemData.noId = NotUseCheck.Checked;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.NotUseCheck = new System.Windows.Forms.CheckBox();
			this.IdTypeLab = new System.Windows.Forms.Label();
			this.IdTypeCom = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// NotUseCheck
			// 
			this.NotUseCheck.Location = new System.Drawing.Point(200, 64);
			this.NotUseCheck.Name = "NotUseCheck";
			this.NotUseCheck.Size = new System.Drawing.Size(184, 16);
			this.NotUseCheck.TabIndex = 7;
			this.NotUseCheck.Text = "Don't use an ID";
			this.NotUseCheck.CheckedChanged += new System.EventHandler(this.NotUseCheck_CheckedChanged);
			// 
			// IdTypeLab
			// 
			this.IdTypeLab.Location = new System.Drawing.Point(200, 92);
			this.IdTypeLab.Name = "IdTypeLab";
			this.IdTypeLab.Size = new System.Drawing.Size(80, 16);
			this.IdTypeLab.TabIndex = 18;
			this.IdTypeLab.Text = "ID type";
			// 
			// IdTypeCom
			// 
			this.IdTypeCom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.IdTypeCom.Items.AddRange(new object[] {"Text", "Number"});
			this.IdTypeCom.Location = new System.Drawing.Point(288, 88);
			this.IdTypeCom.Name = "IdTypeCom";
			this.IdTypeCom.Size = new System.Drawing.Size(96, 21);
			this.IdTypeCom.TabIndex = 8;
			// 
			// SelectId
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.NotUseCheck,
																		  this.IdTypeLab,
																		  this.IdTypeCom});
			this.Name = "SelectId";
			this.Text = "Select ID column";
			this.InfoLab.Text = "Select the column that identifies each row, and whether its values are text or numbers.";
			this.ChangedClick += new SelectId.ChangedHandler(this.SelectId_Changed);
			this.Load += new System.EventHandler(this.SelectId_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void SelectId_Load(object sender, System.EventArgs e)
		{
			if (IdTypeCom.SelectedIndex == -1) IdTypeCom.SelectedIndex = 0;
		}

		private void SelectId_Changed(object sender, System.EventArgs args)
		{
			NextBtn.Enabled = true;
		}

		private void NotUseCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			ItemData.noId = NotUseCheck.Checked;
			ColListBox.Enabled = !NotUseCheck.Checked;
			IdTypeCom.Enabled = !NotUseCheck.Checked;
			// Without an ID nothing need be chosen; with one, Next waits for a column.
			NextBtn.Enabled = NotUseCheck.Checked || ColListBox.SelectedIndex != -1;
		}
	}
}
