/*
 * Main window of the verifier: a details list of addresses, each row carrying an ItemData in its
 * Tag, a status bar of counts, and menus that fill, verify, save and export the list. Opening a
 * file, searching and the import wizards replace or extend the rows. Verification hands the list
 * and the settings to a single Conveyer, whose events reach the controls only through OnUIThread.
 * The settings object is shared with ItemData's static fields and with the Conveyer, and is handed
 * to them again whenever Options replaces it. Saving and every export first pass CanSaveOrSay.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Main window of the verifier: the address list, the status bar and the menu.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;

		public System.Windows.Forms.ListView MainList;
		public System.Windows.Forms.ColumnHeader EmailHeader;
		public System.Windows.Forms.ColumnHeader SMTPHeader;
		public System.Windows.Forms.ColumnHeader ResultsHeader;
		public System.Windows.Forms.ColumnHeader CommentsHeader;
		public System.Windows.Forms.ColumnHeader LogHeader;
		public System.Windows.Forms.StatusBar statusBar;
		public System.Windows.Forms.StatusBarPanel stBarCountPanel;
		public System.Windows.Forms.StatusBarPanel stCorrBarPanel;
		public System.Windows.Forms.StatusBarPanel stGoodBarPanel;
		public System.Windows.Forms.StatusBarPanel stBadBarPanel;
		public System.Windows.Forms.StatusBarPanel stUnknownBarPanel;
		public System.Windows.Forms.StatusBarPanel stBrokenBarPanel;
		public CaldaVio.Registration registration;
		public System.Windows.Forms.MainMenu mainMenu;
		public System.Windows.Forms.MenuItem FileMenu;
		public System.Windows.Forms.MenuItem DeleteMenu;
		public System.Windows.Forms.MenuItem ExitMenu;
		public System.Windows.Forms.MenuItem VerifyMenu;
		public System.Windows.Forms.MenuItem ToolsMenu;
		public System.Windows.Forms.MenuItem OpenMenu;
		public System.Windows.Forms.MenuItem SaveMenu;
		public System.Windows.Forms.MenuItem ImportMenu;
		public System.Windows.Forms.MenuItem ExportMenu;
		public System.Windows.Forms.MenuItem sepFile1;
		public System.Windows.Forms.MenuItem sepFile2;
		public System.Windows.Forms.MenuItem SaveAllMenu;
		public System.Windows.Forms.MenuItem SaveGoodMenu;
		public System.Windows.Forms.MenuItem SaveBadMenu;
		public System.Windows.Forms.MenuItem SaveUnknownMenu;
		public System.Windows.Forms.MenuItem SaveUnverifiedMenu;
		public System.Windows.Forms.MenuItem SaveBrokenMenu;
		public System.Windows.Forms.MenuItem ImportDbMenu;
		public System.Windows.Forms.MenuItem ImportWABMenu;
		public System.Windows.Forms.MenuItem ImportEudMenu;
		public System.Windows.Forms.MenuItem ExportDbMenu;
		public System.Windows.Forms.MenuItem ExportExcelMenu;
		public System.Windows.Forms.MenuItem ExportUpdMenu;
		public System.Windows.Forms.MenuItem ExportWABMenu;
		public System.Windows.Forms.MenuItem ExportEudMenu;
		public System.Windows.Forms.MenuItem VerifyAllMenu;
		public System.Windows.Forms.MenuItem VerifySelectedMenu;
		public System.Windows.Forms.MenuItem VerifyBadMenu;
		public System.Windows.Forms.MenuItem VerifyGoodMenu;
		public System.Windows.Forms.MenuItem VerifyUnverifiedMenu;
		public System.Windows.Forms.MenuItem VerifyUnknownMenu;
		public System.Windows.Forms.MenuItem VerifyBrokenMenu;
		public System.Windows.Forms.MenuItem sepVerify;
		public System.Windows.Forms.MenuItem StopMenu;
		public System.Windows.Forms.MenuItem SearchMenu;
		public System.Windows.Forms.MenuItem OptionsMenu;

		/// <summary>
		/// Loaded once in the constructor and replaced only by OnApply; ItemData.settings and the
		/// Conveyer are given this same object.
		/// </summary>
		public VerifierSettings settings;
		/// <summary>
		/// Current sort column and direction. Starting at the email column and descending means the
		/// first click on Email sorts ascending, as does the first click on any other column.
		/// </summary>
		private SortEnumCrt sortCrt = SortEnumCrt.dom;
		private bool sortAscending = false;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			settings = new VerifierSettings();
			settings.Load();
			// ItemData reads the colours and finds its subitems through these headers.
			ItemData.settings = settings;
			ItemData.SMTPHeader = SMTPHeader;
			ItemData.ResultsHeader = ResultsHeader;
			ItemData.CommentsHeader = CommentsHeader;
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
			this.MainList = new System.Windows.Forms.ListView();
			this.EmailHeader = new System.Windows.Forms.ColumnHeader();
			this.SMTPHeader = new System.Windows.Forms.ColumnHeader();
			this.ResultsHeader = new System.Windows.Forms.ColumnHeader();
			this.CommentsHeader = new System.Windows.Forms.ColumnHeader();
			this.LogHeader = new System.Windows.Forms.ColumnHeader();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.stBarCountPanel = new System.Windows.Forms.StatusBarPanel();
			this.stCorrBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.stGoodBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.stBadBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.stUnknownBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.stBrokenBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.registration = new CaldaVio.Registration();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.FileMenu = new System.Windows.Forms.MenuItem();
			this.DeleteMenu = new System.Windows.Forms.MenuItem();
			this.ExitMenu = new System.Windows.Forms.MenuItem();
			this.VerifyMenu = new System.Windows.Forms.MenuItem();
			this.ToolsMenu = new System.Windows.Forms.MenuItem();
			this.OptionsMenu = new System.Windows.Forms.MenuItem();
			this.OpenMenu = new System.Windows.Forms.MenuItem();
			this.SaveMenu = new System.Windows.Forms.MenuItem();
			this.ImportMenu = new System.Windows.Forms.MenuItem();
			this.ExportMenu = new System.Windows.Forms.MenuItem();
			this.sepFile1 = new System.Windows.Forms.MenuItem();
			this.sepFile2 = new System.Windows.Forms.MenuItem();
			this.SaveAllMenu = new System.Windows.Forms.MenuItem();
			this.SaveGoodMenu = new System.Windows.Forms.MenuItem();
			this.SaveBadMenu = new System.Windows.Forms.MenuItem();
			this.SaveUnknownMenu = new System.Windows.Forms.MenuItem();
			this.SaveUnverifiedMenu = new System.Windows.Forms.MenuItem();
			this.SaveBrokenMenu = new System.Windows.Forms.MenuItem();
			this.ImportDbMenu = new System.Windows.Forms.MenuItem();
			this.ImportWABMenu = new System.Windows.Forms.MenuItem();
			this.ImportEudMenu = new System.Windows.Forms.MenuItem();
			this.ExportDbMenu = new System.Windows.Forms.MenuItem();
			this.ExportExcelMenu = new System.Windows.Forms.MenuItem();
			this.ExportUpdMenu = new System.Windows.Forms.MenuItem();
			this.ExportWABMenu = new System.Windows.Forms.MenuItem();
			this.ExportEudMenu = new System.Windows.Forms.MenuItem();
			this.VerifyAllMenu = new System.Windows.Forms.MenuItem();
			this.VerifySelectedMenu = new System.Windows.Forms.MenuItem();
			this.VerifyBadMenu = new System.Windows.Forms.MenuItem();
			this.VerifyGoodMenu = new System.Windows.Forms.MenuItem();
			this.VerifyUnverifiedMenu = new System.Windows.Forms.MenuItem();
			this.VerifyUnknownMenu = new System.Windows.Forms.MenuItem();
			this.VerifyBrokenMenu = new System.Windows.Forms.MenuItem();
			this.sepVerify = new System.Windows.Forms.MenuItem();
			this.StopMenu = new System.Windows.Forms.MenuItem();
			this.SearchMenu = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.stBarCountPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stCorrBarPanel)).BeginInit();
			this.SuspendLayout();
			// 
			// MainList
			// 
			this.MainList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.EmailHeader,
																					   this.SMTPHeader,
																					   this.ResultsHeader,
																					   this.CommentsHeader,
																					   this.LogHeader});
			this.MainList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MainList.FullRowSelect = true;
			this.MainList.HideSelection = false;
			this.MainList.Name = "MainList";
			this.MainList.TabIndex = 0;
			this.MainList.View = System.Windows.Forms.View.Details;
			this.MainList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.MainList_ColumnClick);
			this.MainList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainList_KeyDown);
			// 
			// Headers
			// 
			this.EmailHeader.Text = "Email";
			this.EmailHeader.Width = 200;
			this.SMTPHeader.Text = "SMTP";
			this.SMTPHeader.Width = 150;
			this.ResultsHeader.Text = "Result";
			this.ResultsHeader.Width = 150;
			this.CommentsHeader.Text = "Comments";
			this.CommentsHeader.Width = 200;
			this.LogHeader.Text = "Log";
			this.LogHeader.Width = 200;
			// 
			// statusBar
			// 
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.stBarCountPanel,
																						 this.stCorrBarPanel,
																						 this.stGoodBarPanel,
																						 this.stBadBarPanel,
																						 this.stUnknownBarPanel,
																						 this.stBrokenBarPanel});
			this.statusBar.ShowPanels = true;
			this.statusBar.TabIndex = 1;
			this.stBarCountPanel.Text = "Total:0";
			this.stBarCountPanel.Width = 120;
			this.stCorrBarPanel.Text = "Corrected:0";
			this.stCorrBarPanel.Width = 120;
			this.stGoodBarPanel.Text = "Good:0";
			this.stBadBarPanel.Text = "Bad:0";
			this.stUnknownBarPanel.Text = "Unknown:0";
			this.stBrokenBarPanel.Text = "Broken:0";
			this.registration.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.registration.Bounds = new System.Drawing.Rectangle(664, 447, 128, 26);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.FileMenu,
																					 this.VerifyMenu,
																					 this.ToolsMenu});
			this.FileMenu.Index = 0;
			this.FileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.OpenMenu,
																				 this.SaveMenu,
																				 this.ImportMenu,
																				 this.ExportMenu,
																				 this.sepFile1,
																				 this.DeleteMenu,
																				 this.sepFile2,
																				 this.ExitMenu});
			this.FileMenu.Text = "&File";
			this.OpenMenu.Index = 0;
			this.OpenMenu.Text = "&Open...";
			this.OpenMenu.Click += new System.EventHandler(this.OpenMenu_Click);
			this.SaveMenu.Index = 1;
			this.SaveMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.SaveAllMenu,
																				 this.SaveGoodMenu,
																				 this.SaveBadMenu,
																				 this.SaveUnknownMenu,
																				 this.SaveUnverifiedMenu,
																				 this.SaveBrokenMenu});
			this.SaveMenu.Text = "&Save";
			this.SaveAllMenu.Index = 0;
			this.SaveAllMenu.Text = "&All...";
			this.SaveAllMenu.Click += new System.EventHandler(this.SaveAllMenu_Click);
			this.SaveGoodMenu.Index = 1;
			this.SaveGoodMenu.Text = "&Good...";
			this.SaveGoodMenu.Click += new System.EventHandler(this.SaveGoodMenu_Click);
			this.SaveBadMenu.Index = 2;
			this.SaveBadMenu.Text = "&Bad...";
			this.SaveBadMenu.Click += new System.EventHandler(this.SaveBadMenu_Click);
			this.SaveUnknownMenu.Index = 3;
			this.SaveUnknownMenu.Text = "Un&known...";
			this.SaveUnknownMenu.Click += new System.EventHandler(this.SaveUnknownMenu_Click);
			this.SaveUnverifiedMenu.Index = 4;
			this.SaveUnverifiedMenu.Text = "&Unverified...";
			this.SaveUnverifiedMenu.Click += new System.EventHandler(this.SaveUnverifiedMenu_Click);
			this.SaveBrokenMenu.Index = 5;
			this.SaveBrokenMenu.Text = "B&roken...";
			this.SaveBrokenMenu.Click += new System.EventHandler(this.SaveBrokenMenu_Click);
			this.ImportMenu.Index = 2;
			this.ImportMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.ImportDbMenu,
																				 this.ImportWABMenu,
																				 this.ImportEudMenu});
			this.ImportMenu.Text = "&Import";
			this.ImportDbMenu.Index = 0;
			this.ImportDbMenu.Text = "&Database...";
			this.ImportDbMenu.Click += new System.EventHandler(this.ImportDbMenu_Click);
			this.ImportWABMenu.Index = 1;
			this.ImportWABMenu.Text = "&Address book...";
			this.ImportWABMenu.Click += new System.EventHandler(this.ImportWABMenu_Click);
			this.ImportEudMenu.Index = 2;
			this.ImportEudMenu.Text = "&Eudora...";
			this.ImportEudMenu.Click += new System.EventHandler(this.ImportEudMenu_Click);
			this.ExportMenu.Index = 3;
			this.ExportMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.ExportDbMenu,
																				 this.ExportExcelMenu,
																				 this.ExportUpdMenu,
																				 this.ExportWABMenu,
																				 this.ExportEudMenu});
			this.ExportMenu.Text = "&Export";
			this.ExportDbMenu.Index = 0;
			this.ExportDbMenu.Text = "&Database or text file...";
			this.ExportDbMenu.Click += new System.EventHandler(this.ExportDbMenu_Click);
			this.ExportExcelMenu.Index = 1;
			this.ExportExcelMenu.Text = "E&xcel...";
			this.ExportExcelMenu.Click += new System.EventHandler(this.ExportExcelMenu_Click);
			this.ExportUpdMenu.Index = 2;
			this.ExportUpdMenu.Text = "&Update database...";
			this.ExportUpdMenu.Click += new System.EventHandler(this.ExportUpdMenu_Click);
			this.ExportWABMenu.Index = 3;
			this.ExportWABMenu.Text = "&Address book...";
			this.ExportWABMenu.Click += new System.EventHandler(this.ExportWABMenu_Click);
			this.ExportEudMenu.Index = 4;
			this.ExportEudMenu.Text = "&Eudora...";
			this.ExportEudMenu.Click += new System.EventHandler(this.ExportEudMenu_Click);
			this.sepFile1.Index = 4;
			this.sepFile1.Text = "-";
			this.DeleteMenu.Index = 5;
			this.DeleteMenu.Text = "&Delete selected";
			this.DeleteMenu.Click += new System.EventHandler(this.DeleteMenu_Click);
			this.sepFile2.Index = 6;
			this.sepFile2.Text = "-";
			this.ExitMenu.Index = 7;
			this.ExitMenu.Text = "E&xit";
			this.ExitMenu.Click += new System.EventHandler(this.ExitMenu_Click);
			this.VerifyMenu.Index = 1;
			this.VerifyMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.VerifyAllMenu,
																				 this.VerifySelectedMenu,
																				 this.VerifyBadMenu,
																				 this.VerifyGoodMenu,
																				 this.VerifyUnverifiedMenu,
																				 this.VerifyUnknownMenu,
																				 this.VerifyBrokenMenu,
																				 this.sepVerify,
																				 this.StopMenu});
			this.VerifyMenu.Text = "&Verify";
			this.VerifyAllMenu.Index = 0;
			this.VerifyAllMenu.Text = "&All";
			this.VerifyAllMenu.Click += new System.EventHandler(this.VerifyAllMenu_Click);
			this.VerifySelectedMenu.Index = 1;
			this.VerifySelectedMenu.Text = "&Selected";
			this.VerifySelectedMenu.Click += new System.EventHandler(this.VerifySelectedMenu_Click);
			this.VerifyBadMenu.Index = 2;
			this.VerifyBadMenu.Text = "&Bad";
			this.VerifyBadMenu.Click += new System.EventHandler(this.VerifyBadMenu_Click);
			this.VerifyGoodMenu.Index = 3;
			this.VerifyGoodMenu.Text = "&Good";
			this.VerifyGoodMenu.Click += new System.EventHandler(this.VerifyGoodMenu_Click);
			this.VerifyUnverifiedMenu.Index = 4;
			this.VerifyUnverifiedMenu.Text = "&Unverified";
			this.VerifyUnverifiedMenu.Click += new System.EventHandler(this.VerifyUnverifiedMenu_Click);
			this.VerifyUnknownMenu.Index = 5;
			this.VerifyUnknownMenu.Text = "Un&known";
			this.VerifyUnknownMenu.Click += new System.EventHandler(this.VerifyUnknownMenu_Click);
			this.VerifyBrokenMenu.Index = 6;
			this.VerifyBrokenMenu.Text = "B&roken";
			this.VerifyBrokenMenu.Click += new System.EventHandler(this.VerifyBrokenMenu_Click);
			this.sepVerify.Index = 7;
			this.sepVerify.Text = "-";
			this.StopMenu.Index = 8;
			this.StopMenu.Text = "S&top";
			this.StopMenu.Click += new System.EventHandler(this.StopMenu_Click);
			this.ToolsMenu.Index = 2;
			this.ToolsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.SearchMenu,
																				 this.OptionsMenu});
			this.ToolsMenu.Text = "&Tools";
			this.SearchMenu.Index = 0;
			this.SearchMenu.Text = "&Search files...";
			this.SearchMenu.Click += new System.EventHandler(this.SearchMenu_Click);
			this.OptionsMenu.Index = 1;
			this.OptionsMenu.Text = "&Options...";
			this.OptionsMenu.Click += new System.EventHandler(this.OptionsMenu_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 473);
			this.Controls.Add(this.MainList);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.registration);
			this.registration.BringToFront();
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Fast Mail Verifier";
			((System.ComponentModel.ISupportInitialize)(this.stBarCountPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stCorrBarPanel)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application. An exception on the window's thread shows its
		/// message and the program goes on, as .NET's own dialog lets the user do (Mono would end it).
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Registered before Application.Run, so it is in place for every event handler of the
			// window; only the exception's message is shown.
			Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
			{
				MessageBox.Show(e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			};
			Application.Run(new MainForm());
		}

		/// <summary>
		/// Email sorts by domain, SMTP, Result and Comments by their text; the Log column does not
		/// sort. A second click on the same column reverses the order.
		/// </summary>
		private void MainList_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			SortEnumCrt crt;
			if(e.Column == EmailHeader.Index) crt = SortEnumCrt.dom;
			else if(e.Column == SMTPHeader.Index) crt = SortEnumCrt.smtp;
			else if(e.Column == ResultsHeader.Index) crt = SortEnumCrt.res;
			else if(e.Column == CommentsHeader.Index) crt = SortEnumCrt.com;
			else return;
			// Example: Result clicked twice after Email sorts ascending and then descending; a
			// switch to SMTP starts ascending again.
			sortAscending = crt == sortCrt ? !sortAscending : true;
			sortCrt = crt;
			MainList.ListViewItemSorter = new ListViewComparer(sortCrt, sortAscending);
			MainList.Sort();
		}

		private void MainList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Off with File > Delete selected while a run goes on.
			if(e.KeyCode == Keys.Delete && DeleteMenu.Enabled) DeleteSelected();
		}

		private void DeleteMenu_Click(object sender, System.EventArgs e)
		{
			DeleteSelected();
		}

		/// <summary>
		/// Removes the selected addresses, asking first when AskDeleteConfirmation is set.
		/// </summary>
		public void DeleteSelected()
		{
			// An empty selection returns before any question is asked.
			if(MainList.SelectedItems.Count == 0) return;
			if(settings.AskDeleteConfirmation && 
				MessageBox.Show(this, "Delete " + MainList.SelectedItems.Count.ToString() + " selected address(es)?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			MainList.BeginUpdate();
			foreach(ListViewItem item in MainList.SelectedItems)
				MainList.Items.Remove(item);
			MainList.EndUpdate();
			// CountList does not touch the total, so it is set here.
			stBarCountPanel.Text = "Total:" + MainList.Items.Count.ToString();
			CountList();
		}

		private void OptionsMenu_Click(object sender, System.EventArgs e)
		{
			Options opt = new Options();
			opt.settings = settings;
			opt.ApplyClick += new Options.ApplyHandler(OnApply);
			opt.ShowDialog(this);
		}

		/// <summary>
		/// Saves the applied settings and repaints the list with their colours.
		/// </summary>
		public void OnApply(object sender, ApplyArgs args)
		{
			// The settings are replaced before the rows are touched, so the loop below works with
			// the new colours.
			settings = args.settings;
			ItemData.settings = settings;
			settings.Save();
			// Assigning each row's Result to itself makes ItemData's Result setter run again for
			// every row under the new settings.
			foreach(ListViewItem item in MainList.Items)
				((ItemData)item.Tag).Result = ((ItemData)item.Tag).Result;
		}

		private void ExitMenu_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Created by the first Verify and kept for the window's life; until then it is null and
		/// Stop does nothing.
		/// </summary>
		private Conveyer conveyer;

		private void VerifyAllMenu_Click(object sender, System.EventArgs e) { Verify(ItemTypeEnum.All); }
		private void VerifySelectedMenu_Click(object sender, System.EventArgs e) { Verify(ItemTypeEnum.Selected); }
		private void VerifyBadMenu_Click(object sender, System.EventArgs e) { Verify(ItemTypeEnum.Bad); }
		private void VerifyGoodMenu_Click(object sender, System.EventArgs e) { Verify(ItemTypeEnum.Good); }
		private void VerifyUnverifiedMenu_Click(object sender, System.EventArgs e) { Verify(ItemTypeEnum.Unverified); }
		private void VerifyUnknownMenu_Click(object sender, System.EventArgs e) { Verify(ItemTypeEnum.Unknown); }
		private void VerifyBrokenMenu_Click(object sender, System.EventArgs e) { Verify(ItemTypeEnum.Broken); }

		private void StopMenu_Click(object sender, System.EventArgs e)
		{
			if(conveyer != null) conveyer.Stop();
		}

		/// <summary>
		/// Verifies the items of one group with the current settings. One Conveyer serves the window:
		/// it starts from the counts of the list's rows and keeps them while the run changes them.
		/// </summary>
		public void Verify(ItemTypeEnum type)
		{
			// A later Verify is ignored while the Conveyer has any status other than Stoped, so a
			// running check is not started over.
			if(conveyer == null)
			{
				conveyer = new Conveyer(settings);
				conveyer.Handled += new OnHandledHandler(OnHandled);
				conveyer.SmtpEvent += new Conveyer.SmtpEventHandler(ShowCounts);
				conveyer.StopEvent += new Conveyer.StopHandler(OnStop);
			}
			else if(conveyer.Status != ConvStatus.Stoped) return;
			// Recounts first, because the rows may have changed since the last run and the
			// Conveyer continues from these counts.
			CountList();
			// "DNS from TCP/IP" with no server stored yet takes the machine's first, as Options fills it.
			if(settings.DNSfromTCPIP && (settings.PrimaryDNS == null || settings.PrimaryDNS == ""))
			{
				// Asks the machine for its DNS servers; an empty answer leaves PrimaryDNS empty.
				ArrayList servers = new DNSHelper5.Dns().GetDnsServers();
				if(servers.Count > 0) settings.PrimaryDNS = (string)servers[0];
			}
			// Handed over on every run because OnApply may have replaced the settings object since
			// the Conveyer was made.
			conveyer.settings = settings;
			conveyer.OutputList = MainList;
			conveyer.hWnd = this;
			conveyer.ItemType = type;
			// The Verify items go off before Start, so no second run can be requested while this
			// one begins.
			EnableVerify(false);
			conveyer.Start();
		}

		/// <summary>
		/// During a run the Verify items and the commands that change the list are off, Stop is on.
		/// </summary>
		private void EnableVerify(bool enable)
		{
			// The loop also turns StopMenu off, so the line after it must come later to set Stop
			// opposite to the other items.
			foreach(MenuItem item in VerifyMenu.MenuItems)
				item.Enabled = enable;
			StopMenu.Enabled = !enable;
			OpenMenu.Enabled = ImportMenu.Enabled = SearchMenu.Enabled = DeleteMenu.Enabled = enable;
		}

		/// <summary>
		/// Counts the list's rows as Conveyer.ChangeStatus groups their results, shows the counts,
		/// and hands them to the Conveyer, which goes on from them during a run.
		/// </summary>
		private void CountList()
		{
			// Results outside these cases, such as rows not yet checked, fall in no group.
			// Example: rows with BadSyntax, NoMailbox, EddressExists and Unknown give Bad 2, Good
			// 1, Unknown 1 and Broken 0.
			int good = 0, bad = 0, unknown = 0, broken = 0;
			foreach(ListViewItem item in MainList.Items)
				switch(((ItemData)item.Tag).Result)
				{
					case ResultsEnum.BadSyntax: case ResultsEnum.NoMailbox: case ResultsEnum.noSMTPSrv: bad++; break;
					case ResultsEnum.busyMailbox: case ResultsEnum.EddressExists: good++; break;
					case ResultsEnum.Unknown: unknown++; break;
					case ResultsEnum.Broken: broken++; break;
				}
			// Before the first Verify there is no Conveyer, and the counts are only shown.
			if(conveyer != null)
			{
				conveyer.Good = good;
				conveyer.Bad = bad;
				conveyer.Unknown = unknown;
				conveyer.Broken = broken;
			}
			stGoodBarPanel.Text = "Good:" + good.ToString();
			stBadBarPanel.Text = "Bad:" + bad.ToString();
			stUnknownBarPanel.Text = "Unknown:" + unknown.ToString();
			stBrokenBarPanel.Text = "Broken:" + broken.ToString();
		}

		/// <summary>
		/// Conveyer raises its events on its own and the mailer's threads: the window changes on its own.
		/// </summary>
		private void OnUIThread(MethodInvoker method)
		{
			// Events that arrive after the window is disposed are dropped. Invoke waits until the
			// window's thread has run the method, so the calling thread is held for that time.
			if(IsDisposed) return;
			if(InvokeRequired) Invoke(method);
			else method();
		}

		/// <summary>
		/// Keeps the item being checked in view unless "Disable processing visibility" is set.
		/// </summary>
		private void OnHandled(object sender, OnHandledArgs args)
		{
			if(settings.DisableVisibility) return;
			OnUIThread(delegate
			{
				// Cursor indexes the selection when only selected items are checked, and the whole
				// list otherwise.
				if(conveyer.ItemType == ItemTypeEnum.Selected) MainList.SelectedItems[conveyer.Cursor].EnsureVisible();
				else MainList.Items[conveyer.Cursor].EnsureVisible();
			});
		}

		private void ShowCounts()
		{
			OnUIThread(delegate
			{
				stGoodBarPanel.Text = "Good:" + conveyer.Good.ToString();
				stBadBarPanel.Text = "Bad:" + conveyer.Bad.ToString();
				stUnknownBarPanel.Text = "Unknown:" + conveyer.Unknown.ToString();
				stBrokenBarPanel.Text = "Broken:" + conveyer.Broken.ToString();
			});
		}

		private void OnStop()
		{
			// The final counts are shown first, then the menus are turned back on.
			ShowCounts();
			OnUIThread(delegate { EnableVerify(true); });
		}

		// The table of the last opened text list; each list item's DataIndex is its row.
		public System.Data.DataTable Data;

		private void OpenMenu_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Text files (*.txt;*.csv;*.lst)|*.txt;*.csv;*.lst|All files (*.*)|*.*";
			if(dlg.ShowDialog(this) == DialogResult.OK)
				OpenList(dlg.FileName);
		}

		/// <summary>
		/// Shows LoadFormat for the file and, on Load, replaces the list with its rows: each item
		/// is the first cell of its row that holds an "@" (the first cell when none does),
		/// corrected as the imports do.
		/// </summary>
		public void OpenList(string file)
		{
			LoadFormat format = new LoadFormat();
			format.FileName = file;
			if(format.ShowDialog(this) != DialogResult.OK) return;
			WaitForm wait = new WaitForm();
			wait.Show(this);
			// Lets the dialog's window go and this one come up before the list is filled.
			Application.DoEvents();
			// Kept for saving: each item's DataIndex and Col point back into this table.
			Data = format.PrevTable;
			EmailAddress.Corrector corrector = new EmailAddress.Corrector();
			int corrected = 0;
			MainList.BeginUpdate();
			MainList.Items.Clear();
			for(int row = 0; row < Data.Rows.Count; row++)
			{
				int col = 0;
				// Walking from the last column to the first leaves col at the leftmost cell that
				// holds an '@'. Example: cells Ann, a@b and c@d give col 1; a row with no '@'
				// gives col 0.
				for(int c = Data.Columns.Count - 1; c >= 0; c--)
					if(Data.Rows[row][c].ToString().IndexOf('@') != -1) col = c;
				string addr = Data.Rows[row][col].ToString();
				string correct = corrector.Correct(addr);
				// An empty result from Correct means the address could not be corrected, so the
				// row keeps its raw text and is marked as bad syntax.
				ListViewItem item = MainList.Items.Add(correct.Equals("") ? addr : correct);
				ItemData data = new ItemData(item);
				item.Tag = data;
				data.Col = col;
				data.DataIndex = row;
				if(correct.Equals(""))
				{
					data.Result = ResultsEnum.BadSyntax;
					data.ResultString = "Bad syntax";
				}
				else if(!correct.Equals(addr))
				{
					// Counted only when the corrector changed the text.
					data.Comment = "Corrected";
					corrected++;
				}
			}
			MainList.EndUpdate();
			// Unlike the address book imports, opening a file replaces the corrected count instead
			// of adding to it.
			stBarCountPanel.Text = "Total:" + MainList.Items.Count.ToString();
			stCorrBarPanel.Text = "Corrected:" + corrected.ToString();
			CountList();
			wait.Close();
		}

		private void SaveAllMenu_Click(object sender, System.EventArgs e) { SaveList(ItemTypeEnum.Null); }
		private void SaveGoodMenu_Click(object sender, System.EventArgs e) { SaveList(ItemTypeEnum.Good); }
		private void SaveBadMenu_Click(object sender, System.EventArgs e) { SaveList(ItemTypeEnum.Bad); }
		private void SaveUnknownMenu_Click(object sender, System.EventArgs e) { SaveList(ItemTypeEnum.Unknown); }
		private void SaveUnverifiedMenu_Click(object sender, System.EventArgs e) { SaveList(ItemTypeEnum.Unverified); }
		private void SaveBrokenMenu_Click(object sender, System.EventArgs e) { SaveList(ItemTypeEnum.Broken); }

		/// <summary>
		/// Saving needs a registered copy, and writes the rows of the opened text list whose items
		/// are in the group.
		/// </summary>
		public void SaveList(ItemTypeEnum group)
		{
			// Registration is checked before the table, so an unregistered copy never reaches the
			// file dialog.
			if(!CanSaveOrSay()) return;
			if(Data == null)
			{
				MessageBox.Show(this, "Only a list opened from a text file can be saved: open one first.", "Save", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Text files (*.txt;*.csv;*.lst)|*.txt;*.csv;*.lst|All files (*.*)|*.*";
			if(dlg.ShowDialog(this) == DialogResult.OK)
				SaveListAs(dlg.FileName, group);
		}

		/// <summary>
		/// Shows SaveFormat for the group; its Save button writes its preview to the file.
		/// </summary>
		public void SaveListAs(string file, ItemTypeEnum group)
		{
			SaveFormat format = new SaveFormat();
			format.FileName = file;
			format.TextFr = new SylaRa.TextFormat();
			// The qualifier box starts at a double quote, unticked.
			format.TextFr.TextQualifier = '"';
			format.TextFr.HaveTextQualifier = false;
			format.Data = Data;
			format.MainList = MainList;
			format.saveOpt = group;
			format.ShowDialog(this);
		}

		private SearchPrgs searchForm;

		/// <summary>
		/// Opens the file search; the addresses it finds replace the list. The form is kept, so the
		/// next search starts with the last mask, folder and results.
		/// </summary>
		private void SearchMenu_Click(object sender, System.EventArgs e)
		{
			// Made once. The status panels are handed over so the search form can set the total
			// and corrected counts itself.
			if(searchForm == null)
			{
				searchForm = new SearchPrgs();
				searchForm.MainList = MainList;
				searchForm.stBarCountPanel = stBarCountPanel;
				searchForm.stCorrBarPanel = stCorrBarPanel;
			}
			searchForm.ShowDialog(this);
			// The search may have replaced the rows, so the groups are counted again.
			CountList();
		}

		// The files imported last: the exports start from them.
		private string wabFileName = "";
		private string eudFileName = "";

		private void ImportWABMenu_Click(object sender, System.EventArgs e)
		{
			WABImpWizard wizard = new WABImpWizard(this);
			string file = wizard.Import(ref MainList);
			// An empty name, as after a cancelled wizard, keeps the file of the previous import.
			if(file != "") wabFileName = file;
			ShowImported(wizard.Corrected);
		}

		private void ImportEudMenu_Click(object sender, System.EventArgs e)
		{
			EudImpWizard wizard = new EudImpWizard(this);
			string file = wizard.Import(ref MainList);
			if(file != "") eudFileName = file;
			ShowImported(wizard.Corrected);
		}

		/// <summary>
		/// Shows the list's total and counts, and adds an import's corrected addresses to the counter.
		/// </summary>
		private void ShowImported(int corrected)
		{
			stBarCountPanel.Text = "Total:" + MainList.Items.Count.ToString();
			// Substring(10) skips "Corrected:" and adds to the number after it, so "Corrected:3"
			// plus 2 gives "Corrected:5"; the panel text must keep exactly that form.
			stCorrBarPanel.Text = "Corrected:" + (int.Parse(stCorrBarPanel.Text.Substring(10)) + corrected).ToString();
			CountList();
		}

		private void ExportWABMenu_Click(object sender, System.EventArgs e)
		{
			if(!CanSaveOrSay()) return;
			// Starts from the last imported address book file, or from an empty name if none was
			// imported.
			new WABExpWizard(this).Export(ref MainList, wabFileName);
		}

		private void ExportEudMenu_Click(object sender, System.EventArgs e)
		{
			if(!CanSaveOrSay()) return;
			new EudExpWizard(this).Export(ref MainList, eudFileName);
		}

		/// <summary>
		/// Saving and exporting need a registered copy (CanSave); otherwise the user is asked to
		/// register, and may go on once registered.
		/// </summary>
		private bool CanSaveOrSay()
		{
			// CanSave is read again after the message, so registering from it lets the current
			// action go on.
			if (!registration.CanSave) registration.YouCantSaveMessage();
			return registration.CanSave;
		}

		private void ImportDbMenu_Click(object sender, System.EventArgs e)
		{
			ImportWizard wizard = new ImportWizard(this);
			// The import replaces the list; a cancelled one leaves the corrected count as it was.
			if(wizard.Import(ref MainList))
				stCorrBarPanel.Text = "Corrected:" + wizard.Corrected.ToString();
			// The total and the counts are refreshed after a cancelled import too.
			stBarCountPanel.Text = "Total:" + MainList.Items.Count.ToString();
			CountList();
		}

		/// <summary>
		/// Exports run only when the licence lets the program save; otherwise the user is asked
		/// to register.
		/// </summary>
		private void ExportDbMenu_Click(object sender, System.EventArgs e)
		{
			if (CanSaveOrSay()) new ExportWizard(this).Export(ref MainList);
		}

		private void ExportExcelMenu_Click(object sender, System.EventArgs e)
		{
			if (CanSaveOrSay()) new ExcelExportWizard(this).Export(ref MainList);
		}

		private void ExportUpdMenu_Click(object sender, System.EventArgs e)
		{
			if (CanSaveOrSay()) new UpdWizard(this).Update(ref MainList);
		}
	}
}
