/*
 * Converts data between ADO data sources, delimited or space-separated text files, Excel
 * workbooks, DataTables and DataRow arrays. Each public starting method clears the cancel flag and
 * refuses to start while the worker thread is alive. It then takes snapshots of Source,
 * Destination and the client's progress handlers, stores its input in a shared field (Results,
 * Table, or RowArray with ColumnNames) and runs a private worker on a new thread. Workers read
 * only those snapshots and fields and poll Cancel between steps. They report through InitProgress,
 * one Progress step per row and ProgressCompleted, or through Error with a numeric code. Convert
 * picks a route from the text or non-text type of each side and chains import and export on its
 * own thread.
 */
using System;
using System.IO;
using ADODB;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections;
using System.Threading;
using System.Globalization;
using Excel;
using DataTable = System.Data.DataTable;

namespace SylaRa
{
	/// <summary>
	/// The DataConverter class can be used to convert data between different DataSources and FileSources
	/// To define a DataSource use SylaRa.DataSource class
	/// </summary>
	public class DataConverter
	{
		/// <summary>
		/// This value is used by source to destination application to see if the conversion was canceled
		/// </summary>
		private bool Cancel;
		/// <summary>
		/// Delegate for weeching event
		/// </summary>
		private event ProgressEventHandler ProgressEvent;
		/// <summary>
		/// Delegate for weeching event
		/// </summary>
		private event InitProgressHandler InitProgressEvent;
		/// <summary>
		/// Delegate for weeching event
		/// </summary>
		private event ProgressCompletedHandler ProgressCompletedEvent;
		/// <summary>
		/// This is the event that the client will watch
		/// </summary>
		public event ProgressEventHandler Progress;
		/// <summary>
		/// This is the event that the client will watch
		/// </summary>
		public event InitProgressHandler InitProgress;
		/// <summary>
		/// This is the event that the client will watch
		/// </summary>
		public event ProgressCompletedHandler ProgressCompleted;
		/// <summary>
		/// This is the event to be fired on error 
		/// </summary>
		public event ErrorHandler Error;
		/// <summary>
		/// This value contains the Conversion thread
		/// </summary>
		private Thread thread;
		/// <summary>
		/// The source for the conversion
		/// </summary>
		private DataSource source;
		/// <summary>
		/// The destination for the conversion
		/// </summary>
		private DataSource destination;
		/// <summary>
		/// The cloned source for power conversion
		/// </summary>
		private DataSource _Source;
		/// <summary>
		/// The cloned destination for the conversion
		/// </summary>
		private DataSource _Destination;
		/// <summary>
		/// This value is used to store a result of a conversion to the recordset
		/// </summary>
		private DataTable Table;
		/// <summary>
		/// This value is used to store a result of a conversion to the recordset
		/// </summary>
		private DataRow[] RowArray;
		/// <summary>
		/// Column names paired with RowArray by the row-array exports. Each name is looked up in
		/// every row and sets both the order in which fields are written and, for ExportRowArray,
		/// the destination field position.
		/// </summary>
		private String[] ColumnNames;
		/// <summary>
		/// This value is used to store a result ofa  ImportRecordset function
		/// </summary>
		private Recordset Results;
		#region CONSTRUCTORS
		/// <summary>
		/// The constructor for DataConverter for any conversion case
		/// </summary>
		/// <param name="source">Source DataSource</param>
		/// <param name="destination">Dest DataSource</param>
		public DataConverter(DataSource source, DataSource destination)
		{
			// Assigned through the properties, whose setters throw ConvException 143 while a
			// worker thread is alive; a new object has no thread yet, so these assignments cannot
			// throw.
			Source = source;
			Destination = destination;
			Cancel = false;
		}
		/// <summary>
		/// The dafault constructor
		/// </summary>
		public DataConverter()
		{
			Cancel = false;		
		}
		/// <summary>
		/// Dectructor for DataConverter object
		/// </summary>
		~DataConverter()
		{
		}

		#endregion //CONSTRUCTORS
		#region DELEGATES
		/// <summary>
		/// Copies the client's current Progress, InitProgress and ProgressCompleted invocation
		/// lists into the private fields at each start, so handlers added or removed during a run
		/// take effect only on the next run. Workers raise these copies, and Error itself, with no
		/// null check, so each event a run will raise needs a handler attached before it starts.
		/// Every one of them is raised on the worker thread.
		/// </summary>
		private void ChangeHandlers()
		{
			//setting the handlers
			ProgressEvent = Progress;
			InitProgressEvent = InitProgress;
			ProgressCompletedEvent = ProgressCompleted;
		}
		#endregion //DELEGATES
		#region Functions used for work with path
		private bool FileExists(string Filepath)
		{
			return File.Exists(Filepath);
		}
		private bool PathExists(string FolderPath)
		{
			return Directory.Exists(FolderPath);
		}

