/*
 * Walks the user through a chain of modal dialogs that pick a source type, a file or data link, a
 * table or worksheet, an address column and an ID column, then loads one address per row into the
 * caller's ListView. Each Next handler opens the following form with ShowDialog, so the forms nest
 * and Import returns only once the outermost one closes; Back handlers bring an earlier form
 * forward. The chosen DataSource, the recordset rec and the row settings are shared between steps.
 * The progress dialog starts the import itself, which corrects each address, counts corrected and
 * bad ones and tags each item with an ItemData.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Globalization;
using ADODB;
using SylaRa;
using Excel;
using System.IO;

namespace FastMailVerifier
{
	public class ImportWizard
	{
		public delegate void NextHandler(object sender, EventArgs args);

		public IWin32Window hWnd;
		public DataSource source;
		public DataConverter converter;
		public SelectDatabase SelDbTypeForm;
		public SelectDB SelDbForm;
		public SelectDatabase.NextHandler SelDbTypeNextHndl;
		public SelectTable SelTbForm;
		public SelectColumn SelClForm;
		public SelectId SelIdForm;
		public ImportPrgs Prgs;
		/// <summary>
		/// Number of addresses the corrector changed, and number it rejected as bad syntax (empty
		/// result); both are reset at the start of each import.
		/// </summary>
		public int Corrected;
		public int Bad;
		public ListView resultList;
		/// <summary>
		/// Returned by Import: set false on cancel or Back from the first step, true only by the
		/// progress dialog's close handler.
		/// </summary>
		public bool Succeed;

		/// <summary>
		/// Excel-only settings, 1-based as in Excel's Cells: first and last row to read and the
		/// column holding addresses; LastRow 0 means read until the first empty cell.
		/// </summary>
		private int FirstRow = 2, LastRow, Col = 1;
		/// <summary>
		/// Recordset from the last ImportRecordset call; its field order fills the column and ID
		/// lists, so a list's selected index is also a field index.
		/// </summary>
		private RecordsetClass rec;
		private EmailAddress.Corrector corrector;
		/// <summary>
		/// Set by the progress dialog's cancel handler and polled by the import loops after each
		/// row.
		/// </summary>
		private bool Cancel;

		public ImportWizard(IWin32Window hwnd)
		{
			hWnd = hwnd;
			converter = new DataConverter();

			corrector = new EmailAddress.Corrector();

			//Forms creation:
			SelDbTypeForm = new SelectDatabase();
			SelDbForm = new SelectDB();
			SelTbForm = new SelectTable();
			SelClForm = new SelectColumn();
			SelIdForm = new SelectId();
			Prgs = new ImportPrgs();
			Prgs = new ImportPrgs();
			SelDbTypeForm.TypeIndex = 0;

			//Events:
			SelDbForm.SelDbClick += new SelectDB.SelDbHandler(SelectDb);
			SelDbForm.BackClick += new SelectDB.BackHandler(BackSelDb);
			SelDbForm.CancelClick += new SelectDB.CancelHandler(OnCancel);
			SelDbForm.NextClick += new SelectDB.NextHandler(NextSelDb);
			SelDbForm.ChangedClick += new SelectDB.ChangedHandler(SelDbChanged);
			SelDbTypeForm.BackClick += new SelectDatabase.BackHandler(BackSelDbType);
			SelDbTypeForm.NextClick += new SelectDatabase.NextHandler(NextSelDbType);
			SelDbTypeForm.CancelClick += new SelectDatabase.CancelHandler(OnCancel);
			SelDbTypeForm.ChangedClick += new SelectDatabase.ChangedHandler(SelTypeChanged);
			SelTbForm.BackClick += new SelectTable.BackHandler(BackSelTb);
			SelTbForm.NextClick += new SelectTable.NextHandler(NextSelTb);
			SelTbForm.CancelClick += new SelectTable.CancelHandler(OnCancel);
			SelTbForm.ChangedClick += new SelectTable.ChangedHandler(SelTbChanged);
			SelClForm.BackClick += new SelectColumn.BackHandler(BackSelCl);
			SelClForm.NextClick += new SelectColumn.NextHandler(NextSelCl);
			SelClForm.CancelClick += new SelectColumn.CancelHandler(OnCancel);
			SelClForm.ChangedClick += new SelectColumn.ChangedHandler(SelClChanged);
			SelIdForm.BackClick += new SelectId.BackHandler(BackSelId);
			SelIdForm.NextClick += new SelectId.NextHandler(NextSelId);
			SelIdForm.CancelClick += new SelectId.CancelHandler(OnCancel);
			SelClForm.ChangedClick += new SelectColumn.ChangedHandler(SelClChanged);
			Prgs.CancelClick += new ImportPrgs.CancelHandler(OnCancelProgress);
			Prgs.CloseClick += new ImportPrgs.CloseHandler(PrgsClose);
			Prgs.Progress += new ImportPrgs.ProgressHandler(OnProgress);
			Prgs.BackClick += new ImportPrgs.BackHandler(BackPrgs);

			Corrected = 0;
			Bad = 0;
			FirstRow = 2;
			LastRow = 0;
			Col = 1;
		}

		/// <summary>
		/// Shows the first step modally; every later step runs inside this call through the Next
		/// handlers, so Succeed is settled when it returns. The list is kept so the import can fill
		/// it.
		/// </summary>
		public bool Import(ref ListView AddressList)
		{
			resultList = AddressList;


			SelDbTypeForm.ShowDialog(hWnd);

			return Succeed;
		}

		//вибір джерела COM/файл
		public void BackSelDbType(object sender, EventArgs args)
		{
			// Back on the first step marks the wizard as failed.
			Succeed = false;
		}
		//вибір файла
		public void NextSelDbType(object sender, EventArgs args)
		{
			SelDbForm.ShowDialog(hWnd);
		}
		//перебор таблиць (або вибір коректної колонки)
		public void NextSelDb(object sender, EventArgs args)
		{
			// Tables is left null for text files and when no table list could be read; text files
			// skip the table step and go straight to progress.
			if (null != SelTbForm.Tables)
			{
				// The first-row, last-row and column controls apply only to worksheets, so other
				// sources hide them.
				if ((int)FormatType.Excel == SelDbTypeForm.TypeIndex)
				{
					SelTbForm.ColLab.Visible = true;
					SelTbForm.FirsRowLab.Visible = true;
					SelTbForm.FirstRowText.Visible = true;
					SelTbForm.ColCom.Visible = true;
					SelTbForm.LastRowLab.Visible = true;
					SelTbForm.LastRowText.Visible = true;
				}
				else
				{
					SelTbForm.ColLab.Visible = false;
					SelTbForm.FirsRowLab.Visible = false;
					SelTbForm.FirstRowText.Visible = false;
					SelTbForm.ColCom.Visible = false;
					SelTbForm.LastRowLab.Visible = false;
					SelTbForm.LastRowText.Visible = false;
				}

				SelTbForm.ShowDialog(hWnd);
				return;
			}

			if (SelDbTypeForm.TypeIndex == (int)FormatType.Text) //txt-type!
			{
				Prgs.ShowDialog(hWnd);
				return;
			}

			// A table-based source with no table list: report it and reopen the file step.
			MessageBox.Show(SelDbForm, "Error getting Table list!", "Error", MessageBoxButtons.OK,
				MessageBoxIcon.Error);
			SelDbForm.ShowDialog(hWnd);
		}
		//вибір об=єкта
		public void SelectDb(object sender, EventArgs args)
		{
			// File-based types pick a file whose dialog filter comes from the type's entry in
			// DataSource.TypeStrings; the data link type builds its source from the owner window
			// handle instead.
			if ((int)FormatType.DataLink != SelDbTypeForm.TypeIndex)
			{
				OpenFileDialog file = new OpenFileDialog();
				file.Title = "Select Database File...";
				file.Filter = DataSource.TypeStrings[SelDbTypeForm.TypeIndex].FilterString;
				file.FileName = "";
				if (DialogResult.OK == file.ShowDialog())
				{
					SelDbForm.DBName.Text = file.FileName;
					source = new DataSource((FormatType) SelDbTypeForm.TypeIndex, file.FileName);
					try
					{
						//заповняєм список таблиць
						if ((int)FormatType.Text == SelDbTypeForm.TypeIndex) //txt-type: no tables
						{
							SelTbForm.Tables = null;
						}
						else if ((int)FormatType.Excel != SelDbTypeForm.TypeIndex) //excel-type!
						{
							SelTbForm.Tables = source.GetTables();
						}
						else
						{
							SelTbForm.Tables = source.GetWorkSheets();
						}
					}
					catch (ConvException e)
					{
						SelDbForm.NextBtn.Enabled = false;
						MessageBox.Show(SelDbForm, e.Message, "Error", MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return;
					}
					SelDbForm.NextBtn.Text = "Next";
				}
			}
			else
			{
				source = new DataSource(hWnd.Handle.ToInt32());
				// The table list is read only when the data link yields a connection string.
				if (source.ConnectionString != null)
				{
					SelDbForm.DBName.Text = source.ConnectionString;
					try
					{
						SelTbForm.Tables = source.GetTables();
					}
					catch (ConvException e)
					{
						SelDbForm.NextBtn.Enabled = false;
						MessageBox.Show(SelDbForm, e.Message, "Error", MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return;
					}
				}
				SelDbForm.NextBtn.Text = "Next";
			}

			//дата конвертер теперь знає про виборі джерело даних
			converter.Source = source;

			//якщо вибране ім'я файлу, кнопочка дійсно активна
			if (!SelDbForm.DBName.Text.Equals(""))
			{
				SelDbForm.NextBtn.Enabled = true;
			}
		}
		//вибір типу
		public void BackSelDb(object sender, EventArgs args)
		{
			SelDbTypeForm.Show();
		}
		/// <summary>
		/// Closes every wizard form, the last opened first (Mono enables a form again only when the
		/// form opened over it closes), so the nested ShowDialog calls all return and Import reports
		/// failure; closing the recordset may throw if it is already closed, which is ignored.
		/// </summary>
		private void OnCancel(object sender, EventArgs args)
		{
			Succeed = false;
			//закриваюсь!
			Prgs.Close();
			SelIdForm.Close();
			SelClForm.Close();
			SelTbForm.Close();
			SelDbForm.Close();
			SelDbTypeForm.Close();
			if (null != rec)
			{
				try
				{
					rec.Close();
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// Closes the forms as Cancel does, but Import reports success.
		/// </summary>
		private void PrgsClose(object sender, EventArgs args)
		{
			OnCancel(sender, args);
			Succeed = true;
		}

		//зміна джерела
		private void SelTypeChanged(object sender, EventArgs args)
		{
			// A new source type invalidates every later choice, so the table, column and ID lists
			// are emptied and their Next buttons disabled until a new choice is made.
			SelDbTypeForm.NextBtn.Enabled = true;
			SelDbForm.DBName.Text = "";
			SelDbForm.NextBtn.Enabled = false;
			SelTbForm.TableListBox.Items.Clear();
			SelTbForm.NextBtn.Enabled = false;
			SelClForm.ColListBox.Items.Clear();
			SelClForm.NextBtn.Enabled = false;
			SelIdForm.ColListBox.Items.Clear();
			SelIdForm.NextBtn.Enabled = false;
		}
		//зміна файлу
		private void SelDbChanged(object sender, EventArgs args)
		{
			// A new file keeps the type but clears the table, column and ID steps.
			SelDbForm.NextBtn.Enabled = true;
			SelTbForm.TableListBox.Items.Clear();
			SelTbForm.NextBtn.Enabled = false;
			SelClForm.ColListBox.Items.Clear();
			SelClForm.NextBtn.Enabled = false;
			SelIdForm.ColListBox.Items.Clear();
			SelIdForm.NextBtn.Enabled = false;
		}
		//зміна таблиці
		private void SelTbChanged(object sender, EventArgs args)
		{
			// A new table clears the column and ID steps and unticks NotUseCheck.
			SelTbForm.NextBtn.Enabled = true;
			SelClForm.ColListBox.Items.Clear();
			SelIdForm.ColListBox.Items.Clear();
			SelIdForm.NotUseCheck.Checked = false;
			SelClForm.NextBtn.Enabled = false;
			SelIdForm.ColListBox.Items.Clear();
			SelIdForm.NextBtn.Enabled = false;
		}
		//зміна колонки
		private void SelClChanged(object sender, EventArgs args)
		{
			SelClForm.NextBtn.Enabled = true;
		}

		//вибір таблиці
		public void BackSelTb(object sender, EventArgs args)
		{
			SelDbForm.Show();
		}
		//вибір колонки
		public void NextSelTb(object sender, EventArgs args)
		{
			// The chosen table or worksheet name goes to the source before the row settings are
			// checked.
			source.TableName = SelTbForm.TableListBox.SelectedItem.ToString();
			try
			{
				// Row numbers come from text boxes that stay hidden for non-Excel sources; zero or
				// non-numeric text reopens this step with an error.
				FirstRow = int.Parse(SelTbForm.FirstRowText.Text);
				if (FirstRow == 0)
				{
					SelTbForm.Show();
					MessageBox.Show(SelTbForm, "Invalid first row parameter!",
						"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			catch (Exception)
			{
				SelTbForm.Show();
				MessageBox.Show(SelTbForm, "Invalid first row parameter!",
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			try
			{
				// A blank or non-numeric last row becomes 0, meaning no limit.
				LastRow = int.Parse(SelTbForm.LastRowText.Text);
			}
			catch (Exception)
			{
				LastRow = 0;
			}
			// A limit below the first row is refused, e.g. first 5 with last 3; last 0 always
			// passes.
			if (LastRow < FirstRow && LastRow != 0)
			{
				SelTbForm.Show();
				MessageBox.Show(SelTbForm, "First row must be less than last row!",
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Combo index 0 maps to column 1.
			Col = SelTbForm.ColCom.SelectedIndex + 1;
			NextSelDbHlp();
		}
		public void NextSelDbHlp()
		{
			// Non-Excel sources are opened now so the column step can list their field names; a
			// failing open shows the error and stays on this step. Worksheets have no field list
			// and go straight to progress.
			if ((int)FormatType.Excel != SelDbTypeForm.TypeIndex) //excel-type!
			{
				try
				{
					rec = (RecordsetClass) converter.ImportRecordset(source);
				}
				catch (Exception e)
				{
					MessageBox.Show(hWnd, e.Message, "Error", MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					return;
				}
				SelClForm.ColListBox.Items.Clear();
				for (int i = 0; i < rec.Fields.Count; i++)
				{
					SelClForm.ColListBox.Items.Add(rec.Fields[i].Name);
				}
				SelClForm.ShowDialog(hWnd);
				return;
			}
			Prgs.ShowDialog(hWnd);
		}
		//вибір полів
		public void BackSelCl(object sender, EventArgs args)
		{
			SelTbForm.Show();
		}
		/// <summary>
		/// The ID step lists the same fields as the column step.
		/// </summary>
		public void NextSelCl(object sender, EventArgs args)
		{
			SelIdForm.ColListBox.Items.Clear();
			for (int i = 0; i < rec.Fields.Count; i++)
			{
				SelIdForm.ColListBox.Items.Add(rec.Fields[i].Name);
			}
			SelIdForm.ShowDialog(hWnd);
		}
		//вибір ідентифікатора
		public void BackSelId(object sender, EventArgs args)
		{

			SelClForm.Show();
		}
		public void NextSelId(object sender, EventArgs args)
		{
			Prgs.ShowDialog(hWnd);
		}

		//перехід від фейса до функціоналу
		public void CancelProgress(object sender, EventArgs args)
		{
			Cancel = true;
		}
		/// <summary>
		/// The import runs on the list's own thread (Mono's ListView breaks when another thread
		/// changes it), after this click returns; each row lets the progress dialog repaint and
		/// Cancel be pressed while rows are read.
		/// </summary>
		public void OnProgress(object sender, EventArgs args)
		{
			ThreadStart threadStart = new ThreadStart(Import);
			Prgs.BeginInvoke(threadStart);
		}
		private void Import()
		{
			// Back and Import stay disabled during the run; OnCancelProgress enables them again.
			Prgs.BackBtn.Enabled = false;
			Prgs.ImpBtn.Enabled = false;
			Cancel = false;
			resultList.Items.Clear();
			Corrected = 0;
			Bad = 0;

			// Table sources, i.e. neither text nor Excel.
			if ((int)FormatType.Text != SelDbTypeForm.TypeIndex && (int)FormatType.Excel != SelDbTypeForm.TypeIndex)
			{
				// The recordset from the column step is closed and reopened through a new
				// converter, so rows are read from the start of fresh data.
				DataConverter conv = new DataConverter();
				if (null != rec)
					rec.Close();
				try
				{
					rec = (RecordsetClass) conv.ImportRecordset(source);
				}
				catch (Exception e)
				{
					MessageBox.Show(hWnd, e.Message, "Database error",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					OnCancel(this, new EventArgs());
					return;
				}
				// EOF and BOF both true means no rows; the buttons are enabled again so the user
				// can go back or retry.
				if (rec.EOF && rec.BOF)
				{
					MessageBox.Show(SelDbForm, "Data source is empty!", "Error",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					Prgs.BackBtn.Enabled = true;
					Prgs.ImpBtn.Enabled = true;
					return;
				}

				// A first pass counts rows for the progress maximum, then the cursor returns to
				// the first row.
				rec.MoveFirst();
				int total = 0;

				while (!rec.EOF)
				{
					total++;
					rec.MoveNext();
				}

				Prgs.PrgsBar.Minimum = 0;
				Prgs.PrgsBar.Maximum = total;
				rec.MoveFirst();
				while (!rec.EOF)
				{
					// DoEvents lets the dialog repaint and handle a Cancel click between rows.
					Prgs.PrgsBar.Value += 1;
					System.Windows.Forms.Application.DoEvents();
					// The selected column index is the field index, since the list was filled in
					// field order.
					string addr = rec.Fields[SelClForm.ColListBox.SelectedIndex].Value.ToString();
					ListViewItem item = new ListViewItem();

					// Correct returns "" for bad syntax and the input itself when nothing changes;
					// only a different non-empty result is shown and counted in Corrected.
					string Corrected = corrector.Correct(addr);
					bool wasCorrected = false;
					if (Corrected.Equals(addr) || Corrected.Equals(""))
					{
						item.Text = addr;
					}
					else
					{
						item.Text = Corrected;
						this.Corrected++;
						wasCorrected = true;
					}

					resultList.Items.Add(item);
					ItemData data = new ItemData(item);

					if (Corrected.Equals(""))
					{
						data.Result = ResultsEnum.BadSyntax;
						data.ResultString = "Bad syntax";
						Bad++;
					}
					else
					{
						data.Result = ResultsEnum.Unverified;
					}
					data.TaskIndex = -1;

					// ItemData.noId set means no ID column is used.
					if (!ItemData.noId)
					{
						// ID type 0 keeps the field text; otherwise the text must parse as uint,
						// e.g. "42" passes but "-1" or "abc" fails.
						if (0 == SelIdForm.IdTypeCom.SelectedIndex)
						{
							data.StrId = rec.Fields[SelIdForm.ColListBox.SelectedIndex].Value.ToString();
						}
						else
						{
							try
							{
								data.NumId = uint.Parse(rec.Fields[SelIdForm.ColListBox.SelectedIndex].Value.ToString());
							}
							catch (Exception e1)
							{
								DialogResult result = MessageBox.Show(hWnd, e1.Message + "\r\nWould you like to continue?", "Error",
									MessageBoxButtons.YesNo, MessageBoxIcon.Error);
								// No keeps the item with its data and ends the wizard; Yes goes on
								// without an ID for that row.
								if (DialogResult.No == result)
								{
									item.Tag = data;
									OnCancel(this, new EventArgs());
									return;
								}
							}
						}
					}

					item.Tag = data;

					if (wasCorrected)
						((ItemData)item.Tag).Comment = "Corrected";

					// A cancel stops after the current row, which stays in the list.
					if (Cancel)
					{
						Prgs.StatusLab.Text = "Canceled";
						return;
					}

					rec.MoveNext();
				}
			}
			else if ((int)FormatType.Excel == SelDbTypeForm.TypeIndex)
			{
				Prgs.PrgsBar.Minimum = 0;
				string file = SelDbForm.DBName.Text;
				// Excel calls run with the thread culture set to en-US; the saved culture is put
				// back after Excel quits.
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
				_Application excel = new ApplicationClass();
				_Workbook workbook = null;
				// A failing Excel call closes the workbook and quits Excel before the error goes on.
				try{
				Workbooks workbooks = excel.Workbooks;
				// Opened read-only; the other arguments are left to Excel's defaults.
				workbook = workbooks.Open(file,
					Missing.Value, true, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
					Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
				// Defaults to the first worksheet, replaced below by the one whose name was
				// chosen.
				Worksheet sheet = (Worksheet) workbook.Worksheets[1];

				if (Cancel)
				{
					Prgs.StatusLab.Text = "Canceled";
					workbook.Close(false, file, Missing.Value);
					excel.Quit();
					return;
				}

				foreach (Worksheet curWs in workbook.Worksheets)
				{
					if (curWs.Name.Equals(SelTbForm.TableListBox.SelectedItem.ToString()))
					{
						sheet = curWs;
						break;
					}
				}
				if (Cancel)
				{
					Prgs.StatusLab.Text = "Canceled";
					workbook.Close(false, file, Missing.Value);
					excel.Quit();
					return;
				}
				int total = 0;
				// With a last row, rows FirstRow to LastRow are read and the bar runs to LastRow;
				// without one, total is every row of the sheet and the bar maximum counts filled
				// cells in Col from row 1 down to the first empty one, e.g. A1 to A10 filled gives
				// 10.
				if (LastRow != 0)
				{
					total = LastRow;
					Prgs.PrgsBar.Maximum = LastRow;
				}
				else
				{
					total = sheet.Cells.Rows.Count;
					Prgs.PrgsBar.Maximum = 0;
					for (int i = 1; i <= total; i++)
					{
						if (null == ((Range) sheet.Cells[i, Col]).Value)
							break;
						Prgs.PrgsBar.Maximum += 1;
					}
				}
				Prgs.PrgsBar.Value = 0;

				// The bar value follows the row number: it jumps to FirstRow on the first row and
				// then adds one per row, so with FirstRow 2 and rows to 10 it ends at 10.
				for (int i = FirstRow; i <= total; i++)
				{
					System.Windows.Forms.Application.DoEvents();
					Range cell = (Range) sheet.Cells[i, Col];
					if (null != cell.Value)
					{
						string addr = cell.Value.ToString();
						ListViewItem item = new ListViewItem();

						string Corrected = corrector.Correct(addr);
						bool wasCorrected = false;
						if (!Corrected.Equals(addr) && !Corrected.Equals(""))
						{
							item.Text = Corrected;
							this.Corrected++;
							wasCorrected = true;
						}
						else
						{
							item.Text = addr;
						}

						resultList.Items.Add(item);
						ItemData data = new ItemData(item);

						if (Corrected.Equals(""))
						{
							data.Result = ResultsEnum.BadSyntax;
							data.ResultString = "Bad syntax";
							Bad++;
						}
						else
						{
							data.Result = ResultsEnum.Unverified;
						}
						data.TaskIndex = -1;

						item.Tag = data;
						if (wasCorrected)
							((ItemData)item.Tag).Comment = "Corrected";

						if (Cancel)
						{
							Prgs.StatusLab.Text = "Canceled";
							workbook.Close(false, file, Missing.Value);
							excel.Quit();
							return;
						}
					}
					else if (LastRow == 0)
					{
						// Without a last row the first empty cell ends the import; if nothing has
						// been counted yet the bar is set to 1 of 1 so it shows as done.
						if (0 != Prgs.PrgsBar.Value || 0 != Prgs.PrgsBar.Maximum)
							break;
						Prgs.PrgsBar.Maximum += 1;
						Prgs.PrgsBar.Value += 1;
						break;
					}
					else
					{
						// With a last row, empty cells are skipped but still move the bar.
						if (i != FirstRow)
							Prgs.PrgsBar.Value += 1;
						else
							Prgs.PrgsBar.Value = FirstRow;
						continue;
					}
					if (i != FirstRow)
						Prgs.PrgsBar.Value += 1;
					else
						Prgs.PrgsBar.Value = FirstRow;
				}
				}catch (Exception)
				{
					// Closes the workbook without saving and quits Excel, then rethrows.
					if (null != workbook)
						workbook.Close(false, file, Missing.Value);
					excel.Quit();
					throw;
				}
				workbook.Close(false, file, Missing.Value);
				excel.Quit();
				excel = null;

				Thread.CurrentThread.CurrentCulture = culture;
			}
			else
			{
				//file
				StreamReader filereader = new StreamReader(SelDbForm.DBName.Text);
				// The file is read twice: once to count lines for the progress maximum, then again
				// to take each line as one address.
				string line = filereader.ReadLine();
				int nlines = 0;
				while (null != line)
				{
					nlines++;
					line = filereader.ReadLine();
				}

				Prgs.PrgsBar.Minimum = 0;
				Prgs.PrgsBar.Maximum = nlines;
				filereader.Close();

				filereader = new StreamReader(SelDbForm.DBName.Text);
				line = filereader.ReadLine();
				while (null != line)
				{
					Prgs.PrgsBar.Value += 1;
					System.Windows.Forms.Application.DoEvents();
					string addr = line;
					ListViewItem item = new ListViewItem();

					string Corrected = corrector.Correct(addr);
					if (Corrected.Equals(addr) || Corrected.Equals(""))
					{
						item.Text = addr;
					}
					else
					{
						item.Text = Corrected;
						this.Corrected++;
					}

					resultList.Items.Add(item);
					ItemData data = new ItemData(item);
					if (Corrected.Equals(""))
					{
						data.Result = ResultsEnum.BadSyntax;
						data.ResultString = "Bad syntax";
						Bad++;
					}
					else
					{
						data.Result = ResultsEnum.Unverified;
					}
					data.TaskIndex = -1;
					item.Tag = data;

					if (Cancel)
					{
						Prgs.StatusLab.Text = "Canceled";
						filereader.Close();
						return;
					}

					line = filereader.ReadLine();
				}
				filereader.Close();
			}

			// Reached only when no cancel returned early: Cancel becomes Close and Back and Import
			// are hidden.
			Prgs.CancelBtn.Text = "Close";
			Prgs.StatusLab.Text = "Completed";
			Prgs.BackBtn.Visible = false;
			Prgs.ImpBtn.Visible = false;
		}
		public void OnCancelProgress(object sender, EventArgs args)
		{
			// Import runs on the UI thread but calls DoEvents per row, so this handler runs
			// mid-loop and the loop sees the flag at its next check; the enabled buttons let the
			// user go back or start again.
			Cancel = true;
			Prgs.BackBtn.Enabled = true;
			Prgs.ImpBtn.Enabled = true;
			Prgs.PrgsBar.Value = 0;
		}
		public void BackPrgs(object sender, EventArgs args)
		{
			// Back goes to the step before progress: the file step for text, the table step for
			// Excel, the ID step for table sources.
			if ((int)FormatType.Text == SelDbTypeForm.TypeIndex) //txt-type!
			{
				SelDbForm.Show();
				return;
			}
			else if ((int)FormatType.Excel == SelDbTypeForm.TypeIndex) //excel-type!
			{
				SelTbForm.Show();
				return;
			}
			SelIdForm.Show();
		}

		private ArrayList FindEmails(string source)
		{
			Regex parser = new
				Regex(
				@"(\w|([-]))+@(((\w|([-]))+[.](\w|([-]))+[.]\w+)|((\w|([-]))+[.]\w+))",
				RegexOptions.Compiled | RegexOptions.IgnoreCase);
			Match match;
			ArrayList result = new ArrayList();
			// Each match's full text is collected in order of appearance.
			for (match = parser.Match(source); match.Success; match = match.NextMatch())
			{
				result.Add(match.Groups[0].Captures[0].Value);
			}
			return result;
		}

		~ImportWizard()
		{
			try
			{
				// Errors on closing are ignored, including the one thrown when rec was never set.
				rec.Close();
			}
			catch (Exception)
			{
			}
		}
	}

}
