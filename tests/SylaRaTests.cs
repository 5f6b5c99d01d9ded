/*
 * Tests the SylaRa conversion library. DataConverter moves rows between text files, a database
 * reached through ADODB's ConnectionClass and Recordset, and .xls workbooks read back with NPOI.
 * Each test instance gets its own temp folder, made in the constructor and deleted in Dispose.
 * Jobs report by events, so Run subscribes to InitProgress, Progress, ProgressCompleted and Error
 * before starting, waits for completion or an error, and returns the error as "number message".
 * That lets tests assert on the leading number. MakeDb and Rows create and dump a two-column
 * people table to check what a conversion wrote.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using ADODB;
using NPOI.HSSF.UserModel;
using SylaRa;
using Xunit;

namespace Tests
{
	public class SylaRaTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets a fresh folder.
		/// </summary>
		private readonly string dir = Path.Combine(Path.GetTempPath(), "sylara-" + Guid.NewGuid().ToString("N"));

		public SylaRaTests() { Directory.CreateDirectory(dir); }
		public void Dispose() { Directory.Delete(dir, true); }

		private string Write(string name, string text)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>A database file (SQLite under the ADODB stand-in) with an empty people table.</summary>
		private string MakeDb()
		{
			// An empty file is written first, and the connection is then opened on that path.
			string db = Write("people.mdb", "");
			ConnectionClass cnn = new ConnectionClass();
			cnn.Open("Data Source=" + db, "", "", -1);
			object n;
			cnn.Execute("CREATE TABLE people (name TEXT, age INTEGER)", out n, 1);
			cnn.Close();
			return db;
		}

		private static string Rows(string db)
		{
			ConnectionClass cnn = new ConnectionClass();
			cnn.Open("Data Source=" + db, "", "", -1);
			object n;
			// ORDER BY rowid returns rows in insertion order, so the dump follows the order of the
			// source file.
			Recordset rec = cnn.Execute("SELECT name, age FROM people ORDER BY rowid", out n, 1);
			string rows = "";
			for (; !rec.EOF; rec.MoveNext())
				rows += rec.Fields[0].Value + "=" + rec.Fields[1].Value + ";";
			cnn.Close();
			return rows;
		}

		private static TextFormat Format(char separator, bool names)
		{
			TextFormat format = new TextFormat();
			format.FieldSeparator = separator;
			format.IncludeFieldName = names;
			return format;
		}

		private static DataSource Table(string db)
		{
			DataSource source = new DataSource(FormatType.Access, db);
			// Tests that need an Access source without a table name build DataSource directly
			// instead of using this helper.
			source.TableName = "people";
			return source;
		}

		/// <summary>Starts a job as the wizards do (events first) and waits for its end: null, or the error raised.</summary>
		private static string Run(DataConverter converter, Action start)
		{
			ManualResetEvent done = new ManualResetEvent(false);
			string error = null;
			// max stays -1 until InitProgress fires, and steps adds up the Counter of every
			// Progress event.
			int max = -1, steps = 0;
			converter.InitProgress += (s, e) => max = e.Max;
			converter.Progress += (s, e) => steps += e.Counter;
			converter.ProgressCompleted += (s, e) => done.Set();
			// An error can end a job instead of ProgressCompleted, so both handlers set done and
			// the wait ends either way.
			converter.Error += (s, e) => { error = e.Number + " " + e.Message; done.Set(); };
			start();
			Assert.True(done.WaitOne(30000), "the job did not end");
			if (error == null)
				Assert.True(max >= 0 && steps > 0, "no progress was reported");
			return error;
		}

		[Fact]
		public void ConvertsTextIntoDatabaseTable()
		{
			string db = MakeDb();
			// With IncludeFieldName true, the first line name;age is read as column names, leaving
			// two data rows.
			DataConverter converter = new DataConverter(new DataSource(Write("in.txt", "name;age\nann;31\nbob;42\n"), Format(';', true)), Table(db));
			Assert.Null(Run(converter, converter.Convert));
			Assert.Equal("ann=31;bob=42;", Rows(db));
		}

		[Fact]
		public void ConvertsDatabaseTableIntoText()
		{
			string db = MakeDb();
			// Without a header line, the values go to the table's columns by position: name, then
			// age.
			DataConverter load = new DataConverter(new DataSource(Write("in.txt", "ann,31\nbob,42\n"), Format(',', false)), Table(db));
			Assert.Null(Run(load, load.Convert));
			string output = Path.Combine(dir, "out.txt");
			TextFormat format = Format('\t', true);
			format.HaveTextQualifier = true;
			DataConverter converter = new DataConverter(Table(db), new DataSource(output, format));
			Assert.Null(Run(converter, converter.Convert));
			// The qualifier wraps text values only. Header names and the number 31 are not quoted.
			// Removing \r makes the check independent of line endings.
			Assert.Equal("name\tage\n\"ann\"\t31\n\"bob\"\t42\n", File.ReadAllText(output).Replace("\r", ""));
		}

		[Fact]
		public void ConvertsTextToTextWithOtherSeparatorAndDecimalSymbol()
		{
			string output = Path.Combine(dir, "out.csv");
			TextFormat to = Format(',', true);
			to.DecimalSymbol = '#';
			DataConverter converter = new DataConverter(new DataSource(Write("in.txt", "item;price\npen;1.50\n"), Format(';', true)), new DataSource(output, to));
			Assert.Null(Run(converter, converter.Convert));
			// The output's decimal symbol replaces the dot in numbers, so 1.50 is written as 1#50.
			Assert.Equal("item,price\npen,1#50\n", File.ReadAllText(output).Replace("\r", ""));
		}

		[Fact]
		public void ExportsDataTableToXlsThatReadsBack()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Email");
			table.Columns.Add("Result");
			table.Rows.Add("root@good.test", "Good");
			table.Rows.Add("x@nomx.test", "noSMTPSrv");
			string xls = Path.Combine(dir, "out.xls");
			DataConverter converter = new DataConverter();
			converter.Destination = new DataSource(FormatType.Excel, xls);
			Assert.Null(Run(converter, () => converter.ExportTableToExcel(table)));
			using (FileStream s = File.OpenRead(xls))
			{
				NPOI.SS.UserModel.ISheet sheet = new HSSFWorkbook(s).GetSheetAt(0);
				// Row 0 holds the column names. Rows 1 and 2 hold the table's first and second
				// rows.
				Assert.Equal("Email", sheet.GetRow(0).GetCell(0).StringCellValue);
				Assert.Equal("x@nomx.test", sheet.GetRow(2).GetCell(0).StringCellValue);
				Assert.Equal("Good", sheet.GetRow(1).GetCell(1).StringCellValue);
			}
		}

		[Fact]
		public void ImportsRecordsetOfTable()
		{
			string db = MakeDb();
			DataConverter load = new DataConverter(new DataSource(Write("in.txt", "ann;31\n"), Format(';', false)), Table(db));
			Assert.Null(Run(load, load.Convert));
			// The recordset starts on its first row. The table has one row, so a single MoveNext
			// reaches EOF.
			RecordsetClass rec = (RecordsetClass)new DataConverter().ImportRecordset(Table(db));
			Assert.Equal("name", rec.Fields[0].Name);
			Assert.Equal("ann", rec.Fields[0].Value.ToString());
			// Assert.Equal compares as object here, so age must come back as a boxed Int32 holding
			// 31.
			Assert.Equal(31, rec.Fields["age"].Value);
			rec.MoveNext();
			Assert.True(rec.EOF);
		}

		[Fact]
		public void ListsTablesAndWorksheets()
		{
			Assert.Equal(new[] { "people" }, new DataSource(FormatType.Access, MakeDb()).GetTables());
			string xls = Path.Combine(dir, "book.xls");
			DataTable table = new DataTable();
			table.Columns.Add("Email");
			table.Rows.Add("root@good.test");
			DataConverter converter = new DataConverter();
			converter.Destination = new DataSource(FormatType.Excel, xls);
			Assert.Null(Run(converter, () => converter.ExportTableToExcel(table)));
			// The written workbook lists two worksheets in this order. A file that does not exist
			// yields an empty list instead of an exception.
			Assert.Equal(new[] { "Sheet2", "Sheet1" }, new DataSource(FormatType.Excel, xls).GetWorkSheets());
			Assert.Empty(new DataSource(FormatType.Excel, Path.Combine(dir, "none.xls")).GetWorkSheets());
		}

		[Fact]
		public void SavesAndLoadsSource()
		{
			TextFormat format = Format(',', false);
			format.HaveTextQualifier = true;
			format.FixedWidth = true;
			string file = Path.Combine(dir, "sources.xml");
			// Both sources are saved into one XML file under different paths, and loading a path
			// restores only the source stored there.
			new DataSource(Path.Combine(dir, "in.txt"), format).SaveSource(file, "Import/Source");
			Table(MakeDb()).SaveSource(file, "Export/Destination");
			DataSource loaded = new DataSource();
			loaded.LoadSource(file, "Import/Source");
			Assert.Equal(FormatType.Text, loaded.SourceType);
			Assert.Equal(',', loaded.txtFormat.FieldSeparator);
			// Turning on HaveTextQualifier without choosing a character gives the double quote
			// after the round trip.
			Assert.Equal('"', loaded.txtFormat.TextQualifier);
			Assert.True(loaded.txtFormat.FixedWidth);
			Assert.False(loaded.txtFormat.IncludeFieldName);
			loaded.LoadSource(file, "Export/Destination");
			Assert.Equal("people", loaded.TableName);
			Assert.Contains("people.mdb", loaded.ConnectionString);
		}

		[Fact]
		public void TextFormatRefusesClashingCharacters()
		{
			TextFormat format = new TextFormat();
			// Each clashing setter throws ConvException 141. The refused values leave the defaults
			// in place: ';' as separator and no text qualifier.
			Assert.Equal(141, Assert.Throws<ConvException>(() => format.FieldSeparator = '.').Number);
			Assert.Equal(141, Assert.Throws<ConvException>(() => format.DateDelimiter = ';').Number);
			Assert.Equal(141, Assert.Throws<ConvException>(() => format.TextQualifier = '/').Number);
			Assert.Equal(';', format.FieldSeparator);
			Assert.False(format.HaveTextQualifier);
		}

		[Fact]
		public void ReadsQualifiedFieldsAcrossLinesAndFixedWidth()
		{
			string db = MakeDb();
			TextFormat qualified = Format(';', false);
			qualified.HaveTextQualifier = true;
			// "4\n2" is quoted, so its line break stays inside one field instead of starting a new
			// record, and it is stored as age 42.
			DataConverter converter = new DataConverter(new DataSource(Write("in.txt", "\"ann\";31\n\"bob\";\"4\n2\"\n"), qualified), Table(db));
			Assert.Null(Run(converter, converter.Convert));
			Assert.Equal("ann=31;bob=42;", Rows(db));
			TextFormat fixedWidth = new TextFormat();
			fixedWidth.FixedWidth = true;
			string output = Path.Combine(dir, "out.txt");
			// In fixed-width mode the columns come from the spacing. "name   age" and "cid   7"
			// split into name/age and cid/7.
			converter = new DataConverter(new DataSource(Write("fixed.txt", "name   age\ncid   7\n"), fixedWidth), new DataSource(output, Format('|', true)));
			Assert.Null(Run(converter, converter.Convert));
			Assert.Equal("name|age\ncid|7\n", File.ReadAllText(output).Replace("\r", ""));
		}

		[Fact]
		public void TextConvertReportsBlankLineBeforeMoreRows()
		{
			DataConverter converter = new DataConverter(new DataSource(Write("in.txt", "a;b\n\nc;d\n"), Format(';', true)), new DataSource(Path.Combine(dir, "out.txt"), Format(',', true)));
			// A blank line with more rows after it fails TextConvert with error 124.
			Assert.StartsWith("124 ", Run(converter, converter.TextConvert));
			converter.CancelConvertion();   // waits for the worker's end
		}

		[Fact]
		public void RefusesEmptyTableName()
		{
			DataSource destination = new DataSource(FormatType.Access, MakeDb());
			DataConverter converter = new DataConverter(new DataSource(Write("in.txt", "ann;31\n"), Format(';', false)), destination);
			// The destination has no TableName, so the job fails with error 120.
			Assert.StartsWith("120 ", Run(converter, converter.Convert));
		}

		[Fact]
		public void ReportsMissingSourceDatabase()
		{
			DataConverter converter = new DataConverter(Table(Path.Combine(dir, "none.mdb")), new DataSource(Path.Combine(dir, "out.txt"), Format(';', true)));
			// A missing source database gives error 125 when the destination is text, and 124 when
			// the destination is another table.
			Assert.StartsWith("125 ", Run(converter, converter.Convert));
			converter = new DataConverter(Table(Path.Combine(dir, "none.mdb")), Table(MakeDb()));
			Assert.StartsWith("124 ", Run(converter, converter.Convert));
		}

		[Fact]
		public void ReportsMissingTextFormatAndEmptyRecordset()
		{
			DataTable table = new DataTable();
			table.Columns.Add("name");
			table.Rows.Add("ann");
			DataConverter converter = new DataConverter();
			converter.Destination = new DataSource(FormatType.Text, Path.Combine(dir, "out.txt"));
			// A text destination built from FormatType alone has no TextFormat, so the export
			// fails with 105.
			Assert.StartsWith("105 ", Run(converter, () => converter.ExportTableToText(table)));
			DataConverter excel = new DataConverter();
			excel.Destination = new DataSource(FormatType.Excel, Path.Combine(dir, "out.xls"));
			// MakeDb's people table is empty, so the recordset has no rows and the Excel export
			// fails with 104.
			Assert.StartsWith("104 ", Run(excel, () => excel.ExportToExcel(excel.ImportRecordset(Table(MakeDb())))));
		}

		[Fact]
		public void WritesAfternoonTimesOnTheTwentyFourHourClock()
		{
			DataTable table = new DataTable();
			table.Columns.Add("at", typeof(DateTime));
			table.Rows.Add(new DateTime(2020, 1, 3, 14, 5, 9));
			string output = Path.Combine(dir, "out.txt");
			DataConverter converter = new DataConverter();
			converter.Destination = new DataSource(output, Format(';', false));
			Assert.Null(Run(converter, () => converter.ExportTableToText(table)));
			// 14:05:09 stays 14 instead of 02 PM, and the date is written month first: 01/03 for 3
			// January.
			Assert.Equal("01/03/2020 14:05:09\n", File.ReadAllText(output).Replace("\r", ""));
		}
	}
}
