/*
 * Exercises the licence and registration parts of the main window through the live WinForms UI
 * under Mono. WithForms drives dialogs. It records the forms already open, then a 200 ms timer
 * finds each newly visible form and posts it to a callback, so a test can click a button that
 * shows a modal dialog and still fill in and close that dialog. Download reaches a private
 * urlDownloader by reflection and blocks until its completion event fires. The tests check that a
 * mistyped key and refused downloads leave CanSave false and the licence files unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CaldaVio;
using FastMailVerifier;
using LNetwork.HTTP;
using LNetwork.WebCrack;
using Xunit;

namespace Tests
{
	public class RegistrationTests
	{
		// The licence files the program keeps (CommonApplicationData is /usr/share under Mono).
		static readonly string[] LicenceFiles = {
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Veldaren/Licenses.xml",
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/Lencom/Licenses.xml" };

		/// <summary>Runs act while a timer hands each form that opens meanwhile to onForm.</summary>
		static void WithForms(MethodInvoker act, Action<Form> onForm)
		{
			// Forms already open before act runs are put in seen, so only forms opened by act
			// reach onForm, and each form is handed over once because it joins seen when found.
			List<Form> seen = new List<Form>();
			foreach (Form f in Application.OpenForms) seen.Add(f);
			// A Windows Forms timer ticks through the UI message loop, so it keeps firing while
			// act blocks inside a modal dialog's loop. Disposing it at the end of the using stops
			// it.
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				timer.Interval = 200;
				timer.Tick += delegate
				{
					foreach (Form f in Application.OpenForms)
						if (!seen.Contains(f) && f.Visible) { seen.Add(f); Form g = f; f.BeginInvoke((MethodInvoker)delegate { onForm(g); }); break; }
				};
				timer.Start();
				// act runs synchronously, so WithForms returns only when act does, for example
				// after a modal dialog it opened has closed.
				act();
			}
		}

		[Fact]
		public void MainWindowButtonOpensDialogThatRefusesMistypedKeyAndOrders()
		{
			// A fresh machine: no licence files; the trial set-up in Load must leave CanSave false.
			foreach (string file in LicenceFiles) if (File.Exists(file)) File.Delete(file);
			// A shell script named xdg-open is written into a temp folder put first on PATH. Any
			// xdg-open the program starts then writes its argument into the file url, which the
			// test reads to learn the page asked for.
			string bin = Path.Combine(Path.GetTempPath(), "fakebrowser"), opened = Path.Combine(bin, "url");
			Directory.CreateDirectory(bin);
			// Removing a url left by an earlier run keeps the wait at the end from passing on old
			// content.
			File.Delete(opened);
			File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + opened + "\n");
			// WaitForExit makes the script executable before the form exists and could start it.
			Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			// The ':' separator is the Unix PATH form. Prepending makes this folder searched
			// first, and the finally block puts the old value back.
			Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
			try
			{
				using (MainForm form = new MainForm())
				{
					form.Show();
					Button button = (Button)form.registration.Controls["btnReg"];
					Assert.True(button.Visible);
					Assert.False(form.registration.CanSave);
					string mistyped = "0123456789ab-cdef";
					// Halves of unequal length decrypt to unequal text, whatever the passes.
					Assert.False(License.KeyValid(mistyped, "pass", "word"));
					// registerEnabled starts true, so the later assert passes only if the dialog
					// handler really read RegisterButton as disabled.
					bool sawDialog = false, registerEnabled = true;
					List<string> alerts = new List<string>();
					// The click opens RegistrationDialog modally. The handler types the mistyped
					// key, notes whether Register is enabled, and clicks the order button. Any
					// other new form is treated as a message box: its title and text are kept and
					// it is closed so the modal loop can go on.
					WithForms(delegate { button.PerformClick(); }, delegate(Form f)
					{
						if (f is RegistrationDialog)
						{
							sawDialog = true;
							f.Controls["txtCode"].Text = mistyped;
							registerEnabled = f.Controls["RegisterButton"].Enabled;
							((Button)f.Controls["buttonOrder"]).PerformClick();
						}
						else
						{
							// Mono's message box keeps its text in msgbox_text.
							alerts.Add(f.Text + ": " + f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
							f.Close();
						}
					});
					Assert.True(sawDialog);
					Assert.Single(alerts);
					Assert.StartsWith("Alert: The password is incorrect.", alerts[0]);
					Assert.False(registerEnabled);
					Assert.False(form.registration.CanSave);
					// xdg-open runs as a separate process, so the file is polled up to 50 × 100
					// ms, about 5 s.
					for (int i = 0; i < 50 && !File.Exists(opened); i++) Thread.Sleep(100);
					Assert.Equal("http://www.vendor.example/howToOrder.html", File.ReadAllText(opened).Trim());
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
		}

		/// <summary>Queues url on the downloader in the object's urlDownloader field, behind the program's own handler.</summary>
		static bool Download(object owner, string url, HttpTaskMethod method)
		{
			// The private field is read by reflection. The handler added below joins after any
			// already attached, so those run first when a download completes.
			UrlDownloader downloader = (UrlDownloader)owner.GetType().GetField("urlDownloader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
			ManualResetEvent done = new ManualResetEvent(false);
			bool succeed = true;
			downloader.OnDownloadComplete += delegate(object source, OnDownloadCompleteEventArg info) { succeed = info.succeed; done.Set(); };
			HttpDownloadResourceTask task = new HttpDownloadResourceTask();
			task.Url = new UriCracker3(url);
			task.Method = method;
			downloader.AddHttpTask(task);
			// WaitOne returns false after 60 000 ms, which fails the test instead of blocking
			// forever.
			Assert.True(done.WaitOne(60000));
			return succeed;
		}

		[Fact]
		public void RefusedLicenceDownloadsRecordNothing()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				// File.ReadAllText throws if a file is absent, so this snapshot needs both licence
				// files to exist once the form has shown.
				string[] before = Array.ConvertAll(LicenceFiles, File.ReadAllText);
				string explanation = form.registration.lis.Explanation;
				// The key check License.Update asks for, and the report SendRegistration posts.
				Assert.False(Download(form.registration.lis, "http://www.vendor.example/ftp/keys/x", HttpTaskMethod.GET_PAGE));
				Assert.False(Download(form.registration, "http://www.example-vendor.example/Report.htm?q=x", HttpTaskMethod.POST));
				// Assert.Equal on two string arrays compares them element by element, so each file
				// must be byte-for-byte unchanged.
				Assert.Equal(before, Array.ConvertAll(LicenceFiles, File.ReadAllText));
				Assert.Equal(explanation, form.registration.lis.Explanation);
				Assert.False(form.registration.lis.CanWork);
				Assert.False(form.registration.CanSave);
			}
		}

		[Fact]
		public void DeCryptUndoesEnCrypt()
		{
			string text = "4572-1 size 1234567890";
			// Encrypting and then decrypting with the same pass string must give back the exact
			// input, spaces and digits included.
			Assert.Equal(text, License.DeCrypt(License.EnCrypt(text, "15%02%65"), "15%02%65"));
		}
	}
}
