using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using FastMailVerifier;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
	/// <summary>
	/// File > Export: the wizards run page by page as a user would drive them (a timer presses
	/// the buttons of whichever page is up, one step after another), on a list holding every
	/// result kind.
	/// </summary>
	public class ExportTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "fmv-export-" + Guid.NewGuid().ToString("N"));
		readonly MainForm main;
		readonly List<string> messages = new List<string>();

		public ExportTests()
		{
			Directory.CreateDirectory(dir);
			main = new MainForm();
			main.Show();
			// One address of each result, 0 BadSyntax to 7 Broken: r0@good.test ... r7@good.test.
			for (int r = 0; r < 8; r++)
			{
				ListViewItem item = main.MainList.Items.Add("r" + r + "@good.test");
				ItemData data = new ItemData(item);
				item.Tag = data;
				data.Result = (ResultsEnum)r;
				data.ResultString = "text" + r;
				data.SMTP = "mx" + r;
				data.Comment = "it's " + r;
				data.NumId = (uint)(100 + r);
				data.StrId = "id" + r;
			}
		}

		public void Dispose()
		{
			main.Dispose();
			Directory.Delete(dir, true);
		}

		[Fact]
		public void ExportMenusAskForRegistrationWhenTheLicenceCannotSave()
		{
			Assert.False(main.registration.CanSave);
			foreach (MenuItem menu in new[] { main.ExportDbMenu, main.ExportExcelMenu, main.ExportUpdMenu })
				// Answering No opens no wizard page: a page would be left waiting and time out.
				Drive(menu.PerformClick, f => f.GetType().Name == "MessageBoxForm" && f.Text == "Alert" ? () => Press(f, "No") : (Action)null);
		}

		[Fact]
		public void ExportWizardFillsTableOfAccessFileWithChosenGroupsAndColumns()
		{
			string mdb = Path.Combine(dir, "results.mdb");
			Query(mdb, "CREATE TABLE Results (Email TEXT, Resultcode INTEGER, SMTP TEXT)");
			bool done = false;
			ListView list = main.MainList;
			Drive(() => done = new ExportWizard(main).Export(ref list), Join(
				Page<SelectExpDbType>(p => p.TypeListBox.SelectedIndex = 0),
				Select<SelectExpDB>(), FileDialog(mdb), Page<SelectExpDB>(p => { }),
				Page<SelectExpTb>(p => p.TableListBox.SelectedItem = "Results"),
				Page<ExpFilter>(p => { p.ExpInvalidCheck.Checked = true; p.WithoutCodeCheck.Checked = false; p.WithoutSMTPCheck.Checked = false; }),
				Progress<ExportPrgs>()));
			Assert.True(done);
			// Valid (1 exists, 4 busy) and invalid (0 bad syntax, 2 no SMTP server, 3 no mailbox),
			// with the numeric code and the SMTP server.
			Assert.Equal(new[] { "r0@good.test|0|mx0", "r1@good.test|1|mx1", "r2@good.test|2|mx2", "r3@good.test|3|mx3", "r4@good.test|4|mx4" },
				Query(mdb, "SELECT * FROM Results ORDER BY Email"));
		}

		[Fact]
		public void ExportWizardWritesTextFile()
		{
			string txt = Path.Combine(dir, "results.txt");
			bool done = false, refused = false;
			ListView list = main.MainList;
			Drive(() => done = new ExportWizard(main).Export(ref list), Join(
				Page<SelectExpDbType>(p => p.TypeListBox.SelectedIndex = 6),
				Select<SelectExpDB>(), FileDialog(txt), Page<SelectExpDB>(p => { }),
				Page<TxtFormat>(p => { p.CommaRadio.Checked = true; p.FirstColNameCheck.Checked = true; }),
				Page<ExpFilter>(p => { p.ExpValidCheck.Checked = false; refused = !p.NextBtn.Enabled; p.ExpInvalidCheck.Checked = p.ExpUnknCheck.Checked = true; p.ExpBrokenCheck.Checked = true; p.ExpUnverCheck.Checked = true; p.WithoutCodeCheck.Checked = false; p.radioStr.Checked = true; p.WithoutComCheck.Checked = false; }),
				Progress<ExportPrgs>()));
			Assert.True(done && refused);
			Assert.Equal(new[] { "Email,Resultcode,Comments", "r0@good.test,BadSyntax,it's 0", "r2@good.test,noSMTPSrv,it's 2", "r3@good.test,NoMailbox,it's 3", "r5@good.test,Unknown,it's 5", "r6@good.test,Unverified,it's 6", "r7@good.test,Broken,it's 7" },
				File.ReadAllLines(txt));
		}

		[Fact]
		public void ExcelExportWizardWritesWorkbookThatReadsBack()
		{
			string xls = Path.Combine(dir, "results.xls");
			bool done = false;
			ListView list = main.MainList;
			Drive(() => done = new ExcelExportWizard(main).Export(ref list), Join(
				Select<ExcelExpFile>(), FileDialog(xls), Page<ExcelExpFile>(p => { }),
				Page<ExcelExpSheet>(p => { p.NewTbCheck.Checked = true; p.TbNameText.Text = "Checked"; }),
				Page<ExcelExpFilter>(p => { p.ExpValidCheck.Checked = false; p.ExpInvalidCheck.Checked = true; p.WithoutCodeCheck.Checked = false; p.WithoutResultCheck.Checked = false; }),
				Progress<ExcelExportPrgs>()));
			Assert.True(done);
			using (FileStream fs = File.OpenRead(xls))
			{
				// A sheet name missing from the workbook leaves the rows on its first sheet.
				NPOI.SS.UserModel.ISheet sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(fs).GetSheetAt(0);
				Assert.Equal(new[] { "Email|Resultcode|Result", "r0@good.test|0|text0", "r2@good.test|2|text2", "r3@good.test|3|text3" },
					Enumerable.Range(0, sheet.LastRowNum + 1).Select(i => string.Join("|", sheet.GetRow(i).Cells.Select(c => c.ToString()))));
			}
		}

		[Fact]
		public void UpdWizardSetsChosenColumnsOnRowsMatchingByAddressAndById()
		{
			string mdb = Path.Combine(dir, "people.mdb");
			Query(mdb, "CREATE TABLE People (Email TEXT, Id INTEGER, Sid TEXT, Code INTEGER, Note TEXT, Mx TEXT, Txt TEXT)");
			for (int r = 0; r < 8; r++)
				Query(mdb, "INSERT INTO People VALUES ('r" + r + "@good.test', " + (100 + r) + ", 'id" + r + "', -1, '', '', '')");
			Query(mdb, "INSERT INTO People VALUES ('other@good.test', 99, 'id9', -1, '', '', '')");
			// By address Code receives the result code and Note the comment; by numeric id Mx the
			// SMTP server; by string id Txt the result text.
			Update(mdb, "Email", 0, "Code", 1, "Note", 3);
			Update(mdb, "Id", 1, "Mx", 4);
			Update(mdb, "Sid", 2, "Txt", 2);
			// Codes: 0 bad, no SMTP server, no mailbox; 1 exists, busy; 2 unknown; 3 broken; 4 unverified.
			Assert.Equal(new[] { "0|it's 0|mx0|text0", "1|it's 1|mx1|text1", "0|it's 2|mx2|text2", "0|it's 3|mx3|text3", "1|it's 4|mx4|text4",
				"2|it's 5|mx5|text5", "4|it's 6|mx6|text6", "3|it's 7|mx7|text7", "-1|||" }, Query(mdb, "SELECT Code, Note, Mx, Txt FROM People ORDER BY Id > 99 DESC, Id"));
		}

		[Fact]
		public void BackBringsTheEarlierPageAndCancelEndsTheWizards()
		{
			string mdb = Path.Combine(dir, "results.mdb"), xls = Path.Combine(dir, "results.xls");
			Query(mdb, "CREATE TABLE Results (Email TEXT)");
			bool done = true;
			ListView list = main.MainList;
			Drive(() => done = new ExportWizard(main).Export(ref list), Button<SelectExpDbType>("Back"));
			Assert.False(done);
			Drive(() => done = new ExportWizard(main).Export(ref list), Join(
				Page<SelectExpDbType>(p => p.TypeListBox.SelectedIndex = 0), Select<SelectExpDB>(), FileDialog(mdb), Page<SelectExpDB>(p => { }),
				Button<SelectExpTb>("Back"), Page<SelectExpDB>(p => { }), Page<SelectExpTb>(p => p.TableListBox.SelectedItem = "Results"),
				Button<ExpFilter>("Cancel")));
			Assert.False(done);
			Drive(() => done = new ExcelExportWizard(main).Export(ref list), Join(
				Select<ExcelExpFile>(), FileDialog(xls), Page<ExcelExpFile>(p => { }), Button<ExcelExpSheet>("Back"),
				Page<ExcelExpFile>(p => { }), Button<ExcelExpSheet>("Cancel")));
			Assert.False(done);
			Drive(() => done = new UpdWizard(main).Update(ref list), Join(
				Page<UpdSelectExpDbType>(p => p.TypeListBox.SelectedIndex = 0), Select<UpdSelectExpDB>(), FileDialog(mdb), Page<UpdSelectExpDB>(p => { }),
				Page<UpdSelectExpTb>(p => p.TableListBox.SelectedItem = "Results"), Button<UpdCol>("Back"),
				Page<UpdSelectExpTb>(p => p.TableListBox.SelectedItem = "Results"), Button<UpdCol>("Cancel")));
			Assert.False(done);
		}

		[Fact]
		public void WizardsDropTheTablesOfADatabaseWhenTheTargetTurnsToText()
		{
			string mdb = Path.Combine(dir, "results.mdb"), txt = Path.Combine(dir, "results.txt");
			Query(mdb, "CREATE TABLE Results (Email TEXT)");
			bool done = false;
			ListView list = main.MainList;
			// The table list read for the database is not taken for the text file: its format page comes.
			Drive(() => done = new ExportWizard(main).Export(ref list), Join(
				Page<SelectExpDbType>(p => p.TypeListBox.SelectedIndex = 0), Select<SelectExpDB>(), FileDialog(mdb), Page<SelectExpDB>(p => { }),
				Button<SelectExpTb>("Back"), Button<SelectExpDB>("Back"),
				Page<SelectExpDbType>(p => p.TypeListBox.SelectedIndex = 6), Select<SelectExpDB>(), FileDialog(txt), Page<SelectExpDB>(p => { }),
				Page<TxtFormat>(p => { }), Page<ExpFilter>(p => { }), Progress<ExportPrgs>()));
			Assert.True(done);
			Assert.Equal(new[] { "r1@good.test", "r4@good.test" }, File.ReadAllLines(txt));
			Assert.Empty(Query(mdb, "SELECT * FROM Results"));
			// A text file has no table to update: the update wizard says so on its file page.
			Drive(() => done = new UpdWizard(main).Update(ref list), Join(
				Page<UpdSelectExpDbType>(p => p.TypeListBox.SelectedIndex = 0), Select<UpdSelectExpDB>(), FileDialog(mdb), Page<UpdSelectExpDB>(p => { }),
				Button<UpdSelectExpTb>("Back"), Button<UpdSelectExpDB>("Back"),
				Page<UpdSelectExpDbType>(p => p.TypeListBox.SelectedIndex = 6), Select<UpdSelectExpDB>(), FileDialog(txt), Page<UpdSelectExpDB>(p => { }),
				Box("Error"), Button<UpdSelectExpDB>("Cancel")));
			Assert.False(done);
		}

		[Fact]
		public void ExportAndUpdateWizardsReportASourceWhoseTablesCannotBeRead()
		{
			string missing = Path.Combine(dir, "missing.mdb");
			bool done = true;
			ListView list = main.MainList;
			Func<Form, Action> link = f => f.Text == "Data Link Properties" ? () => { f.Controls["ConnectionText"].Text = "Data Source=" + missing; Press(f, "OK"); } : (Action)null;
			Drive(() => done = new ExportWizard(main).Export(ref list), Join(
				Page<SelectExpDbType>(p => p.TypeListBox.SelectedIndex = 5), Select<SelectExpDB>(), link, Box("Error"), Button<SelectExpDB>("Cancel")));
			Assert.False(done);
			Drive(() => done = new UpdWizard(main).Update(ref list), Join(
				Page<UpdSelectExpDbType>(p => p.TypeListBox.SelectedIndex = 5), Select<UpdSelectExpDB>(), link, Box("Error"), Button<UpdSelectExpDB>("Cancel")));
			Assert.False(done);
			// A file that fails after one that listed its tables leaves Next off.
			string mdb = Path.Combine(dir, "people.mdb"), bad = Path.Combine(dir, "notes.mdb");
			Query(mdb, "CREATE TABLE People (Email TEXT)");
			File.WriteAllText(bad, "not a database");
			bool next = true;
			Drive(() => done = new UpdWizard(main).Update(ref list), Join(
				Page<UpdSelectExpDbType>(p => p.TypeListBox.SelectedIndex = 0), Select<UpdSelectExpDB>(), FileDialog(mdb),
				(Func<Form, Action>)(f => f is UpdSelectExpDB && ((SelectDB)f).NextBtn.Enabled ? () => Press(f, "Select") : (Action)null), FileDialog(bad), Box("Error"),
				(Func<Form, Action>)(f => f is UpdSelectExpDB ? () => { next = ((UpdSelectExpDB)f).NextBtn.Enabled; Press(f, "Cancel"); } : (Action)null)));
			Assert.False(done || next);
		}

		[Fact]
		public void UpdWizardClosesItsConnectionAndReportsADatabaseGoneWhenItStarts()
		{
			string mdb = Path.Combine(dir, "people.mdb");
			Query(mdb, "CREATE TABLE People (Email TEXT, Code INTEGER)");
			int before = -1;
			bool done = false;
			ListView list = main.MainList;
			// The run leaves the file as many handles as it found (the recordset's).
			Drive(() => done = new UpdWizard(main).Update(ref list), Join(UpdSteps(mdb, "Email", 0, () => before = Handles(mdb), "Code", 1), Progress<ExportPrgs>()));
			Assert.True(done && before > 0);
			Assert.Equal(before, Handles(mdb));
			Drive(() => done = new UpdWizard(main).Update(ref list), Join(UpdSteps(mdb, "Email", 0, () => File.Delete(mdb), "Code", 1),
				Button<ExportPrgs>("Export"), Box("Error")));
			Assert.False(done);
		}

		/// <summary>Runs the update wizard on the table People: the key field and its value (0
		/// address, 1 numeric id, 2 string id), then each field to set and what it receives.</summary>
		void Update(string mdb, string key, int value, params object[] sets)
		{
			bool done = false;
			ListView list = main.MainList;
			Drive(() => done = new UpdWizard(main).Update(ref list), Join(UpdSteps(mdb, key, value, () => { }, sets), Progress<ExportPrgs>()));
			Assert.True(done);
		}

		/// <summary>The update wizard's pages up to the progress page on the table People; then
		/// is done as the last page is left.</summary>
		static Func<Form, Action>[] UpdSteps(string mdb, string key, int value, Action then, params object[] sets)
		{
			return Join(
				Page<UpdSelectExpDbType>(p => p.TypeListBox.SelectedIndex = 0),
				Select<UpdSelectExpDB>(), FileDialog(mdb), Page<UpdSelectExpDB>(p => { }),
				Page<UpdSelectExpTb>(p => p.TableListBox.SelectedItem = "People"),
				Page<UpdCol>(p =>
				{
					for (int i = 0; i < sets.Length; i += 2)
					{
						p.FieldsCombo.SelectedItem = sets[i];
						p.ValuesCombo.SelectedIndex = (int)sets[i + 1];
						Press(p, "Add >>");
					}
				}),
				Page<UpdCondForm>(p => { p.FieldsCombo.SelectedItem = key; p.ValuesCombo.SelectedIndex = value; then(); }));
		}

		/// <summary>A step for a message box with that caption: press OK.</summary>
		static Func<Form, Action> Box(string caption)
		{
			return f => f.GetType().Name == "MessageBoxForm" && f.Text == caption ? () => Press(f, "OK") : (Action)null;
		}

		[DllImport("libc")]
		static extern int readlink(string path, byte[] buf, int size);

		/// <summary>How many of this process's open files are that file.</summary>
		static int Handles(string file)
		{
			byte[] buf = new byte[4096];
			return Directory.GetFileSystemEntries("/proc/self/fd").Count(fd => { int n = readlink(fd, buf, buf.Length); return n > 0 && Encoding.UTF8.GetString(buf, 0, n) == file; });
		}

		/// <summary>
		/// Runs start (which shows the first page modally) while a timer takes the steps in order:
		/// a step looks at each visible form and gives what to do with it, or null. What to do is
		/// posted to the message loop, where it may open the next modal page while the timer goes
		/// on. A message box no step takes ends the run (its text is kept in messages); so does a
		/// step left waiting 30 s.
		/// </summary>
		void Drive(Action start, params Func<Form, Action>[] steps)
		{
			int next = 0;
			DateTime deadline = DateTime.Now.AddSeconds(30);
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form[] forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible).Reverse().ToArray();
				Action act = next < steps.Length ? forms.Select(f => steps[next](f)).FirstOrDefault(x => x != null) : null;
				if (act != null) { next++; main.BeginInvoke(act); return; }
				Form box = forms.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
				if (box == null && DateTime.Now < deadline) return;
				messages.Add(box != null ? box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box) : "timed out at step " + next);
				timer.Stop();
				// Enabled first: Mono does not close a disabled form.
				foreach (Form f in forms.Where(f => f != main)) { f.Enabled = true; f.Close(); }
			};
			timer.Start();
			try { start(); }
			finally { timer.Stop(); }
			Assert.Empty(messages);
			Assert.Equal(steps.Length, next);
			// However the wizard ended, the main window takes clicks again.
			Assert.True(main.Enabled);
		}

		/// <summary>A step for a page of type T, once it is enabled as a user needs it: act on it,
		/// then press Next. A file page waits until its Next is enabled, i.e. the file dialog above
		/// it has returned (under load the timer can see the page before the dialog's Open has been
		/// handled).</summary>
		static Func<Form, Action> Page<T>(Action<T> act) where T : Form
		{
			return f => f is T && f.Enabled && (!(f is SelectDB) || ((SelectDB)f).NextBtn.Enabled) ? () => { act((T)f); Click(f, "NextBtn"); } : (Action)null;
		}

		/// <summary>A step for a page of type T: press the button with that text.</summary>
		static Func<Form, Action> Button<T>(string text) where T : Form
		{
			return f => f is T ? () => Press(f, text) : (Action)null;
		}

		/// <summary>A step for a page with a Select button: press it (a file dialog opens).</summary>
		static Func<Form, Action> Select<T>() where T : Form
		{
			return f => f is T ? () => Press(f, "Select") : (Action)null;
		}

		/// <summary>A step for the file dialog: type the name and press Open.</summary>
		static Func<Form, Action> FileDialog(string path)
		{
			return f => f.GetType().Name != "DialogForm" ? null : (Action)(() =>
			{
				All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				Press(f, "Open");
			});
		}

		/// <summary>Steps for the progress page: start, then Close once it says Completed.</summary>
		static Func<Form, Action>[] Progress<T>() where T : Form
		{
			return new Func<Form, Action>[] {
				f => f is T ? () => Click(f, "ImpBtn") : (Action)null,
				f => f is T && ((Label)f.GetType().GetField("StatusLab").GetValue(f)).Text == "Completed" ? () => Click(f, "CancelBtn") : (Action)null };
		}

		static void Click(Form f, string field)
		{
			((Button)f.GetType().GetField(field).GetValue(f)).PerformClick();
		}

		static void Press(Control c, string text)
		{
			All(c).OfType<Button>().First(b => b.Text == text).PerformClick();
		}

		static IEnumerable<Control> All(Control c)
		{
			return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
		}

		static Func<Form, Action>[] Join(params object[] steps)
		{
			return steps.SelectMany(s => s as Func<Form, Action>[] ?? new[] { (Func<Form, Action>)s }).ToArray();
		}

		List<string> Query(string file, string sql)
		{
			List<string> rows = new List<string>();
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + file))
			{
				conn.Open();
				using (SqliteCommand cmd = new SqliteCommand(sql, conn))
				using (SqliteDataReader r = cmd.ExecuteReader())
					while (r.Read())
						rows.Add(string.Join("|", Enumerable.Range(0, r.FieldCount).Select(i => Convert.ToString(r[i]))));
			}
			return rows;
		}
	}
}
