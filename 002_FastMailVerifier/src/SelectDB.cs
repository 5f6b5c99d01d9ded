/*
 * Drives one wizard step by raising events and leaving navigation to whoever subscribes. Clicks on
 * Select, Back, Next and Cancel, and any change to the DBName text, each raise exactly one event.
 * Next starts disabled, and nothing in this class enables it, so a subscriber has to do it through
 * the public NextBtn field, typically after it has set DBName. Back closes the form, while Next
 * only hides it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Wizard step for choosing the database file or connection. Select raises SelDbClick and the
	/// wizard writes its choice into DBName; a change of DBName raises ChangedClick. The other
	/// file or connection pages derive from this one and set their own caption.
	/// </summary>
	public class SelectDB : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button BackBtn;
		public System.Windows.Forms.Button NextBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Button SelDbBtn;
		/// <summary>
		/// Read-only to the user, so its text changes only when code assigns it, and each such
		/// assignment raises ChangedClick.
		/// </summary>
		public System.Windows.Forms.TextBox DBName;
		public System.Windows.Forms.Label InfoLab;
		private System.Windows.Forms.Label DBNameLab;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;

		public delegate void NextHandler(object sender, System.EventArgs args);
		public event NextHandler NextClick;
		public delegate void BackHandler(object sender, System.EventArgs args);
		public event BackHandler BackClick;
		public delegate void CancelHandler(object sender, System.EventArgs args);
		public event CancelHandler CancelClick;
		public delegate void ChangedHandler(object sender, System.EventArgs args);
		public event ChangedHandler ChangedClick;
		public delegate void SelDbHandler(object sender, System.EventArgs args);
		public event SelDbHandler SelDbClick;

		public SelectDB()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.BackBtn = new System.Windows.Forms.Button();
			this.NextBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SelDbBtn = new System.Windows.Forms.Button();
			this.DBName = new System.Windows.Forms.TextBox();
			this.InfoLab = new System.Windows.Forms.Label();
			this.DBNameLab = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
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
			// SelDbBtn
			// 
			this.SelDbBtn.Location = new System.Drawing.Point(288, 128);
			this.SelDbBtn.Name = "SelDbBtn";
			this.SelDbBtn.Size = new System.Drawing.Size(96, 24);
			this.SelDbBtn.TabIndex = 2;
			this.SelDbBtn.Text = "Select";
			this.SelDbBtn.Click += new System.EventHandler(this.SelDbBtn_Click);
			// 
			// DBName
			// 
			this.DBName.Location = new System.Drawing.Point(8, 100);
			this.DBName.Name = "DBName";
			this.DBName.ReadOnly = true;
			this.DBName.Size = new System.Drawing.Size(376, 20);
			this.DBName.TabIndex = 1;
			this.DBName.Text = "";
			this.DBName.TextChanged += new System.EventHandler(this.DBName_TextChanged);
			// 
			// InfoLab
			// 
			this.InfoLab.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.InfoLab.Dock = System.Windows.Forms.DockStyle.Top;
			this.InfoLab.Name = "InfoLab";
			this.InfoLab.Size = new System.Drawing.Size(392, 52);
			this.InfoLab.TabIndex = 6;
			this.InfoLab.Text = "Press Select to choose the database file, or for a Data Link the data source.";
			// 
			// DBNameLab
			// 
			this.DBNameLab.Location = new System.Drawing.Point(8, 80);
			this.DBNameLab.Name = "DBNameLab";
			this.DBNameLab.Size = new System.Drawing.Size(200, 16);
			this.DBNameLab.TabIndex = 7;
			this.DBNameLab.Text = "Database";
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-1, 228);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(395, 4);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Location = new System.Drawing.Point(-1, 48);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(395, 4);
			this.groupBox2.TabIndex = 9;
			this.groupBox2.TabStop = false;
			// 
			// SelectDB
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 269);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox2,
																		  this.groupBox1,
																		  this.InfoLab,
																		  this.DBNameLab,
																		  this.DBName,
																		  this.SelDbBtn,
																		  this.CancelBtn,
																		  this.NextBtn,
																		  this.BackBtn});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectDB";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Select database";
			this.ResumeLayout(false);

		}
		#endregion

		private void SelDbBtn_Click(object sender, System.EventArgs e)
		{
			SelDbClick(this, new EventArgs());
		}

		private void DBName_TextChanged(object sender, System.EventArgs e)
		{
			ChangedClick(this, new EventArgs());
		}

		private void BackBtn_Click(object sender, System.EventArgs e)
		{
			this.Close();
			// Close rather than Hide: going back ends this page, whereas Next hides it so it can
			// be shown again with its choice intact.
			BackClick(this, new EventArgs());
		}

		private void NextBtn_Click(object sender, System.EventArgs e)
		{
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
