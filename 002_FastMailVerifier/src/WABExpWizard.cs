using System;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading;

using EmailAddress;
using SHDocVw;

namespace FastMailVerifier
{
	public class WABExpWizard
	{				
		private IWin32Window hWnd;
        private string AddrBookFileName;
		private Corrector corrector;
		private ExpWABPrgs Prgs;
		private System.Windows.Forms.ListView resultList;
		private bool Succeed;
		private ExpWAB		 SelFlForm;
		private ExpWABFilter SelFltForm;
		private string	FileName; 
		public string	TempFileName;
		private string	Dest;

		private bool	Cancel;

		public WABExpWizard(IWin32Window hwnd)
		{
			hWnd = hwnd;
			SelFlForm	= new ExpWAB();
			Prgs		= new ExpWABPrgs();
			SelFltForm	= new ExpWABFilter();
			
			SelFlForm.BackClick	+= new ExpWAB.BackHandler(BackSelFl);
			SelFlForm.NextClick	+= new ExpWAB.NextHandler(NextSelFl);
			SelFlForm.CancelClick += new ExpWAB.CancelHandler(OnCancel);

			SelFltForm.BackClick += new ExpWABFilter.BackHandler(BackSelFlt);
			SelFltForm.NextClick += new ExpWABFilter.NextHandler(NextSelFlt);
			SelFltForm.CancelClick += new ExpWABFilter.CancelHandler(OnCancel);

			Prgs.CancelClick += new ExpWABPrgs.CancelHandler(OnCancelProgress);
			Prgs.CloseClick += new ExpWABPrgs.CloseHandler(PrgsClose);
			Prgs.Progress += new ExpWABPrgs.ProgressHandler(OnProgress);
			Prgs.BackClick	+= new ExpWABPrgs.BackHandler(BackPrgs);			

			corrector	= new Corrector();

		}

		/// <summary>
		/// Method to remove the addresses of the ListView from the address book with the specified settings.
		/// Returns True on success.
		/// </summary>
		/// <param name="AddressList">The ListView with the list of verified addresses.</param>
		/// <returns>True on Success, False if canceled</returns>
		public bool Export(ref System.Windows.Forms.ListView AddressList, string FileName)
		{
			resultList = AddressList;
            AddrBookFileName = FileName;
            // The dialog opens with the given book preselected. The user may change it before
            // Next, which copies it into FileName.
            SelFlForm.FileName.Text = AddrBookFileName;
			SelFlForm.ShowDialog(hWnd);
			
			// Set to true only when the progress form is closed with Close. Back or Cancel leave
			// it false.
			return Succeed;

		}
		/// <summary>
		/// Close the file selection and progress forms.
		/// </summary>
		private void BackSelFl(object sender, System.EventArgs args)
		{
			Succeed = false;
			SelFlForm.Close();
			Prgs.Close();
		}

		private void NextSelFl(object sender, System.EventArgs args)
		{
			// Call the Export Filter Method
			FileName = SelFlForm.FileName.Text;
			SelFltForm.ShowDialog(hWnd);
		}

		private void OnPrgsCompleted(object sender, System.EventArgs args)
		{
			Prgs.StatusLab.Text = "Completed";
		}

		/// <summary>
		/// Event indicating the cancelation of the export.
		/// </summary>
		private void OnCancel(object sender, System.EventArgs args)
		{
			// Close all the export forms.
			Succeed = false;
			Prgs.Close();
			SelFltForm.Close();
			SelFlForm.Close();
		}

		/// <summary>
		/// Event listener for the Progress delegated event.
		/// </summary>
		public void OnProgress(object sender, System.EventArgs args)
		{
			// The export runs on the dialog's own thread after this click returns (Mono's forms
			// break when another thread changes them); each item lets the dialog repaint and
			// Cancel be pressed.
			ThreadStart job = new ThreadStart(Export);	
			Prgs.BeginInvoke(job);
		}

		/// <summary>
		/// Finds Emails in a single string.
		/// </summary>
		/// <param name="source"></param>
		/// <returns>An ArrayList containing the emails found in <code>source</code>.</returns>
		private ArrayList FindEmails(string source)
		{
			Regex			mailFinder;
			Match			matches;
			ArrayList		emails	= new ArrayList();
			mailFinder				= new Regex(@"(\w|([-]))+@(((\w|([-]))+[.](\w|([-]))+[.]\w+)|((\w|([-]))+[.]\w+))", RegexOptions.IgnoreCase | RegexOptions.Compiled);			
			matches					= mailFinder.Match(source);
			while (matches.Success) 
			{
				// Group 0 is the whole match, so only the matched address is added, not its
				// subgroups.
				emails.Add(matches.Groups[0].Captures[0].Value);  // Add only the emails
				matches = matches.NextMatch();
			} 
			return emails;
		}

