/*
 * Tests File > Open and File > Save of the main window through the LoadFormat and SaveFormat
 * dialogs, plus the address corrector. OnDialog hooks Application.Idle before a call that shows a
 * modal dialog; on the first idle with another form visible it unhooks itself and runs the test's
 * settings and button click on that form. Open writes the text to a temp file and opens it with
 * the qualifier box ticked. The tests then check the main window's Data table, list items and
 * ItemData tags, or the file SaveListAs writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FastMailVerifier;
using Xunit;

namespace Tests
{
	// File > Open (LoadFormat) and File > Save (SaveFormat) of the main window.
	public class OpenSaveListTests
	{
		// The first column is quoted (one value holds the separator), the second is not.
		const string List = "\"Name\";Email\n\"Smith; John\";john@good.test\n\n\"Ann\";  <ann@good.test>\n\"Bob\";bob@@bad.test\n";

		// Runs act on the dialog the next modal loop shows.
		internal static void OnDialog(Form main, Action<Form> act)
		{
			// idle starts as null so the delegate can refer to itself when it unhooks.
			EventHandler idle = null;
			idle = delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f != main && f.Visible) { Application.Idle -= idle; act(f); return; }
			};
			Application.Idle += idle;
		}

		static void Click(Form f, string button)
		{
			((Button)f.Controls.Find(button, true)[0]).PerformClick();
		}

		// Opens the text through LoadFormat with its qualifier box ticked.
		static MainForm Open(string text, string file)
		{
			File.WriteAllText(file, text);
			MainForm form = new MainForm();
			form.Show();
			// OpenList shows LoadFormat modally and returns after it closes, so the handler must
			// be armed first.
			OnDialog(form, f => { ((LoadFormat)f).HaveQcheck.Checked = true; Click(f, "LoadBtn"); });
			form.OpenList(file);
			return form;
		}

		[Fact]
		public void OpensSemicolonListWithHeaderAndQuotedField()
		{
			string file = Path.GetTempFileName();
			using (MainForm form = Open(List, file))
			{
				Assert.Equal(new[] { "Name", "Email" }, new[] { form.Data.Columns[0].ColumnName, form.Data.Columns[1].ColumnName });
				Assert.Equal("Smith; John", form.Data.Rows[0][0]);
				// The blank line yields no item, so the four lines after the header give three
				// rows; the quoted "Smith; John" keeps its semicolon and loses its quotes.
				Assert.Equal(3, form.MainList.Items.Count);
				string[] addr = new string[3];
				for (int i = 0; i < 3; i++)
				{
					ItemData data = (ItemData)form.MainList.Items[i].Tag;
					addr[i] = form.MainList.Items[i].Text;
					// DataIndex is the row's index in Data, and Col is 1, the Email column.
					Assert.Equal(i, data.DataIndex);
					Assert.Equal(1, data.Col);
				}
				Assert.Equal(new[] { "john@good.test", "ann@good.test", "bob@@bad.test" }, addr);
				Assert.Equal(ResultsEnum.Unverified, ((ItemData)form.MainList.Items[0].Tag).Result);
				Assert.Equal("Corrected", ((ItemData)form.MainList.Items[1].Tag).Comment);
				Assert.Equal(ResultsEnum.BadSyntax, ((ItemData)form.MainList.Items[2].Tag).Result);
				Assert.Equal(new[] { "Total:3", "Corrected:1", "Bad:1" }, new[] { form.stBarCountPanel.Text, form.stCorrBarPanel.Text, form.stBadBarPanel.Text });
			}
			File.Delete(file);
		}

		[Fact]
		public void SavesOnlyTheGoodRowsAsThePreviewShows()
		{
			string file = Path.GetTempFileName(), saved = Path.GetTempFileName();
			using (MainForm form = Open(List, file))
			{
				((ItemData)form.MainList.Items[1].Tag).Result = ResultsEnum.EddressExists;
				string preview = null;
				OnDialog(form, f =>
				{
					((SaveFormat)f).CommaRadio.Checked = true;
					((SaveFormat)f).HaveQcheck.Checked = true;
					preview = f.Controls.Find("PrevText", true)[0].Text;
					Click(f, "LoadBtn");
				});
				form.SaveListAs(saved, ItemTypeEnum.Good);
				// Traced: comma separator, every field quoted, header included. Ann's field keeps
				// its original spaces and angle brackets rather than the corrected address, and
				// the preview shows exactly what is written.
				Assert.Equal("\"Name\",\"Email\"\n\"Ann\",\"  <ann@good.test>\"\n", File.ReadAllText(saved));
				Assert.Equal(preview, File.ReadAllText(saved));
			}
			File.Delete(file);
			File.Delete(saved);
		}

		[Fact]
		public void SaveAsksForRegistrationFirst()
		{
			string file = Path.GetTempFileName();
			using (MainForm form = Open(List, file))
			{
				Assert.False(form.registration.CanSave);
				string asked = null;
				// Setting DialogResult on the modal box closes it; its title is kept to check
				// which box asked.
				OnDialog(form, f => { asked = f.Text; f.DialogResult = DialogResult.No; });
				form.SaveAllMenu.PerformClick();
				Assert.Equal("Alert", asked);
			}
			File.Delete(file);
		}

		[Fact]
		public void LoadFormatKeepsQuotedHeadersAndRenamesDuplicates()
		{
			string file = Path.GetTempFileName();
			using (MainForm form = Open("\"a\";\"b\";\"A\";\"b\"\n\"x\";\"y\";\"z\";\"a@good.test\"\n", file))
			{
				// "A" differs from "a" only in case and is kept. The repeated "b" becomes Field3,
				// after its zero-based position, and the address sits in that column.
				Assert.Equal("a b A Field3", string.Join(" ", new[] { form.Data.Columns[0].ColumnName, form.Data.Columns[1].ColumnName, form.Data.Columns[2].ColumnName, form.Data.Columns[3].ColumnName }));
				Assert.Equal("a@good.test", form.MainList.Items[0].Text);
				Assert.Equal(3, ((ItemData)form.MainList.Items[0].Tag).Col);
			}
			File.Delete(file);
		}

		[Fact]
		public void QualifiedRowsKeepPlainQuotedAndLastFields()
		{
			string file = Path.GetTempFileName();
			// A plain row, a quoted field holding the separator, a quoted last field over two lines
			// with an empty field after it, and a quoted field holding an empty piece.
			File.WriteAllText(file, "Name;Email;Note\nAnn;ann@good.test;x\n\"Smith; John\";john@good.test;\"two\nlines\";\nBob;;\"a;;b\"\n");
			using (LoadFormat f = new LoadFormat())
			{
				f.FileName = file;
				f.TextFr = new SylaRa.TextFormat();
				f.TextFr.TextQualifier = '"';
				f.TextFr.HaveTextQualifier = true;
				f.ImportText(true);
				Assert.Equal("Name Email Note", string.Join(" ", f.PrevTable.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName)));
				// Traced: the two-line field comes back as "twolines" with the line break dropped,
				// the trailing empty field adds no column, and "a;;b" keeps its empty piece.
				Assert.Equal(new[] { "Ann|ann@good.test|x", "Smith; John|john@good.test|twolines", "Bob||a;;b" },
					f.PrevTable.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)));
			}
			File.Delete(file);
		}

		// Other with "|" typed, then Comma, then Other again.
		static void PickOtherAgain(Form f)
		{
			// Typing "|" under Other, switching to Comma and picking Other again must still use
			// "|".
			RadioButton other = (RadioButton)f.Controls.Find("OtherRBtn", true)[0];
			other.Checked = true;
			f.Controls.Find("OtherSep", true)[0].Text = "|";
			((RadioButton)f.Controls.Find("CommaRadio", true)[0]).Checked = true;
			other.Checked = true;
		}

		[Fact]
		public void OtherSeparatorCountsWhenPickedAgain()
		{
			string file = Path.GetTempFileName(), saved = Path.GetTempFileName();
			File.WriteAllText(file, "Name|Email\nAnn|ann@good.test\n");
			using (MainForm form = new MainForm())
			{
				form.Show();
				OnDialog(form, f => { PickOtherAgain(f); Click(f, "LoadBtn"); });
				form.OpenList(file);
				Assert.Equal("Name Email", form.Data.Columns[0].ColumnName + " " + form.Data.Columns[1].ColumnName);
				OnDialog(form, f => { PickOtherAgain(f); Click(f, "LoadBtn"); });
				// The whole list is written back, so the separator must round-trip on save as on
				// load.
				form.SaveListAs(saved, ItemTypeEnum.Null);
				Assert.Equal("Name|Email\nAnn|ann@good.test\n", File.ReadAllText(saved));
			}
			File.Delete(file);
			File.Delete(saved);
		}

		[Fact]
		public void AFailedLoadIsShownAndTheDialogStays()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "Email\nann@good.test\n");
			using (LoadFormat f = new LoadFormat())
			{
				f.FileName = file;
				f.Show();
				// Deleting the file after the dialog is shown makes the Load click fail; Said
				// captures and closes the error box.
				File.Delete(file);
				string said = OptionsTests.Said(() => Click(f, "LoadBtn"));
				Assert.StartsWith("Error opening source file", said);
				// After the failure the cursor is reset and the dialog stays open.
				Assert.Equal(Cursors.Default, f.Cursor);
				Assert.True(f.Visible);
			}
		}

		[Theory]
		[InlineData("a.b@good.test", "a.b@good.test")]
		[InlineData("  \"Ann\" <ann@good.test> ", "ann@good.test")]
		[InlineData("<MAILTO:ann@good.test>", "ann@good.test")]
		[InlineData("'ann@good.test'", "ann@good.test")]
		[InlineData("ann@good", "")]
		[InlineData("ann@@good.test", "")]
		[InlineData("an n@good.test", "")]
		[InlineData("", "")]
		public void CorrectorRepairsOrRefuses(string address, string expected)
		{
			// An empty result means the corrector refused the address: no dot in the domain, a
			// doubled @, a space or empty input.
			Assert.Equal(expected, new EmailAddress.Corrector().Correct(address));
		}
	}
}
