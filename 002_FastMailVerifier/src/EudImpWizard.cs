/*
 * Imports email addresses from a text file into a caller's ListView through a file selection
 * dialog and a progress dialog. Import shows the selection dialog; its Next opens the progress
 * dialog, whose Progress event queues the private Import onto that dialog's thread. Each matched
 * address is passed through the corrector and added with an ItemData tag, and Corrected and Bad
 * keep counting across runs. Succeed, set true only by PrgsClose, decides whether Import returns
 * the file name.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections;
using System.IO;

namespace FastMailVerifier
{
	public class EudImpWizard
	{
		private IWin32Window hWnd;
		private EmailAddress.Corrector corrector;
		public int Corrected;
		public int Bad;
		
		private ImpEudPrgs Prgs;
		private ListView resultList;
		
		private bool Succeed;
		
		private ImpEud SelFlForm;
		private string AddrBookFileName;
		
		private	bool Cancel;
		
		public EudImpWizard(IWin32Window hwnd)
		{
			hWnd = hwnd;
			SelFlForm = new ImpEud();
			Prgs = new ImpEudPrgs();
			
			SelFlForm.BackClick += new ImpEud.BackHandler(this.BackSelFl);
			SelFlForm.NextClick += new ImpEud.NextHandler(this.NextSelFl);
			SelFlForm.CancelClick += new ImpEud.CancelHandler(this.OnCancel);
			Prgs.CancelClick += new ImpEudPrgs.CancelHandler(this.OnCancelProgress);
			Prgs.CloseClick += new ImpEudPrgs.CloseHandler(this.PrgsClose);
			Prgs.Progress += new ImpEudPrgs.ProgressHandler(this.OnProgress);
			Prgs.BackClick += new ImpEudPrgs.BackHandler(this.BackPrgs);
			corrector = new EmailAddress.Corrector();
			Corrected = 0;
			Bad = 0;
		}
		
		/// <summary>
		/// Blocks until the selection dialog closes and returns an empty string unless the progress
		/// dialog was closed through its Close event.
		/// </summary>
		public string Import(ref ListView AddressList)
		{
			resultList = AddressList;
			SelFlForm.ShowDialog(hWnd);
			if (Succeed) {
				return AddrBookFileName;
			}
			return "";
		}

		private void BackSelFl(object sender, System.EventArgs args)
		{
			Succeed = false;
			SelFlForm.Close();
			Prgs.Close();
		}

		private void NextSelFl(object sender, System.EventArgs args)
		{
			AddrBookFileName = SelFlForm.FileName.Text;
			Prgs.ShowDialog(hWnd);
		}

		private void OnPrgsCompleted(object sender, System.EventArgs args)
		{
			Prgs.StatusLab.Text = "Completed";
		}

		private void OnCancel(object sender, System.EventArgs args)
		{
			Succeed = false;
			Prgs.Close();
			SelFlForm.Close();
		}
		
		public void OnProgress(object sender, System.EventArgs args)
		{
			// Binds to the parameterless private Import, since ThreadStart only matches a method
			// taking no arguments.
			ThreadStart pth = new ThreadStart(this.Import);
			Prgs.BeginInvoke(pth);
		}

		/// <summary>
		/// Runs on the list's own thread (Mono's ListView breaks when another thread changes it),
		/// after the click that raised Progress returns; each line lets the progress dialog repaint
		/// and Cancel be pressed. The file is read twice, first to size the progress bar and then
		/// to extract addresses.
		/// </summary>
		private void Import()
		{
			Cancel = false;
			// What this run adds, so a cancel takes back only that (a sorted list puts it anywhere).
			ArrayList added = new ArrayList();
			// Snapshot of the counters, restored if this run is cancelled.
			int corrected0 = Corrected, bad0 = Bad;
			TextReader importfile = new StreamReader(SelFlForm.FileName.Text);
			// The first line is consumed before the loop, so count equals the number of lines:
			// three lines give 1, then 2 and 3 on the two non-null reads. An empty file still
			// gives 1.
			importfile.ReadLine();
			int count = 0;
			do
			{
				count++;
			}
			while(importfile.ReadLine() != null);
			importfile.Close();
			importfile = new StreamReader(SelFlForm.FileName.Text);
			Prgs.PrgsBar.Minimum = 0;
			Prgs.PrgsBar.Maximum = count;
			Prgs.PrgsBar.Value = 0;
			// On an empty file this is null, but the loop still runs once and FindEmails returns
			// an empty list for null.
			string line = importfile.ReadLine();
			do
			{
				Prgs.PrgsBar.Value += 1;
				Application.DoEvents();
				ArrayList emails = FindEmails(line);
				if(emails != null)
				{
					for(int i = 0; i < emails.Count; i++)
					{
						ListViewItem item = new ListViewItem();
						string corrected = corrector.Correct((string)emails[i]);
						bool wasCorrected = false;
						// An empty result means the corrector rejected the address; the original
						// text is kept and the item is marked bad syntax below. Only a non-empty,
						// different result counts as a correction.
						if(corrected.Equals((string)emails[i]) || corrected.Equals(""))
						{
							item.Text = (string)emails[i];
						}
						else
						{
							Corrected++;
							item.Text = corrected;
							wasCorrected = true;
						}
						resultList.Items.Add(item);
						added.Add(item);
						ItemData data = new ItemData(item);
						if(corrected.Equals(""))
						{
							data.Result = ResultsEnum.BadSyntax;
							data.ResultString = "Bad syntax";
							Bad++;
						}
						else
						{
							data.Result = ResultsEnum.Unverified;
						}
						data.TaskIndex = -1;
						item.Tag = data;
						if(wasCorrected)
						{
							((ItemData)item.Tag).Comment = "Corrected";
						}
					}
				}
				// Checked after the line's addresses are added, so entries from the line in
				// progress are also in added and get removed.
				if(Cancel)
				{
					importfile.Close();
					Prgs.PrgsBar.Value = 0;
					Prgs.BackBtn.Enabled = true;
					Prgs.ImpBtn.Enabled = true;
					// A cancelled import takes back this run's entries and counts; those present
					// before it stay.
					foreach (ListViewItem item in added)
						resultList.Items.Remove(item);
					Corrected = corrected0;
					Bad = bad0;
					return;
				}
				line = importfile.ReadLine();
			}
			while(line != null);
			importfile.Close();
			Prgs.StatusLab.Text = "Completed";
			Prgs.BackBtn.Visible = false;
			Prgs.ImpBtn.Visible = false;
			// On completion only the cancel button stays, relabelled as the way out.
			Prgs.CancelBtn.Text = "Close";
		}

		public void OnCancelProgress(object sender, System.EventArgs args)
		{
			Cancel = true;
		}

		public void BackPrgs(object sender, System.EventArgs args)
		{
			SelFlForm.Show();
		}

		private void PrgsClose(object sender, System.EventArgs args)
		{
			// The only place Succeed becomes true, so only this path makes Import return the file
			// name.
			Succeed = true;
			Prgs.Close();
			SelFlForm.Close();
		}

		private ArrayList FindEmails(string source)
		{
			Regex emailRegex;
			Match match;
			ArrayList emails = new ArrayList();
			if(source == null)
			{
				return emails;
			}
			emailRegex = new Regex("(\\w|([-.]))+@(((\\w|([-]))+[.])+\\w+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
			for(match = emailRegex.Match(source); match.Success; match = match.NextMatch())
			{
				// Group 0 is the whole match, so each address is taken in full.
				emails.Add(match.Groups[0].Captures[0].Value);
			}
			return emails;
		}
	}
}