		/// <summary>
		/// Internal Method that performs the export operation and updates the progress form.
		/// </summary>
		private void Export()
		{
			Cancel = false;
            
            string path = GetPath(FileName);          
            string fileName = GetFileName(FileName);
            fileName = "CopyOf" + fileName;
            string newFileName = path + "\\" + fileName; 
            LNWABHlp.LNWABAccess addrb = new LNWABHlp.LNWABAccess();
            // A backup is written next to the book before any record is deleted, overwriting an
            // earlier one. For example, C:\a\book.wab is copied to C:\a\CopyOfbook.wab.
            try
            {
                System.IO.File.Copy(FileName, newFileName, true);
                addrb.Open(FileName);
            }
            catch (Exception e)
            {
                MessageBox.Show(Prgs, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                OnCancel(this, new EventArgs());
                return;
            }
			Prgs.PrgsBar.Minimum	= 0;
			// The bar advances by one per result item, so it reaches Maximum after the last item.
			Prgs.PrgsBar.Maximum	= resultList.Items.Count;
			Prgs.PrgsBar.Value		= 0;

			// Each checked filter box keeps its result kinds. An item is deleted only if its
			// result matches no checked box, so with no box checked every listed address is
			// removed from the book.
			for (int k = 0; k < resultList.Items.Count; k++)
			{
				Prgs.PrgsBar.Value += 1;
				Application.DoEvents();
				bool check				= true;
				bool found				= false;
				ResultsEnum	vresult	    = ((ItemData)resultList.Items[k].Tag).Result;
				if (SelFltForm.ExpValidCheck.Checked)
				{
					check = check && ((((ItemData)resultList.Items[k].Tag).Result != ResultsEnum.EddressExists) && (((ItemData)resultList.Items[k].Tag).Result != ResultsEnum.busyMailbox));
				}
				if (SelFltForm.ExpUnknCheck.Checked)
				{
					check = check && (((ItemData)resultList.Items[k].Tag).Result != ResultsEnum.Unknown);
				}
				if (SelFltForm.ExpInvalidCheck.Checked)
				{
					check = check && 
						((((ItemData)resultList.Items[k].Tag).Result != ResultsEnum.NoMailbox) &&
						(((ItemData)resultList.Items[k].Tag).Result != ResultsEnum.BadSyntax) &&
						(((ItemData)resultList.Items[k].Tag).Result != ResultsEnum.noSMTPSrv));
				}
				if (SelFltForm.ExpDelBrokenCheck.Checked)
				{
					check = check && (((ItemData)resultList.Items[k].Tag).Result != ResultsEnum.Broken);
				}
				if (SelFltForm.ExpUnvCheck.Checked)
				{
					check = check && (((ItemData)resultList.Items[k].Tag).Result != ResultsEnum.Unverified);
				}

				if (check)
				{					
					for (int i = 0; i < addrb.Count; i++)
					{
                        string eMail = addrb.GetProperty("Email");
						if (eMail != null)
						{
							{
								string m = corrector.Correct(eMail);
								// An empty result from the corrector means no correction, so the
								// raw stored address is compared instead.
								if (m.Equals(""))
								{
									m = eMail;
								}
								if (m.Equals(((ItemData)resultList.Items[k].Tag).Address))
								{//we found the record
									addrb.Delete();	
									found = true;
								}
							}
						}
						// Cancel is only seen while scanning the book for a deleted address, so it
						// is never checked for items that are kept.
						if (Cancel)
						{							
							Prgs.PrgsBar.Value = 0;
							addrb.Close();
							return;
						}
						// The cursor is not advanced after a Delete, only after a record that was
						// kept.
						if (!found)
						{
							addrb.MoveNext();
						}
						else
						{
                            found = false;
						}
					}
				}
				// Rewind so the next list item scans the whole book from the first record.
				addrb.MoveFirst();
			}
			Prgs.StatusLab.Text		= "Completed";
			Prgs.BackBtn.Visible	= false;
			Prgs.ImpBtn.Visible		= false;
			Prgs.CancelBtn.Text		="Close";
			addrb.Close();
            // Replace the last char of the filename with '~' and delete that file if present
            FileName = FileName.Remove(FileName.Length - 1, 1); 
            FileName = FileName + '~';
            FileInfo fi = new FileInfo(FileName);
            if (fi.Exists)
            {   
                File.Delete(FileName);
            }

		}

		public void OnCancelProgress(object sender, System.EventArgs args)
		{
			Cancel = true;
			Prgs.StatusLab.Text		="Canceled";
			Prgs.BackBtn.Enabled	= true;
			Prgs.ImpBtn.Enabled		= true;
			Prgs.CancelBtn.Text		="Close";
		}

		/// <summary>
		/// Show the Export Filter Selection form.
		/// </summary>
		public void BackPrgs(object sender, System.EventArgs args)
		{
			SelFltForm.Show();
		}

		/// <summary>
		/// Close all the forms and return
		/// </summary>
		private void PrgsClose(object sender, System.EventArgs args)
		{
			Succeed = true;
			Prgs.Close();
			SelFltForm.Close();
			SelFlForm.Close();
		}

		private void NextSelFlt(object sender, System.EventArgs args)
		{
			Prgs.ShowDialog(hWnd);
		}

		private void BackSelFlt(object sender, System.EventArgs args)
		{
			SelFlForm.Show();
		}

        /// <summary>
        /// Returns the text after the last '\' or '/'. For example, "C:\a\b.wab" gives "b.wab", and
        /// a name with no separator is returned unchanged.
        /// </summary>
        public string GetFileName(string str)
		{
			char[] delimiters= {'\\','/'};
			string[] words;
			words=str.Split(delimiters);
			return words[words.Length-1];
		}

        /// <summary>
        /// Returns everything before the last separator, joined with backslashes. For example,
        /// "C:/a/b.wab" gives "C:\a". The input needs at least one '\' or '/', otherwise
        /// words.Length - 2 is -1 and indexing throws.
        /// </summary>
        public string GetPath(string str)
		{
			char[] delimiters= {'\\','/'};
			string[] words;
			words=str.Split(delimiters);
			string path="";
			int i;
			for(i=0;i<words.Length-2;i++)
			{path=path+words[i]+"\\";}
			path=path+words[words.Length-2];
			return path;
			}
	}
}
