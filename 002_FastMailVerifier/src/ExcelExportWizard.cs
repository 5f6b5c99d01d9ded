/*
 * Runs a four-step modal wizard that exports the verified addresses from a ListView into a
 * worksheet of an .xls file. The steps are: choose a file, choose or name a sheet, choose which
 * result categories and columns to export, then a progress dialog. Each step's Next handler opens
 * the following dialog modally from inside the current one's event, so the steps nest and Export
 * returns only after every one of them has closed. The filter step turns the list items whose Tag
 * is ItemData into a DataTable. The progress dialog's Progress event then hands that table to a
 * new DataConverter, whose events come back from another thread and are marshalled onto the
 * dialog. destination, rec, resultList and Succeed carry the state between steps.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SylaRa;
using System.Text.RegularExpressions;
using System.Collections;
namespace FastMailVerifier
{
	public class ExcelExportWizard
	{
		/// <summary>
		/// Created when a file is picked, given its sheet name in NextSelTb and passed to each new
		/// converter in Export; it stays null until a file is chosen.
		/// </summary>
		private DataSource destination;
		private DataConverter converter;
		/// <summary>
		/// Rebuilt from scratch each time the filter step's Next is pressed; column 0 is always
		/// Email, followed by whichever optional columns were chosen.
		/// </summary>
		private DataTable rec;
		private IWin32Window hWnd;

		private ExcelExpFile SelDbForm;
		private ExcelExpSheet SelTbForm;
		private ExcelExpFilter SelFltForm;
		private ExcelExportPrgs Prgs;

		private System.Windows.Forms.ListView resultList;
		/// <summary>
		/// False unless PrgsClose ran last; read by Export as its result.
		/// </summary>
		bool Succeed;
		private bool Cancel;
		/// <summary>
		/// All four step dialogs are created once per wizard and kept for its lifetime, with every
		/// button event wired here, so later calls show the same instances again.
		/// </summary>
		public ExcelExportWizard(IWin32Window hwnd)
		{
			hWnd=hwnd;
			converter=new DataConverter();
			SelDbForm = new ExcelExpFile();
			SelTbForm = new ExcelExpSheet();
			SelFltForm= new ExcelExpFilter();
			Prgs = new ExcelExportPrgs();


			SelDbForm.SelDbClick+= new ExcelExpFile.SelDbHandler(SelectExpDb);
			SelDbForm.BackClick+= new ExcelExpFile.BackHandler(BackSelDb);
			SelDbForm.CancelClick +=new ExcelExpFile.CancelHandler(OnCancel);
			SelDbForm.NextClick += new ExcelExpFile.NextHandler(NextSelDb);
			SelDbForm.ChangedClick += new ExcelExpFile.ChangedHandler(SelDbChanged);

			SelTbForm.BackClick +=new ExcelExpSheet.BackHandler(BackSelTb);
			SelTbForm.NextClick +=new ExcelExpSheet.NextHandler(NextSelTb);
			SelTbForm.CancelClick +=new ExcelExpSheet.CancelHandler(OnCancel);
			SelTbForm.ChangedClick +=new ExcelExpSheet.ChangedHandler(SelTbChanged);

			SelFltForm.BackClick +=new ExcelExpFilter.BackHandler(BackSelFlt);
			SelFltForm.NextClick +=new ExcelExpFilter.NextHandler(NextSelFlt);
			SelFltForm.CancelClick +=new ExcelExpFilter.CancelHandler(OnCancel);


			Prgs.CancelClick +=new ExcelExportPrgs.CancelHandler(OnCancelProgress);
			Prgs.CloseClick+=new ExcelExportPrgs.CloseHandler(PrgsClose);
			Prgs.Progress +=new ExcelExportPrgs.ProgressHandler(OnProgress);
			Prgs.BackClick +=new ExcelExportPrgs.BackHandler(BackPrgs);
		}
		/// <summary>
		/// Only stores the list and opens the first step; the rest of the wizard runs nested inside
		/// this ShowDialog call.
		/// </summary>
		public bool Export(ref ListView AddressList)
		{
			resultList=AddressList;
			SelDbForm.ShowDialog(hWnd);
			return Succeed;
		}
		/// <summary>
		/// Tables is null when no file was read or GetWorkSheets failed, so the sheet step is not
		/// opened and the file step is shown again with an error.
		/// </summary>
		private void NextSelDb(object sender, EventArgs args)
		{
			if(SelTbForm.Tables!=null) SelTbForm.ShowDialog(hWnd);
			else
			{
				SelDbForm.Show();
				MessageBox.Show(SelDbForm,"Error getting Table list!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

			}
			
		}
		/// <summary>
		/// CheckFileExists is false so a new file name can be given. If the file dialog is
		/// cancelled, destination and the shown name keep their earlier values.
		/// </summary>
		private void SelectExpDb(object sender, EventArgs args)
		{
		
			OpenFileDialog fDialog = new OpenFileDialog();
			fDialog.CheckFileExists=false;
			fDialog.Title="Select file...";
			fDialog.Filter="Excel file (*.xls)|*.xls";
			fDialog.FileName = "";
			if(fDialog.ShowDialog() == DialogResult.OK)
			{
				SelDbForm.DBName.Text=fDialog.FileName;
				destination=new DataSource(FormatType.Excel,fDialog.FileName);
				try
				{
					SelTbForm.Tables=destination.GetWorkSheets();
				}
				catch(ConvException ce)
				{
					SelDbForm.NextBtn.Enabled = false;
					SelTbForm.Tables = null;
					MessageBox.Show(SelDbForm,ce.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			fDialog.Dispose();
			// Export replaces this converter with a new one and sets Destination again.
			converter.Destination=destination;

			// Next is enabled whenever a name is shown, unless reading the worksheets failed just
			// above and disabled it.
			if(SelDbForm.DBName.Text!="" && SelTbForm.Tables!=null)
				SelDbForm.NextBtn.Enabled = true;


		}

		private void BackSelDb(object sender, System.EventArgs args)
		{
			Succeed = false;
			
		}
		
		private void OnCancel(object sender, System.EventArgs args)
		{
			// Closes every step, the last opened first (Mono enables a step again only when the step
			// opened over it closes), so the modal chain unwinds back to Export with Succeed false.
			Succeed = false;
			Prgs.Close();
			SelFltForm.Close();
			SelTbForm.Close();
			SelDbForm.Close();
		}
		private void PrgsClose(object sender, EventArgs args)
		{
			// Closing from the progress dialog counts as success and shuts every step.
			OnCancel(sender, args);
			Succeed = true;
		}
		/// <summary>
		/// Editing the file name clears the sheet list and disables the sheet step's Next until a
		/// sheet is selected again through SelTbChanged.
		/// </summary>
		private void SelDbChanged(object sender,EventArgs args)
		{
			SelDbForm.NextBtn.Enabled = true;
			SelTbForm.TableListBox.Items.Clear();
			SelTbForm.NextBtn.Enabled = false;
		}
		private void SelTbChanged(object sender,EventArgs args)
		{
			SelTbForm.NextBtn.Enabled = true;
		}
		
		private void BackSelTb(object sender, EventArgs args)
		{
			SelDbForm.Show();
		}
		
		/// <summary>
		/// When the new-sheet box is unchecked, the list branch reads SelectedItem, which needs a
		/// selection; SelTbChanged is what enables Next after one is made.
		/// </summary>
		private void NextSelTb(object sender, EventArgs args)
		{
			if(SelTbForm.NewTbCheck.Checked)
				destination.TableName=SelTbForm.TbNameText.Text;
			else destination.TableName=SelTbForm.TableListBox.SelectedItem.ToString();

			SelFltForm.ShowDialog(hWnd);

			
				
		}
		private void BackSelFlt(object sender, EventArgs args)
		{
			SelTbForm.Show();
		}
		private void NextSelFlt(object sender, EventArgs args)
		{
			NextSelFltHlp();
		}
		/// <summary>
		/// Builds rec in two passes: first the columns chosen on the filter step, then one row per
		/// matching list item, and finally opens the progress dialog. Any failure shows a numbered
		/// error, closes every step through OnCancel and returns before the progress dialog
		/// appears.
		/// </summary>
		private void NextSelFltHlp()
		{

			int ResultCodeNum=0;
			int SMTPNum=0;
			int ResultNum=0;
			int CommentsNum=0;

			try
			{
				rec=new DataTable();
				rec.Columns.Add("Email",System.Type.GetType("System.String"));
			}
			catch(System.Exception e1)
			{
				MessageBox.Show(hWnd,"Error 20:"+e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				OnCancel(this,new EventArgs());
				return;
			}

			// With neither radio button checked no Resultcode column is added, yet ResultCodeNum
			// still takes the last column's index; nothing is written there, because the row pass
			// tests the same radio buttons.
			if(!SelFltForm.WithoutCodeCheck.Checked)
			{
				if(SelFltForm.radioInt.Checked)
				{
				
					try
					{
						rec.Columns.Add("Resultcode",typeof(int));			
					
					}
					catch(System.Exception e2)
					{
						
						MessageBox.Show(hWnd,"Error 21:"+e2.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						OnCancel(this,new EventArgs());
						return;
					}
				}
				else 
					if (SelFltForm.radioStr.Checked)
				{
					try
					{
						rec.Columns.Add("Resultcode",System.Type.GetType("System.String"));			
					
					}
					catch(System.Exception e3)
					{
						MessageBox.Show(hWnd,"Error 22:"+e3.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						OnCancel(this,new EventArgs());
						return;
					}
				}
				// Each index is the column count minus one right after that column is added. For
				// example, with only code and comments kept: Email 0, Resultcode 1, Comments 2, so
				// ResultCodeNum is 1 and CommentsNum is 2. SMTPNum and ResultNum stay 0 but are
				// never used, since the same checkboxes guard them.
				ResultCodeNum=rec.Columns.Count-1;
			}
			if(!SelFltForm.WithoutSMTPCheck.Checked)
			{
				
				
				try
				{
					rec.Columns.Add("SMTP",System.Type.GetType("System.String"));			
					
				}
				catch(System.Exception e4)
				{
					MessageBox.Show(hWnd,"Error 23:"+e4.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					OnCancel(this,new EventArgs());
					return;
				}
				SMTPNum=rec.Columns.Count-1;
			}
			if(!SelFltForm.WithoutResultCheck.Checked)
			{

				try
				{
					rec.Columns.Add("Result",System.Type.GetType("System.String"));			
				}
				catch(System.Exception e5)
				{
					MessageBox.Show(hWnd,"Error 24:"+e5.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					OnCancel(this,new EventArgs());
					return;
				}
				ResultNum=rec.Columns.Count-1;
			}
			if(!SelFltForm.WithoutComCheck.Checked)
			{

				try
				{
					rec.Columns.Add("Comments",System.Type.GetType("System.String"));			
				}
				catch(System.Exception e6)
				{
					MessageBox.Show(hWnd,"Error 25:"+e6.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					OnCancel(this,new EventArgs());
					return;
				}
				CommentsNum=rec.Columns.Count-1;
			}
			// Items with a null Tag are never exported, whatever the filter.
			for(int i = 0;i<resultList.Items.Count;i++)
			{

				if(resultList.Items[i].Tag!=null)
				{
					// Valid covers EddressExists and busyMailbox. Invalid covers NoMailbox,
					// noSMTPSrv and BadSyntax. An item matching no checked category is
					// skipped, so the sheet can end up with only the header.
					if(	
					(SelFltForm.ExpValidCheck.Checked && 
					(((ItemData)resultList.Items[i].Tag).Result==ResultsEnum.EddressExists || 
					((ItemData)resultList.Items[i].Tag).Result==ResultsEnum.busyMailbox)) ||
					(SelFltForm.ExpInvalidCheck.Checked &&
					(((ItemData)resultList.Items[i].Tag).Result==ResultsEnum.NoMailbox || 					
					((ItemData)resultList.Items[i].Tag).Result==ResultsEnum.BadSyntax || 
					((ItemData)resultList.Items[i].Tag).Result==ResultsEnum.noSMTPSrv)) ||
					(SelFltForm.ExpUnknCheck.Checked && ((ItemData)resultList.Items[i].Tag).Result==ResultsEnum.Unknown)||
					(SelFltForm.ExpBrokenCheck.Checked && ((ItemData)resultList.Items[i].Tag).Result==ResultsEnum.Broken)|| 
					(SelFltForm.ExpUnverCheck.Checked && ((ItemData)resultList.Items[i].Tag).Result==ResultsEnum.Unverified))
					{
						// Each cell is filled under the same checkbox that created its column, so
						// an index is only used when its column exists.
						DataRow dr=rec.NewRow();
						try
						{
							dr[0]=resultList.Items[i].Text;
						}
						catch(System.Exception e7)
						{
							MessageBox.Show(hWnd,"Error 28:"+e7.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							OnCancel(this,new EventArgs());
							return;
						}
						if(!SelFltForm.WithoutCodeCheck.Checked)
						{
							if(SelFltForm.radioInt.Checked)
							{
								try
								{
									// The int form stores the enum's numeric value; the string
									// form below stores its member name through ToString.
									dr[ResultCodeNum]=(int)(((ItemData)resultList.Items[i].Tag).Result);
								}
								catch(System.Exception e8)
								{
									MessageBox.Show(hWnd,"Error 29:"+e8.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									OnCancel(this,new EventArgs());
									return;
								}
							}
							else 
								if (SelFltForm.radioStr.Checked)
							{
								try
								{
									dr[ResultCodeNum]=(((ItemData)resultList.Items[i].Tag).Result).ToString();
								}

								catch(System.Exception e9)
								{
									MessageBox.Show(hWnd,"Error 30:"+e9.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									OnCancel(this,new EventArgs());
									return;
								}
							}
						
						}
						if(!SelFltForm.WithoutSMTPCheck.Checked)
						{
							try
							{								
								dr[SMTPNum]=((ItemData)resultList.Items[i].Tag).SMTP;							
							}
							catch(System.Exception e10)
							{
								MessageBox.Show(hWnd,"Error 31:"+e10.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								OnCancel(this,new EventArgs());
								return;
							}
						}
						if(!SelFltForm.WithoutResultCheck.Checked)
						{
							try
							{
								dr[ResultNum]=((ItemData)resultList.Items[i].Tag).ResultString;
							
							}
							catch(System.Exception e11)
							{
								MessageBox.Show(hWnd,"Error 32:"+e11.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								OnCancel(this,new EventArgs());
								return;
							}
						}
						if(!SelFltForm.WithoutComCheck.Checked)
						{
							try
							{
								dr[CommentsNum]=((ItemData)resultList.Items[i].Tag).Comment;
							
							}
							catch(System.Exception e12)
							{
								MessageBox.Show(hWnd,"Error 33:"+e12.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								OnCancel(this,new EventArgs());
								return;
							}
						}
						try
						{
							rec.Rows.Add(dr);
						}
						catch(System.Exception e13)
						{
							MessageBox.Show(hWnd,"Error 34:"+e13.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							OnCancel(this,new EventArgs());
							return;
						}
					}
				}
			}
			// The export itself starts from this dialog's Progress event (OnProgress then Export),
			// so rec must be complete before this call.
			Prgs.ShowDialog(hWnd);
		}
		
		private void CancelProgress(object sender, EventArgs args)
		{
			Cancel=true;			
		}
		private void OnProgress(object sender,EventArgs args)
		{
			Export();		
		}
		/// <summary>
		/// Shows the converter's message over the progress dialog, then closes every step, so
		/// Export returns false.
		/// </summary>
		private void OnConverterError(object sender, ErrorArgs args)
		{
			MessageBox.Show(Prgs,args.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			OnCancel(this,new System.EventArgs());
		}
		private void OnInitPrgs(object sender,InitProgressEventArgs args)
		{
			// Raised on the converter's thread: posted to the form's own thread without waiting,
			// since a cancel waits there for the converter to end.
			if (Prgs.InvokeRequired) { Prgs.BeginInvoke(new SylaRa.InitProgressHandler(OnInitPrgs), new object[] { sender, args }); return; }
			Prgs.PrgsBar.Minimum=args.Min;
			Prgs.PrgsBar.Maximum=args.Max;
			
		}
		private void OnPrgs(object sender, ProgressEventArgs args)
		{
			// The progress value rises by the converter's counter. It stays within Minimum and
			// Maximum only while the counters add up to no more than the range set by OnInitPrgs.
			// Posted like OnInitPrgs, so they come in order.
			if (Prgs.InvokeRequired) { Prgs.BeginInvoke(new SylaRa.ProgressEventHandler(OnPrgs), new object[] { sender, args }); return; }
			Prgs.PrgsBar.Value+=args.Counter;
		
		}
		private void OnPrgsCompleted(object sender, EventArgs args)
		{
			// Raised on the worker thread; run on the form's own thread, after the Export button's
			// click has reset the Cancel button, so the button is left saying Close.
			if (Prgs.InvokeRequired) { Prgs.Invoke(new SylaRa.ProgressCompletedHandler(OnPrgsCompleted), new object[] { sender, args }); return; }
			Prgs.CancelBtn.Text="Close";
			Prgs.StatusLab.Text="Completed";
			Prgs.BackBtn.Visible=false;
			Prgs.ImpBtn.Visible=false;
		}

		/// <summary>
		/// A new converter per run keeps the handlers attached by an earlier run away from this
		/// one. Its four events feed the progress dialog and the error path.
		/// </summary>
		private void Export()
		{
		
			Cancel=false;
			converter =new DataConverter();
			converter.Destination=destination;
			converter.Error+=new SylaRa.ErrorHandler(OnConverterError);
			converter.InitProgress+=new SylaRa.InitProgressHandler(OnInitPrgs);
			converter.Progress+=new SylaRa.ProgressEventHandler(OnPrgs);
			converter.ProgressCompleted+=new SylaRa.ProgressCompletedHandler(OnPrgsCompleted);			
			converter.ExportTableToExcel(rec);
		}

		/// <summary>
		/// Asks the running converter to stop, then returns the dialog to a state where Back and
		/// the export button work again and the bar restarts from 0.
		/// </summary>
		private void OnCancelProgress(object sender, System.EventArgs args)
		{
			Cancel=true;
			if(converter!=null)
				converter.CancelConvertion();
			// The progress the converter posted before it ended is shown before the reset.
			Application.DoEvents();
			Prgs.BackBtn.Enabled = true;
			Prgs.ImpBtn.Enabled =true;
			Prgs.StatusLab.Text = "Canceled";
			Prgs.PrgsBar.Value = 0;
		}
		/// <summary>
		/// Reshows the filter step; changing it and pressing Next rebuilds rec.
		/// </summary>
		private void BackPrgs(object sender,System.EventArgs args)
		{

			SelFltForm.Show();
		}
		private ArrayList FindEmails(string source)
		{
			Regex TermPatternRegex;
			Match TermPatternMatch;

			ArrayList Res=new ArrayList();
			TermPatternRegex = new Regex( @"(\w|([-]))+@(((\w|([-]))+[.](\w|([-]))+[.]\w+)|((\w|([-]))+[.]\w+))",RegexOptions.IgnoreCase | RegexOptions.Compiled );

			for (	TermPatternMatch = TermPatternRegex.Match(source); 
					TermPatternMatch.Success; 
					TermPatternMatch = TermPatternMatch.NextMatch() 	)
			{
				Res.Add(TermPatternMatch.Groups[0].Captures[0].Value);
	
			}
			return Res;
		}
		private delegate void NextHandler(object sender, System.EventArgs args);
	}
}
