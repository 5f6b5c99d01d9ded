/*
 * Runs a wizard of modal pages that exports verification results from a ListView to a database
 * table, an Excel worksheet or a text file. Export opens the type page with ShowDialog, and each
 * Next handler opens the next page the same way. The pages therefore nest, and Export returns only
 * after OnCancel or PrgsClose has closed them all. The pages share the destination DataSource,
 * built on the database or format page, and the rec table, built on the filter page. The progress
 * page's Progress event runs the private Export, which hands rec to a fresh DataConverter chosen
 * by export type.
 */
using System;
using System.Windows.Forms;
using SylaRa;
using System.Text.RegularExpressions;
using System.Collections;

namespace FastMailVerifier
{
	/// <summary>
	/// Provides export results to database.
	/// </summary>
	public class ExportWizard
	{
		#region Delegates
		private delegate void NextHandler(object sender, EventArgs args);
		#endregion

		#region Fields
		/// <summary>
		/// Rows to export, rebuilt each time Next is pressed on the filter page. Column 0 is Email;
		/// the other columns exist only when their Without box is unchecked.
		/// </summary>
		private System.Data.DataTable rec;
		/// <summary>
		/// Owner of every page and message box; its Handle is also what the MSSQL DataSource is
		/// built from.
		/// </summary>
		private IWin32Window hWnd;
		/// <summary>
		/// Set by SelectExpDb for file and MSSQL types, replaced by NextSelFr for text; NextSelTb
		/// fills in its TableName before the filter page opens.
		/// </summary>
		private DataSource destination;
		/// <summary>
		/// Replaced on each Export run; CancelProgress cancels whichever instance is current.
		/// </summary>
		private DataConverter converter;
		private SelectExpDbType	SelDbTypeForm;
		private SelectExpDB SelDbForm;
		private SelectExpTb	SelTbForm;
		private ExpFilter SelFltForm;
		private TxtFormat SelFrForm;
		ExportPrgs Prgs;
		System.Windows.Forms.ListView resultList;
		/// <summary>
		/// Value that Export returns; only PrgsClose sets it true, while OnCancel and BackSelDbType
		/// set it false.
		/// </summary>
		private bool Succeed;
		private bool Cancel;
		#endregion

		/// <summary>
		/// Initialize instance of the ExportWizard class.
		/// </summary>
		/// <param name="hwnd">owner window.</param>
		public ExportWizard(IWin32Window hwnd)
		{
			hWnd =  hwnd;
			converter = new DataConverter();
			SelDbTypeForm = new SelectExpDbType();
			SelDbForm = new SelectExpDB();
			SelTbForm = new SelectExpTb();
			SelFrForm = new TxtFormat();
			SelFltForm = new ExpFilter();
			Prgs = new ExportPrgs();
			// TypeIndex is used both as a FormatType value and as an index into
			// DataSource.TypeStrings.
			SelDbTypeForm.TypeIndex = 0;
			// Each page raises its own button events, and every page's Cancel is routed to the one
			// OnCancel.
			SelDbForm.SelDbClick += new SelectExpDB.SelDbHandler(this.SelectExpDb);
			SelDbForm.BackClick += new SelectExpDB.BackHandler(this.BackSelDb);
			SelDbForm.CancelClick += new SelectExpDB.CancelHandler(this.OnCancel);
			SelDbForm.NextClick += new SelectExpDB.NextHandler(this.NextSelDb);
			SelDbForm.ChangedClick += new SelectExpDB.ChangedHandler(this.SelDbChanged);

			SelDbTypeForm.BackClick += new SelectExpDbType.BackHandler(this.BackSelDbType);
			SelDbTypeForm.NextClick += new SelectExpDbType.NextHandler(this.NextSelDbType);
			SelDbTypeForm.CancelClick += new SelectExpDbType.CancelHandler(this.OnCancel);
			SelDbTypeForm.ChangedClick += new SelectExpDbType.ChangedHandler(this.SelTypeChanged);


			SelTbForm.BackClick += new SelectExpTb.BackHandler(this.BackSelTb);
			SelTbForm.NextClick += new SelectExpTb.NextHandler(this.NextSelTb);
			SelTbForm.CancelClick += new SelectExpTb.CancelHandler(this.OnCancel);
			SelTbForm.ChangedClick += new SelectExpTb.ChangedHandler(this.SelTbChanged);

			SelFrForm.BackClick += new TxtFormat.BackHandler(this.BackSelFr);
			SelFrForm.NextClick += new TxtFormat.NextHandler(this.NextSelFr);
			SelFrForm.CancelClick += new TxtFormat.CancelHandler(this.OnCancel);
			SelFrForm.ChangedClick += new TxtFormat.ChangedHandler(this.SelFrChanged);

			SelFltForm.BackClick += new ExpFilter.BackHandler(this.BackSelFlt);
			SelFltForm.NextClick += new ExpFilter.NextHandler(this.NextSelFlt);
			SelFltForm.CancelClick += new ExpFilter.CancelHandler(this.OnCancel);

			// The progress page's Progress event starts the actual export, and its Close ends the
			// wizard as a success.
			Prgs.CancelClick += new ExportPrgs.CancelHandler(this.CancelProgress);
			Prgs.CloseClick += new ExportPrgs.CloseHandler(this.PrgsClose);
			Prgs.Progress += new ExportPrgs.ProgressHandler(this.OnProgress);
			Prgs.BackClick += new ExportPrgs.BackHandler(this.BackPrgs);
		}

