/*
 * Runs a three-page wizard that removes chosen verified addresses from an address book text file.
 * Export shows the file page modally. Its Next opens the filter page, whose Next opens the
 * progress page, each modal on top of the last, so Export returns only after the file page closes.
 * The progress page's Progress event queues the private Export worker on that page's thread. The
 * worker moves the file to a temp copy and rewrites the original path line by line, dropping
 * addresses whose result in the shared list falls in a checked group.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;


namespace FastMailVerifier
{
    public class EudExpWizard
    {
        private IWin32Window hWnd;
        private string AddrBookFileName;
        private ExpEudPrgs Prgs;
        private ListView resultList;
        /// <summary>
        /// Returned by Export. It is set true only in PrgsClose, and false on Back from the file
        /// page or on any Cancel.
        /// </summary>
        private bool Succeed;
        private ExpEud SelFlForm;
        private ExpEudFilter SelFltForm;

        private string FileName;

        /// <summary>
        /// Set by the progress page's Cancel button, polled by the worker once per line, and reset
        /// when a run starts.
        /// </summary>
        private bool Cancel = false;

        /// <summary>
        /// Builds all three pages up front and wires their buttons, so the same page objects are
        /// reused across Back and Next. The file and filter pages share OnCancel.
        /// </summary>
        public EudExpWizard(IWin32Window hwnd)
        {
            hWnd = hwnd;

            // Create an instance of each wizard page.
            SelFlForm = new ExpEud();
            Prgs = new ExpEudPrgs();
            SelFltForm = new ExpEudFilter();

            // Hook up the Next and Cancel events.
            SelFlForm.BackClick += new ExpEud.BackHandler(this.BackSelFl);
            SelFlForm.NextClick += new ExpEud.NextHandler(this.NextSelFl);
            SelFlForm.CancelClick += new ExpEud.CancelHandler(this.OnCancel);

            SelFltForm.BackClick += new ExpEudFilter.BackHandler(this.BackSelFlt);
            SelFltForm.NextClick += new ExpEudFilter.NextHandler(this.NextSelFlt);
            SelFltForm.CancelClick += new ExpEudFilter.CancelHandler(this.OnCancel);

            Prgs.CancelClick += new ExpEudPrgs.CancelHandler(this.OnCancelProgress);
            Prgs.CloseClick += new ExpEudPrgs.CloseHandler(this.PrgsClose);
            Prgs.Progress += new ExpEudPrgs.ProgressHandler(this.OnProgress);
            Prgs.BackClick += new ExpEudPrgs.BackHandler(this.BackPrgs);

        }



        /// <summary>
        /// Each AddressList item's Text is an address and its Tag an ItemData holding a result.
        /// FileName only fills the first page's box, and the worker reads that box, so the file
        /// processed is whatever the user leaves there.
        /// </summary>
        public bool Export(ref ListView AddressList, string FileName)
        {
            resultList = AddressList;
            AddrBookFileName = FileName;
            SelFlForm.FileName.Text = AddrBookFileName;
            // Show the first page of the wizard.
            SelFlForm.ShowDialog(hWnd);
            return Succeed;
        }
        /// <summary>
        /// Back on the first page ends the wizard as a failure, closing the file and progress
        /// pages.
        /// </summary>
        private void BackSelFl(object sender, EventArgs args)
        {
            Succeed = false;
            SelFlForm.Close();
            Prgs.Close();
        }

        /// <summary>
        /// Opens the filter page modally above the file page.
        /// </summary>
        private void NextSelFl(object sender, EventArgs args)
        {
            SelFltForm.ShowDialog(hWnd);
        }
        private void OnPrgsCompleted(object sender, EventArgs args)
        {
            Prgs.StatusLab.Text = "Completed";
        }

        /// <summary>
        /// Shared by both setup pages and by the worker's error path; it closes every page and
        /// marks the run as failed.
        /// </summary>
        private void OnCancel(object sender, EventArgs args)
        {
            Succeed = false;
            Prgs.Close();
            SelFltForm.Close();
            SelFlForm.Close();
        }

        public void OnProgress(object sender, EventArgs args)
        {
            // Export runs on the dialog's own thread after this click returns (Mono's forms break
            // when another thread changes them); each line lets the dialog repaint and Cancel be
            // pressed.
            ThreadStart job = new ThreadStart(Export);
            Prgs.BeginInvoke(job);
        }

        /// <summary>
        /// Returns the text after the last slash or backslash, e.g. C:\a\book.txt gives book.txt.
        /// </summary>
        private string GetFileName(string str)
        {
            char[] charSeparators = new char[] { '\\', '/' };
            string[] result = str.Split(charSeparators);
            return (result[result.Length - 1]);
        }
        /// <summary>
        /// Rejoins every segment but the last with backslashes: C:\a\b\book.txt splits into C:, a,
        /// b, book.txt and gives C:\a\b.
        /// </summary>
        private string GetPath(string str)
        {
            char[] charSeparators = new char[] { '\\', '/' };
            string[] result = str.Split(charSeparators);
            string ret = "";
            for (int i = 0; i < result.Length - 2; i++)
            {
                ret = ret + result[i] + "\\";
            }
            ret += result[result.Length - 2];
            return (ret);
        }
        /// <summary>
        /// Drops the last four characters of the final segment, so book.txt gives book; the
        /// extension is taken to be a dot and three characters.
        /// </summary>
        private string GetBaseName(string str)
        {
            char[] charSeparators = new char[] { '\\', '/' };
            string[] result = str.Split(charSeparators);
            return (result[result.Length - 1].Substring(0, result[result.Length - 1].Length - 4));
        }
        private void Export()
        {

            Cancel = false;
            // The temp copy is the full file name plus .FEV, e.g. book.txt becomes book.txt.FEV
            // under the common application data folder.
            String tempfilename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Veldaren\\\\" + GetFileName(SelFlForm.FileName.Text) + ".FEV";
            FileInfo fi = new FileInfo(tempfilename);
            try
            {
                // An older temp copy is deleted first so the move can go ahead. If the delete or
                // the move fails, the error is shown and the wizard closes with Succeed false
                // before anything is rewritten.
                if (fi.Exists)
                    fi.Delete();
                Directory.Move(SelFlForm.FileName.Text, tempfilename);
            }
            catch (Exception e)
            {
                MessageBox.Show(Prgs, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                OnCancel(this, new EventArgs());
                return;
            }

            // The .toc file beside the book is deleted before rewriting; C:\a\b\book.txt gives
            // C:\a\b\book.toc.
            string fn = GetBaseName(SelFlForm.FileName.Text) + ".toc";
            fn = GetPath(SelFlForm.FileName.Text) + "\\" + fn;
            fi = new FileInfo(fn);
            fi.Delete();

            // From here the original path is written afresh, while the untouched text is read from
            // the temp copy.
            TextReader reader = new StreamReader(tempfilename);
            TextWriter writer = new StreamWriter(SelFlForm.FileName.Text);
            // Counts lines to size the progress bar. For three lines, the first ReadLine takes
            // line one, and the loop counts 1, 2 and 3 before reading null. An empty file still
            // counts 1.
            reader.ReadLine();
            int Lines = 0;
            do
                Lines++;
            while (reader.ReadLine() != null);
            reader.Close();
            // Reopened so reading starts again from the first line.
            reader = new StreamReader(tempfilename);

            Prgs.PrgsBar.Minimum = 0;
            Prgs.PrgsBar.Maximum = Lines;
            Prgs.PrgsBar.Value = 0;

            string str = reader.ReadLine();

            while (str != null)
            {
                // One step per line, so with Maximum equal to the line count the bar is full on
                // the last line.
                Prgs.PrgsBar.Value++;
                Application.DoEvents();
                ArrayList els = FindEmails(str);

                if (els != null)
                {
                    for (int i = 0; i < els.Count; i++)
                    {

                        // Each found address is compared with every list item. The comparison is
                        // exact and case-sensitive, although FindEmails ignores case.
                        for (int j = 0; j < resultList.Items.Count; j++)
                        {
                            // An address is removed only if it matches some list item whose result
                            // falls into a checked group; BadSyntax counts as invalid
                            // alongside noSMTPSrv and NoMailbox.
                            if (((SelFltForm.ExpValidCheck.Checked)
                                 && ((((ItemData)resultList.Items[j].Tag).Result == ResultsEnum.busyMailbox)
                                     || (((ItemData)resultList.Items[j].Tag).Result == ResultsEnum.EddressExists))
                                )
                                ||
                                ((SelFltForm.ExpUnknCheck.Checked)
                                 && (((ItemData)resultList.Items[j].Tag).Result == ResultsEnum.Unknown)
                                )
                                ||
                                ((SelFltForm.ExpInvalidCheck.Checked)
                                 &&
                                 ((((ItemData)resultList.Items[j].Tag).Result == ResultsEnum.noSMTPSrv)
                                  || (((ItemData)resultList.Items[j].Tag).Result == ResultsEnum.NoMailbox)
                                  || (((ItemData)resultList.Items[j].Tag).Result == ResultsEnum.BadSyntax)
                                 )
                                )
                                ||
                                ((SelFltForm.ExpDelBrokenCheck.Checked)
                                 &&
                                 ((((ItemData)resultList.Items[j].Tag).Result == ResultsEnum.Broken))
                                 )
                                )
                                if (els[i].Equals(resultList.Items[j].Text))
                                {
                                    // Every occurrence of the address is removed from the line,
                                    // but not the same text inside a longer address; the rest of
                                    // the line is kept.
                                    str = Regex.Replace(str, @"(?<![\w.-])" + Regex.Escape((string)els[i]) + @"(?![\w-]|\.\w)", "");
                                }
                        }

                    }
                }
                // The line is written before the cancel check; after a cancel the remaining lines
                // are copied as they are.
                writer.WriteLine(str);
                if (Cancel)
                {
                    // The bar goes back to zero and the rest of the temp copy is appended
                    // unchanged.
                    Prgs.PrgsBar.Value = 0;
                    writer.Write(reader.ReadToEnd());
                    break;
                }
                str = reader.ReadLine();
            }
            reader.Close();
            writer.Close();

            // Back and ImpBtn are hidden and the Cancel button is relabelled Close on the finished
            // page.
            Prgs.StatusLab.Text = "Completed";
            Prgs.BackBtn.Visible = false;
            Prgs.ImpBtn.Visible = false;
            Prgs.CancelBtn.Text = "Close";

        }
        private ArrayList FindEmails(string source)
        {
            Regex regEx;
            Match mat;

            ArrayList foundemail = new ArrayList();

            regEx = new Regex(@"(\w|([-.]))+@(((\w|([-]))+[.])+\w+)",
                RegexOptions.Compiled | RegexOptions.IgnoreCase);

            for (mat = regEx.Match(source); mat.Success; mat = mat.NextMatch())
            {
                foundemail.Add(mat.Groups[0].Captures[0].Value);
            }

            return foundemail;
        }

        /// <summary>
        /// Only sets the flag. The worker sees it after writing the current line, since DoEvents
        /// lets this click run between lines.
        /// </summary>
        public void OnCancelProgress(object sender, EventArgs args)
        {
            Cancel = true;
        }
        /// <summary>
        /// Shows the filter page again without closing the progress page.
        /// </summary>
        public void BackPrgs(object sender, EventArgs args)
        {
            SelFltForm.Show();
        }
        /// <summary>
        /// The one place Succeed becomes true. It closes all three pages, so the nested ShowDialog
        /// calls unwind back to Export.
        /// </summary>
        private void PrgsClose(object sender, EventArgs args)
        {
            Succeed = true;
            Prgs.Close();
            SelFltForm.Close();
            SelFlForm.Close();
        }
        /// <summary>
        /// The progress page is modal over the filter page; the run itself starts from its Progress
        /// event, not here.
        /// </summary>
        private void NextSelFlt(object sender, EventArgs args)
        {
            Prgs.ShowDialog(hWnd);
        }
        /// <summary>
        /// Shows the file page again, non-modally.
        /// </summary>
        private void BackSelFlt(object sender, EventArgs args)
        {
            SelFlForm.Show();
        }


    }
}
