using System;
using System.Collections;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EmailAddress;
using CaldaVio;
using LNetwork;
using LNWABHlp;

namespace FastMailVerifier
{
	/// <summary>
	/// Drives a two-dialog wizard: file selection, then a progress dialog whose import runs on
	/// the window's thread; Corrected and Bad accumulate across imports.
	/// </summary>
	public class WABImpWizard
	{
		private IWin32Window hWnd;
		EmailAddress.Corrector corrector;
		public int Corrected;
		private ImpWABPrgs Prgs=null;
		private ListView resultList;
		private bool Succeed;
		private ImpWAB SelFlForm=null;
		private string AddrBookFileName;
		public int Bad;
		private bool Cancel;
		
		public WABImpWizard( IWin32Window hwnd )
		{
			hWnd = hwnd;
			SelFlForm=new ImpWAB();
			Prgs = new ImpWABPrgs();
			SelFlForm.BackClick +=new FastMailVerifier.ImpWAB.BackHandler(this.BackSelFl);
			SelFlForm.NextClick +=new FastMailVerifier.ImpWAB.NextHandler(this.NextSelFl);
			SelFlForm.CancelClick +=new FastMailVerifier.ImpWAB.CancelHandler(OnCancel);
			Prgs.CancelClick +=new FastMailVerifier.ImpWABPrgs.CancelHandler(OnCancelProgress);
			Prgs.CloseClick +=new FastMailVerifier.ImpWABPrgs.CloseHandler(PrgsClose);
			Prgs.Progress +=new ImpWABPrgs.ProgressHandler(OnProgress);
			Prgs.BackClick +=new FastMailVerifier.ImpWABPrgs.BackHandler(this.BackPrgs);
			corrector = new EmailAddress.Corrector();
			Corrected=0;
			Bad=0;
		}	
	
		/// <summary>
		/// Returns the chosen address book path only when the progress dialog was closed through
		/// PrgsClose; any other exit returns an empty string.
		/// </summary>
		public string Import( ref ListView AddressList )
		{
			resultList = AddressList;
			SelFlForm.ShowDialog(hWnd);
			if(Succeed)
				return(AddrBookFileName);
			return("");
		}

		private void BackSelFl( Object sender, EventArgs args )
		{
			Succeed = false;
			SelFlForm.Close();
			Prgs.Close();			
		}

		private void NextSelFl( Object sender, EventArgs args )
		{			
			AddrBookFileName = SelFlForm.FileName.Text;
			Prgs.ShowDialog(hWnd);			
		}

		private void OnPrgsCompleted(Object sender, EventArgs args)
		{
			Prgs.StatusLab.Text = "Completed";
		}

		private void OnCancel( Object sender, EventArgs args )
		{
			Succeed = false;
			Prgs.Close();
			SelFlForm.Close();
		}

		/// <summary>
		/// Each Progress event starts a separate import, so raising it twice adds the contacts
		/// twice. It runs on the list's own thread (Mono's ListView breaks when another thread
		/// changes it) after this click returns; each contact lets the dialog repaint and Cancel
		/// be pressed.
		/// </summary>
		public void OnProgress( Object sender, EventArgs args )
		{
			ThreadStart start = new ThreadStart( this.Import );
	
			Prgs.BeginInvoke( start );
		}
		
		private ArrayList FindEmails(string source)
		{
			Regex rx;
			Match match;
			ArrayList AllEmails = new ArrayList();
			rx = new Regex( @"(\w|([-.]))+@(((\w|([-]))+[.])+\w+)", RegexOptions.IgnoreCase | RegexOptions.Compiled );
			for (match = rx.Match(source);match.Success;match = match.NextMatch())
			{
				AllEmails.Add(match.Groups[ 0 ].Captures[ 0 ].Value);
			}
			return AllEmails;
		}
		private void Import()		
		{
			// Reset on every run so a cancel from an earlier import does not stop this one.
			Cancel = false;
			// What this run adds, so a cancel takes back only that (a sorted list puts it anywhere).
			ArrayList added = new ArrayList();
			int corrected0 = Corrected, bad0 = Bad;
			LNWABAccess wab=new LNWABAccess();
			wab.Open(SelFlForm.FileName.Text);
			Prgs.PrgsBar.Minimum=0;
			Prgs.PrgsBar.Maximum=(int)wab.Count;
			Prgs.PrgsBar.Value=0;
			for (int i=0;i<wab.Count;i++)
			{				
				// Advanced before reading, so the bar reaches Maximum on the last contact.
				Prgs.PrgsBar.Value++;
				Application.DoEvents();
				string email=wab.GetProperty("Email");
				string emails=wab.GetProperty("Emails");
				ArrayList allEmailAddrs = new ArrayList(); 
				if (emails!=null && email!=null)
				{
					// Removing the main address (whole, not inside a longer one) keeps it from
					// being matched again among the secondary addresses.
					emails=Regex.Replace(emails, @"(?<![\w.-])"+Regex.Escape(email)+@"(?![\w.-])", "");
					allEmailAddrs = FindEmails(emails);
				}
				// The main address first, then the secondary ones, each an item of its own.
				if (email!=null)
					allEmailAddrs.Insert(0, email);
				foreach (string address in allEmailAddrs)
				{
					bool bCorrected = false;
					ListViewItem item;
					item=new ListViewItem();
					string corrected = corrector.Correct(address);
					// An empty result from Correct means the address could not be repaired; the
					// original text is kept and the item is marked as bad syntax below.
					if (corrected.Equals(address) || corrected.Equals(""))
						item.Text=address;
					else
					{
						Corrected++;
						item.Text=corrected;
						bCorrected = true;
					}
					resultList.Items.Add(item);
					added.Add(item);
					ItemData data = new ItemData(item);
					if (corrected.Equals(""))
					{
						data.Result = ResultsEnum.BadSyntax;
						data.ResultString = "Bad syntax";
						Bad++;
					}
					else 
					{
						data.Result=ResultsEnum.Unverified;
					}
					// -1 means the item is not yet assigned to any verification task.
					data.TaskIndex=-1;
					item.Tag=data;
					if (bCorrected)
					{
						((ItemData)item.Tag).Comment = "Corrected";
					}
				}				
				// Checked once per contact, so the current contact is still added before canceling
				// takes back this run's addresses and counts; Back and Import work again.
				if(Cancel)
				{
					Prgs.PrgsBar.Value=0;
					Prgs.StatusLab.Text = "Canceled";
					foreach (ListViewItem item in added)
						resultList.Items.Remove(item);
					Corrected = corrected0;
					Bad = bad0;
					Prgs.BackBtn.Enabled = true;
					Prgs.ImpBtn.Enabled = true;
					wab.Close();
					return;
				}
				wab.MoveNext();
			}
			Prgs.StatusLab.Text = "Completed";
			Prgs.BackBtn.Visible = false;
			Prgs.ImpBtn.Visible = false;
			Prgs.CancelBtn.Text="Close";
			wab.Close();
		}

		public void OnCancelProgress( Object sender, EventArgs args )
		{
			// Only sets a flag; the import stops at its next check.
			Cancel = true;
		}

		public void BackPrgs( Object sender, EventArgs args )
		{
			SelFlForm.Show();
		}

		private void PrgsClose( object sender, EventArgs args )
		{
			Succeed = true;
			Prgs.Close();
			SelFlForm.Close();
		}
	}
}
