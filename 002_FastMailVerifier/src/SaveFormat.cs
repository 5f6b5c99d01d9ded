/*
 * A dialog that lets the user choose a text layout and writes rows of a DataTable to FileName in
 * that layout. The layout can use a separator or a fixed width, an optional text qualifier and an
 * optional header row. The caller must set TextFr, Data, MainList, saveOpt and FileName before the
 * form loads, because Load reads them at once. Each control handler writes its setting into TextFr
 * and calls RefreshPrev, which rebuilds the whole export into the StringWriter sw and shows it in
 * PrevText. Save writes sw as it stands. Rows come from MainList items whose ItemData result
 * matches saveOpt, and each item's DataIndex picks the DataTable row.
 */
namespace FastMailVerifier
{
	using System;
    using System.Data;
    using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;
	using System.Data.OleDb;
	using System.Threading;
	using System.IO;

	public class SaveFormat : System.Windows.Forms.Form
	{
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
		private System.Windows.Forms.TextBox PrevText;
		/// <summary>
		/// Layout settings that the handlers update and ExportToText reads.
		/// </summary>
		public SylaRa.TextFormat TextFr;
		private SylaRa.DataSource source;
		private SylaRa.DataSource destination;
		public string FileName;
		private SylaRa.DataConverter converter;
		/// <summary>
		/// Source rows, indexed by the DataIndex of each item's ItemData in MainList.
		/// </summary>
		public DataTable Data;
        private ADODB.Recordset rec;
		private int Count;
		/// <summary>
		/// Holds the latest export text; each ExportToText call replaces it, and Save writes it
		/// out.
		/// </summary>
		private System.IO.StringWriter sw;
		/// <summary>
		/// Selects which list items ExportToText includes; ItemTypeEnum.Null includes every item.
		/// </summary>
		public ItemTypeEnum saveOpt;
		/// <summary>
		/// Each item must carry an ItemData in Tag, and the item order sets the order of the output
		/// lines.
		/// </summary>
		public ListView MainList;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SaveFormat()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SaveFormat));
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
			this.PrevText = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// QualText
			// 
			this.QualText.Enabled = false;
			this.QualText.Location = new System.Drawing.Point(336, 104);
			this.QualText.MaxLength = 1;
			this.QualText.Name = "QualText";
			this.QualText.Size = new System.Drawing.Size(33, 20);
			this.QualText.TabIndex = 32;
			this.QualText.Text = "\"";
			this.QualText.TextChanged += new System.EventHandler(this.QualText_TextChanged);
			// 
			// QualLab
			// 
			this.QualLab.Enabled = false;
			this.QualLab.Location = new System.Drawing.Point(228, 104);
			this.QualLab.Name = "QualLab";
			this.QualLab.Size = new System.Drawing.Size(98, 23);
			this.QualLab.TabIndex = 31;
			this.QualLab.Text = "Text qualifier";
			// 
			// HaveQcheck
			// 
			this.HaveQcheck.Location = new System.Drawing.Point(188, 104);
			this.HaveQcheck.Name = "HaveQcheck";
			this.HaveQcheck.Size = new System.Drawing.Size(22, 23);
			this.HaveQcheck.TabIndex = 30;
			this.HaveQcheck.CheckedChanged += new System.EventHandler(this.HaveQcheck_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 108);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(102, 19);
			this.label1.TabIndex = 29;
			this.label1.Text = "Have text qualifier";
			// 
			// WidthText
			// 
			this.WidthText.Enabled = false;
			this.WidthText.Location = new System.Drawing.Point(265, 4);
			this.WidthText.Name = "WidthText";
			this.WidthText.Size = new System.Drawing.Size(80, 20);
			this.WidthText.TabIndex = 27;
			this.WidthText.Text = "3";
			this.WidthText.Visible = false;
			this.WidthText.Validating += new System.ComponentModel.CancelEventHandler(this.WidthText_Validating);
			this.WidthText.TextChanged += new System.EventHandler(this.WidthText_TextChanged);
			// 
			// WidthLab
			// 
			this.WidthLab.Enabled = false;
			this.WidthLab.Location = new System.Drawing.Point(176, 4);
			this.WidthLab.Name = "WidthLab";
			this.WidthLab.Size = new System.Drawing.Size(72, 17);
			this.WidthLab.TabIndex = 28;
			this.WidthLab.Text = "Width";
			this.WidthLab.Visible = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.TabRBtn,
																				   this.OtherRBtn,
																				   this.SpaceRadio,
																				   this.SemiRadio,
																				   this.OtherSep,
																				   this.CommaRadio});
			this.groupBox1.Location = new System.Drawing.Point(8, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(432, 67);
			this.groupBox1.TabIndex = 26;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Column separator";
			// 
			// TabRBtn
			// 
			this.TabRBtn.Location = new System.Drawing.Point(8, 32);
			this.TabRBtn.Name = "TabRBtn";
			this.TabRBtn.Size = new System.Drawing.Size(52, 17);
			this.TabRBtn.TabIndex = 7;
			this.TabRBtn.Text = "Tab";
			this.TabRBtn.CheckedChanged += new System.EventHandler(this.TabRBtn_CheckedChanged);
			// 
			// OtherRBtn
			// 
			this.OtherRBtn.Location = new System.Drawing.Point(300, 32);
			this.OtherRBtn.Name = "OtherRBtn";
			this.OtherRBtn.Size = new System.Drawing.Size(78, 20);
			this.OtherRBtn.TabIndex = 6;
			this.OtherRBtn.Text = "Other";
			this.OtherRBtn.CheckedChanged += new System.EventHandler(this.OtherRBtn_CheckedChanged);
			// 
			// SpaceRadio
			// 
			this.SpaceRadio.Location = new System.Drawing.Point(232, 32);
			this.SpaceRadio.Name = "SpaceRadio";
			this.SpaceRadio.Size = new System.Drawing.Size(56, 20);
			this.SpaceRadio.TabIndex = 5;
			this.SpaceRadio.Text = "Space";
			this.SpaceRadio.CheckedChanged += new System.EventHandler(this.SpaceRadio_CheckedChanged);
			// 
			// SemiRadio
			// 
			this.SemiRadio.Checked = true;
			this.SemiRadio.Location = new System.Drawing.Point(68, 32);
			this.SemiRadio.Name = "SemiRadio";
			this.SemiRadio.Size = new System.Drawing.Size(76, 20);
			this.SemiRadio.TabIndex = 3;
			this.SemiRadio.TabStop = true;
			this.SemiRadio.Text = "Semicolon";
			this.SemiRadio.CheckedChanged += new System.EventHandler(this.SemiRadio_CheckedChanged);
			// 
			// OtherSep
			// 
			this.OtherSep.Enabled = false;
			this.OtherSep.Location = new System.Drawing.Point(388, 32);
			this.OtherSep.MaxLength = 1;
			this.OtherSep.Name = "OtherSep";
			this.OtherSep.Size = new System.Drawing.Size(33, 20);
			this.OtherSep.TabIndex = 0;
			this.OtherSep.Text = "";
			this.OtherSep.TextChanged += new System.EventHandler(this.OtherSep_TextChanged);
			// 
			// CommaRadio
			// 
			this.CommaRadio.Location = new System.Drawing.Point(156, 32);
			this.CommaRadio.Name = "CommaRadio";
			this.CommaRadio.Size = new System.Drawing.Size(68, 20);
			this.CommaRadio.TabIndex = 4;
			this.CommaRadio.Text = "Comma";
			this.CommaRadio.CheckedChanged += new System.EventHandler(this.CommaRadio_CheckedChanged);
			// 
			// FirstColNameCheck
			// 
			this.FirstColNameCheck.Checked = true;
			this.FirstColNameCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.FirstColNameCheck.Location = new System.Drawing.Point(188, 132);
			this.FirstColNameCheck.Name = "FirstColNameCheck";
			this.FirstColNameCheck.Size = new System.Drawing.Size(22, 23);
			this.FirstColNameCheck.TabIndex = 25;
			this.FirstColNameCheck.CheckedChanged += new System.EventHandler(this.FirstColNameCheck_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 132);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(154, 18);
			this.label3.TabIndex = 24;
			this.label3.Text = "First row contains field names";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(22, 4);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 22);
			this.label2.TabIndex = 23;
			this.label2.Text = "Fixed width";
			this.label2.Visible = false;
			// 
			// FixedCheck
			// 
			this.FixedCheck.Location = new System.Drawing.Point(133, 4);
			this.FixedCheck.Name = "FixedCheck";
			this.FixedCheck.Size = new System.Drawing.Size(22, 22);
			this.FixedCheck.TabIndex = 22;
			this.FixedCheck.Visible = false;
			this.FixedCheck.CheckedChanged += new System.EventHandler(this.FixedCheck_CheckedChanged);
			// 
			// LoadBtn
			// 
			this.LoadBtn.Location = new System.Drawing.Point(212, 308);
			this.LoadBtn.Name = "LoadBtn";
			this.LoadBtn.Size = new System.Drawing.Size(72, 24);
			this.LoadBtn.TabIndex = 33;
			this.LoadBtn.Text = "Save";
			this.LoadBtn.Click += new System.EventHandler(this.LoadBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(320, 308);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 34;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// PrevText
			// 
			this.PrevText.Location = new System.Drawing.Point(8, 156);
			this.PrevText.Multiline = true;
			this.PrevText.Name = "PrevText";
			this.PrevText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.PrevText.Size = new System.Drawing.Size(432, 144);
			this.PrevText.TabIndex = 35;
			this.PrevText.Text = "";
			this.PrevText.WordWrap = false;
			// 
			// SaveFormat
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(448, 337);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.PrevText,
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
																		  this.FixedCheck});
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveFormat";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Save";
			this.Load += new System.EventHandler(this.LoadFormat_Load);
			this.Activated += new System.EventHandler(this.LoadFormat_Activated);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion




		/// <summary>
		/// Copies TextFr into the controls, then builds the first preview. Any assignment that
		/// changes a control's value fires that control's handler, which writes the value back to
		/// TextFr and may refresh the preview several times before the final call.
		/// </summary>
		private void LoadFormat_Load(object sender, System.EventArgs e)
		{
			FixedCheck.Checked = TextFr.FixedWidth;
			WidthText.Text = TextFr.Width.ToString();
			HaveQcheck.Checked = TextFr.HaveTextQualifier;
			QualText.Text = TextFr.TextQualifier.ToString();
			FirstColNameCheck.Checked = TextFr.IncludeFieldName;
			// Known separators map to their radio buttons, and any other character selects Other.
			// For '|', checking OtherRBtn fires its handler first; then setting OtherSep to "|"
			// fires OtherSep_TextChanged, which sets the separator.
			switch(TextFr.FieldSeparator)
			{
				case '\t':
					TabRBtn.Checked = true;
					break;
				case ';':
					SemiRadio.Checked = true;
					break;
				case ',':
					CommaRadio.Checked = true;
					break;
				case ' ':
					SpaceRadio.Checked = true;
					break;
				default:
					OtherRBtn.Checked = true;
					OtherSep.Text = TextFr.FieldSeparator.ToString();
					break;
			}

			ExportToText(saveOpt);
			PrevText.Text = sw.ToString();
		}
		/// <summary>
		/// Rebuilds the export from the current settings and shows it; every settings handler ends
		/// here.
		/// </summary>
		private void RefreshPrev()
		{
			ExportToText(saveOpt);
			PrevText.Text = sw.ToString();
		}

		/// <summary>
		/// Fixed width disables all separator choices, and OtherSep is enabled only when fixed
		/// width is off and Other is picked.
		/// </summary>
		private void FixedCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			WidthText.Enabled = FixedCheck.Checked;
			TextFr.FixedWidth = FixedCheck.Checked;
			TabRBtn.Enabled = !FixedCheck.Checked;
			SemiRadio.Enabled = !FixedCheck.Checked;
			CommaRadio.Enabled = !FixedCheck.Checked;
			SpaceRadio.Enabled = !FixedCheck.Checked;
			OtherRBtn.Enabled = !FixedCheck.Checked;
			OtherSep.Enabled = !FixedCheck.Checked && OtherRBtn.Checked;
			RefreshPrev();
		}

		/// <summary>
		/// Runs on every keystroke. Text that won't parse, including an empty box, shows an error
		/// and resets the box to "3", which re-enters this handler with a valid value. A value of
		/// 1000 or more shows an error and leaves TextFr.Width unchanged. A value below 1 gives an
		/// empty fixed-width separator.
		/// </summary>
		private void WidthText_TextChanged(object sender, System.EventArgs e)
		{
			int i;
			try
			{
				i = int.Parse(WidthText.Text);
			}
			catch(Exception)
			{
				MessageBox.Show(this, "Width not valid!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				WidthText.Text = "3";	
				return;
			}
			if(i < 1000)
			{
				TextFr.Width = i;
				RefreshPrev();
			}
			else
			{
				MessageBox.Show(this, "Width not valid! It must be less then 1000.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Radio handlers act only when their own button becomes checked, because unchecking the
		/// previous button fires its handler too.
		/// </summary>
		private void TabRBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			if(TabRBtn.Checked)
			{
				TextFr.FieldSeparator = '\t';
				RefreshPrev();
			}
		}

		private void SemiRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if(SemiRadio.Checked)
			{
				TextFr.FieldSeparator = ';';
				RefreshPrev();
			}
		}

		private void CommaRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if(CommaRadio.Checked)
			{
				TextFr.FieldSeparator = ',';
				RefreshPrev();
			}

		}

		private void SpaceRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if(SpaceRadio.Checked)
			{
				TextFr.FieldSeparator = ' ';
				RefreshPrev();
			}
		}

		/// <summary>
		/// When the qualifier is turned on and QualText was not already a double quote, resetting
		/// it fires QualText_TextChanged, which sets TextFr.TextQualifier before HaveTextQualifier
		/// is updated.
		/// </summary>
		private void HaveQcheck_CheckedChanged(object sender, System.EventArgs e)
		{
			QualText.Enabled = HaveQcheck.Checked;
			QualLab.Enabled = HaveQcheck.Checked;
			if(QualText.Enabled)
			{
				QualText.Text = "\"";
			}
			TextFr.HaveTextQualifier = HaveQcheck.Checked;
			RefreshPrev();
		}

		private void FirstColNameCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			TextFr.IncludeFieldName = FirstColNameCheck.Checked;
			RefreshPrev();
		}

		/// <summary>
		/// Only the first character is used, and empty text is ignored, so the previous qualifier
		/// stays in TextFr.
		/// </summary>
		private void QualText_TextChanged(object sender, System.EventArgs e)
		{
			if(QualText.Text.Length > 0)
			{
				TextFr.TextQualifier = QualText.Text[0];
				RefreshPrev();
			}
		}

		private void OtherRBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			OtherSep.Enabled = OtherRBtn.Checked;
			// Picking Other takes the separator already typed in OtherSep; its text changes set it
			// too.
			if(OtherRBtn.Checked && OtherSep.Text.Length > 0)
			{
				TextFr.FieldSeparator = OtherSep.Text[0];
				RefreshPrev();
			}
		}

		/// <summary>
		/// Only the first character counts, and clearing the box keeps the previous separator.
		/// </summary>
		private void OtherSep_TextChanged(object sender, System.EventArgs e)
		{
			if(OtherSep.Text.Length > 0)
			{
				TextFr.FieldSeparator = OtherSep.Text[0];
				RefreshPrev();
			}
		}

		private void LoadBtn_Click(object sender, System.EventArgs e)
		{
			// The file gets exactly the text of the last preview.
			try
			{
				File.WriteAllText(FileName, sw.ToString());
			}
			catch(Exception ex)
			{
				// After a failed write the message is shown and the dialog stays open.
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// OK tells the caller that the file was written.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void OnPrgs(object sender, SylaRa.ProgressEventArgs args)
		{
			// Adds the counter from each progress event to Count.
			Count += args.Counter;
		}
		private void OnInitPrgs(object sender, SylaRa.InitProgressEventArgs args)
		{
		}


		private void OnPrgsCompleted(object sender, EventArgs args)
		{
		}

		private void OnConverterError(object sender, SylaRa.ErrorArgs args)
		{
			// Shows converter error messages to the user.
			MessageBox.Show(this, args.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
		}

		private void LoadFormat_Activated(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Builds the whole export into a new StringWriter: a header line of column names when
		/// enabled, then one line per matching list item. Fields are joined with the separator and
		/// wrapped in the qualifier when that is on.
		/// </summary>
		private void ExportToText(ItemTypeEnum SaveOpt)
		{
			sw = new StringWriter();
			SylaRa.TextFormat tf = TextFr;
			string strSep;
			// With en-US, numbers and dates from the DataTable format the same way whatever the
			// user's locale, e.g. 1.5 rather than 1,5.
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");
			// This changes the culture of the whole calling thread until the export returns.
			System.Globalization.CultureInfo previous = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = ci;

			//Determine delimiter
			if(tf.FixedWidth == true)
			{
				// In fixed-width mode the separator is Width spaces; for example, Width 3 puts
				// three spaces between fields, which are written as they are.
				strSep = "";
				for(int j = 0; j < tf.Width; j++)
					strSep += " ";
			}
			else
				strSep = tf.FieldSeparator.ToString();

			//Write column names
			string strTmp = "";
			// When the qualifier is off this stays empty, so concatenating it adds nothing.
			string Qualifier = "";
			if(tf.HaveTextQualifier == true)
				Qualifier = tf.TextQualifier.ToString();
			if(tf.IncludeFieldName == true)
			{
				for(int i = 0; i < Data.Columns.Count;  i++)
				{
					// The last column gets no separator; with ';' and '"', columns A and B give
					// "A";"B".
					if(i == Data.Columns.Count - 1)
						strTmp = strTmp + Qualifier + Data.Columns[i].ColumnName + Qualifier;
					else
						strTmp = strTmp + Qualifier + Data.Columns[i].ColumnName + Qualifier + strSep;
				}
				sw.WriteLine(strTmp);
			}

			// An empty table shows an error and stops after the header, restoring the culture
			// first. Because this runs on every preview refresh, the message can appear
			// repeatedly.
			if(Data.Rows.Count == 0)
			{
				MessageBox.Show(this, "The datasource is empty.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				System.Threading.Thread.CurrentThread.CurrentCulture = previous;
				return;
			}
			
			//Write data
			for(int k = 0; k < MainList.Items.Count; k++)
			{
                // Good takes EddressExists and busyMailbox, and Bad takes BadSyntax, NoMailbox and
                // noSMTPSrv. Unknown, Unverified and Broken take their matching result, and Null
                // takes every item.
                if
                    (
                    (SaveOpt == ItemTypeEnum.Unknown && ((ItemData)MainList.Items[k].Tag).Result == ResultsEnum.Unknown)
                    ||
                    (SaveOpt == ItemTypeEnum.Good && (((ItemData)MainList.Items[k].Tag).Result == ResultsEnum.EddressExists || ((ItemData)MainList.Items[k].Tag).Result == ResultsEnum.busyMailbox)) 
                    ||
                    (SaveOpt == ItemTypeEnum.Bad && (((ItemData)MainList.Items[k].Tag).Result == ResultsEnum.BadSyntax || (((ItemData)MainList.Items[k].Tag).Result == ResultsEnum.NoMailbox) || ((ItemData)MainList.Items[k].Tag).Result == ResultsEnum.noSMTPSrv)) 
                    ||
                    (SaveOpt == ItemTypeEnum.Unverified & ((ItemData)MainList.Items[k].Tag).Result == ResultsEnum.Unverified)
                    ||
                    (SaveOpt == ItemTypeEnum.Broken & ((ItemData)MainList.Items[k].Tag).Result == ResultsEnum.Broken)
                    ||
                    SaveOpt ==  ItemTypeEnum.Null
                    )
				{
					strTmp = "";
					string Sep = strSep;
					// Items with DataIndex -1 have no table row and produce no line.
					if(((ItemData)MainList.Items[k].Tag).DataIndex != -1)
					{
						for(int i = 0; i < Data.Columns.Count; i++ )
						{
							// Clearing Sep on the last column leaves no trailing separator on the
							// line.
							if(i == Data.Columns.Count - 1)
								Sep = "";
							if(tf.HaveTextQualifier == true)
							{
								strTmp = strTmp + tf.TextQualifier + Data.Rows[((ItemData)MainList.Items[k].Tag).DataIndex][i].ToString() + tf.TextQualifier + Sep; 
							}
							else
								strTmp = strTmp + Data.Rows[((ItemData)MainList.Items[k].Tag).DataIndex][i].ToString() + Sep;
						}
						sw.WriteLine(strTmp);
					}
				}

			}
			// Restores the caller's culture after a normal run.
			System.Threading.Thread.CurrentThread.CurrentCulture = previous;
		}

		/// <summary>
		/// Runs when focus leaves the box. For text that won't parse or a value of 1000 or more, it
		/// cancels, which keeps focus in the box instead of resetting the value as TextChanged
		/// does.
		/// </summary>
		private void WidthText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int i;
			try
			{
				i = int.Parse(WidthText.Text);
			}
			catch(Exception)
			{
				MessageBox.Show(this, "Width not valid!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
				return;	
			}
			if(i >= 1000)
			{
				MessageBox.Show(this, "Width not valid! It must be less then 1000.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}

	}
}
