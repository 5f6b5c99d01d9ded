/*
 * Runs a chain of modal wizard dialogs for choosing a destination database (a file, a text file or
 * Outlook contacts), a table, the columns to write and a matching column. It then writes the
 * verification results held in a ListView back into that table, one SQL UPDATE per list item. Each
 * Next handler opens the following dialog with ShowDialog, so the dialogs nest inside one another,
 * and each Back handler shows the previous one again. The steps share destination, converter, the
 * open recordset rec and resultList. Update must be called first so that Export has a list to
 * read.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using System.Text.RegularExpressions;
using ADODB;
using SylaRa;

namespace FastMailVerifier
{
	public class UpdWizard
	{
		//wizard forms
		private SylaRa.DataSource destination;
		/// <summary>
		/// Given destination as its Source in SelectExpDb, then used in NextSelTb to open the
		/// recordset of the chosen table.
		/// </summary>
		private SylaRa.DataConverter converter;

		private UpdSelectExpDbType SelDbTypeForm;
		private UpdSelectExpDB SelDbForm;
		private UpdSelectExpTb SelTbForm;
		private UpdCol SelColForm;
		private UpdCondForm SelCondForm;
		private ExportPrgs Prgs;

		//records
		private ADODB.RecordsetClass rec;

		/// <summary>
		/// Owner of every dialog and message box; the Outlook data source also receives its handle
		/// as an int.
		/// </summary>
		private System.Windows.Forms.IWin32Window hWnd;
		private System.Windows.Forms.ListView resultList;
		/// <summary>
		/// The value Update returns: OnCancel and BackSelDbType set it false, and only PrgsClose
		/// sets it true.
		/// </summary>
		private bool Succeed;
		/// <summary>
		/// Set by CancelProgress, reset at the start of Export, and read by Export after each
		/// record's UPDATE.
		/// </summary>
		private bool Cancel;

		/// <summary>
		/// Builds each dialog once and wires its events, so every Back and Next reuses the same
		/// form instances and their contents.
		/// </summary>
		public UpdWizard(System.Windows.Forms.IWin32Window hwnd)
		{
			hWnd = hwnd;
			converter = new DataConverter();
			//forms
			SelDbTypeForm = new UpdSelectExpDbType();
		
			SelDbForm = new UpdSelectExpDB();

			SelTbForm = new UpdSelectExpTb();

			SelColForm = new UpdCol();

			SelCondForm = new UpdCondForm();

			Prgs = new ExportPrgs();

			//select the first database type
			SelDbTypeForm.TypeIndex = 0;
			//SelDBForm Handlers
			SelDbForm.SelDbClick += new UpdSelectExpDB.SelDbHandler(SelectExpDb);
			SelDbForm.BackClick += new UpdSelectExpDB.BackHandler(BackSelDb);
			SelDbForm.CancelClick += new UpdSelectExpDB.CancelHandler(OnCancel);
			SelDbForm.NextClick += new UpdSelectExpDB.NextHandler(NextSelDb);
			SelDbForm.ChangedClick += new UpdSelectExpDB.ChangedHandler(SelDbChanged);
			//SelDBTypeForm Handlers
			SelDbTypeForm.BackClick += new UpdSelectExpDbType.BackHandler(BackSelDbType);
			SelDbTypeForm.NextClick += new UpdSelectExpDbType.NextHandler(NextSelDbType);
			SelDbTypeForm.CancelClick += new UpdSelectExpDbType.CancelHandler(OnCancel);
			SelDbTypeForm.ChangedClick += new UpdSelectExpDbType.ChangedHandler(SelTypeChanged);
			//SelTbForm Handlers
			SelTbForm.BackClick += new UpdSelectExpTb.BackHandler(BackSelTb);
			SelTbForm.NextClick += new UpdSelectExpTb.NextHandler(NextSelTb);
			SelTbForm.CancelClick += new UpdSelectExpTb.CancelHandler(OnCancel);
			SelTbForm.ChangedClick  += new UpdSelectExpTb.ChangedHandler(SelTbChanged);
			//SelColForm Handlers
			SelColForm.BackClick += new UpdCol.BackHandler(BackSelCol);
			SelColForm.NextClick += new UpdCol.NextHandler(NextSelCol);
			SelColForm.CancelClick += new UpdCol.CancelHandler(OnCancel);
			//SelCondForm Handlers
			SelCondForm.BackClick += new UpdCondForm.BackHandler(BackSelCond);
			SelCondForm.NextClick += new UpdCondForm.NextHandler(NextSelCond);
			SelCondForm.CancelClick += new UpdCondForm.CancelHandler(OnCancel);
			//PrgsForm handlers
			Prgs.CancelClick += new ExportPrgs.CancelHandler(CancelProgress);
			Prgs.CloseClick += new ExportPrgs.CloseHandler(PrgsClose);
			Prgs.Progress += new ExportPrgs.ProgressHandler(OnProgress);
			Prgs.BackClick += new ExportPrgs.BackHandler(BackPrgs);
		}

		/// <summary>
		/// ShowDialog blocks until the first dialog closes, and every later dialog is opened
		/// modally from inside its handlers, so the call returns only after the whole chain has
		/// closed.
		/// </summary>
		public bool Update(ref System.Windows.Forms.ListView AddressList)
		{
			resultList = AddressList;
			//show the first form
			this.SelDbTypeForm.ShowDialog(this.hWnd);
			return Succeed;
		}

		private delegate void NextHandler (object sender, System.EventArgs args);

		/// <summary>
		/// Back on the first dialog ends the wizard with Succeed false.
		/// </summary>
		private void BackSelDbType(object sender, System.EventArgs args)
		{
			Succeed = false;
		}

		private void NextSelDbType(object sender, System.EventArgs args)
		{
			this.SelDbForm.ShowDialog(this.hWnd);
		}

		/// <summary>
		/// SelectExpDb sets Tables, and a failed listing or SelTypeChanged sets it to null, so the
		/// table step opens only while a table list exists.
		/// </summary>
		private void NextSelDb(object sender, System.EventArgs args)
		{
			if (this.SelTbForm.Tables != null)
				this.SelTbForm.ShowDialog(this.hWnd);
			else
			{
				//something wrong has happened probably the database lacks of tables
				this.SelDbForm.Show();
				MessageBox.Show(this.SelDbForm, "Error getting Table list!",
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Chooses the destination from the type picked in the first dialog: a file dialog for file
		/// formats, or the Outlook address book for contacts.
		/// </summary>
		private void SelectExpDb(object sender, System.EventArgs args)
		{
			//get the file name

			if (this.SelDbTypeForm.TypeIndex != (int)FormatType.OutlookContacts)
			{
				OpenFileDialog ofd = new OpenFileDialog();

				// A text destination may be a file that does not exist yet, so its existence is
				// not checked.
				if (this.SelDbTypeForm.TypeIndex == (int)FormatType.Text)
					ofd.CheckFileExists = false;
				else
					ofd.CheckFileExists = true;

				ofd.Title = "Select Database File...";
				ofd.Filter = DataSource.TypeStrings[this.SelDbTypeForm.TypeIndex].FilterString;
				ofd.FileName = "";
				if (ofd.ShowDialog()==DialogResult.OK)
				{
					this.SelDbForm.DBName.Text = ofd.FileName;
					if (this.SelDbTypeForm.TypeIndex != (int)FormatType.Text)
					{
						//this is the destination
						this.destination = new DataSource((FormatType)this.SelDbTypeForm.TypeIndex, ofd.FileName);

						try
						{
							this.SelTbForm.Tables = this.destination.GetTables();
						}
						catch (ConvException e)
						{
							// Disabling Next and clearing Tables keeps both NextSelDb and the
							// final enable check below from moving on to a database whose tables
							// could not be read.
							this.SelDbForm.NextBtn.Enabled = false;
							this.SelTbForm.Tables = null;
							MessageBox.Show(this.SelDbForm, e.Message,
								"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						
						this.SelDbForm.NextBtn.Text = "Next";
					}
				}
				ofd.Dispose();
			}
			else
			{
				//Outlook Address Book
				this.destination = new DataSource(this.hWnd.Handle.ToInt32());

				// A null ConnectionString leaves the name box and the table list unchanged.
				if (this.destination.ConnectionString != null)
				{
					this.SelDbForm.DBName.Text = this.destination.ConnectionString;
					try
					{
						this.SelTbForm.Tables = this.destination.GetTables();
					}
					catch (ConvException e)
					{
						this.SelDbForm.NextBtn.Enabled = false;
						this.SelTbForm.Tables = null;
						MessageBox.Show(this.SelDbForm, e.Message,
							"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				
				this.SelDbForm.NextBtn.Text = "Next";
			}
			
			//set converter Source
			converter.Source = this.destination;
			
			// enable Next button in SelDbForm when necessary, not for a database whose tables
			// could not be listed
			if (this.SelDbForm.DBName.Text != "" && (this.SelTbForm.Tables != null || this.SelDbTypeForm.TypeIndex == (int)FormatType.Text))
				this.SelDbForm.NextBtn.Enabled = true;
		}

		private void BackSelDb(object sender, System.EventArgs args)
		{
			this.SelDbTypeForm.Show();
		}

		/// <summary>
		/// Shared by every Cancel button, by PrgsClose and by Export's failure paths; closing each
		/// form ends its ShowDialog, which unwinds the nested calls back to Update.
		/// </summary>
		private void OnCancel(object sender, System.EventArgs args)
		{
			Succeed = false;
			//close all child forms, the last opened first: Mono enables a form again only when
			//the form opened over it closes
			this.Prgs.Close();
			this.SelCondForm.Close();
			this.SelColForm.Close();
			this.SelTbForm.Close();
			this.SelDbForm.Close();
			this.SelDbTypeForm.Close();
			if (rec != null)
				rec.Close();
		}

		/// <summary>
		/// OnCancel sets Succeed false first, so closing the progress dialog is the only way Update
		/// returns true.
		/// </summary>
		private void PrgsClose(object sender, System.EventArgs args)
		{
			OnCancel(sender, args);
			Succeed = true;
		}

		/// <summary>
		/// A new type makes the chosen file and table list stale, so the later Next buttons stay
		/// disabled until they are chosen again.
		/// </summary>
		private void SelTypeChanged(object sender, System.EventArgs args)
		{
			this.SelDbTypeForm.NextBtn.Enabled = true;
			this.SelDbForm.DBName.Text = "";
			this.SelDbForm.NextBtn.Enabled = false;
			this.SelTbForm.Tables = null;
			this.SelTbForm.NextBtn.Enabled = false;
		}

		private void SelDbChanged(object sender, System.EventArgs args)
		{
			this.SelDbForm.NextBtn.Enabled = true;
			this.SelTbForm.TableListBox.Items.Clear();
			this.SelTbForm.NextBtn.Enabled = false;
		}

		private void SelTbChanged(object sender, System.EventArgs args)
		{
			this.SelTbForm.NextBtn.Enabled = true;
		}

		private void BackSelTb(object sender, System.EventArgs args)
		{
			this.SelDbForm.Show();
		}
		private void NextSelTb(object sender, System.EventArgs args)
		{
			// The selected list entry is taken as the table name; Next here is enabled only after
			// SelTbChanged runs.
			this.destination.TableName = this.SelTbForm.TableListBox.SelectedItem.ToString();
			// The recordset is kept open so that later steps can list its fields; OnCancel and
			// PrgsClose close it, and so does coming here again.
			if (rec != null)
				rec.Close();
			rec = (RecordsetClass)converter.ImportRecordset(destination);
			// Field names are appended to the column list; BackSelCol clears them, so coming here
			// again does not add them twice.
			for(int i = 0; i<rec.Fields.Count; i++)
				this.SelColForm.Fields.Add(rec.Fields[i].Name);
			this.SelColForm.ShowDialog(this.hWnd);
		}
		private void SelFrChanged(object sender, System.EventArgs args)
		{
		}

		/// <summary>
		/// Clears the column list that NextSelTb filled before returning to the table step.
		/// </summary>
		private void BackSelCol(object sender, System.EventArgs args)
		{
			this.SelColForm.Fields.Clear();
			this.SelTbForm.Show();
		}


		/// <summary>
		/// Fills the condition dialog with the same field names; BackSelCond clears them when going
		/// back.
		/// </summary>
		private void NextSelCol(object sender, System.EventArgs args)
		{
			for(int i = 0; i<rec.Fields.Count; i++)
				this.SelCondForm.Fields.Add(rec.Fields[i].Name);
			this.SelCondForm.ShowDialog(this.hWnd);
		}

		private void BackSelCond(object sender, System.EventArgs args)
		{
			this.SelCondForm.Fields.Clear();
			this.SelColForm.Show();
		}
		private void NextSelCond(object sender, System.EventArgs args)
		{
			NextSelFltHlp();
		}

		private void BackSelFr(object sender, System.EventArgs args)
		{
			this.SelDbForm.Show();
		}

		private void NextSelFltHlp()
		{
			this.Prgs.ShowDialog(this.hWnd);
		}

		/// <summary>
		/// Only sets the flag; Export stops after finishing the current record's UPDATE.
		/// </summary>
		private void CancelProgress(object sender, System.EventArgs args)
		{
			this.Cancel = true;
		}

		private void OnProgress(object sender, System.EventArgs args)
		{
			// Export runs on the dialog's own thread after this handler returns (Mono's forms
			// break when another thread changes them); each record lets the dialog repaint and
			// Cancel be pressed while records are updated.
			ThreadStart th = new ThreadStart(Export);
			Prgs.BeginInvoke(th);
		}

		private void OnConverterError(object sender, SylaRa.ErrorArgs args)
		{
			MessageBox.Show(hWnd, args.Message,
				"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void OnInitPrgs(object sender, SylaRa.InitProgressEventArgs args)
		{
			Prgs.PrgsBar.Minimum = args.Min;
			Prgs.PrgsBar.Maximum = args.Max;
		}

		private void OnPrgs(object sender, SylaRa.ProgressEventArgs args)
		{
			Prgs.PrgsBar.Value+=args.Counter;
		}

		private void OnPrgsCompleted(object sender, System.EventArgs args)
		{
			// Called at the end of Export, which runs after the Export button's click has reset
			// the Cancel button, so the button is left saying Close.
			Prgs.StatusLab.Text = "Completed";
			Prgs.BackBtn.Visible = false;
			Prgs.ImpBtn.Visible = false;
			Prgs.CancelBtn.Text = "Close";
		}

		/// <summary>
		/// Wraps a value in single quotes and doubles any quote inside it, so a value of O'Neil
		/// becomes 'O''Neil'.
		/// </summary>
		private static string Quote(object value)
		{
			return "'" + Convert.ToString(value).Replace("'", "''") + "'";
		}

		/// <summary>
		/// Opens its own ADO connection and builds one UPDATE per list item from the chosen columns
		/// and the chosen match value. After each statement it checks Cancel, steps the progress
		/// bar and pumps messages.
		/// </summary>
		private void Export()
		{
			Prgs.PrgsBar.Maximum = this.resultList.Items.Count;
			Prgs.PrgsBar.Value = 0;

			Cancel = false;

			//open the connection
			ADODB.ConnectionClass conn = new ConnectionClass();
			
			conn.ConnectionString = destination.ConnectionString;
			try
			{
				conn.Open(destination.ConnectionString,"","",-1);
			}
			catch (Exception e)
			{
				// A database gone or locked since it was chosen ends the wizard, as answering No
				// below does.
				MessageBox.Show(hWnd, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				OnCancel(this, new EventArgs());
				return;
			}
				
			// q and where are rebuilt at the top of each pass, so each statement holds one item's
			// values only.
			string q = "UPDATE " + destination.TableName + " SET ";
			string where = " WHERE ";

			
			for(int ir = 0; ir < this.resultList.Items.Count; ir++)
			{
				//form a query
				q = "UPDATE " + destination.TableName + " SET ";
				where = " WHERE ";
				
				// Each list item's Tag holds the ItemData with that address's result and
				// identifiers.
				ResultsEnum res = ((ItemData)resultList.Items[ir].Tag).Result;

				// Each entry in the column list gives the column name in its Text and, in its Tag,
				// an int that picks the value to write.
				for (int j = 0; j < this.SelColForm.FieldsList.Items.Count; j++)


				{
					q += this.SelColForm.FieldsList.Items[j].Text + "=";
					switch((int)this.SelColForm.FieldsList.Items[j].Tag)
					{
						case 0:
							q += Quote(((ItemData)resultList.Items[ir].Tag).Address);
							break;
						case 1:
							// Results become status codes: no server, no mailbox or bad syntax
							// give 0; a busy mailbox or an existing address give 1; Unknown gives
							// 2, Broken 3 and Unverified 4.
							if (res==ResultsEnum.noSMTPSrv || res==ResultsEnum.NoMailbox || res==ResultsEnum.BadSyntax)
								q += "0";
							else
							if (res==ResultsEnum.busyMailbox || res==ResultsEnum.EddressExists)
								q += "1";
							else
							if (res==ResultsEnum.Unknown)
								q += "2";
							else
							if (res==ResultsEnum.Broken)
								q += "3";
							else
							if (res==ResultsEnum.Unverified)
								q += "4";
							break;
						case 2:
							q += Quote(((ItemData)resultList.Items[ir].Tag).ResultString);
							break;
						case 3:
							q += Quote(((ItemData)resultList.Items[ir].Tag).Comment);
							break;
						case 4:
							q += Quote(((ItemData)resultList.Items[ir].Tag).SMTP);
							break;
					}
					// A comma separates the columns, and none follows the last one.
					if (j != this.SelColForm.FieldsList.Items.Count-1)
						q += ", ";
				}

				where += this.SelCondForm.FieldsCombo.Text + "=";
				// The index of the value combo picks which identifier to match: the address, the
				// numeric id (written unquoted) or the string id.
				switch(this.SelCondForm.ValuesCombo.SelectedIndex)
				{
					case 0:
						where += Quote(((ItemData)resultList.Items[ir].Tag).Address);
						break;
					case 1:
						where += ((ItemData)resultList.Items[ir].Tag).NumId.ToString();
						break;
					case 2:
						where += Quote(((ItemData)resultList.Items[ir].Tag).StrId);
						break;
				}

				q += where;

				try
				{	
					// Option 1 is ADO's adCmdText, which runs q as SQL text; the count of affected
					// records is discarded.
					conn.Execute(q, out _, 1);
				}
				catch (Exception e)
				{
					string errorString="";
					// Provider details come from the connection's Errors collection, and the
					// exception message is used when that collection is empty.
					for (int i =0; i < conn.Errors.Count; i++)
					{
						errorString+="Error:" + conn.Errors[i].Number  + "\r\nNative error: " + conn.Errors[i].NativeError + 
							"\r\nDescription: " + conn.Errors[i].Description + "\r\n";
					}
					if (errorString.Length==0)
						errorString+=e.Message + "\r\n";
					DialogResult res1 = MessageBox.Show(hWnd, errorString + "\r\nWould you like to continue?",
						"Error", MessageBoxButtons.YesNo, MessageBoxIcon.Error);

					// Yes goes on to the next item and leaves the failed item's row unchanged.
					if (res1 == DialogResult.No)
					{
						// Answering No closes the connection, every wizard form and the
						// recordset, and returns Succeed as false.
						conn.Close();
						OnCancel(this, new EventArgs());
						return;
					}
				}

				// The cancel path closes the connection but skips OnPrgsCompleted, so the dialog
				// does not show Completed.
				if(Cancel)
				{
					conn.Close();
					return;
				}

				// increment the counter
				Prgs.PrgsBar.Value += 1;	
				// Pumping messages here is what lets a Cancel click run CancelProgress between
				// records.
				Application.DoEvents();
			}

			conn.Close();
			OnPrgsCompleted(this, new EventArgs());
		}

		private void OnCancelProgress(object sender, System.EventArgs args)
		{
			this.Cancel = true;
		}

		/// <summary>
		/// Returns to the condition step from the progress dialog.
		/// </summary>
		private void BackPrgs(object sender, System.EventArgs args)
		{
			this.SelCondForm.Show();
		}

		private ArrayList FindEmails(string source)
		{
			Regex r;

			Match m;
			ArrayList results = new ArrayList();

			r = new Regex(@"(\w|([-]))+@(((\w|([-]))+[.](\w|([-]))+[.]\w+)|((\w|([-]))+[.]\w+))", RegexOptions.IgnoreCase | RegexOptions.Compiled);
			
			for (m = r.Match(source); m.Success; m=m.NextMatch())
			{
				results.Add(m.Groups[0].Captures[0].Value);
			}

			return results;
		}
	}
}
