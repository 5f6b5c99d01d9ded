using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FastMailVerifier;
using Xunit;

namespace Tests
{
	public class OptionsTests
	{
		private static string[] ResolvConfServers()
		{
			// Only nameserver lines containing a dot are kept, so dotless entries such as most
			// IPv6 addresses are skipped; the second whitespace-separated token is the address.
			return File.ReadAllLines("/etc/resolv.conf").Where(l => l.StartsWith("nameserver") && l.Contains("."))
				.Select(l => l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)[1]).ToArray();
		}

		[Fact]
		public void AppliedOptionsAreSavedAndReadBack()
		{
			// settings.ini beside the executable is deleted so Load reads only what this test
			// saves; the finally deletes it again.
			string ini = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "settings.ini");
			File.Delete(ini);
			using (MainForm main = new MainForm())
			{
				Options opt = new Options();
				opt.settings = main.settings;
				// OnApply is hooked so OK hands the dialog's values to the main window as a user's
				// OK would; the file must be written by the time OK returns.
				opt.ApplyClick += new Options.ApplyHandler(main.OnApply);
				opt.Show();
				// "DNS from TCP/IP" is on by default: the boxes hold the machine's resolvers.
				Assert.Equal(ResolvConfServers()[0], ((TextBox)MainFormTests.Field(opt, "PrDNS")).Text);
				((CheckBox)MainFormTests.Field(opt, "DNSTCPIPCheck")).Checked = false;
				((TextBox)MainFormTests.Field(opt, "PrDNS")).Text = "127.0.0.1";
				((TextBox)MainFormTests.Field(opt, "DomainForHelo")).Text = "helo.test";
				((CheckBox)MainFormTests.Field(opt, "AskDeleteCheck")).Checked = false;
				// Colours are on by default, and opening the dialog keeps them.
				Assert.True(((CheckBox)MainFormTests.Field(opt, "EnaColCheck")).Checked);
				Assert.Equal(System.Drawing.Color.PaleGreen.ToArgb(), main.settings.GoodColor);
				((CheckBox)MainFormTests.Field(opt, "EnaColCheck")).Checked = false;
				// These two are set on the shared settings object, not through a box, and the
				// read-back shows OK keeps them.
				main.settings.VerifyPrimaryOnly = main.settings.UseDNSCash = true;
				((Button)MainFormTests.Field(opt, "OkBtn")).PerformClick();
			}
			try
			{
				// A fresh VerifierSettings is loaded, so every value checked comes from the file,
				// not from memory.
				VerifierSettings read = new VerifierSettings();
				read.Load();
				Assert.Equal("helo.test", read.DomainForHELO);
				Assert.Equal("127.0.0.1", read.PrimaryDNS);
				Assert.False(read.DNSfromTCPIP);
				Assert.False(read.AskDeleteConfirmation);
				Assert.True(read.VerifyPrimaryOnly && read.UseDNSCash);
				Assert.False(read.EnableColors);
				using (Options opt = new Options())
				{
					opt.settings = read;
					opt.Show();
					Assert.False(((CheckBox)MainFormTests.Field(opt, "EnaColCheck")).Checked);
					// With colours off, the colour button is disabled as soon as the dialog opens.
					Assert.False(((Button)MainFormTests.Field(opt, "GoodColBtn")).Enabled);
				}
			}
			finally
			{
				File.Delete(ini);
			}
		}

		/// <summary>Runs act and closes the message box it shows; gives the box's text.</summary>
		internal static string Said(Action act)
		{
			string said = null;
			Timer t = new Timer();
			t.Interval = 50;
			// The timer ticks inside the message box's modal loop; closing the box ends that loop
			// so act can return. msgbox_text is a private field of Mono's message box form, and
			// said stays null if no box appears.
			t.Tick += delegate
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
				if (box == null) return;
				said = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
				box.Close();
			};
			t.Start();
			act();
			// Disposing stops the timer so it cannot close a later test's box.
			t.Dispose();
			return said;
		}

		[Fact]
		public void ABadProxyPortIsRefusedAndNothingApplied()
		{
			VerifierSettings settings = new VerifierSettings();
			int applied = 0;
			using (Options opt = new Options())
			{
				opt.settings = settings;
				opt.ApplyClick += delegate { applied++; };
				opt.Show();
				((TextBox)MainFormTests.Field(opt, "DomainForHelo")).Text = "helo.test";
				// Empty text, a non-number and 65536, one past the largest port, are each refused
				// by both Apply and OK with a message naming the port.
				foreach (string port in new[] { "", "abc", "65536" })
				{
					((TextBox)MainFormTests.Field(opt, "ProxyPortBox")).Text = port;
					Assert.Contains("port", Said(((Button)MainFormTests.Field(opt, "ApplyBtn")).PerformClick));
					Assert.Contains("port", Said(((Button)MainFormTests.Field(opt, "OkBtn")).PerformClick));
				}
				Assert.True(opt.Visible);
				Assert.Equal(0, applied);
				// hotmail.com is what a new VerifierSettings holds, so it still being there shows
				// nothing was applied.
				Assert.Equal("hotmail.com", settings.DomainForHELO);
				((TextBox)MainFormTests.Field(opt, "ProxyPortBox")).Text = "1081";
				((Button)MainFormTests.Field(opt, "OkBtn")).PerformClick();
				Assert.False(opt.Visible);
				Assert.Equal(1, applied);
				Assert.Equal(1081, settings.ProxyPort);
				Assert.Equal("helo.test", settings.DomainForHELO);
			}
		}

		[Fact]
		public void DnsServersAreTheMachines()
		{
			Assert.Equal(ResolvConfServers(), new DNSHelper5.Dns().GetDnsServers().Cast<string>().ToArray());
			Assert.Equal(ResolvConfServers(), new SMTPHelper.Dns().GetDnsServers().Cast<string>().ToArray());
		}

		[Fact]
		public void MxQueryGivesHostsByPreferenceOrAnError()
		{
			SMTPHelper.Dns dns = new SMTPHelper.Dns();
			dns.DefaultDns = "127.0.0.1";
			string error = null;
			bool stop = false;
			// The query waits up to 3000 ms, and stop stays false. Hosts come back ordered by
			// preference, mx1 before mx2, and error stays null.
			ArrayList hosts = dns.GetMXRecord("pref.test", ref error, 3000, ref stop);
			Assert.Equal(new[] { "mx1.pref.test", "mx2.pref.test" }, hosts.Cast<string>().ToArray());
			Assert.Null(error);
			Assert.Empty(dns.GetMXRecord("nomx.test", ref error, 3000, ref stop));
			// error is reset after this check so the next assertion sees only the message from its
			// own lookup.
			Assert.Contains("nomx.test", error);
			error = null;
			Assert.Empty(dns.GetMXRecord("unknown.test", ref error, 3000, ref stop));
			Assert.Contains("does not exist", error);
		}
	}
}
