/*
 * Describes where data is read from: a source kind, a file or table name and an OLE DB connection
 * string, which the constructors build from the kind or take from the Data Links dialog. GetTables
 * opens that string with ADO and lists its tables. GetWorkSheets does not use the string; it opens
 * the workbook named by SourceName through Excel automation to list its sheet names. SaveSource
 * and LoadSource store and restore the description under a key in an XML file through LNXMLHelper.
 * Failures from the dialog, the connection or the XML helper surface as ConvException, with number
 * 130, 131 or the helper's own number.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Globalization;
using ADODB;
using MSDASC;
using System.IO;
using System.Collections;
using System.Xml;
using Excel;
using LNXMLHelper;

namespace SylaRa
{
	/// <summary>
	/// Pairs a name shown to the user with a file-dialog filter of the form "label|pattern"; an
	/// empty filter marks a kind that is not picked as a file.
	/// </summary>
	public struct SourceType
	{
		public readonly string SourceName;
		public readonly string FilterString;

		public SourceType(string sourceName, string filterString)
		{
			SourceName = sourceName;
			FilterString = filterString;
		}
	}

	/// <summary>
	/// Summary description for DataSource.
	/// </summary>
	public class DataSource
	{
		/// <summary>
		/// Display names and file-dialog filters, in FormatType order.
		/// </summary>
		public static readonly SourceType[] TypeStrings = {
			new SourceType("Access(*.mdb)", "Access(*.mdb)|*.mdb"),
			new SourceType("dBase III(*.dbf)", "dBase III(*.dbf)|*.dbf"),
			new SourceType("dBase IV(*.dbf)", "dBase IV(*.dbf)|*.dbf"),
			new SourceType("dBase V(*.dbf)", "dBase V(*.dbf)|*.dbf"),
			new SourceType("Excel (*.xls)", "Excel (*.xls)|*.xls"),
			new SourceType("Data Link", ""),
			new SourceType("Text(*.txt,*.csv,*.lst)", "Text(*.txt,*.csv,*.lst)|*.txt;*.csv;*.lst")
		};
		public string ConnectionString;
		public FormatType SourceType;
		public string SourceName;
		public string TableName;
		public TextFormat txtFormat;
		/// <summary>
		/// Owner window handle for the Data Links dialog; it is passed to the dialog only when it
		/// is not 0.
		/// </summary>
		public int hWnd;
		public int	FirstRow;
		public int	LastRow;
		public int	Col;

		/// <summary>
		/// Starts as Access with an empty connection string and table name; nothing is prompted or
		/// opened.
		/// </summary>
		public DataSource()
		{
			ConnectionString = "";
			TableName = "";
			SourceType = FormatType.Access;
		}
		public void SaveSource(string filename, string key)
		{
			try
			{
				LNXMLHelper.LNXMLHelper XMLHelper = new LNXMLHelper.LNXMLHelper();
				// Only an existing file is given to the helper as useFile; for a new file it gets
				// an empty string, and the result is still written to filename.
				if (File.Exists(filename))
					XMLHelper.useFile = filename;
				else 
					XMLHelper.useFile = "";
				XMLHelper.PutKey(key, (XmlElement)null, this);
				XMLHelper.SaveToFile(filename);
			}
			catch (LNXMLHelper.Err err)
			{
				// Helper errors keep their number, source and message but are rethrown as
				// ConvException.
				throw new ConvException(err.Number, err.source, err.Message);
			}
		}
		public void LoadSource(string filename, string key)
		{
			LNXMLHelper.LNXMLHelper XMLHelper = new LNXMLHelper.LNXMLHelper();
			DataSource temp;
			try
			{
				XMLHelper.useFile = filename;
				// GetKey builds a separate DataSource, and only txtFormat, ConnectionString,
				// SourceName, SourceType and TableName are copied into this one, so hWnd and the
				// row and column fields keep their current values.
				temp = (DataSource)XMLHelper.GetKey(key, typeof(DataSource));
			}
			catch (LNXMLHelper.Err err)
			{
				throw new ConvException(err.Number, err.source, err.Message);
			}
			this.txtFormat		= temp.txtFormat;
			this.ConnectionString	= temp.ConnectionString;
			this.SourceName		= temp.SourceName;
			this.SourceType		= temp.SourceType;
			this.TableName		= temp.TableName;
		}

		public string MakeConnString()
		{
			Connection con;
			try
			{
				DataLinksClass dl = new DataLinksClass ();
				if (this.hWnd != 0)
					dl.hWnd = this.hWnd;
				// PromptNew shows the Data Links dialog and returns the chosen connection; any
				// failure in creating or showing it is reported as error 130.
				con = (Connection) dl.PromptNew();
			}
			catch(Exception err)
			{
				throw new ConvException (130, "Connection string constructor!", "Can not initialise DataLinks object!\nCheck if oledb32.dll is installed properly.\nNative error:" + err.Message);
			}		
			// A null from PromptNew, as when the dialog is cancelled, makes the method return null
			// instead of a string.
			if (con != null)
			{
				return con.ConnectionString;
			}
			else 
				return null;
		}
		public DataSource(FormatType type, string sourceName)
		{
			SourceType = type;
			SourceName = sourceName;
			this.TableName = "";
			this.txtFormat = null;
			this.hWnd = 0;
			// Builds a Jet 4.0 connection string from the kind; for example, Excel2000 with a.xls
			// gives "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.xls;Extended Properties=Excel
			// 8.0;".
			switch (type)
			{
				case FormatType.Access:
						ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceName + ";Jet OLEDB:Engine Type=4;";
						break;
				case FormatType.dBaseIII:
					// For dBase the Data Source is the folder from DataConverter.GetPath and the
					// table is the file's base name from GetBaseName, since Jet opens a dBase
					// folder as the database and each .dbf file in it as a table.
					ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DataConverter.GetPath(sourceName) +
					";Extended Properties=dBase III;Persist Security Info=False";
					TableName     = DataConverter.GetBaseName(SourceName);
					break;
				case FormatType.dBaseIV:
					ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DataConverter.GetPath(sourceName) +
						";Extended Properties=dBase IV;Persist Security Info=False";
					TableName     = DataConverter.GetBaseName(SourceName);
					break;
				case FormatType.dBaseV:
					ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DataConverter.GetPath(sourceName)  +
						";Extended Properties=dBase V;Persist Security Info=False";
					TableName     = DataConverter.GetBaseName(SourceName);
					break;
				case FormatType.Excel3:
					ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceName +
						";Extended Properties=Excel 3.0;";
					break;
				case FormatType.Excel4:
					ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceName +
						";Extended Properties=Excel 4.0;";
					break;
				case FormatType.Excel5:
					ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceName +
						";Extended Properties=Excel 5.0;";
					break;
				case FormatType.Excel97:
					ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceName +
						";Extended Properties=Excel 97;";
					break;
				case FormatType.Excel2000:
					ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceName +
						";Extended Properties=Excel 8.0;";
					break;
				// Text sets no connection string here, so ConnectionString keeps its null default.
				case FormatType.Text:
					break;
				case FormatType.DataLink:
					// DataLink prompts at once; hWnd was just set to 0, so no owner handle reaches
					// the dialog.
					ConnectionString = MakeConnString();
					break;
			}
		}
		/// <summary>
		/// Prompts for a Data Link owned by the given window; ConnectionString ends up null if the
		/// dialog returns no connection.
		/// </summary>
		public DataSource(int hWnd)
		{
			SourceType = FormatType.DataLink;
			SourceName = "";
			this.TableName = "";
			this.txtFormat = null;
			this.hWnd = hWnd;
			ConnectionString = MakeConnString();
		}

		public DataSource(string FileName, TextFormat format)
		{
			SourceType = FormatType.Text;
			ConnectionString = "";
			SourceName = FileName;
			this.txtFormat = format;
			this.TableName = "";
		}
		public string[] GetWorkSheets()
		{
			CultureInfo cultureBackup = Thread.CurrentThread.CurrentCulture;
			// The Excel calls run under en-US, and the caller's culture is put back before the
			// normal return.
			Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");

			ArrayList list = new ArrayList();

			// A null or empty SourceName skips Excel entirely and yields an empty array.
			if (SourceName != null && !SourceName.Equals(""))
			{
				_Application excelObj;
				Workbooks workBooks;
				string fileName;
				FileInfo fileInfo;

				fileName = this.SourceName;

				fileInfo = new FileInfo(fileName);

				excelObj = new ApplicationClass();
				workBooks = excelObj.Workbooks;
				// If the file is missing, Excel is still started and quit, and the result is
				// empty.
				if (fileInfo.Exists) 
				{
					// The third argument opens the workbook read-only.
					Workbook workBook = workBooks.Open(fileName, Missing.Value, true, Missing.Value, Missing.Value,
						Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
						Missing.Value, Missing.Value, Missing.Value);
					Sheets workSheets = workBook.Worksheets;
					foreach(Worksheet sheet in workSheets)
						list.Add(sheet.Name);
					// The workbook is closed without saving changes.
					workBook.Close(false, Missing.Value, Missing.Value);
					workSheets = null;
					workBook = null;
				}
				// Quitting Excel, dropping the references and forcing a collection lets the COM
				// wrappers be released so the Excel process can end.
				excelObj.Quit();
				workBooks = null;
				excelObj  =	null;
			}
			string[] res = (string[])list.ToArray(typeof(string));

            GC.Collect();
			Thread.CurrentThread.CurrentCulture = cultureBackup;
			return res;
		}

		public string[] GetTables()
		{
			Connection con;
			try
			{
				con = new ConnectionClass();
				// Options -1 leaves the open mode unspecified; the empty user and password leave
				// credentials to the connection string.
				con.Open(ConnectionString, "", "", -1);
			}
			catch (Exception err)
			{
				throw new ConvException (131, "GetTables", "Can not open connection for getting table list!\nPlease verify connection string and data source.\nNative error: " + err.Message);
			}
			Recordset schema = 
				con.OpenSchema(ADODB.SchemaEnum.adSchemaTables, Missing.Value, Missing.Value);
			ArrayList list = new ArrayList();
			while (! schema.EOF)
			{
				// Schema rows hold catalog, schema, name and type in columns 0 to 3; only rows
				// typed TABLE are kept, so views and system tables are left out.
				if (schema.Fields[3].Value.ToString().Equals("TABLE"))
					list.Add(schema.Fields[2].Value);
				schema.MoveNext();
			}
			string[] res = (string[])list.ToArray(typeof (string));
			// The schema recordset is closed before the connection.
			schema.Close();
			if (con != null)
				con.Close();
			return res;
		}
	}
}