		/// <summary>
		/// Start Export
		/// </summary>
		/// <param name="AddressList">Results for export</param>
		/// <returns>True if successefully exported</returns>
		public bool Export(ref ListView AddressList) 
		{
			// The field stores the ListView reference, so its items are read only when the filter
			// page's Next builds rec.
			resultList = AddressList;
			// Blocks while every later page is open, because they are opened modally from handlers
			// running inside this call.
			SelDbTypeForm.ShowDialog(this.hWnd);
			return Succeed;
		}

		private void BackSelDbType(object sender, EventArgs args)
		{
			Succeed = false;
		}

		private void NextSelDbType(object sender, EventArgs args)
		{
			SelDbForm.ShowDialog(this.hWnd);
		}

		/// <summary>
		/// A non-null table list means SelectExpDb loaded tables or sheets. Text targets have no
		/// list and go to the format page; any other type without a list gets an error.
		/// </summary>
		private void NextSelDb(object sender, EventArgs args)
		{
			if(SelTbForm.Tables != null)
			{
				SelTbForm.ShowDialog(this.hWnd);
			}
			else 
			{
				if(SelDbTypeForm.TypeIndex == (int)FormatType.Text)
				{
					SelFrForm.ShowDialog(this.hWnd);				
				}
				else
				{
					SelDbForm.Show();
					MessageBox.Show(SelDbForm, "Error getting Table list!", "Error", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void SelectExpDb(object sender, EventArgs args)
		{
			if(SelDbTypeForm.TypeIndex != (int)FormatType.MSSQl)
			{
				
				System.Windows.Forms.OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
				// A text target may be a new file, so the dialog must not require it to exist.
				if(SelDbTypeForm.TypeIndex == (int)FormatType.Text) 
				{
					OpenFileDialog1.CheckFileExists = false;
				}			
				OpenFileDialog1.Title = "Select Database File..."; 
				// The filter comes from the TypeStrings entry at the same index as the chosen
				// type.
				OpenFileDialog1.Filter = DataSource.TypeStrings[SelDbTypeForm.TypeIndex].FilterString;
				OpenFileDialog1.FileName = "";
				OpenFileDialog1.CheckFileExists=false;
				if(DialogResult.OK == OpenFileDialog1.ShowDialog())
				{
					SelDbForm.DBName.Text = OpenFileDialog1.FileName;

					// Text gets no DataSource here; NextSelFr builds one later from this file name
					// and the chosen format.
					if (SelDbTypeForm.TypeIndex != (int)FormatType.Text) 
					{
						destination = new DataSource((FormatType)SelDbTypeForm.TypeIndex, OpenFileDialog1.FileName);
						try
						{
							// Excel targets list worksheets instead of tables.
							if(SelDbTypeForm.TypeIndex != (int)FormatType.Excel)
							{
								SelTbForm.Tables = destination.GetTables();
							}
							else
							{	
								SelTbForm.Tables = destination.GetWorkSheets();
							}
						}
						catch (ConvException ex)
						{
							// With Next disabled and Tables null, NextSelDb cannot reach the table
							// page.
							SelDbForm.NextBtn.Enabled = false;	
							SelTbForm.Tables = null;
							MessageBox.Show(SelDbForm, ex.Message, "Error", 
								MessageBoxButtons.OK, MessageBoxIcon.Error);
									
						}
						SelDbForm.NextBtn.Text = "Next";
					}
				}
				OpenFileDialog1.Dispose();
			}
			else
			{
				
				// For MSSQL the DataSource is built from the owner window's handle. A null
				// ConnectionString leaves the name and table list as they were.
				destination = new DataSource(this.hWnd.Handle.ToInt32());
				if (destination.ConnectionString != null)
				{
					SelDbForm.DBName.Text = destination.ConnectionString;
					try
					{
						SelTbForm.Tables = destination.GetTables();
					}
					catch (ConvException ex)
					{
						SelDbForm.NextBtn.Enabled = false;
						SelTbForm.Tables = null;
						MessageBox.Show(SelDbForm, ex.Message, "Error",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				SelDbForm.NextBtn.Text = "Next";
			}
			
			// Assigned even when no file was picked, in which case destination keeps its earlier
			// value. A database whose tables could not be listed leaves Next disabled.
			converter.Source = destination;
			// Next needs a name plus either a table list or the text type. For example, an Excel
			// file whose sheets failed to load leaves Tables null and Next disabled.
			if (SelDbForm.DBName.Text != "" && (SelTbForm.Tables != null || SelDbTypeForm.TypeIndex == (int)FormatType.Text))
			{
				SelDbForm.NextBtn.Enabled = true;
			}
		}

		/// <summary>
		/// Back shows the earlier page, which is still open beneath the current modal one.
		/// </summary>
		private void BackSelDb(object sender, EventArgs args)
		{
			SelDbTypeForm.Show();
		}

		/// <summary>
		/// Shared by every page's Cancel and by any failed step; closes all pages, the last opened
		/// first (Mono enables a page again only when the page opened over it closes), so each
		/// nested ShowDialog returns and Export reports false.
		/// </summary>
		private void OnCancel(object sender, EventArgs args)
		{
			Succeed = false;
			Prgs.Close();
			SelFltForm.Close();
			// Text exports open the format page in place of the table page, so that is the page
			// closed on this path.
			if(SelDbTypeForm.TypeIndex != (int)FormatType.Text) 
			{
				SelTbForm.Close();
			}
			else
			{
				SelFrForm.Close();
			}
			SelDbForm.Close();
			SelDbTypeForm.Close();
		}

		private void PrgsClose(object sender, EventArgs args)
		{
			// Reached only from the progress page's Close; closing the pages unwinds the nested
			// dialogs so Export can return true.
			OnCancel(sender, args);
			// Set after OnCancel, which clears it, so the value Export returns is true.
			Succeed = true;
		}

		/// <summary>
		/// A new type invalidates the chosen database and tables, so Next stays off on the later
		/// pages until they are chosen again.
		/// </summary>
		private void SelTypeChanged(object sender, EventArgs args)
		{
			SelDbTypeForm.NextBtn.Enabled = true;
			SelDbForm.DBName.Text = "";
			SelDbForm.NextBtn.Enabled = false;
			SelTbForm.Tables = null;
			SelTbForm.NextBtn.Enabled = false;
		}
		/// <summary>
		/// A new database empties the table list and keeps the table page's Next off until a table
		/// is picked.
		/// </summary>
		private void SelDbChanged(object sender, EventArgs args)
		{
			SelDbForm.NextBtn.Enabled = true;
			SelTbForm.TableListBox.Items.Clear();
			SelTbForm.NextBtn.Enabled = false;
		}
		private void SelTbChanged(object sender, EventArgs args)
		{
			SelTbForm.NextBtn.Enabled = true;
		}

		private void BackSelTb(object sender, EventArgs args)
		{
			SelDbForm.Show();
		}
		/// <summary>
		/// Uses the typed name when NewTbCheck is checked, otherwise the selected existing table.
		/// </summary>
		private void NextSelTb(object sender, EventArgs args)
		{
			if(SelTbForm.NewTbCheck.Checked)
			{
				destination.TableName = SelTbForm.TbNameText.Text;
			}
			else
			{
				destination.TableName = SelTbForm.TableListBox.SelectedItem.ToString();
			}
			SelFltForm.ShowDialog(this.hWnd);
		}

		private void SelFrChanged(object sender, EventArgs args)
		{

		}

		private void BackSelFlt(object sender, EventArgs args)
		{
			if (SelDbTypeForm.TypeIndex == (int)FormatType.Text)
			{
				SelFrForm.Show();
			}
			else
			{
				SelTbForm.Show();
			}
		}

		private void NextSelFlt(object sender, EventArgs args)
		{
			NextSelFltHlp();
		}

		private void BackSelFr(object sender, EventArgs args)
		{
			SelDbForm.Show();
		}

		/// <summary>
		/// Builds a TextFormat from the format page and replaces destination with it. Any
		/// exception, including a non-numeric width, is shown and leaves the user on the format
		/// page.
		/// </summary>
		private void NextSelFr(object sender, EventArgs args)
		{
			try
			{
				TextFormat tf = new TextFormat();
				// Fixed width takes its Width from the text box; int.Parse throws on text such as
				// "abc", and the catch below handles it.
				if (SelFrForm.FixedCheck.Checked)
				{
					
					tf.FixedWidth = SelFrForm.FixedCheck.Checked;
					tf.Width = int.Parse(SelFrForm.WidthText.Text);
				}
				else
				{
					// Separator options are checked in order: semicolon, comma, space, then the
					// first character of OtherSep. If no radio is checked, FieldSeparator keeps
					// its TextFormat value.
					if(SelFrForm.SemiRadio.Checked)
					{
						tf.FieldSeparator = ';';
					}
					else
					{
						if (SelFrForm.CommaRadio.Checked)
						{
							tf.FieldSeparator = ',';
						}
						else
						{
							if (SelFrForm.SpaceRadio.Checked)
							{
								tf.FieldSeparator = ' ';
							}
							else							
							{
								if (SelFrForm.radioButton1.Checked)
								{
									if(SelFrForm.OtherSep.Text.Length != 0)
									{
										tf.FieldSeparator = SelFrForm.OtherSep.Text[0];
									}
									else 
									{
										throw new Exception("Please specify separator");
									}
								}
							}

						}
					}					
				}
				// A qualifier is read only while its box is enabled; only the first character is
				// used, and an empty box is an error.
				if (SelFrForm.QualText.Enabled)
				{
					tf.HaveTextQualifier = SelFrForm.HaveQcheck.Checked;
					if (SelFrForm.QualText.Text.Length != 0)
					{
						tf.TextQualifier=SelFrForm.QualText.Text[0];
					}
					else 
					{
						throw new Exception("Please specify qualifier");
					}
				}
				tf.IncludeFieldName=SelFrForm.FirstColNameCheck.Checked;
				// The text DataSource is built from the file name picked on the database page.
				destination = new DataSource(SelDbForm.DBName.Text, tf);
				SelFltForm.ShowDialog(this.hWnd);
			}
			catch (Exception exc)
			{
				SelFrForm.Show();
				MessageBox.Show(this.hWnd, exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Builds rec with columns in the order Email, Resultcode, SMTP, Result, Comments, each
		/// after Email optional. Each index is taken as Count-1 right after its add. For example,
		/// with code and Result left out, the columns are Email 0, SMTP 1 and Comments 2, so
		/// SMTPIndex is 1 and CommentIndex is 2.
		/// </summary>
		private void NextSelFltHlp()
		{
			int ResultIndex = 0;
			int SMTPIndex = 0;
			int		ResultStringIndex = 0;
			int		CommentIndex=0;
			try
			{
				rec = new System.Data.DataTable();
				rec.Columns.Add("Email", Type.GetType("System.String"));
			}
			catch (Exception excp)
			{
				MessageBox.Show(this.hWnd, "Error 20:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.OnCancel(this, new EventArgs());
				return;
			}
			if(!SelFltForm.WithoutCodeCheck.Checked)
			{	
				// The radio picks whether the code is stored as the enum's number or its name.
				if (SelFltForm.radioInt.Checked)
				{
					try
					{
						rec.Columns.Add("Resultcode", Type.GetType("System.Int32"));
					}
					catch (Exception excp)
					{
						MessageBox.Show(this.hWnd, "Error 21:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);	
						this.OnCancel(this, new EventArgs());
						return;
					}
				}
				else
				{
					if (SelFltForm.radioStr.Checked)
					{
						try
						{
							rec.Columns.Add("Resultcode", Type.GetType("System.String"));
						}
						catch (Exception excp)
						{
							MessageBox.Show(this.hWnd, "Error 22:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							this.OnCancel(this, new EventArgs());
							return;
						}
					}		
				}
				// The column just added is the last one.
				ResultIndex = rec.Columns.Count-1;
			}
			if(!SelFltForm.WithoutSMTPCheck.Checked)
			{
				try
				{
					rec.Columns.Add("SMTP", Type.GetType("System.String"));
				}
				catch (Exception excp)
				{
					MessageBox.Show(this.hWnd, "Error 23:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.OnCancel(this, new EventArgs());
					return;
				}					
				SMTPIndex = rec.Columns.Count-1;
			}
			if(!SelFltForm.WithoutResultCheck.Checked)
			{
				try
				{
					rec.Columns.Add("Result", Type.GetType("System.String"));
				}
				catch (Exception excp)
				{
					MessageBox.Show(this.hWnd, "Error 24:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.OnCancel(this, new EventArgs());
					return;
				}
				ResultStringIndex = rec.Columns.Count-1;
			}
			if(!SelFltForm.WithoutComCheck.Checked)
			{
				try
				{
					rec.Columns.Add("Comments", Type.GetType("System.String"));
				}
				catch (Exception excp)
				{
					MessageBox.Show(this.hWnd, "Error 25:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.OnCancel(this, new EventArgs());
					return;
				}
				CommentIndex = rec.Columns.Count-1;
			}

			// Only items with a Tag take part; the Tag holds the item's ItemData.
			for (int i = 0; i < resultList.Items.Count; i++) 
			{
				if (resultList.Items[i].Tag != null )
				{
					// Valid means exists or busy; invalid means no mailbox, bad syntax or
					// no SMTP server; unknown, broken and unverified each have their own check. An
					// item matching no checked kind is skipped.
					if( 
						(SelFltForm.ExpValidCheck.Checked && (((ItemData)resultList.Items[i].Tag).Result == ResultsEnum.EddressExists || ((ItemData)resultList.Items[i].Tag).Result == ResultsEnum.busyMailbox)) ||
						(SelFltForm.ExpInvalidCheck.Checked && (((ItemData)resultList.Items[i].Tag).Result == ResultsEnum.NoMailbox || ((ItemData)resultList.Items[i].Tag).Result == ResultsEnum.BadSyntax || ((ItemData)resultList.Items[i].Tag).Result == ResultsEnum.noSMTPSrv))
						||	(SelFltForm.ExpUnknCheck.Checked && ((ItemData)resultList.Items[i].Tag).Result == ResultsEnum.Unknown)
						||	(SelFltForm.ExpBrokenCheck.Checked && ((ItemData)resultList.Items[i].Tag).Result == ResultsEnum.Broken)
						||	(SelFltForm.ExpUnverCheck.Checked && ((ItemData)resultList.Items[i].Tag).Result == ResultsEnum.Unverified)
						)
					{
						// Every field of the row is set in its own try; any failure shows a
						// numbered error and closes the whole wizard.
						System.Data.DataRow r = rec.NewRow();
						try
						{
							r[0] = resultList.Items[i].Text;
						}
						catch (Exception excp)
						{
							MessageBox.Show(this.hWnd, "Error 28:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							this.OnCancel(this, new EventArgs());
							return;
						}
						if(!SelFltForm.WithoutCodeCheck.Checked)
						{
							if(SelFltForm.radioInt.Checked)
							{
								try
								{
									// The Int32 column receives the numeric value of the
									// ResultsEnum member.
									r[ResultIndex] = (int)((ItemData)resultList.Items[i].Tag).Result;
								}
								catch (Exception excp)
								{
									MessageBox.Show(this.hWnd, "Error 29:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									this.OnCancel(this, new EventArgs());
									return;
								}
							}
							else
							{
								if (SelFltForm.radioStr.Checked)
								{
									try
									{
										// The string column receives the member's name from
										// ToString.
										r[ResultIndex] = ((ItemData)resultList.Items[i].Tag).Result.ToString();
									}
									catch (Exception excp)
									{
										MessageBox.Show(this.hWnd, "Error 30:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										this.OnCancel(this, new EventArgs());
										return;
									}
								}
							}
						}
						if(!SelFltForm.WithoutSMTPCheck.Checked)
						{
							try
							{
								r[SMTPIndex] = ((ItemData)resultList.Items[i].Tag).SMTP;
							}
							catch (Exception excp)
							{
								MessageBox.Show(this.hWnd, "Error 31:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								this.OnCancel(this, new EventArgs());
								return;
							}
						}
						if(!SelFltForm.WithoutResultCheck.Checked)
						{
							try
							{
								r[ResultStringIndex] = ((ItemData)resultList.Items[i].Tag).ResultString;
							}
							catch (Exception excp)
							{
								MessageBox.Show(this.hWnd, "Error 32:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								this.OnCancel(this, new EventArgs());
								return;
							}
						}
						if(!SelFltForm.WithoutComCheck.Checked)
						{
							try
							{
								r[CommentIndex]=((ItemData)resultList.Items[i].Tag).Comment;						
							}
							catch (Exception excp)
							{
								MessageBox.Show(this.hWnd, "Error 33:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								this.OnCancel(this, new EventArgs());
								return;
							}
						}
						try
						{
							rec.Rows.Add(r);
						}
						catch (Exception excp)
						{
							MessageBox.Show(this.hWnd, "Error 34:"+excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							this.OnCancel(this, new EventArgs());
							return;
						}
					}
				}
			}
			// The progress page opens only after rec is complete; the export starts when its
			// Progress event fires.
			Prgs.ShowDialog(this.hWnd);
		}

		/// <summary>
		/// Stops the current converter, then enables Back and Export again and zeroes the bar so
		/// the export can be rerun.
		/// </summary>
		private void CancelProgress(object sender, EventArgs args)
		{
			Cancel = true;
			if (converter != null)
			{
				converter.CancelConvertion();
				// The progress the converter posted before it ended is shown before the reset.
				Application.DoEvents();
			}
			Prgs.BackBtn.Enabled =true;
			Prgs.ImpBtn.Enabled = true;
			Prgs.PrgsBar.Value=0;
		}

		private void OnProgress(object sender, EventArgs args)
		{
			Export();	
		}

		/// <summary>
		/// A converter error is shown, and OnCancel then closes every page so Export returns false.
		/// </summary>
		private void OnConverterError(object sender, ErrorArgs args)
		{
			MessageBox.Show(this.hWnd, args.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			this.OnCancel(this, new EventArgs());
		}
		private void OnInitPrgs(object sender, InitProgressEventArgs args)
		{
			// Raised on the converter's thread: posted to the form's own thread without waiting,
			// since a cancel waits there for the converter to end.
			if (Prgs.InvokeRequired) { Prgs.BeginInvoke(new InitProgressHandler(OnInitPrgs), new object[] { sender, args }); return; }
			Prgs.PrgsBar.Minimum = args.Min;
			Prgs.PrgsBar.Maximum = args.Max;
		}
		private void OnPrgs(object sender, ProgressEventArgs args)
		{
			// Counter is an increment, not a position; the bar relies on OnInitPrgs having set
			// Minimum and Maximum first. Posted like OnInitPrgs, so they come in order.
			if (Prgs.InvokeRequired) { Prgs.BeginInvoke(new ProgressEventHandler(OnPrgs), new object[] { sender, args }); return; }
			Prgs.PrgsBar.Value +=args.Counter;
		}
		private void OnPrgsCompleted(object sender, EventArgs args)
		{
			// Raised on the worker thread; run on the form's own thread, after the Export button's
			// click has reset the Cancel button, so the button is left saying Close.
			if (Prgs.InvokeRequired) { Prgs.Invoke(new ProgressCompletedHandler(OnPrgsCompleted), new object[] { sender, args }); return; }
			Prgs.CancelBtn.Text = "Close";
			Prgs.StatusLab.Text="Completed";
			Prgs.BackBtn.Visible = false;
			Prgs.ImpBtn.Visible = false;
		}



		/// <summary>
		/// Runs once per Progress event. Back and Export stay disabled until CancelProgress enables
		/// them, and each run subscribes to a new converter's events.
		/// </summary>
		private void Export()
		{
			Cancel = false;
			Prgs.BackBtn.Enabled =false;
			Prgs.ImpBtn.Enabled = false;
			converter = new DataConverter();
			converter.Destination = destination;
			converter.Error += new ErrorHandler(this.OnConverterError);
			converter.InitProgress += new InitProgressHandler(this.OnInitPrgs);
			converter.Progress +=new ProgressEventHandler(this.OnPrgs);
			converter.ProgressCompleted +=new  ProgressCompletedHandler(this.OnPrgsCompleted);
			// Database types go through ExportTable, whose exceptions are shown here. The text and
			// Excel calls below have no catch of their own.
			if ((SelDbTypeForm.TypeIndex != (int)FormatType.Text) && (SelDbTypeForm.TypeIndex != (int)FormatType.Excel))
			{
				try
				{
					converter.ExportTable(rec);
				}
				catch (Exception excp)
				{
					MessageBox.Show(this.hWnd, excp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				if (SelDbTypeForm.TypeIndex == (int)FormatType.Text)
				{
					converter.ExportTableToText(rec);
				}
				else
				{
					if (SelDbTypeForm.TypeIndex == (int)FormatType.Excel)
					{
						converter.ExportTableToExcel(rec);
					}
				}
			}
		}

		private void OnCancelProgress(object sender, EventArgs args)
		{
			Cancel = true;
		}

		/// <summary>
		/// Returns to the filter page, which is still open under the progress page.
		/// </summary>
		private void BackPrgs(object sender, EventArgs args)
		{
			SelFltForm.Show();
		}

		private System.Collections.ArrayList FindEmails(string source)
		{
			System.Text.RegularExpressions.Regex r;
			System.Text.RegularExpressions.Match m;
			ArrayList results = new ArrayList();

			// Create regular expression.		
			r = new Regex(@"(\w|([-]))+@(((\w|([-]))+[.](\w|([-]))+[.]\w+)|((\w|([-]))+[.]\w+))", RegexOptions.IgnoreCase | RegexOptions.Compiled);
			for(m = r.Match(source); m.Success; m = m.NextMatch())
			{
				results.Add(m.Groups[0].Captures[0].Value);
			}				
			return results;
		}
	}
}
