using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FastMailVerifier;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The address book and Eudora wizards, clicked through their pages as a user would: a timer
	/// on the UI thread acts on the page that is showing while the wizard's dialogs run.
	/// </summary>
	public class AddressBookTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "abook" + Guid.NewGuid().ToString("N"));
		private readonly MainForm form = new MainForm();

		public AddressBookTests()
		{
			Directory.CreateDirectory(dir);
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
			Directory.Delete(dir, true);
		}

		/// <summary>The page of type T that is up and enabled, as a user needs it.</summary>
		private static T Showing<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Enabled && f.GetType() == typeof(T));
		}

		/// <summary>
		/// Runs start while a timer takes each step in turn once it returns true; the main window
		/// takes clicks again afterwards.
		/// </summary>
		private void Drive(Action start, params Func<bool>[] steps)
		{
			int next = 0;
			DateTime end = DateTime.Now.AddSeconds(30);
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				if (next < steps.Length && steps[next]()) next++;
				if (DateTime.Now > end)
					// Enabled first: Mono does not close a disabled form.
					foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) if (!(f is MainForm)) { f.Enabled = true; f.Close(); }
			};
			timer.Start();
			try { start(); } finally { timer.Stop(); }
			Assert.Equal(steps.Length, next);
			Assert.True(form.Enabled);
		}

		private static Func<bool> Page<T>(Action<T> act) where T : Form
		{
			// Posted, so that a page opening the next dialog doesn't hold up the timer.
			return () => { T page = Showing<T>(); if (page == null) return false; page.BeginInvoke((MethodInvoker)(() => act(page))); return true; };
		}

		/// <summary>The progress page: start, then Close once the worker has finished.</summary>
		private static Func<bool>[] Run<T>() where T : ExpWABPrgs
		{
			return new[] { Page<T>(p => p.ImpBtn.PerformClick()),
				() => { T p = Showing<T>(); return p != null && p.CancelBtn.Text == "Close"; }, Page<T>(p => p.CancelBtn.PerformClick()) };
		}

		private string Write(string name, params string[] lines)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllLines(path, lines);
			return path;
		}

		/// <summary>
		/// The list holds a valid, an invalid, an unknown and a bad address, and the export menus
		/// stay behind the licence check: unregistered, the menu leaves the file as it is.
		/// </summary>
		private string FileBehindLicence(string name, string[] lines, MenuItem menu, ResultsEnum bad)
		{
			string path = Write(name, lines);
			string[] addresses = { "good@good.test", "first.last@good.test", "unknown@good.test", "bad@good.test" };
			ResultsEnum[] results = { ResultsEnum.EddressExists, ResultsEnum.NoMailbox, ResultsEnum.Unknown, bad };
			for (int i = 0; i < addresses.Length; i++)
			{
				ListViewItem item = form.MainList.Items.Add(addresses[i]);
				item.Tag = new ItemData(item);
				((ItemData)item.Tag).Result = results[i];
			}
			Drive(() => menu.PerformClick(), () =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Alert");
				if (box != null) box.Close();
				return box != null;
			});
			Assert.Equal(lines, File.ReadAllLines(path));
			return path;
		}

		[Fact]
		public void ImportsWabAndEudoraFilesIntoTheList()
		{
			string wab = Write("book.wab", "root@good.test second@good.test", "<fix@good.test>", "", "broken@");
			string eud = Write("NNdbase.txt", "alias joe joe@good.test", "alias team ann@good.test, first.last@good.test", "alias old x@y.z, deep@a.b.good.test");
			// Back on the progress page brings the file page back.
			Drive(() => form.ImportWABMenu.PerformClick(), new[] { Page<ImpWAB>(p => { p.FileName.Text = wab; p.NextBtn.PerformClick(); }),
				Page<ImpWABPrgs>(p => p.BackBtn.PerformClick()), Page<ImpWAB>(p => p.NextBtn.PerformClick()) }
				.Concat(Run<ImpWABPrgs>()).ToArray());
			Drive(() => form.ImportEudMenu.PerformClick(), new[] { Page<ImpEud>(p => { p.FileName.Text = eud; p.NextBtn.PerformClick(); }) }
				.Concat(Run<ImpEudPrgs>()).ToArray());

			// A contact's other addresses follow its main one.
			Assert.Equal(new[] { "root@good.test", "second@good.test", "fix@good.test", "broken@", "joe@good.test", "ann@good.test", "first.last@good.test", "x@y.z", "deep@a.b.good.test" },
				form.MainList.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.Equal(ResultsEnum.BadSyntax, ((ItemData)form.MainList.Items[3].Tag).Result);
			Assert.Equal("Corrected", ((ItemData)form.MainList.Items[2].Tag).Comment);
			Assert.Equal(new[] { "Total:9", "Corrected:1", "Bad:2" }, new[] { form.stBarCountPanel.Text, form.stCorrBarPanel.Text, form.stBadBarPanel.Text });
		}

		/// <summary>The progress page: start and cancel at once, then Back once Back works again, then Cancel.</summary>
		private static Func<bool>[] Cancelled<T, TFile>() where T : ExpWABPrgs where TFile : Form
		{
			return new[] { Page<T>(p => { p.ImpBtn.PerformClick(); p.BeginInvoke((MethodInvoker)(() => p.CancelBtn.PerformClick())); }),
				() => { T p = Showing<T>(); if (p == null || !p.BackBtn.Enabled) return false; p.BeginInvoke((MethodInvoker)(() => p.BackBtn.PerformClick())); return true; },
				Page<TFile>(p => ((Button)p.Controls["CancelBtn"]).PerformClick()) };
		}

		[Fact]
		public void ACancelledImportTakesBackOnlyItsOwnAddresses()
		{
			// The main address is no part of the other one.
			string wab = Write("family.wab", "ann@good.test joann@good.test");
			Drive(() => form.ImportWABMenu.PerformClick(), new[] { Page<ImpWAB>(p => { p.FileName.Text = wab; p.NextBtn.PerformClick(); }) }
				.Concat(Run<ImpWABPrgs>()).ToArray());
			string more = Write("more.wab", "<fix@good.test>", "x@good.test");
			string eud = Write("NNdbase.txt", "alias a <a@good.test>", "alias b b@good.test");
			Drive(() => form.ImportWABMenu.PerformClick(), new[] { Page<ImpWAB>(p => { p.FileName.Text = more; p.NextBtn.PerformClick(); }) }
				.Concat(Cancelled<ImpWABPrgs, ImpWAB>()).ToArray());
			Drive(() => form.ImportEudMenu.PerformClick(), new[] { Page<ImpEud>(p => { p.FileName.Text = eud; p.NextBtn.PerformClick(); }) }
				.Concat(Cancelled<ImpEudPrgs, ImpEud>()).ToArray());

			Assert.Equal(new[] { "ann@good.test", "joann@good.test" }, form.MainList.Items.Cast<ListViewItem>().Select(i => i.Text));
			Assert.Equal(new[] { "Total:2", "Corrected:0" }, new[] { form.stBarCountPanel.Text, form.stCorrBarPanel.Text });
		}

		[Fact]
		public void RemovesInvalidAddressesFromWabAndKeepsBackup()
		{
			// A contact's address is compared as corrected, as it was imported.
			string[] book = { "good@good.test", "<first.last@good.test> other@good.test", "unknown@good.test", "bad@good.test" };
			string wab = FileBehindLicence("book.wab", book, form.ExportWABMenu, ResultsEnum.noSMTPSrv);

			// Cancel on the filter page ends the wizard.
			ListView list = form.MainList;
			Drive(() => new WABExpWizard(form).Export(ref list, wab), Page<ExpWAB>(p => { p.FileName.Text = wab; p.NextBtn.PerformClick(); }),
				Page<ExpWABFilter>(p => ((Button)p.Controls["CancelBtn"]).PerformClick()));
			Assert.Equal(book, File.ReadAllLines(wab));

			// The address book keeps the checked groups: everything but the invalid addresses.
			Drive(() => new WABExpWizard(form).Export(ref list, wab), new[] {
				Page<ExpWAB>(p => { p.FileName.Text = wab; p.NextBtn.PerformClick(); }),
				Page<ExpWABFilter>(p => { p.ExpInvalidCheck.Checked = false; p.ExpUnknCheck.Checked = p.ExpDelBrokenCheck.Checked = p.ExpUnvCheck.Checked = true; p.NextBtn.PerformClick(); }) }
				.Concat(Run<ExpWABPrgs>()).ToArray());

			Assert.Equal(new[] { "good@good.test", "unknown@good.test" }, File.ReadAllLines(wab));
			Assert.Equal(book, File.ReadAllLines(Path.Combine(dir, "CopyOfbook.wab")));
		}

		[Fact]
		public void RemovesInvalidAddressesFromEudoraMailboxAndItsToc()
		{
			string[] mailbox = { "From: good@good.test", "To: first.last@good.test, bad@good.test", "Cc: unknown@good.test" };
			string toc = Write("In.toc", "index");
			string mbx = FileBehindLicence("In.mbx", mailbox, form.ExportEudMenu, ResultsEnum.BadSyntax);

			// Eudora removes the checked groups; invalid is the one checked at first. Back on the
			// filter page brings the file page back.
			ListView list = form.MainList;
			Drive(() => new EudExpWizard(form).Export(ref list, mbx), new[] {
				Page<ExpEud>(p => p.NextBtn.PerformClick()), Page<ExpEudFilter>(p => ((Button)p.Controls["BackBtn"]).PerformClick()),
				Page<ExpEud>(p => p.NextBtn.PerformClick()), Page<ExpEudFilter>(p => p.NextBtn.PerformClick()) }
				.Concat(Run<ExpEudPrgs>()).ToArray());

			Assert.Equal(new[] { "From: good@good.test", "To: , ", "Cc: unknown@good.test" }, File.ReadAllLines(mbx));
			Assert.False(File.Exists(toc));
			// The original is moved aside into the program's data folder.
			string moved = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Veldaren/In.mbx.FEV";
			Assert.Equal(mailbox, File.ReadAllLines(moved));
			File.Delete(moved);
		}

		private void Add(ResultsEnum result, params string[] addresses)
		{
			foreach (string a in addresses) { ListViewItem item = form.MainList.Items.Add(a); item.Tag = new ItemData(item); ((ItemData)item.Tag).Result = result; }
		}

		/// <summary>The progress page: start, cancel at the first row, then Close.</summary>
		private static Func<bool>[] Cancel<T>() where T : ExpWABPrgs
		{
			return new[] { Page<T>(p => { p.ImpBtn.PerformClick(); p.BeginInvoke((MethodInvoker)(() => p.CancelBtn.PerformClick())); }) }.Concat(Run<T>().Skip(1)).ToArray();
		}

		/// <summary>The progress page: start, then an error box, which ends the wizard.</summary>
		private static Func<bool>[] Fail<T>() where T : ExpWABPrgs
		{
			return new[] { Page<T>(p => p.ImpBtn.PerformClick()), () =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Error");
				if (box != null) box.Close();
				return box != null;
			} };
		}

		[Fact]
		public void WabExportCancelWritesTheBookAndAMissingBookIsReported()
		{
			// Cancel at the first address: the contact removed so far is written back, the rest kept.
			string wab = Write("book.wab", "bad@good.test", "good@good.test", "x@good.test");
			Add(ResultsEnum.NoMailbox, "bad@good.test", "x@good.test");
			ListView list = form.MainList;
			Drive(() => new WABExpWizard(form).Export(ref list, wab), new[] { Page<ExpWAB>(p => { p.FileName.Text = wab; p.NextBtn.PerformClick(); }),
				Page<ExpWABFilter>(p => p.NextBtn.PerformClick()) }.Concat(Cancel<ExpWABPrgs>()).ToArray());
			Assert.Equal(new[] { "good@good.test", "x@good.test" }, File.ReadAllLines(wab));

			Drive(() => new WABExpWizard(form).Export(ref list, wab), new[] { Page<ExpWAB>(p => { p.FileName.Text = wab; p.NextBtn.PerformClick(); }),
				Page<ExpWABFilter>(p => { File.Delete(wab); p.NextBtn.PerformClick(); }) }.Concat(Fail<ExpWABPrgs>()).ToArray());
		}

		[Fact]
		public void EudoraExportKeepsTheMailboxWholeOnCancelAndWhenEmpty()
		{
			Add(ResultsEnum.NoMailbox, "bad@good.test");
			ListView list = form.MainList;
			string mbx = Write("Out.mbx", "To: bad@good.test", "Cc: bad@good.test", "Bye"), empty = Write("Empty.mbx");
			Func<bool>[] pages = { Page<ExpEud>(p => p.NextBtn.PerformClick()), Page<ExpEudFilter>(p => p.NextBtn.PerformClick()) };
			Drive(() => new EudExpWizard(form).Export(ref list, mbx), pages.Concat(Cancel<ExpEudPrgs>()).ToArray());
			Assert.Equal(new[] { "To: ", "Cc: bad@good.test", "Bye" }, File.ReadAllLines(mbx));
			Drive(() => new EudExpWizard(form).Export(ref list, empty), pages.Concat(Run<ExpEudPrgs>()).ToArray());
			Assert.Equal(0, new FileInfo(empty).Length);
			// A mailbox that is not there is reported.
			Drive(() => new EudExpWizard(form).Export(ref list, Path.Combine(dir, "Gone.mbx")), pages.Concat(Fail<ExpEudPrgs>()).ToArray());

			string moved = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Veldaren/";
			File.Delete(moved + "Out.mbx.FEV");
			File.Delete(moved + "Empty.mbx.FEV");
		}
	}
}
