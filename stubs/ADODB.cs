// Stand-in for ADO (ADODB) with the Jet and OLE DB providers, written from its callers, over
// Mono.Data.Sqlite. The connection string's Data Source is a SQLite database file (an Access .mdb or
// whatever a Data Link names); when it is a folder (dBase), each table is its own file
// <folder>/<table>.dbf holding one table of that name. Enum values are ADO's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ADODB
{
	public enum DataTypeEnum
	{
		adSmallInt = 2, adInteger = 3, adSingle = 4, adDouble = 5, adDate = 7, adBSTR = 8, adBoolean = 11, adDecimal = 14,
		adTinyInt = 16, adUnsignedTinyInt = 17, adUnsignedSmallInt = 18, adUnsignedInt = 19, adChar = 129, adWChar = 130,
		adNumeric = 131, adDBDate = 133, adDBTime = 134, adDBTimeStamp = 135, adVarChar = 200, adLongVarChar = 201,
		adVarWChar = 202, adLongVarWChar = 203
	}
	public enum CommandTypeEnum { adCmdUnspecified = -1, adCmdText = 1, adCmdTable = 2 }
	public enum ObjectStateEnum { adStateClosed = 0, adStateOpen = 1 }
	public enum CursorTypeEnum { adOpenForwardOnly = 0, adOpenStatic = 3 }
	public enum LockTypeEnum { adLockReadOnly = 1, adLockOptimistic = 3 }
	public enum SchemaEnum { adSchemaTables = 20 }

	public interface Error
	{
		int Number { get; }
		string Source { get; }
		string Description { get; }
		string SQLState { get; }
		int NativeError { get; }
	}

	public interface Errors : IEnumerable
	{
		int Count { get; }
		Error this[object Index] { get; }
	}

	public interface Field
	{
		string Name { get; }
		DataTypeEnum Type { get; }
		object Value { get; set; }
	}

	public interface Fields : IEnumerable
	{
		int Count { get; }
		Field this[object Index] { get; }
	}

	public interface Recordset
	{
		Fields Fields { get; }
		bool EOF { get; }
		bool BOF { get; }
		int RecordCount { get; }
		int State { get; }
		void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options);
		void MoveFirst();
		void MoveNext();
		void MoveLast();
		void AddNew(object FieldList, object Values);
		void Update(object Fields, object Values);
		void Close();
	}

	public interface Connection
	{
		string ConnectionString { get; set; }
		int State { get; }
		Errors Errors { get; }
		void Open(string ConnectionString, string UserID, string Password, int Options);
		Recordset Execute(string CommandText, out object RecordsAffected, int Options);
		Recordset OpenSchema(SchemaEnum Schema, object Restrictions, object SchemaID);
		void Close();
	}

	internal class ErrorItem : Error
	{
		public int Number { get; set; }
		public string Source { get; set; }
		public string Description { get; set; }
		public string SQLState { get; set; }
		public int NativeError { get; set; }
	}

	internal class ErrorList : Errors
	{
		internal readonly List<Error> items = new List<Error>();
		public int Count { get { return items.Count; } }
		public Error this[object Index] { get { return items[Convert.ToInt32(Index)]; } }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public class ConnectionClass : Connection
	{
		private string connectionString = "";
		private string dataSource;
		private bool folder;
		private readonly Dictionary<string, SqliteConnection> open = new Dictionary<string, SqliteConnection>(StringComparer.OrdinalIgnoreCase);
		private readonly ErrorList errors = new ErrorList();

		public string ConnectionString { get { return connectionString; } set { connectionString = value ?? ""; } }
		public int State { get { return dataSource == null ? 0 : 1; } }
		public Errors Errors { get { return errors; } }

		/// <summary>Opens the Data Source of the string: an existing database file, or a folder of .dbf tables.</summary>
		public void Open(string ConnectionString, string UserID, string Password, int Options)
		{
			// UserID, Password and Options are ignored here, whereas ADO passes the credentials on
			// to the provider.
			errors.items.Clear();
			if (!string.IsNullOrEmpty(ConnectionString))
				this.ConnectionString = ConnectionString;
			Match m = Regex.Match(this.connectionString, @"(?:^|;)\s*Data Source\s*=\s*(""[^""]*""|[^;]*)", RegexOptions.IgnoreCase);
			string path = m.Success ? m.Groups[1].Value.Trim().Trim('"').Replace('\\', '/') : "";
			if (Directory.Exists(path))
				folder = true;
			else if (File.Exists(path))
				folder = false;
			else
				throw Fail(new FileNotFoundException("Could not find file '" + path + "'."));
			dataSource = path;
			if (!folder)
				Db("");
		}

		internal Exception Fail(Exception e)
		{
			SqliteException se = e as SqliteException;
			// Every error gets the same fixed Number here, whereas ADO reports the provider's own
			// code.
			errors.items.Add(new ErrorItem { Number = unchecked((int)0x80004005), Source = "ADODB stand-in", Description = e.Message,
				SQLState = "", NativeError = se != null ? (int)se.ErrorCode : 0 });
			return e;
		}

		/// <summary>The SQLite connection holding a table: the one file, or the table's own file in a
		/// folder; for SQL on a folder (table ""), one with every table's file attached.</summary>
		internal SqliteConnection Db(string table)
		{
			if (dataSource == null)
				throw new InvalidOperationException("The connection is closed.");
			string file = !folder ? dataSource : table != "" ? Path.Combine(dataSource, table + ".dbf") : ":memory:";
			SqliteConnection con;
			if (!open.TryGetValue(file, out con))
			{
				if (folder && table != "" && !File.Exists(file))
					throw Fail(new FileNotFoundException("Could not find file '" + file + "'."));
				con = new SqliteConnection("Data Source=" + file);
				con.Open();
				open[file] = con;
				if (folder && table == "")
					foreach (string f in Directory.GetFiles(dataSource, "*.dbf"))
						using (SqliteCommand cmd = new SqliteCommand("ATTACH DATABASE @f AS " + Quote(Path.GetFileNameWithoutExtension(f)), con))
						{
							cmd.Parameters.AddWithValue("@f", f);
							cmd.ExecuteNonQuery();
						}
			}
			return con;
		}

		internal static string Quote(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}

		/// <summary>True when the text names a table (adCmdUnspecified lets ADO guess).</summary>
		internal bool IsTable(string text)
		{
			if (folder)
				return File.Exists(Path.Combine(dataSource, text + ".dbf"));
			using (SqliteCommand cmd = new SqliteCommand("SELECT count(*) FROM sqlite_master WHERE type IN ('table','view') AND name = @n COLLATE NOCASE", Db("")))
			{
				cmd.Parameters.AddWithValue("@n", text);
				return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
			}
		}

		/// <summary>A table name with adCmdTable reads the whole table; other text runs as SQL.
		/// The recordset of a query is forward-only, so its RecordCount is -1, as in ADO.</summary>
		public Recordset Execute(string CommandText, out object RecordsAffected, int Options)
		{
			errors.items.Clear();
			RecordsAffected = 0;
			RecordsetClass rec = new RecordsetClass();
			try
			{
				if (Options == (int)CommandTypeEnum.adCmdTable || (Options == (int)CommandTypeEnum.adCmdUnspecified && IsTable(CommandText)))
					rec.Load(this, CommandText);
				else
				{
					using (SqliteCommand cmd = new SqliteCommand(CommandText, Db("")))
					using (SqliteDataReader reader = cmd.ExecuteReader())
					{
						if (reader.FieldCount > 0)
							rec.Read(reader);
						RecordsAffected = reader.RecordsAffected;
					}
				}
			}
			catch (Exception e)
			{
				if (errors.Count == 0) Fail(e);
				throw;
			}
			rec.forwardOnly = true;
			return rec;
		}

		/// <summary>adSchemaTables: TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE ("TABLE", "VIEW",
		/// "SYSTEM TABLE"), one row a table.</summary>
		public Recordset OpenSchema(SchemaEnum Schema, object Restrictions, object SchemaID)
		{
			// Restrictions and SchemaID are ignored, so every table is listed with just four
			// columns, whereas ADO filters by the restrictions and also returns columns such as
			// TABLE_GUID and DESCRIPTION.
			if (Schema != SchemaEnum.adSchemaTables)
				throw new NotSupportedException("Only adSchemaTables is served.");
			DataTable t = new DataTable();
			foreach (string c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" })
				t.Columns.Add(c, typeof(object));
			if (folder)
				foreach (string f in Directory.GetFiles(dataSource, "*.dbf"))
					t.Rows.Add(DBNull.Value, DBNull.Value, Path.GetFileNameWithoutExtension(f), "TABLE");
			else
				using (SqliteCommand cmd = new SqliteCommand("SELECT name, type FROM sqlite_master WHERE type IN ('table','view') ORDER BY name", Db("")))
				using (SqliteDataReader r = cmd.ExecuteReader())
					while (r.Read())
					{
						string name = r.GetString(0);
						t.Rows.Add(DBNull.Value, DBNull.Value, name,
							name.StartsWith("sqlite_") ? "SYSTEM TABLE" : r.GetString(1).ToUpperInvariant());
					}
			RecordsetClass rec = new RecordsetClass();
			rec.Read(t.CreateDataReader());
			return rec;
		}

		public void Close()
		{
			foreach (SqliteConnection con in open.Values)
				con.Dispose();
			open.Clear();
			dataSource = null;
		}
	}

	internal class FieldItem : Field
	{
		private readonly RecordsetClass rec;
		private readonly int index;
		internal FieldItem(RecordsetClass rec, int index, string name, DataTypeEnum type)
		{
			this.rec = rec; this.index = index; Name = name; Type = type;
		}
		public string Name { get; private set; }
		public DataTypeEnum Type { get; private set; }
		public object Value
		{
			get { return rec.Current()[index]; }
			set { rec.Set(index, value); }
		}
	}

	internal class FieldList : Fields
	{
		internal readonly List<FieldItem> items = new List<FieldItem>();
		public int Count { get { return items.Count; } }
		public Field this[object Index]
		{
			get
			{
				string name = Index as string;
				if (name == null)
					return items[Convert.ToInt32(Index)];
				foreach (FieldItem f in items)
					if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
						return f;
				// A missing name throws IndexOutOfRangeException in this stub, whereas ADO raises
				// a COM error.
				throw new IndexOutOfRangeException("Item cannot be found in the collection: " + name);
			}
		}
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>The rows are read into memory when the recordset opens; AddNew/Update insert a row
	/// into the table with parameters.</summary>
	public class RecordsetClass : Recordset
	{
		private FieldList fields = new FieldList();
		private List<object[]> rows = new List<object[]>();
		private int pos;
		private bool isOpen;
		private object[] added;
		private ConnectionClass cnn;
		private string table;
		internal bool forwardOnly;

		public Fields Fields { get { return fields; } }
		public bool EOF { get { return rows.Count == 0 || pos >= rows.Count; } }
		public bool BOF { get { return rows.Count == 0 || pos < 0; } }
		public int RecordCount { get { return forwardOnly ? -1 : rows.Count; } }
		public int State { get { return isOpen ? 1 : 0; } }

		/// <summary>Source is a table name, or a query when no table has that name.</summary>
		public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
		{
			// A connection string passed as ActiveConnection fails this cast, though ADO accepts
			// one; Options is ignored, so Source is judged only by whether a table has that name.
			ConnectionClass con = (ConnectionClass)ActiveConnection;
			string text = Source.ToString();
			try
			{
				if (con.IsTable(text))
					Load(con, text);
				else
					using (SqliteCommand cmd = new SqliteCommand(text, con.Db("")))
					using (SqliteDataReader r = cmd.ExecuteReader())
						Read(r);
			}
			catch (Exception e)
			{
				if (con.Errors.Count == 0) con.Fail(e);
				throw;
			}
			forwardOnly = CursorType == CursorTypeEnum.adOpenForwardOnly;
		}

		internal void Load(ConnectionClass con, string name)
		{
			cnn = con;
			table = name;
			using (SqliteCommand cmd = new SqliteCommand("SELECT * FROM " + ConnectionClass.Quote(name), con.Db(name)))
			using (SqliteDataReader r = cmd.ExecuteReader())
				Read(r);
		}

		internal void Read(IDataReader r)
		{
			fields = new FieldList();
			rows = new List<object[]>();
			DataTable schema = r.GetSchemaTable();
			for (int i = 0; i < r.FieldCount; i++)
			{
				string declared = r.GetDataTypeName(i);
				if (schema != null && schema.Columns.Contains("DataTypeName") && schema.Rows[i]["DataTypeName"] is string)
					declared = (string)schema.Rows[i]["DataTypeName"];
				fields.items.Add(new FieldItem(this, i, r.GetName(i), TypeOf(declared)));
			}
			while (r.Read())
			{
				object[] row = new object[r.FieldCount];
				for (int i = 0; i < row.Length; i++)
				{
					object v;
					try { v = r.GetValue(i); }
					catch (FormatException) { v = ((SqliteDataReader)r).GetString(i); }
					row[i] = ToAdo(v, fields.items[i].Type);
				}
				rows.Add(row);
			}
			pos = 0;
			isOpen = true;
		}

		/// <summary>The ADO type of a declared column type, by the usual SQL and Jet names.</summary>
		internal static DataTypeEnum TypeOf(string declared)
		{
			string d = (declared ?? "").ToUpperInvariant();
			if (d.Contains("TINYINT") || d == "BYTE") return DataTypeEnum.adUnsignedTinyInt;
			if (d.Contains("SMALLINT") || d == "SHORT") return DataTypeEnum.adSmallInt;
			if (d.Contains("INT") || d == "LONG" || d == "COUNTER" || d == "AUTOINCREMENT") return DataTypeEnum.adInteger;
			if (d.Contains("BOOL") || d == "BIT" || d == "YESNO") return DataTypeEnum.adBoolean;
			if (d.Contains("DATE") || d.Contains("TIME")) return DataTypeEnum.adDate;
			if (d.Contains("DEC") || d.Contains("NUMERIC") || d.Contains("MONEY") || d.Contains("CURRENCY")) return DataTypeEnum.adNumeric;
			if (d == "SINGLE") return DataTypeEnum.adSingle;
			if (d.Contains("REAL") || d.Contains("FLOA") || d.Contains("DOUB")) return DataTypeEnum.adDouble;
			if (d.Contains("TEXT") || d.Contains("MEMO") || d.Contains("CLOB")) return DataTypeEnum.adLongVarWChar;
			return DataTypeEnum.adVarWChar;
		}

		/// <summary>A stored value as ADO hands it over for the field's type; NULL is DBNull.</summary>
		internal static object ToAdo(object v, DataTypeEnum type)
		{
			if (v == null || v is DBNull)
				return DBNull.Value;
			IFormatProvider inv = CultureInfo.InvariantCulture;
			switch (type)
			{
				case DataTypeEnum.adInteger:
				case DataTypeEnum.adSmallInt:
					return Convert.ToInt32(v, inv);
				case DataTypeEnum.adUnsignedTinyInt:
					return Convert.ToByte(v, inv);
				case DataTypeEnum.adBoolean:
					return Convert.ToBoolean(v, inv);
				case DataTypeEnum.adDate:
					return Convert.ToDateTime(v, inv);
				case DataTypeEnum.adNumeric:
					return Convert.ToDecimal(v, inv);
				case DataTypeEnum.adSingle:
					return Convert.ToSingle(v, inv);
				case DataTypeEnum.adDouble:
					return Convert.ToDouble(v, inv);
			}
			return Convert.ToString(v, inv);
		}

		internal object[] Current()
		{
			if (added != null)
				return added;
			if (EOF || BOF)
				throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
			return rows[pos];
		}

		internal void Set(int index, object value)
		{
			// Only a row begun by AddNew can be written here, whereas ADO also lets the current
			// record be edited on an updatable recordset.
			if (added == null)
				throw new InvalidOperationException("Only a row begun by AddNew can be written.");
			added[index] = value == null ? DBNull.Value : value;
		}

		public void MoveFirst() { pos = 0; }
		public void MoveLast() { pos = rows.Count - 1; }
		public void MoveNext()
		{
			if (EOF)
				throw new InvalidOperationException("Either BOF or EOF is True, or the current record has been deleted.");
			pos++;
		}

		public void AddNew(object FieldList, object Values)
		{
			if (table == null)
				throw new InvalidOperationException("The recordset is not over a table.");
			// FieldList and Values are ignored, whereas ADO sets those fields on the new row.
			added = new object[fields.Count];
			for (int i = 0; i < added.Length; i++)
				added[i] = DBNull.Value;
		}

		/// <summary>Inserts the row begun by AddNew; the fields left unset take the column's default.</summary>
		public void Update(object Fields, object Values)
		{
			// Fields and Values are ignored, whereas ADO writes them to the record before saving.
			if (added == null)
				return;
			List<string> names = new List<string>(), marks = new List<string>();
			using (SqliteCommand cmd = new SqliteCommand())
			{
				for (int i = 0; i < added.Length; i++)
					if (!(added[i] is DBNull))
					{
						names.Add(ConnectionClass.Quote(fields.items[i].Name));
						marks.Add("@p" + i);
						cmd.Parameters.AddWithValue("@p" + i, added[i]);
					}
				cmd.Connection = cnn.Db(table);
				cmd.CommandText = names.Count == 0 ? "INSERT INTO " + ConnectionClass.Quote(table) + " DEFAULT VALUES"
					: "INSERT INTO " + ConnectionClass.Quote(table) + " (" + string.Join(",", names) + ") VALUES (" + string.Join(",", marks) + ")";
				try { cmd.ExecuteNonQuery(); }
				catch (Exception e) { added = null; throw cnn.Fail(e); }
			}
			object[] row = new object[added.Length];
			for (int i = 0; i < row.Length; i++)
				row[i] = ToAdo(added[i], fields.items[i].Type);
			rows.Add(row);
			pos = rows.Count - 1;
			added = null;
		}

		public void Close()
		{
			isOpen = false;
			added = null;
			rows = new List<object[]>();
		}
	}
}
