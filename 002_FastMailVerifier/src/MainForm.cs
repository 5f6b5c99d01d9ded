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

		public VerifierSettings settings;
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
			this.SaveGoodMenu.Index = 1;
			this.SaveGoodMenu.Text = "&Good...";
			this.SaveBadMenu.Index = 2;
			this.SaveBadMenu.Text = "&Bad...";
			this.SaveUnknownMenu.Index = 3;
			this.SaveUnknownMenu.Text = "Un&known...";
			this.SaveUnverifiedMenu.Index = 4;
			this.SaveUnverifiedMenu.Text = "&Unverified...";
			this.SaveBrokenMenu.Index = 5;
			this.SaveBrokenMenu.Text = "B&roken...";
			this.ImportMenu.Index = 2;
			this.ImportMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.ImportDbMenu,
																				 this.ImportWABMenu,
																				 this.ImportEudMenu});
			this.ImportMenu.Text = "&Import";
			this.ImportDbMenu.Index = 0;
			this.ImportDbMenu.Text = "&Database...";
			this.ImportWABMenu.Index = 1;
			this.ImportWABMenu.Text = "&Address book...";
			this.ImportEudMenu.Index = 2;
			this.ImportEudMenu.Text = "&Eudora...";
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
			this.ExportEudMenu.Index = 4;
			this.ExportEudMenu.Text = "&Eudora...";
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
			this.VerifySelectedMenu.Index = 1;
			this.VerifySelectedMenu.Text = "&Selected";
			this.VerifyBadMenu.Index = 2;
			this.VerifyBadMenu.Text = "&Bad";
			this.VerifyGoodMenu.Index = 3;
			this.VerifyGoodMenu.Text = "&Good";
			this.VerifyUnverifiedMenu.Index = 4;
			this.VerifyUnverifiedMenu.Text = "&Unverified";
			this.VerifyUnknownMenu.Index = 5;
			this.VerifyUnknownMenu.Text = "Un&known";
			this.VerifyBrokenMenu.Index = 6;
			this.VerifyBrokenMenu.Text = "B&roken";
			this.sepVerify.Index = 7;
			this.sepVerify.Text = "-";
			this.StopMenu.Index = 8;
			this.StopMenu.Text = "S&top";
			this.ToolsMenu.Index = 2;
			this.ToolsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				 this.SearchMenu,
																				 this.OptionsMenu});
			this.ToolsMenu.Text = "&Tools";
			this.SearchMenu.Index = 0;
			this.SearchMenu.Text = "&Search files...";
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
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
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
			sortAscending = crt == sortCrt ? !sortAscending : true;
			sortCrt = crt;
			MainList.ListViewItemSorter = new ListViewComparer(sortCrt, sortAscending);
			MainList.Sort();
		}

		private void MainList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete) DeleteSelected();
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
			if(MainList.SelectedItems.Count == 0) return;
			if(settings.AskDeleteConfirmation && 
				MessageBox.Show(this, "Delete " + MainList.SelectedItems.Count.ToString() + " selected address(es)?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			MainList.BeginUpdate();
			foreach(ListViewItem item in MainList.SelectedItems)
				MainList.Items.Remove(item);
			MainList.EndUpdate();
			stBarCountPanel.Text = "Total:" + MainList.Items.Count.ToString();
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
			settings = args.settings;
			ItemData.settings = settings;
			settings.Save();
			foreach(ListViewItem item in MainList.Items)
				((ItemData)item.Tag).Result = ((ItemData)item.Tag).Result;
		}

		private void ExitMenu_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Exports run only when the licence lets the program save; otherwise the user is asked
		/// to register.
		/// </summary>
		private bool CanExport()
		{
			if (!registration.CanSave) registration.YouCantSaveMessage();
			return registration.CanSave;
		}

		private void ExportDbMenu_Click(object sender, System.EventArgs e)
		{
			if (CanExport()) new ExportWizard(this).Export(ref MainList);
		}

		private void ExportExcelMenu_Click(object sender, System.EventArgs e)
		{
			if (CanExport()) new ExcelExportWizard(this).Export(ref MainList);
		}

		private void ExportUpdMenu_Click(object sender, System.EventArgs e)
		{
			if (CanExport()) new UpdWizard(this).Update(ref MainList);
		}
	}
}
