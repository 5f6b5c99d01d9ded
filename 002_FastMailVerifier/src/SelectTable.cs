/*
 * Lists table names and reports through events, leaving navigation to its subscriber. Assigning
 * Tables replaces the list. Selecting in the list, toggling the new-table box and typing in
 * TbNameText all run one check. That check raises ChangedClick when a usable name exists and
 * otherwise disables Next. Re-enabling Next is the subscriber's job, as SelectId does in its
 * ChangedClick handler. Back closes the form, and Next hides it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Wizard step for choosing a table or worksheet: setting Tables lists its names in
	/// TableListBox. The Excel column and row fields and the new-table fields start hidden; the
	/// wizard or a derived page shows those it uses. ChangedClick is raised when a table is chosen,
	/// or a new table named; otherwise Next is disabled.
	/// </summary>
	public class SelectTable : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button BackBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button CancelBtn;
		public System.Windows.Forms.ListBox TableListBox;
		public System.Windows.Forms.Label ColLab;
		public System.Windows.Forms.ComboBox ColCom;
		public System.Windows.Forms.Label FirsRowLab;
		public System.Windows.Forms.TextBox FirstRowText;
		public System.Windows.Forms.Label LastRowLab;
		public System.Windows.Forms.TextBox LastRowText;
		public System.Windows.Forms.CheckBox NewTbCheck;
		public System.Windows.Forms.TextBox TbNameText;
		public System.Windows.Forms.Label InfoLab;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;

		/// <summary>
		/// Holds the array exactly as assigned, so the getter returns the caller's array, or null.
		/// </summary>
		private string[] tables;

		public delegate void NextHandler(object sender, System.EventArgs args);
		public event NextHandler NextClick;
		public delegate void BackHandler(object sender, System.EventArgs args);
		public event BackHandler BackClick;
		public delegate void CancelHandler(object sender, System.EventArgs args);
		public event CancelHandler CancelClick;
		public delegate void ChangedHandler(object sender, System.EventArgs args);
		public event ChangedHandler ChangedClick;

		public SelectTable()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The names shown in TableListBox; null means no list could be read.
		/// </summary>
		public string[] Tables
		{
			get { return tables; }
			set
			{
				tables = value;
				// Clear runs before the null check so that assigning null empties the list instead
				// of keeping the previous names.
				TableListBox.Items.Clear();
				if (tables != null)
					TableListBox.Items.AddRange(tables);
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.BackBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.TableListBox = new System.Windows.Forms.ListBox();
			this.ColLab = new System.Windows.Forms.Label();
			this.ColCom = new System.Windows.Forms.ComboBox();
			this.FirsRowLab = new System.Windows.Forms.Label();
			this.FirstRowText = new System.Windows.Forms.TextBox();
			this.LastRowLab = new System.Windows.Forms.Label();
			this.LastRowText = new System.Windows.Forms.TextBox();
			this.NewTbCheck = new System.Windows.Forms.CheckBox();
			this.TbNameText = new System.Windows.Forms.TextBox();
			this.InfoLab = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// BackBtn
			// 
			this.BackBtn.Location = new System.Drawing.Point(152, 240);
			this.BackBtn.Name = "BackBtn";
			this.BackBtn.Size = new System.Drawing.Size(72, 24);
			this.BackBtn.TabIndex = 9;
			this.BackBtn.Text = "Back";
			this.BackBtn.Click += new System.EventHandler(this.BackBtn_Click);
			// 
			// NextBtn
			// 
			this.NextBtn.Enabled = false;
			this.NextBtn.Location = new System.Drawing.Point(232, 240);
			this.NextBtn.Name = "NextBtn";
			this.NextBtn.Size = new System.Drawing.Size(72, 24);
			this.NextBtn.TabIndex = 10;
			this.NextBtn.Text = "Next";
			this.NextBtn.Click += new System.EventHandler(this.NextBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(312, 240);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 11;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// TableListBox
			// 
			this.TableListBox.Location = new System.Drawing.Point(8, 60);
			this.TableListBox.Name = "TableListBox";
			this.TableListBox.Size = new System.Drawing.Size(184, 160);
			this.TableListBox.TabIndex = 1;
			this.TableListBox.SelectedIndexChanged += new System.EventHandler(this.TableListBox_SelectedIndexChanged);
			// 
			// ColLab
			// 
			this.ColLab.Location = new System.Drawing.Point(200, 64);
			this.ColLab.Name = "ColLab";
			this.ColLab.Size = new System.Drawing.Size(80, 16);
			this.ColLab.TabIndex = 12;
			this.ColLab.Text = "Column";
			this.ColLab.Visible = false;
			// 
			// ColCom
			// 
			this.ColCom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ColCom.Items.AddRange(new object[] {"A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M",
														"N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z"});
			this.ColCom.Location = new System.Drawing.Point(288, 60);
			this.ColCom.Name = "ColCom";
			this.ColCom.Size = new System.Drawing.Size(96, 21);
			this.ColCom.TabIndex = 2;
			this.ColCom.Visible = false;
			// 
			// FirsRowLab
			// 
			this.FirsRowLab.Location = new System.Drawing.Point(200, 92);
			this.FirsRowLab.Name = "FirsRowLab";
			this.FirsRowLab.Size = new System.Drawing.Size(80, 16);
			this.FirsRowLab.TabIndex = 13;
			this.FirsRowLab.Text = "First row";
			this.FirsRowLab.Visible = false;
			// 
			// FirstRowText
			// 
			this.FirstRowText.Location = new System.Drawing.Point(288, 88);
			this.FirstRowText.Name = "FirstRowText";
			this.FirstRowText.Size = new System.Drawing.Size(96, 20);
			this.FirstRowText.TabIndex = 3;
			this.FirstRowText.Text = "2";
			this.FirstRowText.Visible = false;
			// 
			// LastRowLab
			// 
			this.LastRowLab.Location = new System.Drawing.Point(200, 120);
			this.LastRowLab.Name = "LastRowLab";
			this.LastRowLab.Size = new System.Drawing.Size(80, 16);
			this.LastRowLab.TabIndex = 14;
			this.LastRowLab.Text = "Last row";
			this.LastRowLab.Visible = false;
			// 
			// LastRowText
			// 
			this.LastRowText.Location = new System.Drawing.Point(288, 116);
			this.LastRowText.Name = "LastRowText";
			this.LastRowText.Size = new System.Drawing.Size(96, 20);
			this.LastRowText.TabIndex = 4;
			this.LastRowText.Text = "";
			this.LastRowText.Visible = false;
			// 
			// NewTbCheck
			// 
			this.NewTbCheck.Location = new System.Drawing.Point(200, 156);
			this.NewTbCheck.Name = "NewTbCheck";
			this.NewTbCheck.Size = new System.Drawing.Size(184, 16);
			this.NewTbCheck.TabIndex = 5;
			this.NewTbCheck.Text = "New table";
			this.NewTbCheck.Visible = false;
			this.NewTbCheck.CheckedChanged += new System.EventHandler(this.NewTbCheck_CheckedChanged);
			// 
			// TbNameText
			// 
			this.TbNameText.Enabled = false;
			this.TbNameText.Location = new System.Drawing.Point(200, 180);
			this.TbNameText.Name = "TbNameText";
			this.TbNameText.Size = new System.Drawing.Size(184, 20);
			this.TbNameText.TabIndex = 6;
			this.TbNameText.Text = "";
			this.TbNameText.Visible = false;
			this.TbNameText.TextChanged += new System.EventHandler(this.TableListBox_SelectedIndexChanged);
			// 
			// InfoLab
			// 
			this.InfoLab.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.InfoLab.Dock = System.Windows.Forms.DockStyle.Top;
			this.InfoLab.Name = "InfoLab";
			this.InfoLab.Size = new System.Drawing.Size(392, 52);
			this.InfoLab.TabIndex = 15;
			this.InfoLab.Text = "Select the table (for a workbook, the worksheet) below.";
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-1, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabIndex = 16;
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 17;
			this.groupBox2.TabStop = false;
			// 
			// SelectTable
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox2,
																		  this.groupBox1,
																		  this.InfoLab,
																		  this.TableListBox,
																		  this.ColLab,
																		  this.ColCom,
																		  this.FirsRowLab,
																		  this.FirstRowText,
																		  this.LastRowLab,
																		  this.LastRowText,
																		  this.NewTbCheck,
																		  this.TbNameText,
																		  this.CancelBtn,
																		  this.NextBtn,
																		  this.BackBtn});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectTable";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select table";
			this.Load += new System.EventHandler(this.SelectTable_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void SelectTable_Load(object sender, System.EventArgs e)
		{
			// Column A unless the user picks another; the wizard reads SelectedIndex + 1.
			if (ColCom.SelectedIndex == -1) ColCom.SelectedIndex = 0;
		}

		private void NewTbCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			TableListBox.Enabled = !NewTbCheck.Checked;
			TbNameText.Enabled = NewTbCheck.Checked;
			// The source of the name has just switched, so the check reruns. For example, ticking
			// the box while TbNameText is empty disables Next even if a list row was selected.
			TableListBox_SelectedIndexChanged(sender, e);
		}

		private void TableListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Next reads the selected name (or the new name), so it stays disabled without one;
			// clearing the list lands here too.
			if (NewTbCheck.Checked ? TbNameText.Text != "" : TableListBox.SelectedIndex != -1)
				ChangedClick(this, new EventArgs());
			else
				NextBtn.Enabled = false;
		}

		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			this.Close();
			BackClick(this, new EventArgs());
		}

		private void NextBtn_Click(object sender, System.EventArgs e)
		{
			// Hidden, not closed, so the page keeps its controls and selection and can be shown
			// again.
			this.Hide();
			NextClick(this, new EventArgs());
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			// Only raises the event; the form stays open until the subscriber closes it.
			CancelClick(this, new EventArgs());
		}
	}
}
