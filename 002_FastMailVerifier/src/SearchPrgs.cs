/*
 * Scans files for text that looks like an email address and lists each hit next to the file it
 * came from. The files come from a chosen folder, or from every logical drive when the folder is
 * "My Computer". StartBtn_Click starts a worker thread running Search, which walks the folders
 * depth-first and reads matching files line by line. Every UI change is marshalled to the form
 * thread through Invoke. Each address is also run through corrector.Correct and added to MainList
 * with an ItemData tag, and the Bad and Corrected counters appear in the status panels. The Stop
 * flag, set by StopBtn_Click, is polled between drives, files, lines and directories to end the
 * walk.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using EmailAddress;

namespace FastMailVerifier
{
	/// <summary>
	/// Searches files for email addresses.
	/// </summary>
	public class SearchPrgs : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label FileLabel;
		private System.Windows.Forms.ColumnHeader EmailHdr;
		private System.Windows.Forms.ColumnHeader FileHdr;
		public System.Windows.Forms.ListView EmailList;
		public System.Windows.Forms.Button StartBtn;
		public System.Windows.Forms.Button StopBtn;
		private System.Windows.Forms.TextBox FileTypeTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.Button CloseBtn;
		public System.Windows.Forms.Button SelectBtn;
		private System.Windows.Forms.TextBox ShearchInFolder;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		EmailAddress.Corrector corrector;
		public string Folder;
		public string Mask;
		/// <summary>
		/// Not created by this form; Search clears it, adds to it and reads its count, so the owner
		/// must assign it and both status panels before Start is clicked.
		/// </summary>
		public System.Windows.Forms.ListView MainList;
		public System.Windows.Forms.StatusBarPanel stBarCountPanel;
		public System.Windows.Forms.StatusBarPanel stCorrBarPanel;
		public int Bad;
		/// <summary>
		/// Set on the UI thread and read by the worker, so a stop takes effect at the worker's next
		/// check rather than at once.
		/// </summary>
		bool Stop;
		int Corrected;
		Thread thread;

		public SearchPrgs()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CloseBtn = new System.Windows.Forms.Button();
			this.EmailList = new System.Windows.Forms.ListView();
			this.EmailHdr = new System.Windows.Forms.ColumnHeader();
			this.FileHdr = new System.Windows.Forms.ColumnHeader();
			this.label2 = new System.Windows.Forms.Label();
			this.FileLabel = new System.Windows.Forms.Label();
			this.StartBtn = new System.Windows.Forms.Button();
			this.StopBtn = new System.Windows.Forms.Button();
			this.FileTypeTextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.ShearchInFolder = new System.Windows.Forms.TextBox();
			this.SelectBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// CloseBtn
			// 
			this.CloseBtn.Location = new System.Drawing.Point(446, 320);
			this.CloseBtn.Name = "CloseBtn";
			this.CloseBtn.Size = new System.Drawing.Size(85, 29);
			this.CloseBtn.TabIndex = 2;
			this.CloseBtn.Text = "Close";
			this.CloseBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// EmailList
			// 
			this.EmailList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.EmailHdr,
																						this.FileHdr});
			this.EmailList.FullRowSelect = true;
			this.EmailList.GridLines = true;
			this.EmailList.Location = new System.Drawing.Point(5, 85);
			this.EmailList.Name = "EmailList";
			this.EmailList.Size = new System.Drawing.Size(531, 191);
			this.EmailList.TabIndex = 3;
			this.EmailList.View = System.Windows.Forms.View.Details;
			// 
			// EmailHdr
			// 
			this.EmailHdr.Text = "Email";
			this.EmailHdr.Width = 160;
			// 
			// FileHdr
			// 
			this.FileHdr.Text = "File";
			this.FileHdr.Width = 280;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(14, 292);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(84, 19);
			this.label2.TabIndex = 4;
			this.label2.Text = "Analized file:";
			// 
			// FileLabel
			// 
			this.FileLabel.Location = new System.Drawing.Point(98, 292);
			this.FileLabel.Name = "FileLabel";
			this.FileLabel.Size = new System.Drawing.Size(438, 19);
			this.FileLabel.TabIndex = 5;
			// 
			// StartBtn
			// 
			this.StartBtn.Location = new System.Drawing.Point(230, 320);
			this.StartBtn.Name = "StartBtn";
			this.StartBtn.Size = new System.Drawing.Size(85, 29);
			this.StartBtn.TabIndex = 6;
			this.StartBtn.Text = "Start";
			this.StartBtn.Click += new System.EventHandler(this.StartBtn_Click);
			// 
			// StopBtn
			// 
			this.StopBtn.Location = new System.Drawing.Point(338, 320);
			this.StopBtn.Name = "StopBtn";
			this.StopBtn.Size = new System.Drawing.Size(85, 29);
			this.StopBtn.TabIndex = 7;
			this.StopBtn.Text = "Stop";
			this.StopBtn.Enabled = false;
			this.StopBtn.Click += new System.EventHandler(this.StopBtn_Click);
			// 
			// FileTypeTextBox
			// 
			this.FileTypeTextBox.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.FileTypeTextBox.Location = new System.Drawing.Point(164, 9);
			this.FileTypeTextBox.Name = "FileTypeTextBox";
			this.FileTypeTextBox.Size = new System.Drawing.Size(269, 23);
			this.FileTypeTextBox.TabIndex = 9;
			this.FileTypeTextBox.Text = "";
			this.FileTypeTextBox.TextChanged += new System.EventHandler(this.FileTypeTextBox_TextChanged);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label3.Location = new System.Drawing.Point(10, 9);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(150, 29);
			this.label3.TabIndex = 8;
			this.label3.Text = "Files to search:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label4.Location = new System.Drawing.Point(10, 47);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(150, 29);
			this.label4.TabIndex = 11;
			this.label4.Text = "Search in:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ShearchInFolder
			// 
			this.ShearchInFolder.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.ShearchInFolder.Location = new System.Drawing.Point(164, 47);
			this.ShearchInFolder.Name = "ShearchInFolder";
			this.ShearchInFolder.Size = new System.Drawing.Size(269, 23);
			this.ShearchInFolder.TabIndex = 12;
			this.ShearchInFolder.Text = "";
			this.ShearchInFolder.TextChanged += new System.EventHandler(this.ShearchInFolder_TextChanged);
			this.ShearchInFolder.Validating += new System.ComponentModel.CancelEventHandler(this.ShearchInFolder_Validating);
			// 
			// SelectBtn
			// 
			this.SelectBtn.Location = new System.Drawing.Point(442, 47);
			this.SelectBtn.Name = "SelectBtn";
			this.SelectBtn.Size = new System.Drawing.Size(85, 29);
			this.SelectBtn.TabIndex = 13;
			this.SelectBtn.Text = "Select";
			this.SelectBtn.Click += new System.EventHandler(this.SelectBtn_Click);
			// 
			// SearchPrgs
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(540, 365);
			this.Controls.Add(this.SelectBtn);
			this.Controls.Add(this.ShearchInFolder);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.FileTypeTextBox);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.StopBtn);
			this.Controls.Add(this.StartBtn);
			this.Controls.Add(this.FileLabel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.EmailList);
			this.Controls.Add(this.CloseBtn);
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SearchPrgs";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Searching email addresses";
			this.Load += new System.EventHandler(this.OpenPrgs_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setting the text box fires TextChanged, which writes the same value back into Folder, so
		/// the default search covers every drive.
		/// </summary>
		private void OpenPrgs_Load(object sender, System.EventArgs e)
		{
			corrector = new EmailAddress.Corrector();

			Folder = "My Computer";

			ShearchInFolder.Text = Folder;
		}

		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			// Closing a modal dialog hides it and ends ShowDialog; the form is not disposed, so its
			// list and settings stay for the next use.
			Close();
		}

		// Search
		private void Search()
		{
			// "My Computer" is no real path, so it stands for every drive from GetLogicalDrives
			// instead of being passed to DirectoryInfo.
			if (Folder.Equals("My Computer"))
			{
				// Invoke blocks until the lists and counters are reset, so no entry from a
				// previous run mixes with the first new ones.
				Invoke((MethodInvoker)delegate
				{
					Bad = 0;
					Corrected = 0;

					MainList.Items.Clear();
					EmailList.Items.Clear();

					stCorrBarPanel.Text = "Corrected:" + Corrected.ToString();
					stBarCountPanel.Text = "Total:" + MainList.Items.Count.ToString();
				});

				string[] str = Directory.GetLogicalDrives();
				foreach(string s in str)
				{
					// Returning here skips the BeginInvoke below, because StopBtn_Click has
					// already reset the buttons.
					if (Stop) return;

					Search(s);
				}
				// The buttons are reset as Stop resets them, after this thread ends.
				BeginInvoke((MethodInvoker)delegate { StopBtn_Click(this, new EventArgs()); });
				return;
			}

			DirectoryInfo di = new DirectoryInfo(Folder);
			if (!di.Exists)
			{
				BeginInvoke((MethodInvoker)delegate
				{
					MessageBox.Show(this, "Invalid folder specification", "Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
					StopBtn_Click(this, new EventArgs());
				});
				return;
			}

			Invoke((MethodInvoker)delegate
			{
				Bad = 0;
				Corrected = 0;

				MainList.Items.Clear();
				EmailList.Items.Clear();

				stCorrBarPanel.Text = "Corrected:" + Corrected.ToString();
				stBarCountPanel.Text = "Total:" + MainList.Items.Count.ToString();
			});

			Search(this.Folder);
			Invoke((MethodInvoker)delegate
			{
				Stop = true;
				StopBtn.Enabled = false;
				StartBtn.Enabled = true;
				CloseBtn.Enabled = true;
				FileLabel.Text = "";
			});
		}
		/// <summary>
		/// Handles this folder's files matching Mask first, then recurses into each subdirectory; a
		/// folder that cannot be listed yields nothing.
		/// </summary>
		private void Search(string folder)
		{
			if (Stop) return;
			System.IO.DirectoryInfo di;
			System.IO.FileInfo[] fi;

			try
			{
				di = new DirectoryInfo(folder);
				fi = di.GetFiles(Mask);
			}
			catch (Exception)
			{
				return;
			}

			foreach(System.IO.FileInfo f in fi)
			{
				if (Stop) return;

				// The delegate captures f; Invoke runs it before the loop moves on, so it shows
				// the current file.
				Invoke((MethodInvoker)delegate { FileLabel.Text = f.FullName; });

				StreamReader sr;
				try
				{
					// Files that cannot be opened are skipped without a message.
					sr = new StreamReader(f.FullName);
				}
				catch (Exception)
				{
					continue;
				}

				string str = sr.ReadLine();

				while (str != null)
				{
					// Duplicates are not filtered, so an address found twice appears twice in both
					// lists.
					ArrayList arr = FindEmails(str);
					foreach(string s in arr)
					{
						Invoke((MethodInvoker)delegate
						{
							ListViewItem eitem = new ListViewItem();
							eitem.Text = s;
							eitem.SubItems.Add(f.FullName);
							EmailList.Items.Add(eitem);

							ListViewItem mitem = new ListViewItem();
							// Correct's result picks one of three cases. If it matches the input,
							// the address is kept as unverified. If it is empty, the original is
							// kept, marked "Bad syntax" and counted in Bad. Otherwise the
							// corrected text goes into MainList, is commented "Corrected" and
							// counted in Corrected.
							string crrt = corrector.Correct(s);

							bool c = false;
							if (crrt.Equals(s) || crrt.Equals(""))
							{
								mitem.Text = s;
							}
							else
							{
								mitem.Text = crrt;
								Corrected++;
								c = true;
								stCorrBarPanel.Text = "Corrected:" + Corrected.ToString();
							}
							MainList.Items.Add(mitem);
							ItemData md = new ItemData(mitem);
							mitem.Tag = md;

							if (crrt.Equals(""))
							{
								md.Result = ResultsEnum.BadSyntax;
								md.ResultString = "Bad syntax";
								Bad++;
							}
							else
							{
								md.Result = ResultsEnum.Unverified;
							}

							md.TaskIndex = -1;

							if (c)
							{
								((ItemData)mitem.Tag).Comment = "Corrected";
							}

							stBarCountPanel.Text = "Total:" + MainList.Items.Count.ToString();
						});
					}
					
					str = sr.ReadLine();

					// Stop is checked after every line, so a long file does not delay stopping; the
					// file is closed before the search returns.
					if (Stop) break;
				}

				sr.Close();

				Invoke((MethodInvoker)delegate { FileLabel.Text = ""; });
			}

			System.IO.DirectoryInfo[] d = di.GetDirectories();
			foreach(System.IO.DirectoryInfo f in d)
			{
				Search(f.FullName);
				if (Stop)
					break;
			}
		}

		// Find email addresses in the string
		private ArrayList FindEmails(string source)
		{
			Regex r;
			
			ArrayList arr = new ArrayList();

			r = new Regex(@"(\w|([-.]))+@(((\w|([-]))+[.])+\w+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
			
			for (Match m = r.Match(source); m.Success; m = m.NextMatch())
			{
				arr.Add(m.Groups[0].Captures[0].Value);
			}

			return arr;
		}

		private void StartBtn_Click(object sender, System.EventArgs e)
		{
			// Mask stays null until something is typed into the mask box, so by default every file
			// is searched.
			if (Mask == null)
			{
				Mask = "*.*";
			}

			Corrected = 0;
			// Close is disabled while the worker runs; StopBtn_Click enables it again once the
			// thread has ended.
			CloseBtn.Enabled = false;
			StopBtn.Enabled = true;
			StartBtn.Enabled = false;

			Stop = false;

			ThreadStart ts = new ThreadStart(this.Search);
			thread = new Thread(ts);
			thread.Start();
		}

		private void SelectBtn_Click(object sender, System.EventArgs e)
		{
			DirectoryDialog f = new DirectoryDialog();
			f.ShowDialog(this);
			// An empty selection falls back to searching every drive.
			if (!f.Selected.Equals(""))
			{
				Folder = f.Selected;
			}
			else
			{
				Folder = "My Computer";
			}
			ShearchInFolder.Text = Folder;
		}

		private void StopBtn_Click(object sender, System.EventArgs e)
		{
			Stop = true;
			StopBtn.Enabled = false;
			StartBtn.Enabled = true;

			// Search hands this handler to the UI thread when the folder is invalid, after its thread
			// has ended. The wait handles messages, since the worker Invokes its list updates.
			if (thread != Thread.CurrentThread)
				while (!thread.Join(50)) Application.DoEvents();

			CloseBtn.Enabled = true;
			FileLabel.Text = "";
		}

		private void FileTypeTextBox_TextChanged(object sender, System.EventArgs e)
		{
			Mask = FileTypeTextBox.Text;
		}

		private void ShearchInFolder_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// "My Computer" is every drive (Search); an empty name is no folder either.
			if (!ShearchInFolder.Text.Equals("My Computer") && !Directory.Exists(ShearchInFolder.Text))
			{
				MessageBox.Show(this, "Invalid folder specification", "Error", MessageBoxButtons.OK,MessageBoxIcon.Stop);
				e.Cancel = true;
			}
			else
			{
				// A valid entry enables Start again, while e.Cancel keeps focus in the box until
				// the path is fixed.
				StartBtn.Enabled = true;
			}
		}

		private void ShearchInFolder_TextChanged(object sender, System.EventArgs e)
		{
			// Folder follows every keystroke, so Validating is what rejects a bad path; Search
			// checks it again and reports the same error.
			Folder = ShearchInFolder.Text;
		}
	}
}
