/*
 * Runs real verification passes of the main window against the local DNS, SMTP and SOCKS servers
 * described in the class summary. It checks each item's result, texts and log, and the status-bar
 * counts. NewForm points the settings at the local DNS with two threads and a 5 s timeout, shows
 * the form, and adds each address as a list item holding a new ItemData in its Tag. Verify clicks
 * a menu item, checks that list-changing commands are disabled, then pumps messages until Verify
 * All is enabled again and the OpenPrgs form is gone. That is how the tests tell a run has ended.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using FastMailVerifier;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Verify menu against the test servers: dnsmasq (good.test MX localhost, nomx.test no MX),
	/// postfix on 127.0.0.1:25 (root exists) and microsocks on 127.0.0.1:1080 (user/pass).
	/// </summary>
	public class VerifyTests
	{
		static MainForm NewForm(params string[] addresses)
		{
			MainForm form = new MainForm();
			form.settings.PrimaryDNS = "127.0.0.1";
			form.settings.DNSfromTCPIP = false;
			form.settings.ThreadNumber = 2;
			form.settings.Timeout = 5;
			form.settings.PlayBell = false;
			form.Show();
			foreach (string addr in addresses)
			{
				ListViewItem item = form.MainList.Items.Add(addr);
				// Results are read back from this ItemData through Data, so each row needs one
				// before a run starts.
				item.Tag = new ItemData(item);
			}
			return form;
		}

		static void PumpUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 30000)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			// The final check fails the test if done is still false after 30 s of pumping.
			Assert.True(done());
		}

		/// <summary>Clicks a Verify item and waits for StopEvent to give the menu back.</summary>
		static void Verify(MainForm form, MenuItem menu)
		{
			menu.PerformClick();
			// These are checked straight after the click, so the menus must be disabled
			// synchronously when a run starts.
			Assert.False(form.VerifyAllMenu.Enabled);
			// The commands that change the list are off while the run goes on.
			Assert.False(form.OpenMenu.Enabled || form.ImportMenu.Enabled || form.SearchMenu.Enabled || form.DeleteMenu.Enabled);
			PumpUntil(() => form.VerifyAllMenu.Enabled && Application.OpenForms["OpenPrgs"] == null);
		}

		static ItemData Data(MainForm form, int i)
		{
			return (ItemData)form.MainList.Items[i].Tag;
		}

		static string Counts(MainForm form)
		{
			return form.stGoodBarPanel.Text + " " + form.stBadBarPanel.Text + " " + form.stUnknownBarPanel.Text + " " + form.stBrokenBarPanel.Text;
		}

		[Fact]
		public void VerifyAllGivesEachResultAndCounts()
		{
			using (MainForm form = NewForm("root@good.test", "nosuchuser@good.test", "root@nomx.test", "no.at.sign"))
			{
				Verify(form, form.VerifyAllMenu);

				ItemData good = Data(form, 0), bad = Data(form, 1), nomx = Data(form, 2), syntax = Data(form, 3);
				Assert.Equal(ResultsEnum.EddressExists, good.Result);
				Assert.Equal("Email is ok", good.ResultString);
				Assert.Equal("localhost", good.SMTP);
				Assert.Equal("Email address is valid", good.Comment);
				Assert.Contains("SMTP Server address: localhost", good.Log);
				Assert.Contains("Connected to SMTP server localhost", good.Log);
				Assert.Contains(">> RCPT TO:<root@good.test>\r\n<< 250", good.Log);
				// Colours are compared as ARGB integers, matching the integer GoodColor setting.
				Assert.Equal(form.settings.GoodColor, form.MainList.Items[0].BackColor.ToArgb());

				Assert.Equal(ResultsEnum.NoMailbox, bad.Result);
				Assert.Equal("Email is invalid", bad.ResultString);
				Assert.Equal("The server does not contain specified mailbox", bad.Comment);
				Assert.Contains("550 5.1.1 <nosuchuser@good.test>: Recipient address rejected: User unknown in local recipient table\r\n", bad.Log);
				Assert.Equal(form.settings.BadColor, form.MainList.Items[1].BackColor.ToArgb());

				Assert.Equal(ResultsEnum.Unknown, nomx.Result);
				Assert.Equal("Unknown", nomx.ResultString);
				Assert.Equal("", nomx.SMTP);
				Assert.Equal("No MX records for nomx.test", nomx.Comment);
				Assert.Contains("Error 11004", nomx.Log);

				Assert.Equal(ResultsEnum.BadSyntax, syntax.Result);
				Assert.Equal("Bad syntax", syntax.ResultString);
				Assert.Equal("Invalid syntax of the email address.", syntax.Log);
				Assert.Equal("Good:1 Bad:2 Unknown:1 Broken:0", Counts(form));

				// A second run takes each item out of its old count before counting it again.
				Verify(form, form.VerifyAllMenu);
				Assert.Equal("Good:1 Bad:2 Unknown:1 Broken:0", Counts(form));

				// File > Open replaces the list: its bad-syntax row counts at once, and opening and
				// verifying the same list again counts each row once.
				string file = System.IO.Path.GetTempFileName();
				// After verifying, the six lines give: Good root and postmaster, Bad nosuchuser
				// and bad@@x, Unknown nomx.test and nodomain.test, so 2/2/2.
				System.IO.File.WriteAllText(file, "root@good.test\npostmaster@good.test\nnosuchuser@good.test\nsomeone@nomx.test\nx@nodomain.test\nbad@@x\n");
				for (int i = 0; i < 2; i++)
				{
					// The LoadFormat dialog gets FirstColNameCheck cleared, so the first line is
					// read as an address, not a header, and then LoadBtn is clicked.
					OpenSaveListTests.OnDialog(form, f => { ((LoadFormat)f).FirstColNameCheck.Checked = false; ((Button)f.Controls.Find("LoadBtn", true)[0]).PerformClick(); });
					form.OpenList(file);
					// Only bad@@x is counted right after opening. The second pass also shows
					// Bad:1, so the previous list's counts were dropped.
					Assert.Equal("Good:0 Bad:1 Unknown:0 Broken:0", Counts(form));
					Verify(form, form.VerifyAllMenu);
					Assert.Equal("Good:2 Bad:2 Unknown:2 Broken:0", Counts(form));
				}
				System.IO.File.Delete(file);
				Assert.True(form.OpenMenu.Enabled && form.DeleteMenu.Enabled);
				form.settings.AskDeleteConfirmation = false;
				form.MainList.Items[2].Selected = true;
				form.DeleteMenu.PerformClick();
				Assert.Equal("Good:2 Bad:1 Unknown:2 Broken:0", Counts(form));
			}
		}

		[Fact]
		public void AConveyerVerifiesWithTheSettingsItIsBuiltWith()
		{
			using (MainForm form = NewForm("root@good.test"))
			{
				// The Conveyer gets the form's settings, list and window before Start. Handled and
				// SmtpEvent receive empty handlers, and StopEvent flags the end of the run.
				Conveyer conveyer = new Conveyer(form.settings);
				conveyer.OutputList = form.MainList;
				conveyer.hWnd = form;
				conveyer.ItemType = ItemTypeEnum.All;
				bool stopped = false;
				conveyer.Handled += delegate { };
				conveyer.SmtpEvent += delegate { };
				conveyer.StopEvent += delegate { stopped = true; };
				conveyer.Start();
				PumpUntil(() => stopped && Application.OpenForms["OpenPrgs"] == null);
				Assert.Equal(ResultsEnum.EddressExists, Data(form, 0).Result);
			}
		}

		[Fact]
		public void ThroughSocksProxyWithAuthentication()
		{
			using (MainForm form = NewForm("root@good.test"))
			{
				form.settings.UseProxy = true;
				form.settings.ProxyAddress = "127.0.0.1";
				form.settings.ProxyPort = 1080;
				form.settings.UseProxyAuthentication = true;
				form.settings.ProxyUsername = "user";
				// A wrong password leaves the item Unknown, with the SOCKS refusal as its comment.
				form.settings.ProxyPassword = "wrong";
				Verify(form, form.VerifyAllMenu);
				Assert.Equal(ResultsEnum.Unknown, Data(form, 0).Result);
				Assert.Equal("The SOCKS5 proxy refused the user name or password", Data(form, 0).Comment);
				Assert.Equal("Good:0 Bad:0 Unknown:1 Broken:0", Counts(form));

				form.settings.ProxyPassword = "pass";
				// Verify Unknown re-checks the item left Unknown, which then moves from the
				// Unknown count to Good.
				Verify(form, form.VerifyUnknownMenu);
				Assert.Equal(ResultsEnum.EddressExists, Data(form, 0).Result);
				Assert.Contains("<< 250 2.1.5 Ok", Data(form, 0).Log);
				Assert.Equal("Good:1 Bad:0 Unknown:0 Broken:0", Counts(form));
			}
		}

		[Fact]
		public void StopDuringRunWaitsForRunningChecks()
		{
			// A proxy that accepts and never answers keeps each check running until its timeout.
			TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
			silent.Start();
			try
			{
				using (MainForm form = NewForm("root@good.test", "a@good.test", "b@good.test", "c@good.test"))
				{
					form.settings.UseProxy = true;
					form.settings.ProxyAddress = "127.0.0.1";
					// Port 0 lets the system pick a free port, which is read back from
					// LocalEndpoint.
					form.settings.ProxyPort = (ushort)((IPEndPoint)silent.LocalEndpoint).Port;
					form.settings.Timeout = 2;
					form.VerifyAllMenu.PerformClick();
					// Waiting until item 0 shows localhost as its SMTP server means checks are
					// under way before Stop is clicked.
					PumpUntil(() => Data(form, 0).SMTP == "localhost");
					form.StopMenu.PerformClick();
					// After Stop, the OpenPrgs form with this title stays open and Verify All
					// stays disabled until the running checks finish.
					Form stopping = Application.OpenForms["OpenPrgs"];
					Assert.NotNull(stopping);
					Assert.Equal("Stoping verification", stopping.Text);
					Assert.False(form.VerifyAllMenu.Enabled);

					PumpUntil(() => form.VerifyAllMenu.Enabled && Application.OpenForms["OpenPrgs"] == null);
					// The fourth item was never started, and the stopped checks are counted in no
					// group.
					Assert.Equal(ResultsEnum.Unverified, Data(form, 3).Result);
					Assert.Equal("Good:0 Bad:0 Unknown:0 Broken:0", Counts(form));

					// Run to the end, the silent proxy's checks time out as Broken.
					Verify(form, form.VerifyAllMenu);
					// Each check through the silent proxy times out after the 2 s Timeout and is
					// marked Broken.
					Assert.Equal(ResultsEnum.Broken, Data(form, 0).Result);
					Assert.Equal("Broken by timeout", Data(form, 0).ResultString);
					Assert.Equal("Good:0 Bad:0 Unknown:0 Broken:4", Counts(form));
				}
			}
			finally
			{
				silent.Stop();
			}
		}
	}
}
