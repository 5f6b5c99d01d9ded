/*
 * Drives the folder search dialog SearchPrgs and checks what it adds to the main window's list and
 * status bar. Each test builds a temporary tree containing sub/deep. Windows Forms timers, ticking
 * in the same message loop, fill in, start, stop or close the dialog while a click is blocking.
 * WaitFor pumps messages with Application.DoEvents so those timers and the dialog's UI updates
 * keep running while the test waits. The tests cover collecting each address with its file and
 * syntax result, refusing an empty folder, and stopping a running search.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FastMailVerifier;
using Xunit;

namespace Tests
{
	public class SearchTests
	{
		static string MakeTree(string name)
		{
			// The Guid suffix keeps separate runs in separate folders. Creating sub/deep also
			// creates sub.
			string dir = Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "sub", "deep"));
			return dir;
		}

		static void WaitFor(Func<bool> done, int ms = 30000)
		{
			Stopwatch sw = Stopwatch.StartNew();
			// WaitFor returns quietly once ms has passed, even if done is still false, so callers
			// assert on the outcome themselves.
			while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
		}

		[Fact]
		public void SearchMenuFindsEveryAddressWithItsFile()
		{
			string dir = MakeTree("search");
			string a = Path.Combine(dir, "a.txt"), b = Path.Combine(dir, "sub", "deep", "b.txt");
			File.WriteAllText(a, "Write to first.last@mail.example.co.uk or sales@example.com today.\nbad: x@host.123\n");
			File.WriteAllText(b, "From: Admin <admin@good.test>\n");
			File.WriteAllText(Path.Combine(dir, "sub", "c.log"), "skip@example.com\n");
			using (MainForm form = new MainForm())
			{
				form.Show();
				SearchPrgs search = null;
				Stopwatch sw = Stopwatch.StartNew();
				// The tick works in two stages. It first waits for SearchPrgs to open, then sets
				// folder and mask and clicks Start. Later ticks wait until Start is enabled again
				// or 30 s have passed, then click Close.
				Timer t = new Timer();
				t.Interval = 50;
				t.Tick += delegate
				{
					if (search == null)
					{
						search = Application.OpenForms.OfType<SearchPrgs>().FirstOrDefault();
						if (search == null) return;
						search.Folder = dir;
						search.Mask = "*.txt";
						search.StartBtn.PerformClick();
					}
					else if (search.StartBtn.Enabled || sw.ElapsedMilliseconds > 30000)
					{
						t.Stop();
						search.CloseBtn.PerformClick();
					}
				};
				t.Start();
				// This call returns only after the timer has closed the search dialog.
				form.SearchMenu.PerformClick();
				t.Dispose();
				// Close ended the dialog: the main window takes clicks again.
				Assert.True(form.Enabled);

				// Each dialog row holds the address in Text and its file in SubItems[1]. a.txt's
				// addresses come before those of sub/deep/b.txt.
				Assert.Equal(new[] { "first.last@mail.example.co.uk " + a, "sales@example.com " + a, "x@host.123 " + a, "admin@good.test " + b },
					search.EmailList.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
				Assert.Equal(new[] { "first.last@mail.example.co.uk", "sales@example.com", "x@host.123", "admin@good.test" },
					form.MainList.Items.Cast<ListViewItem>().Select(i => i.Text));
				Assert.Equal(new[] { ResultsEnum.Unverified, ResultsEnum.Unverified, ResultsEnum.BadSyntax, ResultsEnum.Unverified },
					form.MainList.Items.Cast<ListViewItem>().Select(i => ((ItemData)i.Tag).Result).ToArray());
				Assert.Equal(1, search.Bad);
				// Total:4 counts every address found. Bad:1 is the single BadSyntax row.
				Assert.Equal("Total:4", form.stBarCountPanel.Text);
				Assert.Equal("Corrected:0", form.stCorrBarPanel.Text);
				Assert.Equal("Bad:1", form.stBadBarPanel.Text);
			}
			Directory.Delete(dir, true);
		}

		[Fact]
		public void AnEmptyFolderIsRefused()
		{
			using (MainForm form = new MainForm())
			using (SearchPrgs search = new SearchPrgs())
			{
				form.Show();
				search.Show(form);
				Control box = search.Controls["ShearchInFolder"];
				box.Text = "";
				search.ActiveControl = box;
				// As a click on Start takes the focus from the box.
				string said = OptionsTests.Said(() => search.ActiveControl = search.StartBtn);
				Assert.Equal("Invalid folder specification", said);
				// After the refusal the focus stays in the empty box instead of moving to Start.
				Assert.Same(box, search.ActiveControl);
			}
		}

		[Fact]
		public void StopEndsASearch()
		{
			string dir = MakeTree("stop");
			using (StreamWriter w = new StreamWriter(Path.Combine(dir, "sub", "big.txt")))
				for (int i = 0; i < 20000; i++) w.WriteLine("user" + i + "@example.com");
			using (MainForm form = new MainForm())
			using (SearchPrgs search = new SearchPrgs())
			{
				form.Show();
				// Shown directly rather than from the menu, the dialog needs the main list and
				// status panels handed to it, since results are written there.
				search.MainList = form.MainList;
				search.stBarCountPanel = form.stBarCountPanel;
				search.stCorrBarPanel = form.stCorrBarPanel;
				search.Show(form);
				search.Folder = dir;
				int count = -1;
				Timer t = new Timer();
				t.Interval = 20;
				t.Tick += delegate
				{
					// Once more than 10 items have arrived, the timer stops itself, clicks Stop,
					// and records the count at that moment.
					if (form.MainList.Items.Count <= 10) return;
					t.Stop();
					search.StopBtn.PerformClick();
					count = form.MainList.Items.Count;
				};
				t.Start();
				search.StartBtn.PerformClick();
				WaitFor(() => count >= 0);
				// Pumping another 500 ms lets any late additions show, so the equality assert
				// below proves nothing was added after Stop.
				WaitFor(() => false, 500);
				t.Dispose();
				Assert.True(search.StartBtn.Enabled && search.CloseBtn.Enabled && !search.StopBtn.Enabled);
				// 11 to 19 999 means the stop came after the threshold and before all 20 000
				// addresses were listed.
				Assert.InRange(count, 11, 19999);
				Assert.Equal(count, form.MainList.Items.Count);
			}
			Directory.Delete(dir, true);
		}
	}
}