		/// <summary>
		/// Counts by walking from the first record to EOF, so the result does not depend on
		/// RecordCount. It leaves the cursor at EOF, which is why the text export calls MoveFirst
		/// again right after it, and the caller checks for an empty recordset first.
		/// </summary>
		private int GetRecordsetCount(Recordset rec)
		{
			int count = 0;
			rec.MoveFirst();
			while(!rec.EOF)
			{
				count++;
				rec.MoveNext();
			}
			return count;
		}
		/// <summary>
		/// Releases a COM wrapper; anything else (a managed object) has nothing to release.
		/// </summary>
		private static void ReleaseComObject(object o)
		{
			if(o != null && System.Runtime.InteropServices.Marshal.IsComObject(o))
				System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
		}
		#endregion //SUPPLUS FUNCTIONS
		#region EXPORT TO TEXT FILE
		/// <summary>
		/// Fuction to convert any record set to text file
		/// </summary>
		/// <param name="recSource">Recordset for export</param>
		public void ExportToText(Recordset recSource)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportToText);
			// One worker runs per converter. This check, repeated in every starting method, throws
			// ConvException 143 instead of starting a second thread that would share the fields
			// set below.
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				// The worker reads only these copies and Results, never the properties or the
				// parameter directly. Results is the same field every other worker and Convert
				// use.
				_Source = Source;
				_Destination = Destination;
				Results = recSource;
				thread = new Thread(ts);
				thread.Start();
			}
		}
		/// <summary>
		/// Writes Results to the text file named by the destination's SourceName, one line per
		/// record, replacing any existing file. It is the worker for ExportToText and is also
		/// called directly on the Convert thread for a database-to-text route, where the caller
		/// opens and closes the recordset.
		/// </summary>
		private void _ExportToText()
		{
			// With no destination, error 132 is raised and the method ends without opening a file
			// or raising any progress event.
			if(_Destination == null)
				Error(this,new ErrorArgs(132,"Export to text","Destination is missing"));
			else
			{
				if(Cancel)
				{
					return;
				}
				Recordset recSource = Results;
				string path			= _Destination.SourceName;
				TextFormat txtFormat= _Destination.txtFormat;
				string Separator;
				// The worker thread's culture is set to en-US and not put back, so ToString of
				// numbers and dates and the DateTime.Parse below follow en-US rules; a double 1.5
				// is written as 1.5 whatever the machine's own culture is.
				CultureInfo culture = new CultureInfo("en-US");
				Thread.CurrentThread.CurrentCulture = culture;
				// Fixed width means Width spaces between fields, not padded columns. With Width 3,
				// a and b are joined as "a   b".
				// A missing format is reported below as error 105.
				if(txtFormat == null)
					Separator = "";
				else if(txtFormat.FixedWidth == true)
				{
					Separator="";
					for(int i=0;i<txtFormat.Width;i++)
						Separator+=" ";
				}
				else
					Separator = txtFormat.FieldSeparator.ToString();

				// Choosing destination file
				StreamWriter OutputFile;
				if(txtFormat == null)
					Error(this,new ErrorArgs(105,"Export to text","Text format is missing"));
				else
				{
					if(Cancel)
					{
						return;
					}
					try
					{
						// Opening with append false creates or truncates the file, so its previous
						// content is gone even if the export later fails or is cancelled. A
						// failure to open is reported as error 124 with the native message.
						OutputFile = new StreamWriter(path,false);
					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(124,"Text export","Error opening file!\nPlease verify if the file exists or have access permissions.\nNative error: "+ex.Message));
						return;
					}
					if(Cancel)
					{
						if(OutputFile != null)
							OutputFile.Close();
						return;
					}

					//Feching field name if necessary
					string record="";
					// The header joins the field names with the separator, leaves no trailing
					// separator and never applies the text qualifier. It is written before the
					// empty check, so an empty source still leaves a file holding just the header.
					if(txtFormat.IncludeFieldName==true)
					{
						for(int i=0;i<recSource.Fields.Count;i++)
						{   
							if(i==recSource.Fields.Count-1)
								record+=recSource.Fields[i].Name;
							else
								record+=recSource.Fields[i].Name + Separator;
						}
						OutputFile.WriteLine(record);
					}
					if(Cancel)
					{
						if(OutputFile != null)
							OutputFile.Close();
						return;
					}
					// BOF and EOF both true means there are no records. The file already opened,
					// possibly holding the header, is closed and error 104 raised, with no
					// progress events sent.
					if(recSource.BOF&&recSource.EOF)
					{
						OutputFile.Close();
						Error(this,new ErrorArgs(104,"ExportToText","The datasource is empty."));
					}
					else
					{
						if(Cancel)
						{
							if(OutputFile != null)
								OutputFile.Close();
							return;
						}
						// Counting leaves the cursor at EOF, hence the MoveFirst. The count sizes
						// InitProgress so that one Progress step per record fills it exactly.
						int count = GetRecordsetCount(recSource); 
						recSource.MoveFirst();
						InitProgressEvent(this,new InitProgressEventArgs(0,count));
						while (!recSource.EOF)
						{
							// geting the next record
							record = "";
							// sepr is reset for each record and emptied at the last field, so
							// fields a, b and c with separator ';' give a;b;c with no trailing
							// separator.
							string sepr = Separator;
							for(int i=0;i<recSource.Fields.Count;i++)
							{
								if(i == recSource.Fields.Count - 1)
									sepr = "";
								//To exclude string types
								if	(recSource.Fields[i].Type == DataTypeEnum.adBSTR || 
									(int)recSource.Fields[i].Type == (int)DataTypeEnum.adChar ||	
									(int)recSource.Fields[i].Type == (int)DataTypeEnum.adVarChar ||	
									(int)recSource.Fields[i].Type == (int)DataTypeEnum.adLongVarChar ||	
									(int)recSource.Fields[i].Type == (int)DataTypeEnum.adLongVarWChar ||	
									(int)recSource.Fields[i].Type == (int)DataTypeEnum.adVarWChar ||	
									(int)recSource.Fields[i].Type == (int)DataTypeEnum.adWChar )
								{
									// String fields are wrapped in the qualifier when one is set,
									// and the value is written as it is between the two
									// qualifiers. A null value prints as an empty string, leaving
									// two adjacent qualifiers.
									if(txtFormat.HaveTextQualifier)
										record+=txtFormat.TextQualifier + recSource.Fields[i].Value.ToString() + txtFormat.TextQualifier +sepr;
									else
										record+=recSource.Fields[i].Value.ToString() + sepr;
									continue;
								}
								string strValue = "";
								//To be sure that the type specified DATE
								if((int)recSource.Fields[i].Type == (int)dateEnum.adDBTimeStamp ||	
									recSource.Fields[i].Type == (DataTypeEnum)dateEnum.adDate ||	
									(int)recSource.Fields[i].Type == (int)dateEnum.adDBDate ||	
									(int)recSource.Fields[i].Type == (int)DataTypeEnum.adDBTime )
								{
									// A null date converts to an empty string and leaves strValue
									// empty. Any other value is re-parsed from its en-US text and
									// written through FormatDateTime, so a date-only value still
									// gets a 00:00:00 time part.
									if(recSource.Fields[i].Value.ToString() != "")
									{
										DateTime dateTime = DateTime.Parse(recSource.Fields[i].Value.ToString());

										strValue = FormatDateTime(dateTime,txtFormat.DateDelimiter);
									}
								}
								/// To be sure the type is float
								else if(	recSource.Fields[i].Type == (DataTypeEnum)fractEnum.adDecimal||
									(int)recSource.Fields[i].Type == (int)fractEnum.adNumeric)
								{
									if(recSource.Fields[i].Value != System.DBNull.Value)
									{
										// FormatDecimal parses the en-US text and rewrites it with
										// only the decimal separator swapped, so 1234.5 with
										// symbol ',' is written 1234,5. Null values take the other
										// branch and print empty.
										strValue=FormatDecimal(recSource.Fields[i].Value.ToString(),txtFormat.DecimalSymbol);
									}
									else
									{
										strValue=recSource.Fields[i].Value.ToString();
									}
								}
								else
								{
									// All other types, including integers, doubles and booleans,
									// use ToString under en-US, so the destination's decimal
									// symbol is applied to decimal and numeric fields only.
									strValue=recSource.Fields[i].Value.ToString();
								}
								record +=strValue + sepr;
							}

							// writing in text file
							OutputFile.WriteLine(record);
							// Each record is written before this check, so a cancelled export
							// keeps every line written so far. ProgressCompleted is not raised on
							// cancel.
							if(Cancel)
							{
								if(OutputFile != null)
									OutputFile.Close();
								return;
							}
							// acessing the next record
							recSource.MoveNext();	
							// One step per record, raised after the cursor has advanced; the total
							// matches the count given to InitProgress.
							ProgressEvent (this, new ProgressEventArgs (1));

						}
						//closing the output file
						OutputFile.Close();
						// seting the Finish flag
						ProgressCompletedEvent(this, new EventArgs());
					}
	
				}
			}
		}
		#endregion //EXPORT TO TEXT
		#region EXPORT TABLE AND ROWS TO TEXT
		/// <summary>
		/// Function to convert a DataTable to text file
		/// </summary>
		/// <param name="SourceTable">DataTable for export</param>
		public void ExportTableToText(DataTable SourceTable)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportTableToText);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				Table = SourceTable;
				thread = new Thread(ts);
				thread.Start();
			}
		}
		/// <summary>
		/// Same layout and rules as _ExportToText, but reads the DataTable in Table by row and
		/// column index. The column's declared DataType chooses the formatting instead of the ADO
		/// field type.
		/// </summary>
		private void _ExportTableToText()
		{
			if(_Destination == null)
				Error(this,new ErrorArgs(132,"Export to text","Destination is missing"));
			else
			{
				if(Cancel)
				{
					return;
				}
				string path			= _Destination.SourceName;
				TextFormat txtFormat= _Destination.txtFormat;
				string Separator;
				CultureInfo culture = new CultureInfo("en-US");
				Thread.CurrentThread.CurrentCulture = culture;
				// A missing format is reported below as error 105.
				if(txtFormat == null)
					Separator = "";
				else if(txtFormat.FixedWidth == true)
				{
					Separator="";
					for(int i=0;i<txtFormat.Width;i++)
						Separator+=" ";
				}
				else
					Separator = txtFormat.FieldSeparator.ToString();

				// Choosing destination file
				StreamWriter OutputFile;
				if(txtFormat == null)
					Error(this,new ErrorArgs(105,"Export to text","Text format is missing"));
				else
				{
					if(Cancel)
					{
						return;
					}
					try
					{
						OutputFile = new StreamWriter(path,false);
					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(124,"Text export","Error opening file!\nPlease verify if the file exists or have access permissions.\nNative error: " + ex.Message));
						return;
					}
					if(Cancel)
					{
						if(OutputFile != null)
							OutputFile.Close();
						return;
					}

					//Feching field name if necessary
					string record="";
					if(txtFormat.IncludeFieldName==true)
					{
						for(int i=0;i<Table.Columns.Count;i++)
						{   
							if(i==Table.Columns.Count-1)
								record+=Table.Columns[i].ColumnName;
							else
								record+=Table.Columns[i].ColumnName + Separator;
						}
						OutputFile.WriteLine(record);
					}
					if(Cancel)
					{
						if(OutputFile != null)
							OutputFile.Close();
						return;
					}
					// A table with no rows closes the file already written, which may hold the
					// header, and raises error 104.
					if(Table.Rows.Count == 0)
					{
						OutputFile.Close();
						Error(this,new ErrorArgs(104,"ExportTableToText","The datasource is empty."));
					}
					else
					{
						if(Cancel)
						{
							if(OutputFile != null)
								OutputFile.Close();
							return;
						}
						int count = Table.Rows.Count; 
						InitProgressEvent(this,new InitProgressEventArgs(0,count));
						for(int i=0;i<Table.Rows.Count;i++)
						{
							// geting the next record
							record = "";
							string sepr = Separator;
							for(int j=0;j<Table.Columns.Count;j++)
							{
								if(j == Table.Columns.Count - 1)
									sepr = "";
								//To exclude string types
								if(Table.Columns[j].DataType.Equals(typeof(string)))
								{
									if(txtFormat.HaveTextQualifier)
										record+=txtFormat.TextQualifier + Table.Rows[i][j].ToString() + txtFormat.TextQualifier + sepr;
									else
										record+=Table.Rows[i][j].ToString() + sepr;
									continue;
								}
								string strValue = "";
								//To be sure that the type specified DATE
								if(Table.Columns[j].DataType.Equals(typeof(DateTime)))
								{
									// A DBNull cell prints empty and is skipped. Any other value
									// in a DateTime column is unboxed directly, without
									// re-parsing.
									if(Table.Rows[i][j].ToString() != "")
										strValue = FormatDateTime((DateTime)Table.Rows[i][j],txtFormat.DateDelimiter); 
								}
								/// To be sure the type is float
								else if	(Table.Columns[j].DataType.Equals(typeof(decimal))&&
									(Table.Rows[i][j] != DBNull.Value))
								{
									// Decimal columns holding DBNull fall through to the plain
									// ToString branch and print empty. Other values go through
									// their en-US text with only the decimal separator replaced.
									strValue=FormatDecimal(Table.Rows[i][j].ToString(),txtFormat.DecimalSymbol);
								}
								else
								{
									strValue=Table.Rows[i][j].ToString();
								}
								record +=strValue + sepr;
							}

							// writing in text file
							OutputFile.WriteLine(record);
							if(Cancel)
							{
								if(OutputFile != null)
									OutputFile.Close();
								return;
							}
							// No cursor moves here; the loop index advances and one Progress step
							// follows each written row.
							ProgressEvent (this, new ProgressEventArgs (1));

						}
						//closing the output file
						OutputFile.Close();
						// seting the Finish flag
						ProgressCompletedEvent(this, new EventArgs());
					}
	
				}
			}
		}
		/// <summary>
		/// Function to convert a DataRow array to text file
		/// </summary>
		/// <param name="SourceRows">DataRow[] for export</param>
		/// <param name="Columns">Columns that belongs to source</param>
		public void ExportRowsToText(DataRow[] SourceRows, String[] Columns)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportRowsToText);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				// Both arrays are stored by reference, not copied, and the worker reads them for
				// the whole run.
				RowArray = SourceRows;
				ColumnNames = Columns;
				thread = new Thread(ts);
				thread.Start();
			}
		}
		/// <summary>
		/// Writes only the named columns of each row, in ColumnNames order. Every name must be a
		/// column of each row's table, or the row indexer throws ArgumentException on the worker
		/// thread. Formatting follows the runtime type of each value rather than a column type, so
		/// one column can be formatted differently from row to row.
		/// </summary>
		private void _ExportRowsToText()
		{
			if(_Destination == null)
				Error(this,new ErrorArgs(132,"Export to text","Destination is missing"));
			else
			{
				if(Cancel)
				{
					return;
				}
				string path			= _Destination.SourceName;
				TextFormat txtFormat= _Destination.txtFormat;
				string Separator;
				CultureInfo culture = new CultureInfo("en-US");
				Thread.CurrentThread.CurrentCulture = culture;
				// A missing format is reported below as error 105.
				if(txtFormat == null)
					Separator = "";
				else if(txtFormat.FixedWidth == true)
				{
					Separator="";
					for(int i=0;i<txtFormat.Width;i++)
						Separator+=" ";
				}
				else
					Separator = txtFormat.FieldSeparator.ToString();

				// Choosing destination file
				StreamWriter OutputFile;
				if(txtFormat == null)
					Error(this,new ErrorArgs(105,"Export to text","Text format is missing"));
				else
				{
					if(Cancel)
					{
						return;
					}
					try
					{
						OutputFile = new StreamWriter(path,false);
					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(124,"Text export","Error opening file!\nPlease verify if the file exists or have access permissions.\nNative error: " + ex.Message));
						return;
					}
					if(Cancel)
					{
						if(OutputFile != null)
							OutputFile.Close();
						return;
					}

					//Feching field name if necessary
					string record="";
					if(txtFormat.IncludeFieldName==true)
					{
						for(int i=0;i<ColumnNames.Length;i++)
						{   
							if(i==ColumnNames.Length-1)
								record+=ColumnNames[i];
							else
								record+=ColumnNames[i] + Separator;
						}
						OutputFile.WriteLine(record);
					}
					if(Cancel)
					{
						if(OutputFile != null)
							OutputFile.Close();
						return;
					}
					if(RowArray.Length == 0)
					{
						OutputFile.Close();
						Error(this,new ErrorArgs(104,"ExportRowsToText","The datasource is empty."));
					}
					else
					{
						if(Cancel)
						{
							if(OutputFile != null)
								OutputFile.Close();
							return;
						}
						int count = RowArray.Length; 
						InitProgressEvent(this,new InitProgressEventArgs(0,count));
						for(int i=0;i<RowArray.Length;i++)
						{
							// geting the next record
							record = "";
							string sepr = Separator;
							for(int j=0;j<ColumnNames.Length;j++)
							{
								if(j == ColumnNames.Length - 1)
									sepr = "";
								//To exclude string types
								if(Type.GetTypeArray(new object[]{RowArray[i][ColumnNames[j]]})[0].Equals(typeof(string)))
								{
									if(txtFormat.HaveTextQualifier)
										record+=txtFormat.TextQualifier + RowArray[i][ColumnNames[j]].ToString() + txtFormat.TextQualifier + sepr;
									else
										record+=RowArray[i][ColumnNames[j]].ToString() + sepr;
									continue;
								}
								string strValue = "";
								//To be sure that the type specified DATE
								if(Type.GetTypeArray(new object[]{RowArray[i][ColumnNames[j]]})[0].Equals(typeof(DateTime)))
								{
									if(RowArray[i][ColumnNames[j]].ToString() != "")
										strValue = FormatDateTime((DateTime)RowArray[i][ColumnNames[j]],txtFormat.DateDelimiter); 
								}
								/// To be sure the type is float
								else if	(Type.GetTypeArray(new object[]{RowArray[i][ColumnNames[j]]})[0].Equals(typeof(decimal))&&
									(RowArray[i][ColumnNames[j]] != null))
								{
									// Decimal cells go through their en-US text and are written
									// with the destination decimal symbol; a DBNull cell never
									// gets here because its type is not decimal.
									strValue=FormatDecimal(RowArray[i][ColumnNames[j]].ToString(),txtFormat.DecimalSymbol);
								}
								else
								{
									strValue=RowArray[i][ColumnNames[j]].ToString();
								}
								record +=strValue + sepr;
							}

							// writing in text file
							OutputFile.WriteLine(record);
							if(Cancel)
							{
								if(OutputFile != null)
									OutputFile.Close();
								return;
							}
							ProgressEvent (this, new ProgressEventArgs (1));

						}
						//closing the output file
						OutputFile.Close();
						// seting the Finish flag
						ProgressCompletedEvent(this, new EventArgs());
					}
	
				}
			}
		}

		#endregion //EXPORT TABLE AND ROW TO TEXT
		#region MAIN CONVERTION STAFF
		/// <summary>
		/// Function to cancel async process
		/// </summary>
		public void CancelConvertion()
		{
			// Sets the flag the worker polls, then blocks until the worker thread ends, so once
			// this returns no further events are raised. Handlers run on the worker thread, so
			// calling this from one of them makes the thread wait for itself.
			Cancel = true;
			if(thread != null)
			{
				// Join returns at once when the thread has already finished, so cancelling an idle
				// converter does not block.
				thread.Join();
			}
		}
		/// <summary>
		/// Function to execute the conversion
		/// </summary>
		public void Convert()
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_Convert);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				_Source = Source;
				_Destination = Destination;
				ChangeHandlers();
				thread = new Thread(ts);
				// The worker chooses the route from the snapshots. A missing source or destination
				// is reported only later, through Error, from the worker thread.
				thread.Start();
			}
		}
		/// <summary>
		/// This method will set the source for conversion operation
		/// </summary>
		public DataSource Source
		{
			set
			{
				// Changing the source or destination during a run is refused with ConvException
				// 143; a running worker uses the snapshots taken at start in any case.
				if(thread != null && thread.IsAlive)
				{
					//there is other process
					throw new ConvException(143,"Convert","Another converting process is running!");
				}
				else
				{
					source = value;
				}
			}
			get
			{
				return source;
			}
		}
		/// <summary>
		/// This method will set the destination for conversion operation
		/// </summary>
		public DataSource Destination
		{
			set
			{
				
				if(thread != null && thread.IsAlive)
				{
					//there is other process
					throw new ConvException(143,"Convert","Another convertsion process is running!");
				}
				else
				{
					destination = value;
				}
			}
			get
			{
				return destination;
			}
		}
		private void _Convert()
		{
			// Errors 101 and 102 are raised on the worker thread and end the run before any route
			// starts.
			if(_Source == null)
				Error(this,new ErrorArgs(101,"Converter","The source is not specified!"));
			else if(_Destination == null)
				Error(this,new ErrorArgs(102,"Converter","The destination is not specified!"));
			else
			{
				/// Creating connection object
				Connection cnn;
				// The connection object is created for every route but opened only on the
				// database-to-text route; the checks at the end close it only if it is open.
				cnn = new ConnectionClass();

				if(Cancel)
				{
					return;
				}

				// Text on the source side only imports into a database, text on the destination
				// side only exports to a file, text on both sides converts file to file, and any
				// other pairing copies a table between two connections.
				if(_Source.SourceType==FormatType.Text && _Destination.SourceType!=FormatType.Text)
				{
					/// Converting from Text file to any database
					try
					{
						_ImportText();
					}
					catch(Exception ex)
					{
						// _ImportText reports its own failures through Error. Any other exception
						// it lets escape is reported here as error 124, while a ConvException is
						// not reported again.
						if(ex.GetType() != typeof(ConvException))
							Error(this,new ErrorArgs(124,"Text import",ex.Message));
						return;
					}
					try
					{
						// Closes the imported recordset; a null or already closed Results makes
						// Close throw, which is ignored here.
						Results.Close();
					}
					catch(Exception){}

				}
				else if(_Destination.SourceType==FormatType.Text && _Source.SourceType!=FormatType.Text)
				{
					/// Converting to Text file the source can be any database
					/// Creating and openning connection to datasource
					
					
					try
					{
						// Opens the source with its connection string and empty user and password
						// arguments.
						cnn.Open(_Source.ConnectionString,"","",(int)CommandTypeEnum.adCmdUnspecified);
					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(125,"Export to text","Error connecting to source database!\nPlease verify if connection string is correct or data source exists.\nNative error: " + ex.Message));
						return;
					}
					object RecordsAffected;
					Recordset SourceRec;
					try
					{
						// With adCmdTable, Execute reads the whole table named by TableName. The
						// recordset is handed to the export through the shared Results field.
						SourceRec= cnn.Execute(_Source.TableName,out RecordsAffected,(int)CommandTypeEnum.adCmdTable);
					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(126,"Export to text","Error opening data source!\nNative error: " + ex.Message));
						if(cnn != null)
							cnn.Close();
						return;
					}
					
					if(Cancel)
					{
						if(SourceRec != null)
							SourceRec.Close();
						if(cnn != null)
							cnn.Close();
						return;
					}
					Results = SourceRec;
					// Called directly rather than on a new thread, so the export runs on this
					// worker while the source connection stays open until it returns.
					_ExportToText();
					try
					{
						Results.Close();
					}
					catch(Exception){}

					// closing the connection
					if(cnn != null)
						cnn.Close();
				}
				else if(_Source.SourceType==FormatType.Text && _Destination.SourceType==FormatType.Text)
				{
					/// Converting from text to text file
					try
					{
						_TextConvert();

					}
					catch(Exception ex)
					{
						if(ex.GetType() != typeof(ConvException))
							Error(this,new ErrorArgs(124,"Text import",ex.Message));
						return;
					}
				}
				else
				{
					/// Converting any database to any database
					//Import the  Recordset
					try
					{
						// ImportRecordset opens its own connection and leaves it open on success;
						// only the recordset is closed below.
						Results = ImportRecordset(_Source);
					}
					catch(ConvException ex)
					{
						// ImportRecordset throws without raising Error, so it is reported here.
						Error(this,new ErrorArgs(ex.Number,ex.source,ex.Message));
						return;
					}
					if(Cancel)
					{
						if(Results != null)
							Results.Close();
						return;
					}

					//Export the Recordset
					_ExportRecordset();
					try
					{
						Results.Close();
					}
					catch(Exception){}
				}

				// A final guard for routes that ended without closing. Recordset and connection
				// are closed only while still open, since ADO raises an error when Close is called
				// on a closed object.
				if(Results != null && Results.State != (int)ObjectStateEnum.adStateClosed)
					Results.Close();
				if(cnn != null && cnn.State != (int)ObjectStateEnum.adStateClosed)
					cnn.Close();
			}
		}

		/// <summary>
		/// This function is used to opbain a base name of the string 
		/// </summary>

		public static string GetBaseName(string str)
		{
			// Splits on either slash and drops the last four characters of the final segment.
			// C:\data\book.xls gives book, but data.json gives data. with its dot, and a final
			// segment shorter than four characters makes Substring throw.
			char[] splitter={'\\','/'};
			String[] splitStr = str.Split(splitter);
			return splitStr[splitStr.Length-1].Substring(0,splitStr[splitStr.Length-1].Length-4);
		}
		/// <summary>
		/// This function will cut the path and extraction and return the file name
		/// </summary>
		/// <param name="str">Full path</param>
		/// <returns>File name with extension</returns>
		public static string GetFileName(string str)
		{
			// Returns the part after the last slash of either kind, the whole string when there is
			// no slash, and an empty string when the path ends with a slash.
			char[] splitter={'\\','/'};
			String[] splitStr = str.Split(splitter);
			return splitStr[splitStr.Length-1];
		}
		/// <summary>
		/// This fuction will cut file name with extesion and return the full path
		/// </summary>
		/// <param name="str">File name with full path</param>
		/// <returns>Path of file without file name</returns>
		public static string GetPath(string str)
		{
			// Rejoins every segment except the last with backslashes, so C:/data/book.xls gives
			// C:\data. A string with no slash has a single segment, and indexing splitStr.Length-2
			// then throws IndexOutOfRangeException.
			char[] splitter={'\\','/'};
			String[] splitStr = str.Split(splitter);
			string result = "";
			for(int i=0;i<splitStr.Length-2;i++)
				result+=splitStr[i]+"\\";
			result+=splitStr[splitStr.Length-2];
			return result;
		}
		#endregion //MAIN CONVERTION STAFF
		#region FORMATING FUNCTION
		/// <summary>
		/// Numeric type codes compared against ADO field types. The text export casts dateEnum and
		/// fractEnum values to int or DataTypeEnum for its date and decimal checks.
		/// </summary>
		private enum strEnum
		{
			adChar = 129,
			adWChar = 130,
			adVarChar = 200,
			adVarWChar= 202,
			adLongVarWChar = 203,
			adLongVarChar= 201,
			adBSTR = 8,
			
		}
		private enum floatEnum
		{
			adSingle = 4,
			adDouble = 5,
		}
		private enum intEnum
		{
			adBoolean = 11,
			adTinyInt = 16,
			adSmallInt = 2,
			adInteger = 3,
		}
		private enum uEnum
		{
			adUnsignedTinyInt = 17,
			adUnsignedSmallInt = 18,
			adUnsignedInt = 19,
		}
		private enum dateEnum
		{
			adDate = 7,
			adDBDate = 133,
			adDBTimeStamp = 135,
		}
		private enum fractEnum
		{
			adDecimal = 14,
			adNumeric = 131
		}
	
		/// <summary>
		/// The delimiter is spliced into a custom format string, so a delimiter that is itself a
		/// format character is read as one. '/' prints as the en-US date separator. HH is the
		/// 24-hour clock, so 3 Jan 2020 14:05:09 with '-' gives 01-03-2020 14:05:09.
		/// </summary>
		private string FormatDateTime(DateTime dateTime, char separator)
		{
			string frmt = "MM" + separator + "dd" + separator + "yyyy HH:mm:ss";
			return dateTime.ToString(frmt);
		}
		/// <summary>
		/// The string overload parses with the thread's current culture, which the text workers set
		/// to en-US, so its input uses a period. The new NumberFormatInfo otherwise keeps invariant
		/// settings, and ToString's default format adds no group separators.
		/// </summary>
		private string FormatDecimal(string number, char symbol)
		{
			NumberFormatInfo info = new NumberFormatInfo();
			info.NumberDecimalSeparator = symbol.ToString();
			return System.Convert.ToDecimal(number).ToString(info);
		}
		/// <summary>
		/// Used by the text-to-text conversion, whose values were already parsed with the source
		/// file's own decimal symbol.
		/// </summary>
		private string FormatDecimal(decimal number, char symbol)
		{
			NumberFormatInfo info = new NumberFormatInfo();
			info.NumberDecimalSeparator = symbol.ToString();
			return number.ToString(info);
		}
		#endregion //FORMATING FUNCTIONS
		#region EXPORT RECORDSET
		/// <summary>
		/// Function to check if the type is supported by the datasource
		/// </summary>
		/// <param name="typeValue">Type value</param>
		/// <param name="TypesRec">Supported types recordset</param>
		/// <returns>true if the type is supported</returns>
		private bool TypeIsSupported(int typeValue, Recordset TypesRec)
		{
			// Scans the whole types recordset, reading each row's second field by name, and
			// reports whether any row holds typeValue. It does not stop at the first match and
			// leaves the cursor at EOF. The field value must unbox as an int, or the cast throws
			// InvalidCastException.
			bool IsSupported = false;
			TypesRec.MoveFirst();
			while(!TypesRec.EOF)
			{
				object val = TypesRec.Fields[TypesRec.Fields[1].Name].Value;
				if(typeValue==(int)val)
					IsSupported=true;
				TypesRec.MoveNext();
			}
			return IsSupported;

		}
		/// <summary>
		/// This function will return string type which is supported on current datasource
		/// </summary>
		/// <param name="TypesRec"></param>
		/// <returns>supported string type</returns>
		private int GetStringTypeSupported(Recordset TypesRec)
		{
			// Preference order for text storage, from variable-length wide types to fixed narrow
			// ones. A result of 0 means the types recordset lists none of them.
			if(TypeIsSupported((int)DataTypeEnum.adVarWChar,TypesRec))
				return (int)DataTypeEnum.adVarWChar;
			if(TypeIsSupported((int)DataTypeEnum.adWChar,TypesRec))
				return (int)DataTypeEnum.adWChar;
			if(TypeIsSupported((int)DataTypeEnum.adVarChar,TypesRec))
				return (int)DataTypeEnum.adVarChar;
			if(TypeIsSupported((int)DataTypeEnum.adBSTR,TypesRec))
				return (int)DataTypeEnum.adBSTR;
			if(TypeIsSupported((int)DataTypeEnum.adLongVarChar,TypesRec))
				return (int)DataTypeEnum.adLongVarChar;
			if(TypeIsSupported((int)DataTypeEnum.adLongVarWChar,TypesRec))
				return (int)DataTypeEnum.adLongVarWChar;
			if(TypeIsSupported((int)DataTypeEnum.adChar,TypesRec))
				return (int)DataTypeEnum.adChar;
			return 0;
		}
		/// <summary>
		/// This function will retun the closest data type which the current 
		///	datasource supports
		/// </summary>
		/// <param name="typeValue"></param>
		/// <param name="TypesRec"></param>
		/// <returns></returns>
		private int GetSupportedType(int typeValue, Recordset TypesRec)
		{
			// An exact match is returned as is. Otherwise the type is mapped to a family, the
			// family's preferred type is tried, and a string type is the fallback. For example, an
			// unsupported adSmallInt falls in family 2 and becomes adInteger when that is listed,
			// otherwise the first supported string type.
			if(TypeIsSupported(typeValue,TypesRec))
				return typeValue;
			int type = 0;

			switch(typeValue)
			{
				case (int)DataTypeEnum.adChar:
				case (int)DataTypeEnum.adLongVarChar:
				case (int)DataTypeEnum.adLongVarWChar:
				case (int)DataTypeEnum.adVarChar:
				case (int)DataTypeEnum.adVarWChar:
				case (int)DataTypeEnum.adWChar:
				case (int)DataTypeEnum.adBSTR:

					// Type codes not listed in the switch also leave type at 0, so they fall back
					// to a string type.
					type = 0;
					break;


				case (int)DataTypeEnum.adDate:
				case (int)DataTypeEnum.adDBDate:
				case (int)DataTypeEnum.adDBTimeStamp:

					type = 1;
					break;

				case (int)DataTypeEnum.adBoolean:
				case (int)DataTypeEnum.adInteger:
				case (int)DataTypeEnum.adSmallInt:
				case (int)DataTypeEnum.adTinyInt:

					type = 2;
					break;
				case (int)DataTypeEnum.adDecimal:
				case (int)DataTypeEnum.adNumeric:
					type = 3;
					break;
				case (int)DataTypeEnum.adDouble:
				case (int)DataTypeEnum.adSingle:
					type = 4;
					break;


				case (int)DataTypeEnum.adUnsignedInt:
				case (int)DataTypeEnum.adUnsignedSmallInt:
				case (int)DataTypeEnum.adUnsignedTinyInt:
					type = 5;
					break;


			}


			// A 0 from any branch means that neither the family's type nor any string type is
			// supported.
			switch(type)
			{
				case 0:
					return GetStringTypeSupported(TypesRec);
				case 1:
					if(TypeIsSupported((int)DataTypeEnum.adDate,TypesRec))
						return (int)DataTypeEnum.adDate;
					if(TypeIsSupported((int)DataTypeEnum.adDBDate,TypesRec))
						return (int)DataTypeEnum.adDBDate;
					if(TypeIsSupported((int)DataTypeEnum.adDBTimeStamp,TypesRec))
						return (int)DataTypeEnum.adDBTimeStamp;
					return GetStringTypeSupported(TypesRec);
				case 2:
					if(TypeIsSupported((int)DataTypeEnum.adInteger,TypesRec))
						return (int)DataTypeEnum.adInteger;
					return GetStringTypeSupported(TypesRec);
				case 3:
					if(TypeIsSupported((int)DataTypeEnum.adDecimal,TypesRec))
						return (int)DataTypeEnum.adDecimal;
					if(TypeIsSupported((int)DataTypeEnum.adNumeric,TypesRec))
						return (int)DataTypeEnum.adNumeric;
					return GetStringTypeSupported(TypesRec);
				case 4:
					if(TypeIsSupported((int)DataTypeEnum.adDouble,TypesRec))
						return (int)DataTypeEnum.adDouble;
					return GetStringTypeSupported(TypesRec);
				case 5:
					if(TypeIsSupported((int)DataTypeEnum.adUnsignedInt,TypesRec))
						return (int)DataTypeEnum.adUnsignedInt;
					return GetStringTypeSupported(TypesRec);

			}
			return 0;
		}
		/// <summary>
		/// The function for export recordset
		/// </summary>
		/// <param name="rec">Recordset reference</param>
		public void ExportRecordset(Recordset rec)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportRecordset);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				// The worker inserts from rec but never closes it, so the recordset stays with the
				// caller.
				Results = rec;
				thread = new Thread(ts);
				thread.Start();
			}
		}

		/// <summary>
		/// This function is used to export data from Recordset Results member to
		///	the Excel sheet 
		/// </summary>
		public void ExportToExcel(Recordset rec)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportToExcel);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				Results = rec;
				thread = new Thread(ts);
				thread.Start();
			}
		}
		
		/// <summary>
		/// Writes Results into an Excel workbook at the destination's SourceName, with field names
		/// in row 1 and one row per record from row 2, every value stored as its ToString text. An
		/// existing file is opened and saved in place; a missing one is created and saved with
		/// SaveAs as xlExcel3.
		/// </summary>
		private void  _ExportToExcel()
		{
			// MoveFirst fails on a recordset with no rows, so such a source is refused as in the
			// text export, before Excel starts.
			if(Results.BOF && Results.EOF)
			{
				Error(this,new ErrorArgs(104,"ExportToExcel","The datasource is empty."));
				return;
			}
			string path			= _Destination.SourceName;
			// FileInfo keeps the existence state it reads first. Every later file.Exists test
			// therefore keeps the answer from before the workbook was created, so the Save or
			// SaveAs choice stays consistent.
			FileInfo file = new FileInfo(path);
			// storing the new culture settings
			CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;

			//Changing the new culture
			Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

			//Creating the Excel object
			Application oXL = new Excel.ApplicationClass();
			Workbooks oWorkbooks = oXL.Workbooks;
			Workbook oDoc;
			// Missing.Value leaves each optional Open argument at Excel's default; the third
			// argument, ReadOnly false, opens the workbook writable so Save can write it back.
			if(!file.Exists) oDoc = oWorkbooks.Add(System.Reflection.Missing.Value); 
			else oDoc = oWorkbooks.Open(path,
				System.Reflection.Missing.Value,
				false,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value
				);
			

			Worksheet oSheet;
			Sheets oSheets = oDoc.Worksheets;
			// With no table name a new sheet is added. Otherwise the first sheet is the fallback,
			// and the loop below switches to a sheet whose name matches exactly.
			if (_Destination.TableName.Equals("")) oSheet= (Excel.Worksheet) oSheets.Add(System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
			else oSheet= (Excel.Worksheet) oSheets.get_Item(1);





			if(Cancel)
			{
				// On cancel, the work so far is still saved, then the workbook is closed without a
				// prompt and Excel quits. Each COM wrapper is released, children before parents,
				// and GC.Collect lets any wrapper not released explicitly be finalized so the
				// Excel process can end.
				if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
				else oDoc.Save();
				oDoc.Close(false,path,System.Reflection.Missing.Value);
				oXL.Quit();
				//cleaning
				ReleaseComObject(oSheet);
				ReleaseComObject(oSheets);
				ReleaseComObject(oDoc);
				ReleaseComObject(oWorkbooks);
				ReleaseComObject(oXL);
				oSheet=null;
				oSheets=null;
				oDoc=null;
				oWorkbooks=null;
				oXL=null;
				System.GC.Collect();

				return;
			}

			// A name that matches no sheet leaves the first sheet selected; the comparison is
			// case-sensitive.
			foreach(Worksheet tmpSheet in oSheets)
			{
				if (tmpSheet.Name.Equals(_Destination.TableName))
				{
					oSheet = tmpSheet;
					break;
				}
			}





			Results.MoveFirst();

			// row is the 1-based Excel row: 1 for the header, with data from 2.
			int row       = 1;
			int recordsCount=0;
            // RecordCount is -1 when the cursor cannot report it. The records are then counted by
            // walking and the cursor is rewound.
            if (Results.RecordCount != -1) InitProgressEvent(this,new InitProgressEventArgs(0,Results.RecordCount));
            else
            {
                while(!Results.EOF)
                {
                    recordsCount++;
                    Results.MoveNext();
                }
                InitProgressEvent(this,new InitProgressEventArgs(0,recordsCount));
                Results.MoveFirst();
            }
			if(Cancel)
			{
				if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
				else oDoc.Save();
				oDoc.Close(false,path,System.Reflection.Missing.Value);
				oXL.Quit();
				//cleaning
				ReleaseComObject(oSheet);
				ReleaseComObject(oSheets);
				ReleaseComObject(oDoc);
				ReleaseComObject(oWorkbooks);
				ReleaseComObject(oXL);
				oSheet=null;
				oSheets=null;
				oDoc=null;
				oWorkbooks=null;
				oXL=null;
				System.GC.Collect();
				return;
			}
			for(int i=0;i<Results.Fields.Count;i++)
			{

				// Each cell's Range wrapper is released right after it is written, so the number
				// of live COM references does not grow with the size of the sheet.
				Range line = (Range)oSheet.Cells[row,i+1];
				line.Value2=Results.Fields[i].Name;
				ReleaseComObject(line);
				line=null;
			}
			row ++;
            while(!Results.EOF)
            {


                for(int i=0; i<Results.Fields.Count;i++)
                {
                    Range line = (Range)oSheet.Cells[row,i+1];
                    // Value2 gets the ToString text, so numbers and dates land in Excel as text
                    // and a null is written as an empty string.
                    line.Value2=Results.Fields[i].Value.ToString();
                    ReleaseComObject(line);
                    line=null;
                }
                // Cancel is tested only after a complete row has been written and counted, so a
                // cancelled sheet holds whole rows only.
                ProgressEvent(this,new ProgressEventArgs(1));
                Results.MoveNext();
                row ++;
                if(Cancel)
                {
                    if(!file.Exists) 
                        oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
                    else 
                        oDoc.Save();
                    oDoc.AcceptAllChanges(System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
                    oDoc.Close(false,path,System.Reflection.Missing.Value);

                    oXL.Quit();
                    //cleaning
                    ReleaseComObject(oSheet);
                    ReleaseComObject(oSheets);
                    ReleaseComObject(oDoc);
                    ReleaseComObject(oWorkbooks);
                    ReleaseComObject(oXL);
                    oSheet=null;
                    oSheets=null;
                    oDoc=null;
                    oWorkbooks=null;
                    oXL=null;
                    System.GC.Collect();


                    return;
                }
                    
            }
            if(!file.Exists) 
                oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
            else 
                oDoc.Save();
            // ProgressCompleted is raised after the save but before Excel closes; the thread's
            // original culture is restored only on this path.
            ProgressCompletedEvent(this,new EventArgs());
            //clean-up
            oDoc.Close(false,path,System.Reflection.Missing.Value);
            oXL.Quit();
            ReleaseComObject(oSheet);
            ReleaseComObject(oSheets);
            ReleaseComObject(oDoc);
            ReleaseComObject(oWorkbooks);
            ReleaseComObject(oXL);
            oSheet=null;
            oSheets=null;
            oDoc=null;
            oWorkbooks=null;
            oXL=null;
            System.GC.Collect();
            // set old culture
            Thread.CurrentThread.CurrentCulture = oldCulture;
		}
		#region EXPORT FROM TABLE TO EXCEL
		/// <summary>
		/// This function is used to export data from DataTable 
		/// to Excel sheet 
		/// </summary>
		public void ExportTableToExcel(DataTable SourceTable)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportTableToExcel);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				Table = SourceTable;
				thread = new Thread(ts);
				thread.Start();
			}
		}
		/// <summary>
		/// Same workbook handling as _ExportToExcel, but for the DataTable in Table. There is no
		/// empty check, so an empty table still yields a header row and a completed run.
		/// </summary>
		private void _ExportTableToExcel()
		{
			string path			= _Destination.SourceName;
			FileInfo file = new FileInfo(path);
			// storing the new culture settings
			CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;

			//Changing the new culture
			Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

			//Creating the Excel object
			Application oXL = new Excel.ApplicationClass();
			Workbooks oWorkbooks = oXL.Workbooks;
			Workbook oDoc;
			if(!file.Exists) oDoc = oWorkbooks.Add(System.Reflection.Missing.Value); 
			else oDoc = oWorkbooks.Open(path,
				System.Reflection.Missing.Value,
				false,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value
				);
			

			Worksheet oSheet;
			Sheets oSheets = oDoc.Worksheets;
			if (_Destination.TableName.Equals("")) oSheet= (Excel.Worksheet) oSheets.Add(System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
			else oSheet= (Excel.Worksheet) oSheets.get_Item(1);





			if(Cancel)
			{
				if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
				else oDoc.Save();
				oDoc.Close(false,path,System.Reflection.Missing.Value);
				oXL.Quit();
				//cleaning
				ReleaseComObject(oSheet);
				ReleaseComObject(oSheets);
				ReleaseComObject(oDoc);
				ReleaseComObject(oWorkbooks);
				ReleaseComObject(oXL);
				oSheet=null;
				oSheets=null;
				oDoc=null;
				oWorkbooks=null;
				oXL=null;
				System.GC.Collect();

				return;
			}

			foreach(Worksheet tmpSheet in oSheets)
			{
				if (tmpSheet.Name.Equals(_Destination.TableName))
				{
					oSheet = tmpSheet;
					break;
				}
			}






			int row       = 1;
			
			// Rows.Count gives the total directly, without a counting pass.
			InitProgressEvent(this,new InitProgressEventArgs(0,Table.Rows.Count));
			if(Cancel)
			{
				if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
				else oDoc.Save();
				oDoc.Close(false,path,System.Reflection.Missing.Value);
				oXL.Quit();
				//cleaning
				ReleaseComObject(oSheet);
				ReleaseComObject(oSheets);
				ReleaseComObject(oDoc);
				ReleaseComObject(oWorkbooks);
				ReleaseComObject(oXL);
				oSheet=null;
				oSheets=null;
				oDoc=null;
				oWorkbooks=null;
				oXL=null;
				System.GC.Collect();
				return;
			}
			for(int i=0;i<Table.Columns.Count;i++)
			{

				Range line = (Range)oSheet.Cells[row,i+1];
				line.Value2=Table.Columns[i].ColumnName;
				ReleaseComObject(line);
				line=null;
			}
			row ++;
			for(int i=0; i<Table.Rows.Count;i++)
			{
				for(int j=0;j<Table.Columns.Count;j++)
				{
					Range line = (Range)oSheet.Cells[row,j+1];
					// Cells are addressed by column index j+1, matching the header order written
					// above.
					line.Value2=Table.Rows[i][j].ToString();
					ReleaseComObject(line);
					line=null;
				}
				ProgressEvent(this,new ProgressEventArgs(1));
				row ++;
				if(Cancel)
				{
					if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
					else oDoc.Save();
					oDoc.AcceptAllChanges(System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
					oDoc.Close(false,path,System.Reflection.Missing.Value);

					oXL.Quit();
					//cleaning
					ReleaseComObject(oSheet);
					ReleaseComObject(oSheets);
					ReleaseComObject(oDoc);
					ReleaseComObject(oWorkbooks);
					ReleaseComObject(oXL);
					oSheet=null;
					oSheets=null;
					oDoc=null;
					oWorkbooks=null;
					oXL=null;
					System.GC.Collect();


					return;
				}
			}
			if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
			else oDoc.Save();
			ProgressCompletedEvent(this,new EventArgs());
			//clean-up
			oDoc.Close(false,path,System.Reflection.Missing.Value);
			oXL.Quit();
			ReleaseComObject(oSheet);
			ReleaseComObject(oSheets);
			ReleaseComObject(oDoc);
			ReleaseComObject(oWorkbooks);
			ReleaseComObject(oXL);
			oSheet=null;
			oSheets=null;
			oDoc=null;
			oWorkbooks=null;
			oXL=null;
			System.GC.Collect();
			// set old culture
			Thread.CurrentThread.CurrentCulture = oldCulture;
		}

		public void ExportRowsToExcel(DataRow[] SourceRows, String[] Columns)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportRowsToExcel);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				RowArray = SourceRows;
				ColumnNames = Columns;
				thread = new Thread(ts);
				thread.Start();
			}
		}
		/// <summary>
		/// Same again for a DataRow array, writing only the ColumnNames columns in that order; each
		/// name must exist in every row's table.
		/// </summary>
		private void _ExportRowsToExcel()
		{
			string path			= _Destination.SourceName;
			FileInfo file = new FileInfo(path);
			// storing the new culture settings
			CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;
			//Changing the new culture
			Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

			//Creating the Excel object
			Application oXL = new Excel.ApplicationClass();
			Workbooks oWorkbooks = oXL.Workbooks;
			Workbook oDoc;
			if(!file.Exists) oDoc = oWorkbooks.Add(System.Reflection.Missing.Value); 
			else oDoc = oWorkbooks.Open(path,
				System.Reflection.Missing.Value,
				false,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value,
				System.Reflection.Missing.Value
				);
			

			Worksheet oSheet;
			Sheets oSheets = oDoc.Worksheets;
			if (_Destination.TableName.Equals("")) oSheet= (Excel.Worksheet) oSheets.Add(System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
			else oSheet= (Excel.Worksheet) oSheets.get_Item(1);





			if(Cancel)
			{
				if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
				else oDoc.Save();
				oDoc.Close(false,path,System.Reflection.Missing.Value);
				oXL.Quit();
				//cleaning
				ReleaseComObject(oSheet);
				ReleaseComObject(oSheets);
				ReleaseComObject(oDoc);
				ReleaseComObject(oWorkbooks);
				ReleaseComObject(oXL);
				oSheet=null;
				oSheets=null;
				oDoc=null;
				oWorkbooks=null;
				oXL=null;
				System.GC.Collect();

				return;
			}

			foreach(Worksheet tmpSheet in oSheets)
			{
				if (tmpSheet.Name.Equals(_Destination.TableName))
				{
					oSheet = tmpSheet;
					break;
				}
			}






			int row       = 1;
			
			InitProgressEvent(this,new InitProgressEventArgs(0,RowArray.Length));
			if(Cancel)
			{
				if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
				else oDoc.Save();
				oDoc.Close(false,path,System.Reflection.Missing.Value);
				oXL.Quit();
				//cleaning
				ReleaseComObject(oSheet);
				ReleaseComObject(oSheets);
				ReleaseComObject(oDoc);
				ReleaseComObject(oWorkbooks);
				ReleaseComObject(oXL);
				oSheet=null;
				oSheets=null;
				oDoc=null;
				oWorkbooks=null;
				oXL=null;
				System.GC.Collect();
				return;
			}
			for(int i=0;i<ColumnNames.Length;i++)
			{

				Range line = (Range)oSheet.Cells[row,i+1];
				line.Value2=ColumnNames[i];
				ReleaseComObject(line);
				line=null;
			}
			row ++;
			for(int i=0; i<RowArray.Length;i++)
			{
				for(int j=0;j<ColumnNames.Length;j++)
				{
					Range line = (Range)oSheet.Cells[row,j+1];
					// Values are looked up by name in each row, so the rows may come from tables
					// whose column order differs.
					line.Value2=RowArray[i][ColumnNames[j]].ToString();
					ReleaseComObject(line);
					line=null;
				}
				ProgressEvent(this,new ProgressEventArgs(1));
				row ++;
				if(Cancel)
				{
					if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
					else oDoc.Save();
					oDoc.AcceptAllChanges(System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
					oDoc.Close(false,path,System.Reflection.Missing.Value);

					oXL.Quit();
					//cleaning
					ReleaseComObject(oSheet);
					ReleaseComObject(oSheets);
					ReleaseComObject(oDoc);
					ReleaseComObject(oWorkbooks);
					ReleaseComObject(oXL);
					oSheet=null;
					oSheets=null;
					oDoc=null;
					oWorkbooks=null;
					oXL=null;
					System.GC.Collect();


					return;
				}
			}
			if(!file.Exists) oDoc.SaveAs(path,XlFileFormat.xlExcel3,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,XlSaveAsAccessMode.xlExclusive,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value,System.Reflection.Missing.Value);
			else oDoc.Save();
			ProgressCompletedEvent(this,new EventArgs());
			//clean-up
			oDoc.Close(false,path,System.Reflection.Missing.Value);
			oXL.Quit();
			ReleaseComObject(oSheet);
			ReleaseComObject(oSheets);
			ReleaseComObject(oDoc);
			ReleaseComObject(oWorkbooks);
			ReleaseComObject(oXL);
			oSheet=null;
			oSheets=null;
			oDoc=null;
			oWorkbooks=null;
			oXL=null;
			System.GC.Collect();
			// set old culture
			Thread.CurrentThread.CurrentCulture = oldCulture;
		}

		#endregion //EXPORT TO EXCEL
		/// <summary>
		/// Appends every record of Results to the destination table through a second connection,
		/// copying values by field position. Destination field i receives source field i, so both
		/// sides must list matching columns in the same order. Destination fields beyond the
		/// source's field count are not assigned.
		/// </summary>
		private void _ExportRecordset()
		{
			// converting between databases
			Recordset rec						= Results;
			Connection cnn						= new ConnectionClass();
			Recordset destRec					= new RecordsetClass();
			// opening the connection to destination connection
			try
			{
				// A failure to open is error 113, with the exception's own Source given as the
				// location.
				cnn.Open(_Destination.ConnectionString,"","",(int)CommandTypeEnum.adCmdUnspecified);
			}
			catch(Exception ex)
			{
				Error(this,new ErrorArgs(113,ex.Source,ex.Message));
				return;
			}
			if(Cancel)
			{
				if(cnn != null)
					cnn.Close();
				return;
			}
			// An empty table name is refused with error 120 before any table is opened.
			if(_Destination.TableName == "")
			{
				Error(this,new ErrorArgs(120,"Export","Table name can not be empty."));
				// closing the connection
				if(cnn != null)
					cnn.Close();
				return;
			}
			bool indestedb=false;
			try
			{
				// A static cursor with optimistic locking on the table itself lets AddNew and
				// Update insert rows. GetError appends the connection's provider errors to the
				// message.
				destRec.Open(_Destination.TableName,cnn,CursorTypeEnum.adOpenStatic,LockTypeEnum.adLockOptimistic,(int)CommandTypeEnum.adCmdTable);
			}
			catch(Exception ex)
			{
				Error(this,new ErrorArgs(137,"Data transfer","Error opening destination table!\nNative errors: " + ex.Message + "\n" + GetError(cnn)));
				// closing the connection
				if(cnn != null)
					cnn.Close();
				return;
			}

			if(Cancel)
			{
				if(destRec != null)
					destRec.Close();
				if(cnn != null)
					cnn.Close();
				return;
			}

            if(indestedb) if(destRec.BOF == false || destRec.EOF == false) destRec.MoveLast();

			// An empty source still reports ten progress steps and ProgressCompleted, so a
			// client's progress display finishes normally.
			if(rec.EOF&&rec.BOF)
			{
				InitProgressEvent(this,new InitProgressEventArgs(0,10));
				for(int i=0;i<10;i++)
					ProgressEvent(this,new ProgressEventArgs(1));
				ProgressCompletedEvent(this,new EventArgs());
			}
			else
			{
				rec.MoveFirst();


				if(rec.RecordCount != -1)
					InitProgressEvent(this,new InitProgressEventArgs(0,rec.RecordCount));
				else
				{
					int recordsCount=0;
					while(!rec.EOF)
					{
						recordsCount++;
						rec.MoveNext();
					}
					InitProgressEvent(this,new InitProgressEventArgs(0,recordsCount));
					rec.MoveFirst();
				}
				if(Cancel)
				{
					if(destRec != null)
						destRec.Close();
					if(cnn != null)
						cnn.Close();
					return;
				}	
				while (!rec.EOF)
				{
					try
					{
						// Each record is added and committed with its own Update, so rows inserted
						// before a failure or a cancel stay in the destination.
						destRec.AddNew(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
						for(int i=0;i<rec.Fields.Count;i++)
							destRec.Fields[i].Value=rec.Fields[i].Value;
						destRec.Update(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
					}
					catch(Exception ex)
					{
						// The first failing row stops the run with error 124; no later rows are
						// tried.
						Error(this,new ErrorArgs(124,"Data transfer","Error inserting data.\nNative errors: " + ex.Message + "\n" + GetError(cnn)));
						if(destRec != null)
							destRec.Close();
						if(cnn != null)
							cnn.Close();
						return;
					}
					// acessing the next record
					rec.MoveNext();
					ProgressEvent(this,new ProgressEventArgs(1));
					if(Cancel)
					{
						if(destRec != null)
							destRec.Close();
						if(cnn != null)
							cnn.Close();
						return;
					}
				}
				if(destRec != null)
					destRec.Close();

				// closing the connection
				if(cnn != null)
					cnn.Close();
				ProgressCompletedEvent(this,new EventArgs());
			}
		}
		#region EXPORT FROM TABLE TO RECORDSET
		/// <summary>
		/// Thid method is used to transfer data from DataSable to DataSource
		/// </summary>
		/// <param name="ExportedTable">DataTable for trans fer</param>
		public void ExportTable(DataTable ExportedTable)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportTable);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				Table = ExportedTable;
				thread = new Thread(ts);
				thread.Start();
			}
		}

		/// <summary>
		/// Same as _ExportRecordset but reads Table. Destination field i gets column i of each row,
		/// and DBNull cells are passed to the field as they are.
		/// </summary>
		private void _ExportTable()
		{
			// converting between databases
			Connection cnn						= new ConnectionClass();
			Recordset destRec					= new RecordsetClass();
			// opening the connection to destination connection
			try
			{
				cnn.Open(_Destination.ConnectionString,"","",(int)CommandTypeEnum.adCmdUnspecified);
			}
			catch(Exception ex)
			{
				Error(this,new ErrorArgs(113,ex.Source,ex.Message));
				return;
			}
			if(Cancel)
			{
				if(cnn != null)
					cnn.Close();
				return;
			}
			if(_Destination.TableName == "")
			{
				Error(this,new ErrorArgs(120,"Export","Table name can not be empty."));
				// closing the connection
				if(cnn != null)
					cnn.Close();
				return;
			}
			bool indestedb=false;
			try
			{
				destRec.Open(_Destination.TableName,cnn,CursorTypeEnum.adOpenStatic,LockTypeEnum.adLockOptimistic,(int)CommandTypeEnum.adCmdTable);
			}
			catch(Exception ex)
			{
				Error(this,new ErrorArgs(137,"Data transfer","Error opening destination table!\nNative errors: " + ex.Message + "\n" + GetError(cnn)));
				// closing the connection
				if(cnn != null)
					cnn.Close();
				return;
			}

			if(Cancel)
			{
				if(destRec != null)
					destRec.Close();
				if(cnn != null)
					cnn.Close();
				return;
			}

            if(indestedb) if(destRec.BOF == false || destRec.EOF == false) destRec.MoveLast();

			// An empty table gets the same ten-step progress as an empty recordset.
			if(Table.Rows.Count==0)
			{
				InitProgressEvent(this,new InitProgressEventArgs(0,10));
				for(int i=0;i<10;i++)
					ProgressEvent(this,new ProgressEventArgs(1));
				ProgressCompletedEvent(this,new EventArgs());
			}
			else
			{
				InitProgressEvent(this,new InitProgressEventArgs(0,Table.Rows.Count));
				if(Cancel)
				{
					if(destRec != null)
						destRec.Close();
					if(cnn != null)
						cnn.Close();
					return;
				}	
				for(int j=0;j<Table.Rows.Count;j++)
				{
					try
					{
						destRec.AddNew(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
						for(int i=0;i<Table.Columns.Count;i++)
							destRec.Fields[i].Value=Table.Rows[j][i];
						destRec.Update(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(124,"Data transfer","Error inserting data.\nNative errors: " + ex.Message + "\n" + GetError(cnn)));
						if(destRec != null)
							destRec.Close();
						if(cnn != null)
							cnn.Close();
						return;
					}
					ProgressEvent(this,new ProgressEventArgs(1));
					if(Cancel)
					{
						if(destRec != null)
							destRec.Close();
						if(cnn != null)
							cnn.Close();
						return;
					}
				}
				if(destRec != null)
					destRec.Close();

				// closing the connection
				if(cnn != null)
					cnn.Close();
				ProgressCompletedEvent(this,new EventArgs());
			}
		}
		/// <summary>
		///		This method is used to handle behaviour of exporting array of rows to data destination
		/// </summary>
		/// <param name="ExportedRows">DataRow[] the the rows which need to export</param>
		/// <param name="columnNames">Columns that belongs to source</param>
		public void ExportRowArray(DataRow[] ExportedRows,String[] columnNames)
		{
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ExportRowArray);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				RowArray = ExportedRows;
				ColumnNames = columnNames;
				thread = new Thread(ts);
				thread.Start();
			}
		}
		/// <summary>
		/// Destination field i receives the value of the column named ColumnNames[i], so the names
		/// choose both the columns read and their destination positions. With names b, a, field 0
		/// gets b and field 1 gets a.
		/// </summary>
		private void _ExportRowArray()
		{
			// converting between databases
			Connection cnn						= new ConnectionClass();
			Recordset destRec					= new RecordsetClass();
			// opening the connection to destination connection
			try
			{
				cnn.Open(_Destination.ConnectionString,"","",(int)CommandTypeEnum.adCmdUnspecified);
			}
			catch(Exception ex)
			{
				Error(this,new ErrorArgs(113,ex.Source,ex.Message));
				return;
			}
			if(Cancel)
			{
				if(cnn != null)
					cnn.Close();
				return;
			}
			if(_Destination.TableName == "")
			{
				Error(this,new ErrorArgs(120,"Export","Table name can not be empty."));
				// closing the connection
				if(cnn != null)
					cnn.Close();
				return;
			}
			bool indestedb=false;
			try
			{
				destRec.Open(_Destination.TableName,cnn,CursorTypeEnum.adOpenStatic,LockTypeEnum.adLockOptimistic,(int)CommandTypeEnum.adCmdTable);
			}
			catch(Exception ex)
			{
				Error(this,new ErrorArgs(137,"Data transfer","Error opening destination table!\nNative errors: " + ex.Message + "\n" + GetError(cnn)));
				// closing the connection
				if(cnn != null)
					cnn.Close();
				return;
			}

			if(Cancel)
			{
				if(destRec != null)
					destRec.Close();
				if(cnn != null)
					cnn.Close();
				return;
			}

            if(indestedb) if(destRec.BOF == false || destRec.EOF == false) destRec.MoveLast();

			if(RowArray.Length==0)
			{
				InitProgressEvent(this,new InitProgressEventArgs(0,10));
				for(int i=0;i<10;i++)
					ProgressEvent(this,new ProgressEventArgs(1));
				ProgressCompletedEvent(this,new EventArgs());
			}
			else
			{
				InitProgressEvent(this,new InitProgressEventArgs(0,RowArray.Length));
				if(Cancel)
				{
					if(destRec != null)
						destRec.Close();
					if(cnn != null)
						cnn.Close();
					return;
				}	
				for(int j=0;j<RowArray.Length;j++)
				{
					try
					{
						destRec.AddNew(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
						object[] arr = RowArray[j].ItemArray;
						for(int i=0;i<ColumnNames.Length;i++)
							destRec.Fields[i].Value=RowArray[j][ColumnNames[i]];
						destRec.Update(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(124,"Data transfer","Error inserting data.\nNative errors: " + ex.Message + "\n" + GetError(cnn)));
						if(destRec != null)
							destRec.Close();
						if(cnn != null)
							cnn.Close();
						return;
					}
					ProgressEvent(this,new ProgressEventArgs(1));
					if(Cancel)
					{
						if(destRec != null)
							destRec.Close();
						if(cnn != null)
							cnn.Close();
						return;
					}
				}
				if(destRec != null)
					destRec.Close();

				// closing the connection
				if(cnn != null)
					cnn.Close();
				ProgressCompletedEvent(this,new EventArgs());
			}
		}
		#endregion //EXPORT FROM TABLE TO RECORDSET
		#endregion //EXPORT
		#region IMPORT RECORPSET
		/// <summary>
		/// The function for uploading the reocords from different sources.
		/// </summary>
		/// <param name="source">Information about the source</param>
		/// <returns>Imported Recordset</returns>
		public Recordset ImportRecordset(DataSource source)
		{
			// Clears Cancel on entry like the starting methods. A null argument falls back to
			// _Source, the snapshot from the last start.
			Cancel = false;
			if(source == null)
				source = _Source;
			Connection cnn						= new ConnectionClass();
			if(source != null)
			{
				try
				{
					cnn.Open(source.ConnectionString,"","",(int)CommandTypeEnum.adCmdUnspecified);
				}
				catch(Exception ex)
				{
					// Failures are thrown as ConvException 124 with provider details rather than
					// raised through Error, so a direct caller handles them itself.
					throw new ConvException(124,"Import data","Error connecting to data source.\nNative errors: " + ex.Message + "\n" + GetError(cnn));
				}
			}
			if(Cancel)
			{
				// closing the connection
				if(cnn != null)
					cnn.Close();
				return null;
			}
			// Getting the source rec

			object RecordsAffected;
			Recordset SourceRec;
			try
			{
				// The recordset returned by Execute depends on this connection, which is left
				// open; closing the recordset is left to the caller.
				SourceRec		= cnn.Execute(source.TableName,out RecordsAffected,(int)CommandTypeEnum.adCmdTable);
			}
			catch(Exception ex)
			{
				// closing the connection
				if(cnn != null)
					cnn.Close();
				throw new ConvException(124,"Import data","Error to retrieve data.\nNative errors: " + ex.Message + "\n" + GetError(cnn));
				
			}
			// retrun the result
			return SourceRec;
		}
		#endregion //IMPORT RECORDSET
		#region IMPORT FROM TEXT FILE
		/// <summary>
		/// Strips one surrounding pair of qualifiers from a field whose trimmed text starts with
		/// the qualifier and whose next qualifier is its last character. With ", the field "ab"
		/// surrounded by spaces gives ab, while "a"b" has an inner qualifier and is returned
		/// unchanged and untrimmed. Without a qualifier setting the string is returned as is.
		/// </summary>
		private string LeaveCommas(string str,bool HaveTextQualifier, char TextQualifier)
		{
			string result="";
			if(HaveTextQualifier &&
				str.Trim().IndexOf(TextQualifier) == 0 &&
				str.Trim().IndexOf(TextQualifier,1) == str.Trim().Length-1)
			{
				result = str.Trim().Remove(0,1);
				result = result.Remove(result.Length-1,1);
				return result;	
			}
			else
				return str;
		}
		/// <summary>
		/// This function will import a text file into a record set
		/// </summary>
		/// <returns>Recordset with data from file</returns>
		public Recordset ImportText()
		{
			// Runs _ImportText on the worker thread but waits for it before returning, so the call
			// blocks while its events are raised on the worker thread. A failed import does not
			// assign Results, so the value left by an earlier run is returned.
			Cancel = false;
			ThreadStart ts = new ThreadStart(_ImportText);
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				thread = new Thread(ts);
				thread.Start();
			}
			// Join makes the public call synchronous; Results is read only after the worker has
			// ended.
			thread.Join();
			return Results;
		}
		/// <summary>
		/// Splits on the delimiter as a regular expression; callers pass only runs of spaces, which
		/// match literally. With a two-space delimiter, ab  cd    ef gives ab, cd, an empty field
		/// and ef, because each extra pair of spaces yields an empty piece. Pieces equal to the
		/// delimiter are dropped.
		/// </summary>
		String[] SplitString(string Delimiter, string input)
		{
			Regex rex = new Regex(Delimiter);
			string[] allRes= rex.Split(input);
			ArrayList AList = new ArrayList();
			foreach(string s in allRes)
			{
				if(s!= Delimiter)
				{
					AList.Add(s);
				}
			}
			return (String[])AList.ToArray(typeof(String));
		}
		/// <summary>
		/// Reads one record and splits it into fields, returning null at end of file and also at an
		/// empty line, so callers stop at the first blank line. With a qualifier set, a last field
		/// that opens a qualifier without closing it pulls in following lines, joined with no line
		/// break, and the text is split again. So 1,"ab followed by cd" gives the fields 1 and
		/// "abcd".
		/// </summary>
		String[] GetRaw(TextFormat format, ref StreamReader rd)
		{
			string raw = rd.ReadLine();
			if(raw == null || raw == "")
				return null;
			string tmp;
			string[] result;
			if(format.FixedWidth)
			{
				string fix="";
				for(int i=0;i<format.Width;i++)
					fix+=" ";
				result = SplitString(fix,raw);
			}
			else
				result = raw.Split(format.FieldSeparator);
			if(format.HaveTextQualifier)
			{
				string check = result[result.Length-1].Trim();
				// Only the last field is checked. check.Length > 0 guards the index for an empty
				// last field, a lone qualifier counts as both opening and closing, and end of file
				// in mid-field returns the fields read so far.
				while ( check.Length > 0 && check[0] == format.TextQualifier && check[check.Length-1] != format.TextQualifier)
				{
					tmp = rd.ReadLine();
					if(tmp == null)
						return result;
					raw += tmp;
					if(format.FixedWidth)
					{
						string fix="";
						for(int i=0;i<format.Width;i++)
							fix+=" ";
						result = SplitString(fix,raw);
					}
					else
						result = raw.Split(format.FieldSeparator);
					check = result[result.Length-1].Trim();
				}
			}
			return result;
		}
		/// <summary>
		/// Reads the source text file and inserts its records into the destination table named by
		/// TableName over the destination connection, leaving the open recordset in Results. Fields
		/// map to destination columns by position, and each non-empty value is converted by
		/// ConvertTo to the column's ADO type. A header line, when present, only sets how many
		/// fields are read.
		/// </summary>
		private void _ImportText()
		{
			// en-US on the worker thread is the culture used by the integer and unsigned parses in
			// ConvertTo.
			CultureInfo culture = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentCulture = culture;
			// Getting datasource propeties
			string SourcePath				= _Source.SourceName;
			TextFormat txtFormat			= _Source.txtFormat;
			if(txtFormat == null)
				Error(this,new ErrorArgs(105,"ExportToText","Text format is missing"));
			else
			{
				if(Cancel)
				{
					return;
				}
				// Opening source file
				StreamReader InputFile;
				string joinedFields;
				char[] splitter = new char[1];
				splitter[0] = txtFormat.FieldSeparator;
				string[] raw;
				int rawsCount;
				try
				{
					InputFile = new StreamReader(SourcePath,true);
				}
				catch(Exception)
				{
					Error(this,new ErrorArgs(124,"Text import","Error opening source file. Please verify if file exists or access permissions."));
					return;
				}
				if(Cancel)
				{
					if(InputFile != null)
						InputFile.Close();
					return;
				}
				int MaxFieldLen = 0;

				// A first pass over at most 100 records checks that the file begins with a record;
				// a file that is empty or starts with a blank line is error 124. MaxFieldLen keeps
				// the longest field length seen.
				for(int i=0;i<100;i++)
				{
					raw = GetRaw(txtFormat,ref InputFile);
					if(raw != null)
					{
						foreach(string str in raw)
							if(MaxFieldLen<str.Length)
								MaxFieldLen=str.Length;
					}
					else
					{
						if(i!=0)
							break;
						else
						{
							Error(this,new ErrorArgs(124,"Text import","Invalid file format or file is empty!"));
							if(InputFile != null)
								InputFile.Close();
							return;
						}
					}
					if(Cancel)
					{
						if(InputFile != null)
							InputFile.Close();
						return;
					}
				}
				InputFile.Close(); 
				// The file is reopened so reading starts again from the first line after the first
				// pass consumed records.
				InputFile = new StreamReader(SourcePath,true);
				Connection cnn;
				try
				{
					// Failing to create the ADO objects is reported as error 124 instead of ending
					// the worker with an exception.
					cnn						= new ConnectionClass();
				}
				catch(Exception)
				{
					Error(this,new ErrorArgs(124,"Text import","Error creating connection object. Please verify if ADO library is installed."));
					if(InputFile != null)
						InputFile.Close();
					return;
				}
				if(Cancel)
				{
					if(InputFile != null)
						InputFile.Close();
				}
				else
				{
					Recordset TmpRecordSet; 
					try
					{
						TmpRecordSet		= new RecordsetClass();
					}
					catch(Exception)
					{
						Error(this,new ErrorArgs(124,"Text import","Error creating recordset object. Please verify if ADO library is installed."));
						if(InputFile != null)
							InputFile.Close();
						return;
					}

					if(Cancel)
					{
						if(InputFile != null)
							InputFile.Close();
					}
					else
					{
						/// Recordset creation
						try
						{
							// The destination connection receives the rows; the file path came
							// from the source's SourceName.
							cnn.Open(_Destination.ConnectionString,"","",(int)CommandTypeEnum.adCmdUnspecified);
						}
						catch(Exception)
						{
							Error(this,new ErrorArgs(113,"Text import","Error connecting to database. Please verify if connection string is correct or datasource exists."));
							if(InputFile != null)
								InputFile.Close();
							return;
						}
						if(Cancel)
						{
							if(InputFile != null)
								InputFile.Close();
							cnn.Close();
						}
						else
						{
							bool indestedb=true;
							if(_Destination.TableName == "")
							{
								Error(this,new ErrorArgs(120,"Export","Table name can not be empty."));
								// closing the connection
								if(InputFile != null)
									InputFile.Close();
								cnn.Close();
								return;
							}
							// The first record, header or data, fixes rawWidth. No record gets
							// more fields than this, and shorter records leave their trailing
							// fields unset.
							raw = GetRaw(txtFormat,ref InputFile);
							
							if(raw == null)
							{
								Error(this,new ErrorArgs(124,"Text import","File is empty or invalid file format!"));
								if(InputFile != null)
									InputFile.Close();
								cnn.Close();
								return;
							}
							if(Cancel)
							{
								if(InputFile != null)
									InputFile.Close();
								cnn.Close();
								return;
							}
							int rawWidth=raw.GetLength(0);
							// With a header, the next record becomes the first data record; header
							// names are not matched against column names.
							if(txtFormat.IncludeFieldName)
								raw = GetRaw(txtFormat,ref InputFile);

							try
							{
								
								// adCmdUnspecified lets the provider decide how to read TableName,
								// and the static optimistic cursor allows appending rows.
								TmpRecordSet.Open(_Destination.TableName,cnn,ADODB.CursorTypeEnum.adOpenStatic,ADODB.LockTypeEnum.adLockOptimistic,(int)ADODB.CommandTypeEnum.adCmdUnspecified);
							}
							catch(Exception ex)
							{
								Error(this,new ErrorArgs(124,"Text import","Error opening destination table.\nNative error: " + ex.Message));
								if(InputFile != null)
									InputFile.Close();
								cnn.Close();
								return;
							}
							if(Cancel)
							{
								if(InputFile != null)
									InputFile.Close();
								if(TmpRecordSet != null)
									TmpRecordSet.Close();
								cnn.Close();
							}
							else
							{
							ADODB.Recordset dataRec =TmpRecordSet;
							FileInfo file = new FileInfo(SourcePath);
							rawsCount = 0;
							int count;
							int recordCount;
							if(raw != null)
							{
								joinedFields = "";
								foreach(string str in raw)
									joinedFields+=str;
								count = joinedFields.Length;
								// The progress total is an estimate: file size in bytes divided by
								// the character count of the first data record's fields joined
								// without separators, minus one with a header. A 1000-byte file
								// whose first record has fields 12, abc and x gives 1000/6 = 166,
								// or 165. A first record whose fields are all empty makes count
								// zero, and the division throws DivideByZeroException.
								recordCount = (int)file.Length/count;
								if(txtFormat.IncludeFieldName)
									recordCount--;
								InitProgressEvent(this,new InitProgressEventArgs(0,recordCount));
							}
							else
							{
								
								// There is no data record after the header. If another line
								// follows, the blank line sat inside the file and the format is
								// invalid. Otherwise the file completes with ten progress steps,
								// and the open recordset with no new rows becomes Results.
								if(InputFile.ReadLine()!=null)
								{
									Error(this,new ErrorArgs(124,"Text import","Invalid file format!"));
									if(InputFile != null)
										InputFile.Close();
									if(TmpRecordSet != null)
										TmpRecordSet.Close();
									cnn.Close();
									return;
								}
								InputFile.Close();
								InitProgressEvent(this,new InitProgressEventArgs(0,10));
								for(int i=0;i<10;i++)
									ProgressEvent(this,new ProgressEventArgs(1));
								ProgressCompletedEvent(this,new EventArgs());
								Results = TmpRecordSet;
								return;
							}
							if(Cancel)
							{
								if(InputFile != null)
									InputFile.Close();
								if(TmpRecordSet != null)
									TmpRecordSet.Close();
								cnn.Close();
								return;
							}
							// indestedb is true, so a destination that already holds rows is
							// positioned on its last record before the first AddNew.
							if(indestedb) if(TmpRecordSet.BOF == false || TmpRecordSet.EOF == false) dataRec.MoveLast();

							try
							{
								// The first data record is inserted here, before the loop, because
								// the estimate above was taken from it.
								dataRec.AddNew(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
								for	(int i=0;i<rawWidth;i++)
								{
									// filling the record
									if(i<raw.Length)
									{
										if(!indestedb)
											dataRec.Fields[i].Value = LeaveCommas(raw[i],txtFormat.HaveTextQualifier,txtFormat.TextQualifier);
										else
										{
											string ConvVar=LeaveCommas(raw[i],txtFormat.HaveTextQualifier,txtFormat.TextQualifier);
											// Empty fields are left unassigned on the new row, so
											// the record 1,,x sets fields 0 and 2 only; each other
											// field is converted to the destination column's own
											// type.
											if(ConvVar!="")
												dataRec.Fields[i].Value=ConvertTo(dataRec.Fields[i].Type,ConvVar);
										}
									}
								}
								dataRec.Update(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
							}
							catch(Exception ex)
							{
								Error(this,new ErrorArgs(124,"Text import","Error inserting raw.\nNative error: " + ex.Message + "\n" + GetError(cnn)+"\nPlease check if the format is correct"));
								if(InputFile != null)
									InputFile.Close();
								if(TmpRecordSet != null)
									TmpRecordSet.Close();
								cnn.Close();
								return;
							}

							if(Cancel)
							{
								if(InputFile != null)
									InputFile.Close();
								if(TmpRecordSet != null)
									TmpRecordSet.Close();
								cnn.Close();
								return;
							}

							// Steps stop at the estimate, so a file with more records than
							// estimated never pushes progress past its total.
							if(rawsCount<recordCount) ProgressEvent(this,new ProgressEventArgs(1));
							rawsCount++;
							// The loop ends at end of file or at the first blank line; lines after
							// a blank line are not imported.
							for(;;)
							{
								raw = GetRaw(txtFormat,ref InputFile);
								if(raw == null)
								{
									InputFile.Close();
									break;
								}
								try
								{
									dataRec.AddNew(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
									for	(int i=0;i<rawWidth;i++)
									{
										// filling the record
										if(i<raw.Length)
										{
											if(!indestedb)
												dataRec.Fields[i].Value = LeaveCommas(raw[i],txtFormat.HaveTextQualifier,txtFormat.TextQualifier);
											else
											{
												string ConvVar=LeaveCommas(raw[i],txtFormat.HaveTextQualifier,txtFormat.TextQualifier);
												if(ConvVar!="")
													dataRec.Fields[i].Value=ConvertTo(dataRec.Fields[i].Type,ConvVar);
											}
										}
									}
									dataRec.Update(System.Reflection.Missing.Value,System.Reflection.Missing.Value);
								}
								catch(Exception ex)
								{
									Error(this,new ErrorArgs(124,"Text import","Error inserting raw.\nNative error: " + ex.Message + "\n" + GetError(cnn)+"\nPlease check if the format is correct"));
									if(InputFile != null)
										InputFile.Close();
									if(TmpRecordSet != null)
										TmpRecordSet.Close();
									cnn.Close();
									return;
								}
								if(Cancel)
								{
									if(InputFile != null)
										InputFile.Close();
									if(TmpRecordSet != null)
										TmpRecordSet.Close();
									cnn.Close();
									return;
								}
								if(rawsCount<recordCount) ProgressEvent(this,new ProgressEventArgs(1));
								rawsCount++;
							}
							// When fewer records were read than estimated, the remaining steps are
							// sent here: with an estimate of 165 and 120 records, 45 more steps
							// follow, so the total always equals the InitProgress value.
							while(rawsCount<recordCount)
							{
								ProgressEvent(this,new ProgressEventArgs(1));
								rawsCount++;
								if(Cancel)
								{
									if(InputFile != null)
										InputFile.Close();
									if(TmpRecordSet != null)
										TmpRecordSet.Close();
									cnn.Close();
									return;
								}
							}
							ProgressCompletedEvent(this,new EventArgs());
							// The recordset and its connection stay open for the caller; the
							// Convert route closes the recordset after the import.
							Results = TmpRecordSet;
							if(InputFile != null)
								InputFile.Close();
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Turns one text field into a value for an ADO field of the given type. A parse failure
		/// becomes ConvException 142 carrying the offending text, which the import loop reports as
		/// an insert error. Types not listed here get the text as it is, for the provider to convert.
		/// </summary>
		private object ConvertTo(ADODB.DataTypeEnum typeValue, string Value)
		{
				switch(typeValue)
				{
					case DataTypeEnum.adBSTR:
					case DataTypeEnum.adChar:
					case DataTypeEnum.adLongVarChar:
					case DataTypeEnum.adLongVarWChar:
					case DataTypeEnum.adVarChar:
					case DataTypeEnum.adVarWChar:
					case DataTypeEnum.adWChar:
					{
						return Value;
					}
					case DataTypeEnum.adDate:
					case DataTypeEnum.adDBDate:
					case DataTypeEnum.adDBTimeStamp:
					{
						DateTimeFormatInfo dtinfo =new DateTimeFormatInfo();
						dtinfo.DateSeparator = _Source.txtFormat.DateDelimiter.ToString();
						DateTime dtInput;
						try
						{
							// Parsed with the source's date delimiter, month first, so 03/04/2020
							// is read as March 4.
							dtInput = DateTime.Parse(Value,dtinfo);
						}
						catch(FormatException ex)
						{
							throw new ConvException(142,ex.Source,ex.Message + "\nThe String is " + Value + ".\n");
						}
						return dtInput;
					}
					case DataTypeEnum.adTinyInt:
					case DataTypeEnum.adSmallInt:
					case DataTypeEnum.adInteger:
					{
						int intInput;
						try
						{
							// int.Parse uses the thread culture, en-US on the import worker, for
							// all three integer sizes. Whether a value fits a smaller column is
							// decided when it is assigned to the field.
							intInput=int.Parse(Value);
						}
						catch(Exception ex)
						{
							throw new ConvException(142,ex.Source,ex.Message + "\nThe String is " + Value + ".\n");
						}
						return intInput;
					}
					case DataTypeEnum.adDecimal:
					case DataTypeEnum.adNumeric:
					{
						NumberFormatInfo info = new NumberFormatInfo();
						info.NumberDecimalSeparator=_Source.txtFormat.DecimalSymbol.ToString();
						// A space as group separator lets 1 234,5 with decimal symbol ',' parse as
						// 1234.5, because decimal.Parse with a format provider allows group
						// separators.
						info.NumberGroupSeparator=" ";
						decimal decInput;
						try
						{
							decInput=decimal.Parse(Value,info);
						}
						catch(Exception ex)
						{
							throw new ConvException(142,ex.Source,ex.Message + "\nThe String is " + Value + ".\n");
						}
						return decInput;
					}
					case DataTypeEnum.adSingle:
					case DataTypeEnum.adDouble:
					{
						NumberFormatInfo info = new NumberFormatInfo();
						info.NumberDecimalSeparator=_Source.txtFormat.DecimalSymbol.ToString();
						decimal decInput;

						try
						{
							// Single and double columns are parsed as decimal with the source
							// decimal symbol, and the decimal value is what gets assigned to the
							// field.
							decInput = decimal.Parse(Value,info);
						}
						catch(Exception ex)
						{
							throw new ConvException(142,ex.Source,ex.Message + "\nThe String is " + Value + ".\n");
						}
						return decInput;
					}
					case DataTypeEnum.adBoolean:
					{
						bool boolInput;
						try
						{
							// bool.Parse accepts True or False in any letter case, with
							// surrounding white space; 1 or yes fails with error 142.
							boolInput = bool.Parse(Value);
						}
						catch(Exception ex)
						{
							throw new ConvException(142,ex.Source,ex.Message + "\nThe String is " + Value + ".\n");
						}
						return boolInput;
					}
					case DataTypeEnum.adUnsignedInt:
					case DataTypeEnum.adUnsignedSmallInt:
					case DataTypeEnum.adUnsignedTinyInt:
					{
						uint uintInput;
						try
						{

							// A minus sign or a value above the uint range fails with error 142.
							uintInput = uint.Parse(Value);
						}
						catch(Exception ex)
						{
							throw new ConvException(142,ex.Source,ex.Message + "\nThe String is " + Value + ".\n");
						}
						return uintInput;
					}
				}
			return Value;
		}
		/// <summary>
		/// Lists every error in the connection's Errors collection, numbered from 0, in the form
		/// 0)Error number: ... Description: .... Entries follow one another with no line break
		/// between them, and an empty collection gives just the heading.
		/// </summary>
		private string GetError(Connection cnn)
		{
			string errstr="Database errors:\n";
			int errnum=0;
			foreach(ADODB.Error error in cnn.Errors)
			{
				errstr+=errnum+")" + 
					string.Format("Error number: {0}\nSource: {1}\nState: {2}\nNativeError:{3}\nDescription:{4}",
					error.Number,error.Source,error.SQLState,error.NativeError,error.Description);
				errnum++;
			}
			return errstr;
		}
		#endregion //IMPORT FROM TEXT FILE
		#region TEXT CONVERT SPECIAL
		/// <summary>
		/// A function that converts a text file to text file based on the 
		/// formatting  informtion which is stored in DataSource Objects
		/// operates asynchronusly
		/// </summary>
		public void TextConvert()
		{
			Cancel = false;
			// _TextConvert raises Error before it throws ConvException, as _Convert expects, so the
			// exception ends the worker here instead of the process.
			ThreadStart ts = new ThreadStart(delegate { try { _TextConvert(); } catch(ConvException) {} });
			if(thread != null && thread.IsAlive)
			{
				//there is other process
				throw new ConvException(143,"Convert","Another conversion process is running!");
			}
			else
			{
				ChangeHandlers();
				_Source = Source;
				_Destination = Destination;
				thread = new Thread(ts);
				thread.Start();
			}
		}
		/// <summary>
		/// The worker thread
		/// </summary>
		private void _TextConvert()
		{
			// Reads the source text file record by record and writes each record to the
			// destination file in the destination's format, replacing the destination file. Each
			// value is classified as qualified or empty text, a number in the source decimal
			// symbol, a date, or plain text. It is then written with the destination's symbol,
			// delimiter or qualifier.
			string sourcePath = _Source.SourceName;
			TextFormat sourceTxtFormat = _Source.txtFormat;
			string destPath = _Destination.SourceName;
			TextFormat destTxtFormat = _Destination.txtFormat;
			CultureInfo culture = new CultureInfo("en-US");
			Thread.CurrentThread.CurrentCulture = culture;
			// checking the format
			if(sourceTxtFormat == null)
				Error(this,new ErrorArgs(124,"Text conversion","Source format is not specified!"));
			else
			{
				if(Cancel)
				{
					return;
				}
				if(destTxtFormat == null)
					Error(this,new ErrorArgs(124,"Text conversion","Source format is not specified!"));
				else
				{
					// processing the source file
					StreamReader srcFile;
					StreamWriter dstFile;
					string record;
					char[] splitter = new char[1];
					splitter[0] = sourceTxtFormat.FieldSeparator;
					string[] raw;
					try
					{
						srcFile = new StreamReader(sourcePath,true);
					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(124,"Text conversion","Error opening source file.\nNative error :" + ex.Message));
						return;
					}
						
					if(Cancel)
					{
						if(srcFile != null)
							srcFile.Close();
						return;
					}
					// processing destination file
					try
					{
						// The destination is created or truncated here, after the source has
						// opened, so a missing source leaves the destination untouched.
						dstFile = new StreamWriter(destPath,false);

					}
					catch(Exception ex)
					{
						Error(this,new ErrorArgs(124,"Text conversion","Error opening destination file.\nNative error :" + ex.Message));
						if(srcFile !=null)
							srcFile.Close();
						return;
					}
					if(Cancel)
					{
						if(srcFile != null)
							srcFile.Close();
						if(dstFile != null)
							dstFile.Close();
						return;
					}
					// fetching the first raw
					raw = GetRaw(sourceTxtFormat,ref srcFile);
					if(raw == null)
					{
						Error(this,new ErrorArgs(124,"Text conversion","Invalid file format or file is empty!"));
						if(srcFile != null)
							srcFile.Close();
						if(dstFile != null)
							dstFile.Close();
						return;
					}
					if(Cancel)
					{
						if(srcFile != null)
							srcFile.Close();
						if(dstFile != null)
							dstFile.Close();
						return;
					}
					// The first record, header or data, fixes intColumnCount. Later records need
					// at least this many fields or raw[i] throws IndexOutOfRangeException, and
					// fields beyond it are dropped.
					int intColumnCount = raw.GetLength(0);
					// prepearing delimiter for source file
					string sourceSeparator;
					if(sourceTxtFormat.FixedWidth == true)
					{
						sourceSeparator="";
						for(int i=0;i<sourceTxtFormat.Width;i++)
							sourceSeparator+=" ";
					}
					else
						sourceSeparator = sourceTxtFormat.FieldSeparator.ToString();
					string destSeparator;
					// prepearing delimiter for destination file
					if(destTxtFormat.FixedWidth == true)
					{
						destSeparator="";
						for(int i=0;i<destTxtFormat.Width;i++)
							destSeparator+=" ";
					}
					else
						destSeparator = destTxtFormat.FieldSeparator.ToString();

					// A source header is copied field for field, qualifiers included, using the
					// destination separator, but only when the destination also wants a header. A
					// source without a header never produces one.
					if(sourceTxtFormat.IncludeFieldName)
					{
						if(destTxtFormat.IncludeFieldName)
						{
							record="";
							for(int i=0;i<raw.Length;i++)
							{   
								if(i==raw.Length-1)
									record+=raw[i];
								else
									record+=raw[i] + destSeparator;
							}
							dstFile.WriteLine(record);
						}


						raw = GetRaw(sourceTxtFormat,ref srcFile);
					}
					if(Cancel)
					{
						if(srcFile != null)
							srcFile.Close();
						if(dstFile != null)
							dstFile.Close();
						return;
					}
					// geting the data type of source file
					FileInfo file = new FileInfo(sourcePath);
					int rawsCount=0;
					int EstimatedMaxRows;
					if(raw != null)
					{
						string joinedFields="";
						foreach(string str in raw)
							joinedFields+=str;
						// calculating the rows count
						EstimatedMaxRows = (int)file.Length/joinedFields.Length;
						InitProgressEvent(this,new InitProgressEventArgs(0,EstimatedMaxRows));
					}
					else
					{
						// With no data record after the header, a further line means a blank line
						// inside the file; that is error 124 plus a thrown ConvException.
						if(srcFile.ReadLine()!=null)
						{
							Error(this,new ErrorArgs(124,"Text conversion","Invalid file format!"));
							if(srcFile != null)
								srcFile.Close();
							if(dstFile !=null)
								dstFile.Close();
							throw new ConvException(124,"Text conversion","Invalid file format!");
						}
						InitProgressEvent(this,new InitProgressEventArgs(0,10)); 
						for(int i=0;i<10;i++)
							ProgressEvent(this,new ProgressEventArgs(1));
						ProgressCompletedEvent(this,new EventArgs());
						srcFile.Close();
						dstFile.Close();
						return;
					}
					if(Cancel)
					{
						if(srcFile != null)
							srcFile.Close();
						if(dstFile != null)
							dstFile.Close();
						return;
					}
					// wrinting first row at destination file
					string tmpDestSeparator = destSeparator;
					record="";
					for(int i=0;i<intColumnCount;i++)
					{   
						if(i == intColumnCount-1)
							tmpDestSeparator = "";
						// A field wrapped in the source qualifier, or an empty field, skips type
						// detection. It is copied as it stands when the destination uses a
						// qualifier, otherwise its qualifier pair is stripped. The source's
						// qualifier character is kept even when the destination's differs.
						if(sourceTxtFormat.HaveTextQualifier &&
							raw[i].Trim().IndexOf(sourceTxtFormat.TextQualifier) == 0 &&
							raw[i].Trim().IndexOf(sourceTxtFormat.TextQualifier,1) == raw[i].Trim().Length-1 ||
							raw[i] == "")
						{
							if(destTxtFormat.HaveTextQualifier || raw[i]=="")
								record +=raw[i] + tmpDestSeparator;
							else
							{
								string Tmp = raw[i].Trim().Remove(0,1);
								record +=Tmp.Remove(Tmp.Length-1,1) + tmpDestSeparator;
							}
						}
						else
						{
							decimal decResult = default(decimal);
							DateTime dateResult = default(DateTime);
							bool DecCanConv=false;
							bool DateCanConv=false;
							// The try catch block is here because input should be resolved
							// automaticly but an  exception can be possible
							try
							{
								NumberFormatInfo info = new NumberFormatInfo();
								info.NumberDecimalSeparator = sourceTxtFormat.DecimalSymbol.ToString();
								// Number detection comes first: the text is parsed with the source
								// decimal symbol and rewritten with the destination's, so 3.5 from
								// a '.' source becomes 3,5 for a ',' destination. Surrounding
								// spaces and ',' group separators are accepted too, so 1,000 read
								// with '.' becomes 1000.
								decResult = System.Convert.ToDecimal(raw[i],info);
								DecCanConv=true;
							}
							catch(Exception)
							{
								try
								{
									// Text that is not a number is tried as an en-US date and
									// rewritten through FormatDateTime, so 2020-01-03 with
									// destination delimiter '-' becomes 01-03-2020 00:00:00.
									dateResult = System.Convert.ToDateTime(raw[i]);
									DateCanConv=true;
								}
								catch(Exception)
								{
								}
							}
							// Plain text gets the destination qualifier added when only the
							// destination uses one, and is copied unchanged when both sides or
							// neither use one.
							if(DecCanConv)
								record +=FormatDecimal(decResult,destTxtFormat.DecimalSymbol) + tmpDestSeparator;
							else if(DateCanConv)
								record +=FormatDateTime(dateResult,destTxtFormat.DateDelimiter) + tmpDestSeparator;
							else if(destTxtFormat.HaveTextQualifier && !sourceTxtFormat.HaveTextQualifier)
								record+=destTxtFormat.TextQualifier + raw[i] + destTxtFormat.TextQualifier +  tmpDestSeparator;
							else if(sourceTxtFormat.HaveTextQualifier && destTxtFormat.HaveTextQualifier ||
								!sourceTxtFormat.HaveTextQualifier && !destTxtFormat.HaveTextQualifier)
								record +=raw[i] + tmpDestSeparator;
							else
							{
								// The source has a qualifier but this field is not wrapped in it.
								// A pair of double-quote characters, checked literally rather than
								// through the qualifier setting, is stripped, and the trimmed text
								// is written.
								string Tmp =raw[i].Trim();
								if(raw[i].Trim()[0] == '"' && raw[i].Trim()[raw[i].Trim().Length-1] == '"')
								{
									Tmp =raw[i].Trim().Remove(0,1);
									Tmp=Tmp.Remove(Tmp.Length-1,1);
								}
								record +=Tmp  + tmpDestSeparator;
							}
						}
					}
					// The first data record is written before the loop, after the estimate was
					// taken from it, and counts as one progress step.
					dstFile.WriteLine(record);
					ProgressEvent(this,new ProgressEventArgs(1));
					rawsCount++;
					if(Cancel)
					{
						if(srcFile != null)
							srcFile.Close();
						if(dstFile != null)
							dstFile.Close();
						return;
					}
					// wrinting the rest of file
					for(;;)
					{
						raw = GetRaw(sourceTxtFormat,ref srcFile);
						if(raw == null)
						{
							// A null record followed by end of file ends the conversion normally,
							// so one trailing blank line is accepted. A blank line followed by
							// more text, or two trailing blank lines, gives error 124 and a thrown
							// ConvException.
							if(srcFile.ReadLine() == null)
							{
								srcFile.Close();
								dstFile.Close();
								break;
							}
							Error(this,new ErrorArgs(124,"Text conversion","Invalid file format!"));
							if(srcFile != null)
								srcFile.Close();
							if(dstFile != null)
								dstFile.Close();
							throw new ConvException(124,"Text conversion","Invalid file format!");
						}
						record="";
						tmpDestSeparator = destSeparator;
						// The same field rules as for the first record, applied to the first
						// intColumnCount fields of each record.
						for(int i=0;i<intColumnCount;i++)
						{   
							if(i == intColumnCount-1)
								tmpDestSeparator = "";
							if(sourceTxtFormat.HaveTextQualifier &&
								raw[i].Trim().IndexOf(sourceTxtFormat.TextQualifier) == 0 &&
								raw[i].Trim().IndexOf(sourceTxtFormat.TextQualifier,1) == raw[i].Trim().Length-1 ||
								raw[i] == "")
							{
								if(destTxtFormat.HaveTextQualifier || raw[i]=="")
									record +=raw[i] + tmpDestSeparator;
								else
								{
									string Tmp = raw[i].Trim().Remove(0,1);
									record +=Tmp.Remove(Tmp.Length-1,1) + tmpDestSeparator;
								}
							}
							else
							{
								decimal decResult = default(decimal);
								DateTime dateResult = default(DateTime);
								bool DecCanConv=false;
								bool DateCanConv=false;
								// The try catch block is here because input should be resolved
								// automaticly but an  exception can be possible
								try
								{
									NumberFormatInfo info = new NumberFormatInfo();
									info.NumberDecimalSeparator = sourceTxtFormat.DecimalSymbol.ToString();
									decResult = System.Convert.ToDecimal(raw[i],info);
									DecCanConv=true;
								}
								catch(Exception)
								{
									try
									{
										dateResult = System.Convert.ToDateTime(raw[i]);
										DateCanConv=true;
									}
									catch(Exception)
									{
									}
								}
								if(DecCanConv)
									record +=FormatDecimal(decResult,destTxtFormat.DecimalSymbol) + tmpDestSeparator;
								else if(DateCanConv)
									record +=FormatDateTime(dateResult,destTxtFormat.DateDelimiter) + tmpDestSeparator;
								else if(destTxtFormat.HaveTextQualifier && !sourceTxtFormat.HaveTextQualifier)
									record+=destTxtFormat.TextQualifier + raw[i] + destTxtFormat.TextQualifier +  tmpDestSeparator;
								else if(sourceTxtFormat.HaveTextQualifier && destTxtFormat.HaveTextQualifier ||
									!sourceTxtFormat.HaveTextQualifier && !destTxtFormat.HaveTextQualifier)
									record +=raw[i] + tmpDestSeparator;
								else
								{
									string Tmp =raw[i].Trim();
									if(raw[i].Trim()[0] == '"' && raw[i].Trim()[raw[i].Trim().Length-1] == '"')
									{
										Tmp =raw[i].Trim().Remove(0,1);
										Tmp=Tmp.Remove(Tmp.Length-1,1);
									}
									record +=Tmp  + tmpDestSeparator;
								}
							}
						}
						dstFile.WriteLine(record);
						rawsCount++;
						// Unlike the import, steps are not capped at the estimate inside this
						// loop, so a file with more records than estimated sends more steps than
						// the InitProgress total.
						ProgressEvent(this,new ProgressEventArgs(1));
						if(Cancel)
						{
							if(srcFile != null)
								srcFile.Close();
							if(dstFile != null)
								dstFile.Close();
							return;
						}
					}
					// When fewer records were written than estimated, the missing steps are sent
					// here so the count reaches the total before ProgressCompleted.
					while(rawsCount<EstimatedMaxRows)
					{
						rawsCount++;
						ProgressEvent(this,new ProgressEventArgs(1));
						if(Cancel)
						{
							if(srcFile != null)
								srcFile.Close();
							if(dstFile != null)
								dstFile.Close();
							return;
						}
					}
					ProgressCompletedEvent(this,new EventArgs());
					if(srcFile != null)
						srcFile.Close();
					if(dstFile != null)
						dstFile.Close();
				}
			}
		}
		#endregion //TEXT CONVERT SPECIAL
		}

	
}
