/*
 * Shows a text file as a grid preview and then loads it into a DataTable. Every option control
 * writes its setting into the shared TextFr object and calls RefreshPrev, which reruns ImportText
 * in preview mode against FileName. ImportText pulls one record at a time from GetRaw, which
 * splits a line and rejoins fields wrapped in the text qualifier; LeaveCommas then strips the
 * qualifiers. The Load handler must create TextFr before any handler or import reads it, and the
 * caller sets FileName before showing the dialog and reads PrevTable after an OK result.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SylaRa;
using System.IO;
using System.Data;
using System.Text.RegularExpressions;
using ADODB;
using System.Threading;
using System.Globalization;

namespace FastMailVerifier {
	
	public class LoadFormat : System.Windows.Forms.Form {
		private System.Windows.Forms.DataGrid ImpDataGrid;
		public System.Windows.Forms.TextBox QualText;
		private System.Windows.Forms.Label QualLab;
		public System.Windows.Forms.CheckBox HaveQcheck;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox WidthText;
		private System.Windows.Forms.Label WidthLab;
		private System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.RadioButton SpaceRadio;
		public System.Windows.Forms.RadioButton SemiRadio;
		public System.Windows.Forms.TextBox OtherSep;
		public System.Windows.Forms.RadioButton CommaRadio;
		public System.Windows.Forms.CheckBox FirstColNameCheck;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.CheckBox FixedCheck;
		public System.Windows.Forms.RadioButton TabRBtn;
		public System.Windows.Forms.RadioButton OtherRBtn;
		private System.Windows.Forms.Button LoadBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Label label4;
		
		/// <summary>
		/// Holds the separator, qualifier, width and header settings; control handlers write it and
		/// ImportText reads it on every refresh.
		/// </summary>
		public TextFormat TextFr;
		private DataSource source;
		private DataSource destination;
		/// <summary>
		/// Path opened afresh by each ImportText call.
		/// </summary>
		public string FileName;
		private DataConverter converter;
		private ADODB.Recordset rec;
		/// <summary>
		/// Sum of the counters reported to OnPrgs.
		/// </summary>
		private int Count;
	/// <summary>
	/// Replaced by a new table on each ImportText call that gets past the first record; it is the
	/// grid's data source.
	/// </summary>
	public	System.Data.DataTable PrevTable;
		private System.ComponentModel.Container components = null;

			public LoadFormat()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LoadFormat));
			this.ImpDataGrid = new System.Windows.Forms.DataGrid();
			this.QualText = new System.Windows.Forms.TextBox();
			this.QualLab = new System.Windows.Forms.Label();
			this.HaveQcheck = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.WidthText = new System.Windows.Forms.TextBox();
			this.WidthLab = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.TabRBtn = new System.Windows.Forms.RadioButton();
			this.OtherRBtn = new System.Windows.Forms.RadioButton();
			this.SpaceRadio = new System.Windows.Forms.RadioButton();
			this.SemiRadio = new System.Windows.Forms.RadioButton();
			this.OtherSep = new System.Windows.Forms.TextBox();
			this.CommaRadio = new System.Windows.Forms.RadioButton();
			this.FirstColNameCheck = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.FixedCheck = new System.Windows.Forms.CheckBox();
			this.LoadBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ImpDataGrid)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ImpDataGrid
			// 
			this.ImpDataGrid.AllowSorting = false;
			this.ImpDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ImpDataGrid.CaptionVisible = false;
			this.ImpDataGrid.DataMember = "";
			this.ImpDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ImpDataGrid.Location = new System.Drawing.Point(12, 152);
			this.ImpDataGrid.Name = "ImpDataGrid";
			this.ImpDataGrid.PreferredColumnWidth = 160;
			this.ImpDataGrid.ReadOnly = true;
			this.ImpDataGrid.RowHeaderWidth = 20;
			this.ImpDataGrid.Size = new System.Drawing.Size(424, 164);
			this.ImpDataGrid.TabIndex = 36;
			this.ImpDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImpDataGrid_MouseDown);
			this.ImpDataGrid.Click += new System.EventHandler(this.ImpDataGrid_Click);
			this.ImpDataGrid.Navigate += new System.Windows.Forms.NavigateEventHandler(this.ImpDataGrid_Navigate);
			this.ImpDataGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ImpDataGrid_MouseMove);
			// 
			// QualText
			// 
			this.QualText.Enabled = false;
			this.QualText.Location = new System.Drawing.Point(380, 104);
			this.QualText.MaxLength = 1;
			this.QualText.Name = "QualText";
			this.QualText.Size = new System.Drawing.Size(33, 20);
			this.QualText.TabIndex = 32;
			this.QualText.Text = @"""";
			this.QualText.TextChanged += new System.EventHandler(this.QualText_TextChanged);
			// 
			// QualLab
			// 
			this.QualLab.Enabled = false;
			this.QualLab.Location = new System.Drawing.Point(256, 108);
			this.QualLab.Name = "QualLab";
			this.QualLab.Size = new System.Drawing.Size(98, 16);
			this.QualLab.TabIndex = 31;
			this.QualLab.Text = "Text qualifier";
			// 
			// HaveQcheck
			// 
			this.HaveQcheck.Location = new System.Drawing.Point(188, 100);
			this.HaveQcheck.Name = "HaveQcheck";
			this.HaveQcheck.Size = new System.Drawing.Size(22, 23);
			this.HaveQcheck.TabIndex = 30;
			this.HaveQcheck.CheckedChanged += new System.EventHandler(this.HaveQcheck_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 16);
			this.label1.TabIndex = 29;
			this.label1.Text = "Have text qualifier";
			// 
			// WidthText
			// 
			this.WidthText.Enabled = false;
			this.WidthText.Location = new System.Drawing.Point(260, 4);
			this.WidthText.Name = "WidthText";
			this.WidthText.Size = new System.Drawing.Size(80, 20);
			this.WidthText.TabIndex = 27;
			this.WidthText.Text = "3";
			this.WidthText.Visible = false;
			this.WidthText.TextChanged += new System.EventHandler(this.WidthText_TextChanged);
			this.WidthText.Validating += new System.ComponentModel.CancelEventHandler(this.WidthText_Validating);
			// 
			// WidthLab
			// 
			this.WidthLab.Enabled = false;
			this.WidthLab.Location = new System.Drawing.Point(172, 4);
			this.WidthLab.Name = "WidthLab";
			this.WidthLab.Size = new System.Drawing.Size(72, 17);
			this.WidthLab.TabIndex = 28;
			this.WidthLab.Text = "Width";
			this.WidthLab.Visible = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.TabRBtn);
			this.groupBox1.Controls.Add(this.OtherRBtn);
			this.groupBox1.Controls.Add(this.SpaceRadio);
			this.groupBox1.Controls.Add(this.SemiRadio);
			this.groupBox1.Controls.Add(this.OtherSep);
			this.groupBox1.Controls.Add(this.CommaRadio);
			this.groupBox1.Location = new System.Drawing.Point(8, 28);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(428, 67);
			this.groupBox1.TabIndex = 26;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Column separator";
			// 
			// TabRBtn
			// 
			this.TabRBtn.Location = new System.Drawing.Point(12, 36);
			this.TabRBtn.Name = "TabRBtn";
			this.TabRBtn.Size = new System.Drawing.Size(52, 16);
			this.TabRBtn.TabIndex = 7;
			this.TabRBtn.Text = "Tab";
			this.TabRBtn.CheckedChanged += new System.EventHandler(this.TabRBtn_CheckedChanged);
			// 
			// OtherRBtn
			// 
			this.OtherRBtn.Location = new System.Drawing.Point(308, 36);
			this.OtherRBtn.Name = "OtherRBtn";
			this.OtherRBtn.Size = new System.Drawing.Size(56, 16);
			this.OtherRBtn.TabIndex = 6;
			this.OtherRBtn.Text = "Other";
			this.OtherRBtn.CheckedChanged += new System.EventHandler(this.OtherRBtn_CheckedChanged);
			// 
			// SpaceRadio
			// 
			this.SpaceRadio.Location = new System.Drawing.Point(240, 36);
			this.SpaceRadio.Name = "SpaceRadio";
			this.SpaceRadio.Size = new System.Drawing.Size(56, 16);
			this.SpaceRadio.TabIndex = 5;
			this.SpaceRadio.Text = "Space";
			this.SpaceRadio.CheckedChanged += new System.EventHandler(this.SpaceRadio_CheckedChanged);
			// 
			// SemiRadio
			// 
			this.SemiRadio.Checked = true;
			this.SemiRadio.Location = new System.Drawing.Point(72, 36);
			this.SemiRadio.Name = "SemiRadio";
			this.SemiRadio.Size = new System.Drawing.Size(76, 16);
			this.SemiRadio.TabIndex = 3;
			this.SemiRadio.TabStop = true;
			this.SemiRadio.Text = "Semicolon";
			this.SemiRadio.CheckedChanged += new System.EventHandler(this.SemiRadio_CheckedChanged);
			// 
			// OtherSep
			// 
			this.OtherSep.Enabled = false;
			this.OtherSep.Location = new System.Drawing.Point(372, 32);
			this.OtherSep.MaxLength = 1;
			this.OtherSep.Name = "OtherSep";
			this.OtherSep.Size = new System.Drawing.Size(33, 20);
			this.OtherSep.TabIndex = 0;
			this.OtherSep.Text = "";
			this.OtherSep.TextChanged += new System.EventHandler(this.OtherSep_TextChanged);
			// 
			// CommaRadio
			// 
			this.CommaRadio.Location = new System.Drawing.Point(160, 36);
			this.CommaRadio.Name = "CommaRadio";
			this.CommaRadio.Size = new System.Drawing.Size(68, 16);
			this.CommaRadio.TabIndex = 4;
			this.CommaRadio.Text = "Comma";
			this.CommaRadio.CheckedChanged += new System.EventHandler(this.CommaRadio_CheckedChanged);
			// 
			// FirstColNameCheck
			// 
			this.FirstColNameCheck.Checked = true;
			this.FirstColNameCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.FirstColNameCheck.Location = new System.Drawing.Point(188, 124);
			this.FirstColNameCheck.Name = "FirstColNameCheck";
			this.FirstColNameCheck.Size = new System.Drawing.Size(22, 23);
			this.FirstColNameCheck.TabIndex = 25;
			this.FirstColNameCheck.CheckedChanged += new System.EventHandler(this.FirstColNameCheck_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 128);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(164, 16);
			this.label3.TabIndex = 24;
			this.label3.Text = "First row contains field names";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 4);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 23;
			this.label2.Text = "Fixed width";
			this.label2.Visible = false;
			// 
			// FixedCheck
			// 
			this.FixedCheck.Location = new System.Drawing.Point(128, 4);
			this.FixedCheck.Name = "FixedCheck";
			this.FixedCheck.Size = new System.Drawing.Size(22, 22);
			this.FixedCheck.TabIndex = 22;
			this.FixedCheck.Visible = false;
			this.FixedCheck.CheckedChanged += new System.EventHandler(this.FixedCheck_CheckedChanged);
			// 
			// LoadBtn
			// 
			this.LoadBtn.Enabled = false;
			this.LoadBtn.Location = new System.Drawing.Point(252, 324);
			this.LoadBtn.Name = "LoadBtn";
			this.LoadBtn.Size = new System.Drawing.Size(72, 24);
			this.LoadBtn.TabIndex = 33;
			this.LoadBtn.Text = "Load";
			this.LoadBtn.Click += new System.EventHandler(this.LoadBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(340, 324);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 34;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(348, 120);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(28, 16);
			this.label4.TabIndex = 35;
			this.label4.Text = "label4";
			this.label4.Visible = false;
			// 
			// LoadFormat
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(448, 353);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		this.label4,
																		this.CancelBtn,
																		this.LoadBtn,
																		this.QualText,
																		this.QualLab,
																		this.HaveQcheck,
																		this.label1,
																		this.WidthText,
																		this.WidthLab,
																		this.groupBox1,
																		this.FirstColNameCheck,
																		this.label3,
																		this.label2,
																		this.FixedCheck,
																		this.ImpDataGrid});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoadFormat";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Load";
			this.Load += new System.EventHandler(this.LoadFormat_Load);
			this.Activated += new System.EventHandler(this.LoadFormat_Activated);
			((System.ComponentModel.ISupportInitialize)(this.ImpDataGrid)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// TextFr is created here, before the first preview, because every control handler and
		/// ImportText read it. If the first preview fails, the dialog closes.
		/// </summary>
		private void LoadFormat_Load(object sender, System.EventArgs e)
		{
			//init text format
			TextFr = new TextFormat();
			//refresh preview
			try{
				ImportText(false);
			}catch(Exception)
			{
				MessageBox.Show(this,"Invalid format or file is empty","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				this.Close();
				return;
			}
			if (PrevTable != null)
			{
				ImpDataGrid.DataSource = PrevTable;
				LoadBtn.Enabled = true;
			}
			else
			{
				LoadBtn.Enabled = false;
			}
			
		}

		/// <summary>
		/// Unlike the Load handler, a failed refresh keeps the dialog open and does not rebind the
		/// grid.
		/// </summary>
		private void RefreshPrev()
		{
			try{
				ImportText(false);
			}catch(Exception)
			{
				MessageBox.Show(this,"Invalid format or file is empty","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if (PrevTable != null)
			{
				ImpDataGrid.DataSource = PrevTable;
				LoadBtn.Enabled = true;
			}
			else
			{
				LoadBtn.Enabled = false;
			}
		}

		private void FixedCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			//disable/enable controls
			WidthText.Enabled = FixedCheck.Checked;
			TextFr.FixedWidth = FixedCheck.Checked;

			// Fixed-width mode splits on runs of spaces, so the separator choices are disabled
			// while it is on.
			TabRBtn.Enabled = FixedCheck.Checked ? false:true;
			SemiRadio.Enabled = FixedCheck.Checked ? false:true;
			CommaRadio.Enabled =  FixedCheck.Checked ? false:true;
			SpaceRadio.Enabled = FixedCheck.Checked ? false:true;
			OtherRBtn.Enabled = FixedCheck.Checked ? false:true;
			OtherSep.Enabled = FixedCheck.Checked ? false:OtherRBtn.Checked;


			RefreshPrev();
			
		}

		private void WidthText_TextChanged(object sender, System.EventArgs e)
		{
			int val;
			//check value
			try{
				val = int.Parse(WidthText.Text);
			}catch(Exception)
			{
				MessageBox.Show(this,"Width not valid!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);	
				// Setting the text raises this handler again with "3", which parses and triggers a
				// refresh.
				WidthText.Text = "3";
				return;
			}
			// Accepts any integer below 1000, including zero and negative values.
			if (val < 1000)
			{
				TextFr.Width = val;
				RefreshPrev();
			}
			else
			{
				MessageBox.Show(this,"Width not valid! It must be less then 1000.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);	
			}

		}

		private void TabRBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking the previously selected radio button also raises CheckedChanged. Acting
			// only on the checked state keeps this to one refresh per switch, and each separator
			// handler below follows the same rule.
			if (TabRBtn.Checked)
			{
				TextFr.FieldSeparator ='\t';
				RefreshPrev();
			}
		}

		private void SemiRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if (SemiRadio.Checked)
			{
				TextFr.FieldSeparator =';';
				RefreshPrev();
			}
		}

		private void CommaRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if (CommaRadio.Checked)
			{
				TextFr.FieldSeparator =',';
				RefreshPrev();
			}
		}

		private void SpaceRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if (SpaceRadio.Checked)
			{
				TextFr.FieldSeparator =' ';
				RefreshPrev();
			}
		}

		private void HaveQcheck_CheckedChanged(object sender, System.EventArgs e)
		{
			//disable/enable controls
			QualText.Enabled = HaveQcheck.Checked;
			// If the box held another character, this assignment raises QualText_TextChanged,
			// which stores the qualifier and refreshes before this handler refreshes again.
			if (QualText.Enabled)
				QualText.Text = "\"";
			TextFr.HaveTextQualifier = HaveQcheck.Checked;
			RefreshPrev();
		}

		private void FirstColNameCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			TextFr.IncludeFieldName = FirstColNameCheck.Checked;
			RefreshPrev();
		}

		private void QualText_TextChanged(object sender, System.EventArgs e)
		{
			// An emptied box leaves the previous qualifier in TextFr.
			if (QualText.Text.Length != 0)
			{
				TextFr.TextQualifier = QualText.Text[0];
				RefreshPrev();
			}

		}

		private void OtherRBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			OtherSep.Enabled = OtherRBtn.Checked;
			// Choosing Other while the box is empty keeps the previous separator until a character
			// is typed.
			if (OtherRBtn.Checked && OtherSep.Text.Length != 0)
			{
				TextFr.FieldSeparator = OtherSep.Text[0];
			 RefreshPrev();
			}
		}

		private void OtherSep_TextChanged(object sender, System.EventArgs e)
		{
			// An emptied box leaves the previous separator in TextFr.
			if (OtherSep.Text.Length != 0)
			{
				TextFr.FieldSeparator = OtherSep.Text[0];
				RefreshPrev();
			}
		}

		/// <summary>
		/// The button is enabled only after a preview table exists. ImportText(true) then builds a
		/// fresh table holding every record, and the OK result tells the caller to read PrevTable.
		/// </summary>
		private void LoadBtn_Click(object sender, System.EventArgs e)
		{
			PrevTable.Rows.Clear();
			this.Cursor = Cursors.WaitCursor;
			try{
				ImportText(true);
			}catch(Exception ex)
			{
				// A failed load is shown and the dialog stays open.
				this.Cursor = Cursors.Default;
				MessageBox.Show(this,ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			this.Cursor = Cursors.Default;
this.DialogResult = DialogResult.OK;
			this.Close();
		}
	
		private void OnPrgs(object sender,ProgressEventArgs args)
		{
			Count+=args.Counter;
		}
		
		private void OnInitPrgs(object sender,InitProgressEventArgs args)
		{
		}
		private void OnPrgsCompleted(object sender,EventArgs args)
		{
		}

		private void OnConverterError(object sender, ErrorArgs args)
		{
			MessageBox.Show(this,args.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			
		}

		private void LoadFormat_Activated(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Returns the fields of the next non-blank line, or null at end of file. When qualifiers
		/// are on, fields are rejoined. For example, with separator ',' and qualifier '"', the line
		/// a,"b,c",d splits into a, "b, c", d, and the gluing loop rebuilds a, "b,c", d.
		/// </summary>
		private string[] GetRaw(TextFormat format,ref StreamReader rd)
		{
			//method to read text delimited fields
			string buffer = rd.ReadLine();
			// Only truly empty lines are skipped; a line of spaces is a record. ReadLine returns
			// null at end of file, which ends the loop.
			while (buffer=="")
				buffer = rd.ReadLine();
			if (buffer == null) return null;
			string[] retRes;
			char[] splitter=new char[1];
			string buff;
			splitter[0] = format.FieldSeparator;
			// Fixed width means fields are separated by runs of exactly Width spaces, not by
			// column positions. With Width 3, "ab   cd" gives ab, cd, and six spaces between the
			// two give ab, an empty field, cd.
			if (format.FixedWidth)
			{
				buff = "".ToString();
				for (int i=0; i<format.Width; i++)
				{
					buff +=" "; 
				}
				retRes = SplitString(buff,buffer);
			}
			else
				retRes = buffer.Split(splitter);
			//join fields if there are delimiters inside the fields
			if (format.HaveTextQualifier)
			{
				// Both Split and SplitString return at least one piece, so the last index is
				// valid.
				string lastVal = retRes[retRes.Length-1].Trim();
				// An empty last field has no first character, so the qualifier test is skipped for
				// it, also after a following line is joined.
				while ((!lastVal.Equals(""))&&(lastVal[0] == format.TextQualifier)&&(lastVal[lastVal.Length-1] != format.TextQualifier))
				{
					string qBuff;
					//if this is a last column, get another line from text
					buff = rd.ReadLine();
					// At end of file the unclosed field is returned as split, without rejoining.
					if (buff == null)
					{
						//there are no more lines in the file, exit method
						return retRes;
					}
					// The next line is appended with no separator or line break between them, so
					// the break inside a quoted field is lost.
					buffer +=buff;
					if (format.FixedWidth)
					{
						qBuff = "".ToString();
						for (int i=0; i<format.Width; i++)
						{
							qBuff +=" "; 
						}
						retRes = SplitString(qBuff,buffer);
					}
					else
						retRes = buffer.Split(splitter);
					lastVal = retRes[retRes.Length-1].Trim();
				}
				ArrayList resList = new ArrayList();
				// A single piece needs no rejoining.
				if (retRes.Length >1)
				{
					for (int i = 0;i<retRes.Length;i++)
					{
						string tmpItem = retRes[i];
						// The next piece is glued back on with the separator while the field so
						// far opens with the qualifier and does not yet close with it, so that a
						// quoted field holding separators (even empty pieces) is whole again and
						// unquoted pieces stay apart. The first test stops at the last piece, which
						// is kept whether or not it was glued.
						while((i+1<retRes.Length)&&(tmpItem.Trim().StartsWith(format.TextQualifier.ToString()))&&((tmpItem.Trim().Length==1)||(!tmpItem.Trim().EndsWith(format.TextQualifier.ToString()))))
						{
							tmpItem = tmpItem+format.FieldSeparator.ToString()+retRes[i+1];
							i++;
						}
						resList.Add(tmpItem);
					}
					retRes = (string[])resList.ToArray(typeof(string));
				}
			}
			return retRes;
		}

		private string[] SplitString(string Delimiter,string input)
		{
			// The delimiter is used as a regular expression pattern, which for a run of spaces
			// matches literally.
			Regex reg = new Regex(@Delimiter);
			string[] psplit = reg.Split(input);
			ArrayList parr = new ArrayList();
			// Pieces identical to the delimiter are dropped, while empty pieces are kept.
			foreach (string st in psplit)
			if (st != Delimiter)
				parr.Add(st);
			return (string[])parr.ToArray(typeof(string));
		}
		/// <summary>
		/// With all false, the table holds the first data record plus at most 25 more; with all
		/// true, every record to end of file. Failures are raised as exceptions for the callers to
		/// show.
		/// </summary>
		public void ImportText(bool all)
		{
			
			// This switches the culture of the whole calling thread, usually the UI thread, until
			// the method returns or throws.
			CultureInfo current = new CultureInfo("en-US");
			CultureInfo previous = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = current;
			try{

			
		   
			//read from a file - import file for given table, using format object	
			
			string file = this.FileName;
			
			TextFormat format = this.TextFr;
			if (format == null) throw new ConvException(105,"ExportToText","Text format is missing");
		   				StreamReader rd;
				char[] splitter=new char[1];	
				splitter[0] = format.FieldSeparator;

				
				try{
					// The true argument lets the reader detect the encoding from a byte order
					// mark.
					rd = new StreamReader(file,true);
				}catch(Exception)
				{
					throw new ConvException(124,"Text import","Error opening source file. Please verify if file exists or access permissions.");
				}
				// A record or a column name that fails closes the reader too.
				try{
				string[] col = GetRaw(format,ref rd);
				if (col == null)
				{
					rd.Close();
					throw new ConvException(124,"Text import","File is empty or invalid file format!");
				}
				// The first record fixes the column count; longer later records are cut, and
				// shorter ones leave the remaining cells DBNull.
				int colCount = col.GetLength(0);
				//create a datatable			
				PrevTable = new DataTable("Table");
				int i;
				if (format.IncludeFieldName)
				{
					//there is a columne that contains col names ..
					for(i=0;i<colCount;i++)
					{
						// Names are compared before qualifiers are stripped. A repeated name is
						// replaced by Field plus its zero-based position, so the header a,b,a
						// gives columns a, b, Field2.
						bool alreadyexists = false;
						for (int j=0;j<i;j++)
						{
							if (col[j].Equals(col[i]))
								alreadyexists = true;
						}
						if (!alreadyexists)
							PrevTable.Columns.Add(LeaveCommas(col[i],format.HaveTextQualifier,format.TextQualifier),Type.GetType("System.String"));
						else 
							PrevTable.Columns.Add("Field"+i.ToString(),Type.GetType("System.String"));
					}
					// The header record is consumed, so data starts with the next record.
					col = GetRaw(format,ref rd);
				}
				else
				{
					//add field names as Col+i
					for (int j=0;j<colCount;j++)
					{
						PrevTable.Columns.Add("Col"+j.ToString(),Type.GetType("System.String"));
					}
				}

				new FileInfo(file);
			
				//add datarows
				
			if (col == null) 
			{
				rd.Close();
				return;
			}
				DataRow newRow = PrevTable.NewRow();
				//process first line
				
				for (i=0;i < colCount;i++)
				{
					if (i < col.Length)
					{
						newRow[i] = LeaveCommas(col[i],format.HaveTextQualifier,format.TextQualifier);
					}
				}
				PrevTable.Rows.Add(newRow);	
				int cont =0;
				col = GetRaw(format,ref rd);

				// The count starts at zero after the first row is added and runs to 24, so a
				// preview shows up to 26 rows in all.
				while (((cont<=24) || all)&&(col !=null))
				{
					newRow = PrevTable.NewRow();	
					for (int j=0;j<colCount;j++)
					{
						if (j < col.Length)
							newRow[j] = LeaveCommas(col[j],format.HaveTextQualifier,format.TextQualifier);
					}
					PrevTable.Rows.Add(newRow);
					cont++;

					col = GetRaw(format,ref rd);

				}
				
			rd.Close();
				}catch(Exception)
				{
					rd.Close();
					throw;
				}
			}finally{
				Thread.CurrentThread.CurrentCulture = previous;
			}
		}

		
		/// <summary>
		/// Strips qualifiers only when the trimmed text starts with one and its next occurrence is
		/// the last character. For example, "ab" becomes ab, while "a"b" and a lone " stay
		/// unchanged. A stripped value comes back trimmed, and any other value comes back as given.
		/// </summary>
		private string LeaveCommas(string str,bool HaveTextQualifier,char TextQualifier)
		{
			//strip surrounding text qualifiers
			string res = "".ToString();
			if (HaveTextQualifier)
			{
				if ((str.Trim().IndexOf(TextQualifier) == 0) && (str.Trim().IndexOf(TextQualifier,1) == str.Trim().Length-1))
				{
					res = str.Trim().Remove(0,1);
					res = res.Remove(res.Length-1,1);
					return res;
				}
			} 
			return str;
		}

		/// <summary>
		/// Holds focus in the box for text that is not a number or for values above 1000.
		/// </summary>
		private void WidthText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int val;
			//check value
			try{
				val = int.Parse(WidthText.Text);
			}catch(Exception)
			{
				MessageBox.Show(this,"Width not valid!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				e.Cancel = true;
				return;
			}
			if (val > 1000)
			{
				MessageBox.Show(this,"Width not valid! It must be less then 1000.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);	
				e.Cancel = true;
			}
		}


		#region ignorable events
		private void ImpDataGrid_Navigate(object sender, System.Windows.Forms.NavigateEventArgs ne)
		{
		
		}

		private void ImpDataGrid_Click(object sender, System.EventArgs e)
		{
		
		}

		private void ImpDataGrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		
		}

		private void ImpDataGrid_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			
		}
		#endregion

	}
	
}
