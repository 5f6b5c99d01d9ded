/*
 * Tests run the database import wizard of the main window end to end through its real forms. Each
 * test builds a source file and lists the steps it expects. RunImport shows a MainForm, arms
 * Drive, then clicks File > Import > Database. Drive's timer keeps ticking while the wizard's
 * dialogs run: on each tick it offers every visible open form to the current step. A step that
 * recognizes its form queues its clicks with BeginInvoke and returns true, so the steps must be
 * listed in the exact order the dialogs appear. Afterwards the tests read the main window's list
 * items, their ItemData tags and the status bar.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FastMailVerifier;
using Mono.Data.Sqlite;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Tests
{
	public class ImportWizardTests
	{
		/// <summary>
		/// Plays the steps in order while File > Import > Database runs its dialogs: each step waits
		/// for its form (a wizard page, the file dialog or a message box) to be up and ready. After
		/// 30 s every wizard form is closed, so a step that never comes fails the test instead of hanging it.
		/// </summary>
		private static void Drive(params Func<Form, bool>[] steps)
		{
			// next indexes the step still waiting for its form; it only moves forward, by at most
			// one per tick.
			int next = 0;
			DateTime end = DateTime.Now.AddSeconds(30);
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// Once every step has matched, the timer stops, so forms shown later are left
				// alone.
				if (next == steps.Length) { timer.Stop(); return; }
				if (DateTime.Now > end)
				{
					timer.Stop();
					// Enabled first: Mono does not close a disabled form.
					foreach (Form f in new System.Collections.ArrayList(Application.OpenForms)) if (!(f is MainForm)) { f.Enabled = true; f.Close(); }
					return;
				}
				// The first visible form the step accepts wins, and the handler returns at once.
				// That gives the queued action time to run before the next step looks at the
				// forms.
				foreach (Form f in Application.OpenForms)
					if (f.Visible && steps[next](f)) { next++; return; }
			};
			timer.Start();
		}

		/// <summary>A step on the page of exactly type T, once it is enabled (as a user needs it) and
		/// ready says so; the action runs after the tick.</summary>
		private static Func<Form, bool> Page<T>(Action<T> act, Func<T, bool> ready = null) where T : Form
		{
			return f =>
			{
				// The exact type is compared because Next<T> is constrained to SelectTable, so
				// SelectColumn and SelectId can be passed as T. A Page<SelectTable> step must not
				// take those later pages.
				if (f.GetType() != typeof(T) || !f.Enabled || (ready != null && !ready((T)f))) return false;
				// BeginInvoke runs the action after the tick returns, so a click that opens
				// another modal dialog does not block inside the timer handler.
				f.BeginInvoke((MethodInvoker)delegate { act((T)f); });
				return true;
			};
		}

		/// <summary>Clicks the button with that text on a modal form whose type name contains kind.</summary>
		private static Func<Form, bool> Press(string kind, string button, Action<Form> first = null)
		{
			return f =>
			{
				// A short kind such as "Form" matches many types, so the button text is what
				// narrows the match.
				if (!f.GetType().Name.Contains(kind)) return false;
				// Ampersands mark mnemonics in button text, so "&Open" still matches "Open".
				Button b = Find<Button>(f, c => c.Text.Replace("&", "") == button);
				// If the button is not there yet, the step returns false and is tried again on a
				// later tick.
				if (b == null) return false;
				// first runs just before the click, on the form's thread, for example to fill a
				// field the button then reads.
				f.BeginInvoke((MethodInvoker)delegate { if (first != null) first(f); b.PerformClick(); });
				return true;
			};
		}

		/// <summary>Picks the file in Mono's file dialog.</summary>
		private static Func<Form, bool> PickFile(string path)
		{
			// The file-name box is taken as an exact ComboBox with DropDown style; the exact type
			// test skips derived combo types. The full path typed there is what Open picks.
			return Press("DialogForm", "Open", f => Find<ComboBox>(f, c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path);
		}

		private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				// Depth first: a control that matches is returned before its children are
				// searched. Otherwise its children are searched, and the first hit in control
				// order wins.
				T found = c as T != null && match((T)c) ? (T)c : Find(c, match);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>
		/// type is the index in the first page's source list; these tests use 0 for the .mdb file,
		/// 4 for the worksheet, 5 for the data link and 6 for the text file.
		/// </summary>
		private static Func<Form, bool> ChooseType(int type)
		{
			return Page<SelectDatabase>(p => { p.TypeListBox.SelectedIndex = type; p.NextBtn.PerformClick(); });
		}

		private static Func<Form, bool> Next<T>(Action<T> choose) where T : SelectTable
		{
			// The page counts as ready only once its list holds items, so the choice is never made
			// on an empty list.
			return Page<T>(p => { choose(p); p.NextBtn.PerformClick(); }, p => p.TableListBox.Items.Count > 0);
		}

		private static Func<Form, bool> FileNext()
		{
			// The step waits until Next is enabled, which happens once a readable source has been
			// picked.
			return Page<SelectDB>(p => p.NextBtn.PerformClick(), p => p.NextBtn.Enabled);
		}

		private static Func<Form, bool> Import()
		{
			return Page<ImportPrgs>(p => p.ImpBtn.PerformClick());
		}

		private static Func<Form, bool> Close()
		{
			// The step waits for Completed and for Cancel to read Close, so the import has
			// finished before the test checks the list.
			return Page<ImportPrgs>(p => p.CancelBtn.PerformClick(), p => p.CancelBtn.Text == "Close" && p.StatusLab.Text == "Completed");
		}

		private static MainForm RunImport(params Func<Form, bool>[] steps)
		{
			MainForm form = new MainForm();
			form.Show();
			Drive(steps);
			// PerformClick returns only once the wizard has ended, so the checks after it see the
			// finished import.
			form.ImportDbMenu.PerformClick();
			// However the wizard ended, the main window takes clicks again.
			Assert.True(form.Enabled);
			return form;
		}

		/// <summary>
		/// The directory gets a fresh Guid per test process, so files from other runs do not clash.
		/// </summary>
		private static readonly string dir = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));

		private static string Temp(string name)
		{
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			// Any leftover file is deleted; otherwise SQLite would open the existing database and
			// CREATE TABLE would meet the old table.
			if (File.Exists(path)) File.Delete(path);
			return path;
		}

		/// <summary>
		/// rows alternate email and code: ("a@x", "1", "b@x", "2") makes two rows. The SQLite file
		/// is given an .mdb name and is opened through source type 0.
		/// </summary>
		private static string AccessFile(params string[] rows)
		{
			string file = Temp("people.mdb");
			using (SqliteConnection con = new SqliteConnection("Data Source=" + file))
			{
				con.Open();
				new SqliteCommand("CREATE TABLE people (name TEXT, email TEXT, code TEXT)", con).ExecuteNonQuery();
				for (int i = 0; i < rows.Length; i += 2)
				{
					SqliteCommand insert = new SqliteCommand("INSERT INTO people VALUES ('n', @e, @c)", con);
					insert.Parameters.AddWithValue("@e", rows[i]);
					insert.Parameters.AddWithValue("@c", rows[i + 1]);
					insert.ExecuteNonQuery();
				}
			}
			return file;
		}

		/// <summary>Imports the email column of the people table in file, with code as a numeric ID.</summary>
		private static Func<Form, bool>[] AccessSteps(string file, Func<Form, bool> last)
		{
			// The steps follow the wizard's order: source type, the Select button, the file
			// dialog, Next, then table, address column and id column with id type 1. Import comes
			// next, and last ends the run.
			return new[] { ChooseType(0), Press("SelectDB", "Select"), PickFile(file), FileNext(),
				Next<SelectTable>(p => p.TableListBox.SelectedItem = "people"),
				Next<SelectColumn>(p => p.ColListBox.SelectedItem = "email"),
				Next<SelectId>(p => { p.ColListBox.SelectedItem = "code"; p.IdTypeCom.SelectedIndex = 1; }),
				Import(), last };
		}

		[Fact]
		public void ImportsAddressAndIdColumnsOfAnAccessTable()
		{
			string file = AccessFile("root@good.test", "17", " <x@good.test> ", "18", "no address", "19");
			using (MainForm form = RunImport(AccessSteps(file, Close())))
			{
				Assert.Equal(3, form.MainList.Items.Count);
				Assert.Equal("x@good.test", form.MainList.Items[1].Text);
				Assert.Equal("Corrected", form.MainList.Items[1].SubItems[3].Text);
				Assert.Equal(ResultsEnum.BadSyntax, ((ItemData)form.MainList.Items[2].Tag).Result);
				Assert.Equal(18u, ((ItemData)form.MainList.Items[1].Tag).NumId);
				Assert.Equal(new[] { "Total:3", "Corrected:1", "Bad:1" }, new[] { form.stBarCountPanel.Text, form.stCorrBarPanel.Text, form.stBadBarPanel.Text });
			}
		}

		[Fact]
		public void ImportsAWorksheetColumnBetweenFirstAndLastRow()
		{
			string file = Temp("book.xls");
			HSSFWorkbook book = new HSSFWorkbook();
			book.CreateSheet("Other");
			ISheet sheet = book.CreateSheet("Mail");
			string[] column = { "Address", "skipped@good.test", "a@good.test", "mailto:b@good.test", "c@good.test", "after@good.test" };
			for (int i = 0; i < column.Length; i++)
				sheet.CreateRow(i).CreateCell(1).SetCellValue(column[i]);
			using (FileStream stream = File.Create(file))
				book.Write(stream);
			// Column index 1 of sheet "Mail", rows 3 to 5 counted from 1, gives "a", "mailto:b"
			// and "c". The mailto prefix is corrected away, while the header, "skipped" and
			// "after" fall outside the range.
			using (MainForm form = RunImport(ChooseType(4), Press("SelectDB", "Select"), PickFile(file), FileNext(),
				Next<SelectTable>(p => { p.TableListBox.SelectedItem = "Mail"; p.ColCom.SelectedIndex = 1; p.FirstRowText.Text = "3"; p.LastRowText.Text = "5"; }),
				Import(), Close()))
			{
				Assert.Equal(new[] { "a@good.test", "b@good.test", "c@good.test" },
					new[] { form.MainList.Items[0].Text, form.MainList.Items[1].Text, form.MainList.Items[2].Text });
				Assert.Equal(new[] { "Total:3", "Corrected:1", "Bad:0" }, new[] { form.stBarCountPanel.Text, form.stCorrBarPanel.Text, form.stBadBarPanel.Text });
			}
		}

		[Fact]
		public void ImportsATextFile()
		{
			string file = Temp("list.txt");
			// The quoted address counts as corrected, and the line without @ stays as written but
			// is marked bad.
			File.WriteAllLines(file, new[] { "root@good.test", "\"y@good.test\"", "no address" });
			using (MainForm form = RunImport(ChooseType(6), Press("SelectDB", "Select"), PickFile(file), FileNext(), Import(), Close()))
			{
				Assert.Equal(new[] { "root@good.test", "y@good.test", "no address" },
					new[] { form.MainList.Items[0].Text, form.MainList.Items[1].Text, form.MainList.Items[2].Text });
				Assert.Equal(new[] { "Total:3", "Corrected:1", "Bad:1" }, new[] { form.stBarCountPanel.Text, form.stCorrBarPanel.Text, form.stBadBarPanel.Text });
				Assert.Equal(ResultsEnum.BadSyntax, ((ItemData)form.MainList.Items[2].Tag).Result);
			}
		}

		[Fact]
		public void NextStaysOffWhenTheSourceListsNoTables()
		{
			string file = Temp("notes.mdb");
			File.WriteAllText(file, "not a database");
			bool next = true;
			// next is ANDed over both runs, so it ends false if Next was off on the SelectDB page
			// just before Cancel in either run.
			Func<Form, bool> cancel = Press("SelectDB", "Cancel", f => next &= ((SelectDB)f).NextBtn.Enabled);
			// The text-only .mdb makes the wizard show a message box, which is answered OK before
			// cancelling.
			RunImport(ChooseType(0), Press("SelectDB", "Select"), PickFile(file), Press("MessageBox", "OK"), cancel).Dispose();
			// The data-link form gets a connection string naming a file that does not exist.
			RunImport(ChooseType(5), Press("SelectDB", "Select"), Press("Form", "OK", f => f.Controls["ConnectionText"].Text = "Data Source=" + file + ".none"),
				Press("MessageBox", "OK"), cancel).Dispose();
			Assert.False(next);
		}

		[Fact]
		public void ImportsThroughADataLinkWithoutAnId()
		{
			string file = AccessFile("root@good.test", "B1", "x@good.test", "B2");
			using (MainForm form = RunImport(ChooseType(5), Press("SelectDB", "Select"),
				Press("Form", "OK", f => f.Controls["ConnectionText"].Text = "Data Source=" + file), FileNext(),
				Next<SelectTable>(p => p.TableListBox.SelectedItem = "people"),
				Next<SelectColumn>(p => p.ColListBox.SelectedItem = "email"),
				Next<SelectId>(p => p.NotUseCheck.Checked = true),
				Import(), Close()))
			{
				Assert.Equal(new[] { "root@good.test", "x@good.test" }, new[] { form.MainList.Items[0].Text, form.MainList.Items[1].Text });
				Assert.Null(((ItemData)form.MainList.Items[1].Tag).StrId);
			}
		}

		[Fact]
		public void BackBringsTheEarlierPageAndCancelEndsTheWizard()
		{
			string file = AccessFile("a@good.test", "1");
			// Back on the first page ends the wizard with nothing imported.
			RunImport(Press("SelectDatabase", "Back")).Dispose();
			using (MainForm form = RunImport(ChooseType(0), Press("SelectDB", "Select"), PickFile(file), FileNext(),
				Press("SelectTable", "Back"), FileNext(), Next<SelectTable>(p => p.TableListBox.SelectedItem = "people"),
				Press("SelectColumn", "Cancel")))
				Assert.Equal(0, form.MainList.Items.Count);
		}

		[Fact]
		public void AsksWhetherToGoOnWhenANumericIdDoesNotParse()
		{
			string file = AccessFile("a@good.test", "1", "b@good.test", "B2", "c@good.test", "3");
			// "B2" does not parse as a number. Answering No to the question that follows leaves
			// two items, the first with NumId 1.
			using (MainForm form = RunImport(AccessSteps(file, Press("MessageBox", "No"))))
			{
				Assert.Equal(2, form.MainList.Items.Count);
				Assert.Equal(1u, ((ItemData)form.MainList.Items[0].Tag).NumId);
			}
		}
	}
}
