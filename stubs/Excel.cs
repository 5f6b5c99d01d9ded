// Stand-in for the Excel application (Excel 2000 interop, namespace Excel), written from its
// callers, over NPOI's HSSF: workbooks are real .xls files read and written by NPOI; cells are
// 1-based as in Excel.
using System;
using System.Collections;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Excel
{
	public enum XlFileFormat { xlExcel3 = 29 }
	public enum XlSaveAsAccessMode { xlExclusive = 3 }

	public interface _Application
	{
		Workbooks Workbooks { get; }
		void Quit();
	}
	public interface Application : _Application { }

	public interface Workbooks
	{
		Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
			object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
			object Notify, object Converter, object AddToMru);
		Workbook Add(object Template);
	}

	public interface _Workbook
	{
		Sheets Worksheets { get; }
		void Close(object SaveChanges, object Filename, object RouteWorkbook);
		void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
			object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru,
			object TextCodepage, object TextVisualLayout);
		void Save();
		void AcceptAllChanges(object When, object Who, object Where);
	}
	public interface Workbook : _Workbook { }

	public interface Sheets : IEnumerable
	{
		object Add(object Before, object After, object Count, object Type);
		object get_Item(object Index);
		[System.Runtime.CompilerServices.IndexerName("_Default")]
		object this[object Index] { get; }
	}

	public interface Worksheet
	{
		string Name { get; }
		Range Cells { get; }
	}

	public interface Range
	{
		[System.Runtime.CompilerServices.IndexerName("_Default")]
		object this[object RowIndex, object ColumnIndex] { get; }
		object Value { get; }
		object Value2 { set; }
		Range Rows { get; }
		int Count { get; }
	}

	public class ApplicationClass : Application
	{
		private readonly WorkbooksImpl workbooks = new WorkbooksImpl();
		public Workbooks Workbooks { get { return workbooks; } }
		/// <summary>Ends the session: workbooks still open are dropped unsaved.</summary>
		public void Quit() { }
	}

	internal class WorkbooksImpl : Workbooks
	{
		public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
			object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
			object Notify, object Converter, object AddToMru)
		{
			using (FileStream s = new FileStream(Filename, FileMode.Open, FileAccess.Read))
				return new WorkbookImpl(new HSSFWorkbook(s), Filename, ReadOnly is bool && (bool)ReadOnly);
		}

		/// <summary>A new workbook with one sheet, Sheet1, not yet saved anywhere.</summary>
		public Workbook Add(object Template)
		{
			HSSFWorkbook wb = new HSSFWorkbook();
			wb.CreateSheet("Sheet1");
			return new WorkbookImpl(wb, null, false);
		}
	}

	internal class WorkbookImpl : Workbook, Sheets
	{
		private readonly HSSFWorkbook wb;
		private string path;
		private readonly bool readOnly;

		internal WorkbookImpl(HSSFWorkbook wb, string path, bool readOnly)
		{
			this.wb = wb; this.path = path; this.readOnly = readOnly;
		}

		public Sheets Worksheets { get { return this; } }

		public void Close(object SaveChanges, object Filename, object RouteWorkbook)
		{
			if (SaveChanges is bool && (bool)SaveChanges)
				Write(Filename is string ? (string)Filename : path);
		}

		public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
			object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru,
			object TextCodepage, object TextVisualLayout)
		{
			// FileFormat, passwords and AccessMode are ignored, and NPOI always writes .xls,
			// whereas Excel saves in the format asked for.
			Write((string)Filename);
			path = (string)Filename;
		}

		public void Save()
		{
			if (readOnly)
				throw new IOException("The workbook '" + path + "' is open read-only.");
			Write(path);
		}

		private void Write(string file)
		{
			if (file == null)
				throw new IOException("The workbook has no file yet: use SaveAs.");
			using (FileStream s = new FileStream(file, FileMode.Create, FileAccess.Write))
				wb.Write(s);
		}

		/// <summary>Change tracking of shared workbooks: there is none to accept.</summary>
		public void AcceptAllChanges(object When, object Who, object Where) { }

		/// <summary>A new sheet, named SheetN after the last such number, put before the first sheet.</summary>
		public object Add(object Before, object After, object Count, object Type)
		{
			int n = wb.NumberOfSheets + 1;
			while (wb.GetSheet("Sheet" + n) != null)
				n++;
			ISheet sheet = wb.CreateSheet("Sheet" + n);
			wb.SetSheetOrder(sheet.SheetName, 0);
			wb.SetActiveSheet(0);
			return new WorksheetImpl(sheet);
		}

		/// <summary>By 1-based position or by name.</summary>
		public object get_Item(object Index)
		{
			ISheet sheet = Index is string ? wb.GetSheet((string)Index) : wb.GetSheetAt(Convert.ToInt32(Index) - 1);
			if (sheet == null)
				throw new ArgumentException("No sheet " + Index + ".");
			return new WorksheetImpl(sheet);
		}

		[System.Runtime.CompilerServices.IndexerName("_Default")]
		public object this[object Index] { get { return get_Item(Index); } }

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < wb.NumberOfSheets; i++)
				yield return new WorksheetImpl(wb.GetSheetAt(i));
		}
	}

	internal class WorksheetImpl : Worksheet
	{
		private readonly ISheet sheet;
		internal WorksheetImpl(ISheet sheet) { this.sheet = sheet; }
		public string Name { get { return sheet.SheetName; } }
		public Range Cells { get { return new RangeImpl(sheet, -1, -1); } }
	}

	/// <summary>The whole sheet (row -1) or one cell (0-based row and column).</summary>
	internal class RangeImpl : Range
	{
		private readonly ISheet sheet;
		private readonly int row, col;
		internal RangeImpl(ISheet sheet, int row, int col) { this.sheet = sheet; this.row = row; this.col = col; }

		[System.Runtime.CompilerServices.IndexerName("_Default")]
		public object this[object RowIndex, object ColumnIndex]
		{
			get { return new RangeImpl(sheet, Convert.ToInt32(RowIndex) - 1, Convert.ToInt32(ColumnIndex) - 1); }
		}

		/// <summary>The rows in use, from row 1 to the last one holding anything.</summary>
		public Range Rows { get { return this; } }
		/// <summary>
		/// This counts the rows in use, while in Excel Cells.Rows.Count is the sheet's full row
		/// count, however much is filled.
		/// </summary>
		public int Count { get { return sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.LastRowNum + 1; } }

		private ICell Cell(bool create)
		{
			if (row < 0)
				throw new NotSupportedException("Only a single cell has a value.");
			IRow r = sheet.GetRow(row) ?? (create ? sheet.CreateRow(row) : null);
			if (r == null)
				return null;
			return r.GetCell(col) ?? (create ? r.CreateCell(col) : null);
		}

		/// <summary>The cell's text, number or truth value; null when empty.</summary>
		public object Value
		{
			get
			{
				ICell c = Cell(false);
				if (c == null)
					return null;
				CellType t = c.CellType == CellType.Formula ? c.CachedFormulaResultType : c.CellType;
				switch (t)
				{
					case CellType.String: return c.StringCellValue == "" ? null : c.StringCellValue;
					case CellType.Numeric: return DateUtil.IsCellDateFormatted(c) ? (object)c.DateCellValue : c.NumericCellValue;
					case CellType.Boolean: return c.BooleanCellValue;
				}
				return null;
			}
		}

		public object Value2
		{
			set
			{
				ICell c = Cell(true);
				if (value == null)
					c.SetCellType(CellType.Blank);
				else if (value is double || value is int || value is decimal || value is float || value is long)
					c.SetCellValue(Convert.ToDouble(value));
				else if (value is bool)
					c.SetCellValue((bool)value);
				else
					c.SetCellValue(value.ToString());
			}
		}
	}
}
