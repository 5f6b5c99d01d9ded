/*
 * A tabbed form that edits a VerifierSettings object across General, Connection, Proxy and Color
 * schema pages. The caller assigns settings before the form loads. Options_Load then copies it
 * into the controls and works out which proxy controls are enabled. Apply, reached from Ok or
 * Apply, checks the proxy port, copies the other controls back into settings and passes them to
 * the ApplyClick subscribers. The colour buttons, the default-schema button and the Enable colors
 * box write their colours into settings and the preview list as soon as they change. The DNS check
 * box can fill the DNS fields from the system's TCP/IP settings, choosing a helper by the Windows
 * major version.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace FastMailVerifier
{
	/// <summary>
	/// Options dialog of the verifier.
	/// </summary>
	public class Options : System.Windows.Forms.Form
	
	{
		/// <summary>
		/// Signature of ApplyClick subscribers; Apply builds args from settings once the controls
		/// have been copied in.
		/// </summary>
		public delegate void ApplyHandler(object sender, ApplyArgs args);
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.Button OkBtn;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Button ApplyBtn;
		private System.Windows.Forms.Button HelpBtn;
		private System.Windows.Forms.TabPage GeneralPage;
		private System.Windows.Forms.CheckBox AskDeleteCheck;
		private System.Windows.Forms.CheckBox DisVisCheck;
		private System.Windows.Forms.CheckBox PauseMissConCheck;
		private System.Windows.Forms.CheckBox SoundCheck;
		private System.Windows.Forms.CheckBox DisLogCheck;
		private System.Windows.Forms.CheckBox DisComCheck;
		private System.Windows.Forms.TabPage DNSPage;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox MailFrom;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox DomainForHelo;
		private System.Windows.Forms.Label DNSText;
		private System.Windows.Forms.CheckBox DNSTCPIPCheck;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox SecDNS;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox PrDNS;
		private System.Windows.Forms.TabPage ProxyPage;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label PortLab;
		private System.Windows.Forms.TextBox ProxyPortBox;
		private System.Windows.Forms.Label AddressLab;
		private System.Windows.Forms.TextBox ProxyAddressBox;
		private System.Windows.Forms.CheckBox UseProxyCheck;
		private System.Windows.Forms.TabPage ColorPage;
		private System.Windows.Forms.TabControl OptionsTab;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Label PaswLab;
		private System.Windows.Forms.TextBox ProxyPswBox;
		private System.Windows.Forms.Label UserLab;
		private System.Windows.Forms.TextBox ProxyUserBox;
		private System.Windows.Forms.CheckBox UseAuthCheck;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button UnverifiedColBtn;
		private System.Windows.Forms.Button GoodColBtn;
		private System.Windows.Forms.Button BrokenColBtn;
		private System.Windows.Forms.Button BadColBtn;
		private System.Windows.Forms.Button UnknownColBtn;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.ListView PreviewList;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Button DefaultBtn;
		private System.Windows.Forms.CheckBox EnaColCheck;

		/// <summary>
		/// Read by Options_Load and written by Apply and the colour handlers, so it must be
		/// assigned before the form loads; Options_Load reads its members directly.
		/// </summary>
		public VerifierSettings settings;
		/// <summary>
		/// Holds the ApplyClick subscribers; Apply invokes it directly.
		/// </summary>
		private ApplyHandler eh; 

		public Options()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Options));
			this.OkBtn = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.ApplyBtn = new System.Windows.Forms.Button();
			this.HelpBtn = new System.Windows.Forms.Button();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.GeneralPage = new System.Windows.Forms.TabPage();
			this.PauseMissConCheck = new System.Windows.Forms.CheckBox();
			this.DisLogCheck = new System.Windows.Forms.CheckBox();
			this.AskDeleteCheck = new System.Windows.Forms.CheckBox();
			this.SoundCheck = new System.Windows.Forms.CheckBox();
			this.DisComCheck = new System.Windows.Forms.CheckBox();
			this.DisVisCheck = new System.Windows.Forms.CheckBox();
			this.DNSPage = new System.Windows.Forms.TabPage();
			this.label7 = new System.Windows.Forms.Label();
			this.MailFrom = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.DomainForHelo = new System.Windows.Forms.TextBox();
			this.DNSText = new System.Windows.Forms.Label();
			this.DNSTCPIPCheck = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.SecDNS = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.PrDNS = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.ProxyPage = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.PaswLab = new System.Windows.Forms.Label();
			this.ProxyPswBox = new System.Windows.Forms.TextBox();
			this.UserLab = new System.Windows.Forms.Label();
			this.ProxyUserBox = new System.Windows.Forms.TextBox();
			this.UseAuthCheck = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.PortLab = new System.Windows.Forms.Label();
			this.ProxyPortBox = new System.Windows.Forms.TextBox();
			this.AddressLab = new System.Windows.Forms.Label();
			this.ProxyAddressBox = new System.Windows.Forms.TextBox();
			this.UseProxyCheck = new System.Windows.Forms.CheckBox();
			this.ColorPage = new System.Windows.Forms.TabPage();
			this.DefaultBtn = new System.Windows.Forms.Button();
			this.PreviewList = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.EnaColCheck = new System.Windows.Forms.CheckBox();
			this.UnknownColBtn = new System.Windows.Forms.Button();
			this.BadColBtn = new System.Windows.Forms.Button();
			this.BrokenColBtn = new System.Windows.Forms.Button();
			this.GoodColBtn = new System.Windows.Forms.Button();
			this.UnverifiedColBtn = new System.Windows.Forms.Button();
			this.OptionsTab = new System.Windows.Forms.TabControl();
			this.GeneralPage.SuspendLayout();
			this.DNSPage.SuspendLayout();
			this.ProxyPage.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.ColorPage.SuspendLayout();
			this.OptionsTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// OkBtn
			// 
			this.OkBtn.Location = new System.Drawing.Point(32, 312);
			this.OkBtn.Name = "OkBtn";
			this.OkBtn.Size = new System.Drawing.Size(72, 24);
			this.OkBtn.TabIndex = 11;
			this.OkBtn.Text = "Ok";
			this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Location = new System.Drawing.Point(117, 312);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(72, 24);
			this.CancelBtn.TabIndex = 12;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// ApplyBtn
			// 
			this.ApplyBtn.Location = new System.Drawing.Point(202, 312);
			this.ApplyBtn.Name = "ApplyBtn";
			this.ApplyBtn.Size = new System.Drawing.Size(72, 24);
			this.ApplyBtn.TabIndex = 13;
			this.ApplyBtn.Text = "Apply";
			this.ApplyBtn.Click += new System.EventHandler(this.ApplyBtn_Click);
			// 
			// HelpBtn
			// 
			this.HelpBtn.Location = new System.Drawing.Point(287, 312);
			this.HelpBtn.Name = "HelpBtn";
			this.HelpBtn.Size = new System.Drawing.Size(72, 24);
			this.HelpBtn.TabIndex = 14;
			this.HelpBtn.Text = "Help";
			// 
			// colorDialog
			// 
			this.colorDialog.FullOpen = true;
			// 
			// GeneralPage
			// 
			this.GeneralPage.Controls.Add(this.PauseMissConCheck);
			this.GeneralPage.Controls.Add(this.DisLogCheck);
			this.GeneralPage.Controls.Add(this.AskDeleteCheck);
			this.GeneralPage.Controls.Add(this.SoundCheck);
			this.GeneralPage.Controls.Add(this.DisComCheck);
			this.GeneralPage.Controls.Add(this.DisVisCheck);
			this.GeneralPage.Location = new System.Drawing.Point(4, 22);
			this.GeneralPage.Name = "GeneralPage";
			this.GeneralPage.Size = new System.Drawing.Size(384, 278);
			this.GeneralPage.TabIndex = 0;
			this.GeneralPage.Text = "General";
			// 
			// PauseMissConCheck
			// 
			this.PauseMissConCheck.Checked = true;
			this.PauseMissConCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.PauseMissConCheck.Location = new System.Drawing.Point(16, 104);
			this.PauseMissConCheck.Name = "PauseMissConCheck";
			this.PauseMissConCheck.Size = new System.Drawing.Size(200, 16);
			this.PauseMissConCheck.TabIndex = 8;
			this.PauseMissConCheck.Text = "Pause when connection is missing";
			// 
			// DisLogCheck
			// 
			this.DisLogCheck.Location = new System.Drawing.Point(16, 80);
			this.DisLogCheck.Name = "DisLogCheck";
			this.DisLogCheck.Size = new System.Drawing.Size(152, 16);
			this.DisLogCheck.TabIndex = 6;
			this.DisLogCheck.Text = "Disable log";
			// 
			// AskDeleteCheck
			// 
			this.AskDeleteCheck.Checked = true;
			this.AskDeleteCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.AskDeleteCheck.Location = new System.Drawing.Point(16, 152);
			this.AskDeleteCheck.Name = "AskDeleteCheck";
			this.AskDeleteCheck.Size = new System.Drawing.Size(200, 16);
			this.AskDeleteCheck.TabIndex = 10;
			this.AskDeleteCheck.Text = "Ask confirmation to delete items";
			// 
			// SoundCheck
			// 
			this.SoundCheck.Checked = true;
			this.SoundCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.SoundCheck.Location = new System.Drawing.Point(16, 32);
			this.SoundCheck.Name = "SoundCheck";
			this.SoundCheck.Size = new System.Drawing.Size(152, 16);
			this.SoundCheck.TabIndex = 7;
			this.SoundCheck.Text = "Sound on finish";
			// 
			// DisComCheck
			// 
			this.DisComCheck.Location = new System.Drawing.Point(16, 56);
			this.DisComCheck.Name = "DisComCheck";
			this.DisComCheck.Size = new System.Drawing.Size(152, 16);
			this.DisComCheck.TabIndex = 5;
			this.DisComCheck.Text = "Disable comments";
			// 
			// DisVisCheck
			// 
			this.DisVisCheck.Location = new System.Drawing.Point(16, 128);
			this.DisVisCheck.Name = "DisVisCheck";
			this.DisVisCheck.Size = new System.Drawing.Size(176, 16);
			this.DisVisCheck.TabIndex = 9;
			this.DisVisCheck.Text = "Disable processing visibility";
			// 
			// DNSPage
			// 
			this.DNSPage.Controls.Add(this.label7);
			this.DNSPage.Controls.Add(this.MailFrom);
			this.DNSPage.Controls.Add(this.label6);
			this.DNSPage.Controls.Add(this.DomainForHelo);
			this.DNSPage.Controls.Add(this.DNSText);
			this.DNSPage.Controls.Add(this.DNSTCPIPCheck);
			this.DNSPage.Controls.Add(this.label3);
			this.DNSPage.Controls.Add(this.SecDNS);
			this.DNSPage.Controls.Add(this.label4);
			this.DNSPage.Controls.Add(this.PrDNS);
			this.DNSPage.Controls.Add(this.groupBox1);
			this.DNSPage.Controls.Add(this.groupBox3);
			this.DNSPage.Location = new System.Drawing.Point(4, 22);
			this.DNSPage.Name = "DNSPage";
			this.DNSPage.Size = new System.Drawing.Size(384, 278);
			this.DNSPage.TabIndex = 5;
			this.DNSPage.Text = "Connection";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 204);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(124, 16);
			this.label7.TabIndex = 11;
			this.label7.Text = "Address in MAIL FROM ";
			// 
			// MailFrom
			// 
			this.MailFrom.Location = new System.Drawing.Point(16, 228);
			this.MailFrom.Name = "MailFrom";
			this.MailFrom.Size = new System.Drawing.Size(136, 20);
			this.MailFrom.TabIndex = 10;
			this.MailFrom.Text = "";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(224, 204);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(104, 16);
			this.label6.TabIndex = 9;
			this.label6.Text = "Domain for HELO";
			// 
			// DomainForHelo
			// 
			this.DomainForHelo.Location = new System.Drawing.Point(224, 228);
			this.DomainForHelo.Name = "DomainForHelo";
			this.DomainForHelo.Size = new System.Drawing.Size(140, 20);
			this.DomainForHelo.TabIndex = 8;
			this.DomainForHelo.Text = "";
			// 
			// DNSText
			// 
			this.DNSText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.DNSText.Location = new System.Drawing.Point(16, 96);
			this.DNSText.Name = "DNSText";
			this.DNSText.Size = new System.Drawing.Size(312, 68);
			this.DNSText.TabIndex = 7;
			// 
			// DNSTCPIPCheck
			// 
			this.DNSTCPIPCheck.Location = new System.Drawing.Point(16, 72);
			this.DNSTCPIPCheck.Name = "DNSTCPIPCheck";
			this.DNSTCPIPCheck.Size = new System.Drawing.Size(152, 20);
			this.DNSTCPIPCheck.TabIndex = 6;
			this.DNSTCPIPCheck.Text = "DNS from TCPIP settings";
			this.DNSTCPIPCheck.CheckedChanged += new System.EventHandler(this.DNSTCPIPCheck_CheckedChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(208, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(124, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Secondary DNS";
			// 
			// SecDNS
			// 
			this.SecDNS.Location = new System.Drawing.Point(208, 44);
			this.SecDNS.Name = "SecDNS";
			this.SecDNS.Size = new System.Drawing.Size(112, 20);
			this.SecDNS.TabIndex = 4;
			this.SecDNS.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 24);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(104, 16);
			this.label4.TabIndex = 3;
			this.label4.Text = "Primary DNS";
			// 
			// PrDNS
			// 
			this.PrDNS.Location = new System.Drawing.Point(16, 44);
			this.PrDNS.Name = "PrDNS";
			this.PrDNS.Size = new System.Drawing.Size(112, 20);
			this.PrDNS.TabIndex = 2;
			this.PrDNS.Text = "";
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(368, 168);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "DNS settings";
			// 
			// groupBox3
			// 
			this.groupBox3.Location = new System.Drawing.Point(8, 184);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(368, 76);
			this.groupBox3.TabIndex = 13;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "SMTP settings";
			// 
			// ProxyPage
			// 
			this.ProxyPage.Controls.Add(this.groupBox4);
			this.ProxyPage.Controls.Add(this.groupBox2);
			this.ProxyPage.Controls.Add(this.UseProxyCheck);
			this.ProxyPage.Location = new System.Drawing.Point(4, 22);
			this.ProxyPage.Name = "ProxyPage";
			this.ProxyPage.Size = new System.Drawing.Size(384, 278);
			this.ProxyPage.TabIndex = 4;
			this.ProxyPage.Text = "Proxy";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.PaswLab);
			this.groupBox4.Controls.Add(this.ProxyPswBox);
			this.groupBox4.Controls.Add(this.UserLab);
			this.groupBox4.Controls.Add(this.ProxyUserBox);
			this.groupBox4.Controls.Add(this.UseAuthCheck);
			this.groupBox4.Location = new System.Drawing.Point(8, 108);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(368, 124);
			this.groupBox4.TabIndex = 3;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Authentication";
			// 
			// PaswLab
			// 
			this.PaswLab.Location = new System.Drawing.Point(12, 88);
			this.PaswLab.Name = "PaswLab";
			this.PaswLab.Size = new System.Drawing.Size(76, 16);
			this.PaswLab.TabIndex = 18;
			this.PaswLab.Text = "Password:";
			// 
			// ProxyPswBox
			// 
			this.ProxyPswBox.Enabled = false;
			this.ProxyPswBox.Location = new System.Drawing.Point(92, 88);
			this.ProxyPswBox.Name = "ProxyPswBox";
			this.ProxyPswBox.Size = new System.Drawing.Size(112, 20);
			this.ProxyPswBox.TabIndex = 17;
			this.ProxyPswBox.Text = "";
			// 
			// UserLab
			// 
			this.UserLab.Location = new System.Drawing.Point(12, 56);
			this.UserLab.Name = "UserLab";
			this.UserLab.Size = new System.Drawing.Size(76, 16);
			this.UserLab.TabIndex = 16;
			this.UserLab.Text = "User name:";
			// 
			// ProxyUserBox
			// 
			this.ProxyUserBox.Enabled = false;
			this.ProxyUserBox.Location = new System.Drawing.Point(92, 56);
			this.ProxyUserBox.Name = "ProxyUserBox";
			this.ProxyUserBox.Size = new System.Drawing.Size(112, 20);
			this.ProxyUserBox.TabIndex = 15;
			this.ProxyUserBox.Text = "";
			// 
			// UseAuthCheck
			// 
			this.UseAuthCheck.Location = new System.Drawing.Point(12, 24);
			this.UseAuthCheck.Name = "UseAuthCheck";
			this.UseAuthCheck.Size = new System.Drawing.Size(192, 20);
			this.UseAuthCheck.TabIndex = 14;
			this.UseAuthCheck.Text = "Using RFC1929 authentication";
			this.UseAuthCheck.CheckedChanged += new System.EventHandler(this.UseAuthCheck_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.PortLab);
			this.groupBox2.Controls.Add(this.ProxyPortBox);
			this.groupBox2.Controls.Add(this.AddressLab);
			this.groupBox2.Controls.Add(this.ProxyAddressBox);
			this.groupBox2.Location = new System.Drawing.Point(8, 32);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(368, 68);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Socks5 proxy settings";
			// 
			// PortLab
			// 
			this.PortLab.Location = new System.Drawing.Point(208, 20);
			this.PortLab.Name = "PortLab";
			this.PortLab.Size = new System.Drawing.Size(28, 16);
			this.PortLab.TabIndex = 8;
			this.PortLab.Text = "Port:";
			// 
			// ProxyPortBox
			// 
			this.ProxyPortBox.Enabled = false;
			this.ProxyPortBox.Location = new System.Drawing.Point(244, 20);
			this.ProxyPortBox.Name = "ProxyPortBox";
			this.ProxyPortBox.Size = new System.Drawing.Size(48, 20);
			this.ProxyPortBox.TabIndex = 7;
			this.ProxyPortBox.Text = "";
			// 
			// AddressLab
			// 
			this.AddressLab.Location = new System.Drawing.Point(8, 20);
			this.AddressLab.Name = "AddressLab";
			this.AddressLab.Size = new System.Drawing.Size(80, 16);
			this.AddressLab.TabIndex = 6;
			this.AddressLab.Text = "Proxy address:";
			// 
			// ProxyAddressBox
			// 
			this.ProxyAddressBox.Enabled = false;
			this.ProxyAddressBox.Location = new System.Drawing.Point(88, 20);
			this.ProxyAddressBox.Name = "ProxyAddressBox";
			this.ProxyAddressBox.Size = new System.Drawing.Size(112, 20);
			this.ProxyAddressBox.TabIndex = 5;
			this.ProxyAddressBox.Text = "";
			// 
			// UseProxyCheck
			// 
			this.UseProxyCheck.Location = new System.Drawing.Point(12, 8);
			this.UseProxyCheck.Name = "UseProxyCheck";
			this.UseProxyCheck.Size = new System.Drawing.Size(188, 20);
			this.UseProxyCheck.TabIndex = 1;
			this.UseProxyCheck.Text = "Use socks5 proxy server";
			this.UseProxyCheck.CheckedChanged += new System.EventHandler(this.UseProxyCheck_CheckedChanged);
			// 
			// ColorPage
			// 
			this.ColorPage.Controls.Add(this.DefaultBtn);
			this.ColorPage.Controls.Add(this.PreviewList);
			this.ColorPage.Controls.Add(this.groupBox5);
			this.ColorPage.Controls.Add(this.EnaColCheck);
			this.ColorPage.Controls.Add(this.UnknownColBtn);
			this.ColorPage.Controls.Add(this.BadColBtn);
			this.ColorPage.Controls.Add(this.BrokenColBtn);
			this.ColorPage.Controls.Add(this.GoodColBtn);
			this.ColorPage.Controls.Add(this.UnverifiedColBtn);
			this.ColorPage.Location = new System.Drawing.Point(4, 22);
			this.ColorPage.Name = "ColorPage";
			this.ColorPage.Size = new System.Drawing.Size(384, 278);
			this.ColorPage.TabIndex = 6;
			this.ColorPage.Text = "Color schema";
			// 
			// DefaultBtn
			// 
			this.DefaultBtn.BackColor = System.Drawing.SystemColors.Control;
			this.DefaultBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.DefaultBtn.Location = new System.Drawing.Point(36, 244);
			this.DefaultBtn.Name = "DefaultBtn";
			this.DefaultBtn.Size = new System.Drawing.Size(108, 24);
			this.DefaultBtn.TabIndex = 27;
			this.DefaultBtn.Text = "Default schema";
			this.DefaultBtn.Click += new System.EventHandler(this.DefaultBtn_Click);
			// 
			// PreviewList
			// 
			this.PreviewList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader1,
																						  this.columnHeader2});
			this.PreviewList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
					new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
																													   new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "user1@mail.example", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204))))}, -1),
					new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
																													   new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "user2@mail.example", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204))))}, -1),
					new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
																													   new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "user3@mail.example", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204))))}, -1),
					new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
																													   new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "user4@mail.example", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204))))}, -1),
					new System.Windows.Forms.ListViewItem(new System.Windows.Forms.ListViewItem.ListViewSubItem[] {
																													   new System.Windows.Forms.ListViewItem.ListViewSubItem(null, "user5@mail.example", System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204))))}, -1)});
			this.PreviewList.Location = new System.Drawing.Point(36, 140);
			this.PreviewList.Name = "PreviewList";
			this.PreviewList.Size = new System.Drawing.Size(324, 96);
			this.PreviewList.TabIndex = 26;
			this.PreviewList.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Email";
			this.columnHeader1.Width = 160;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Result";
			this.columnHeader2.Width = 160;
			// 
			// groupBox5
			// 
			this.groupBox5.Location = new System.Drawing.Point(0, 32);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(388, 4);
			this.groupBox5.TabIndex = 25;
			this.groupBox5.TabStop = false;
			// 
			// EnaColCheck
			// 
			this.EnaColCheck.Checked = true;
			this.EnaColCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.EnaColCheck.Location = new System.Drawing.Point(20, 12);
			this.EnaColCheck.Name = "EnaColCheck";
			this.EnaColCheck.Size = new System.Drawing.Size(176, 16);
			this.EnaColCheck.TabIndex = 19;
			this.EnaColCheck.Text = "Enable colors";
			this.EnaColCheck.CheckedChanged += new System.EventHandler(this.EnaColCheck_CheckedChanged);
			// 
			// UnknownColBtn
			// 
			this.UnknownColBtn.BackColor = System.Drawing.SystemColors.Window;
			this.UnknownColBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.UnknownColBtn.Location = new System.Drawing.Point(176, 76);
			this.UnknownColBtn.Name = "UnknownColBtn";
			this.UnknownColBtn.Size = new System.Drawing.Size(108, 24);
			this.UnknownColBtn.TabIndex = 18;
			this.UnknownColBtn.Text = "Unknown";
			this.UnknownColBtn.Click += new System.EventHandler(this.UnknownColBtn_Click);
			// 
			// BadColBtn
			// 
			this.BadColBtn.BackColor = System.Drawing.SystemColors.Window;
			this.BadColBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BadColBtn.Location = new System.Drawing.Point(176, 44);
			this.BadColBtn.Name = "BadColBtn";
			this.BadColBtn.Size = new System.Drawing.Size(108, 24);
			this.BadColBtn.TabIndex = 17;
			this.BadColBtn.Text = "Email is invalid";
			this.BadColBtn.Click += new System.EventHandler(this.BadColBtn_Click);
			// 
			// BrokenColBtn
			// 
			this.BrokenColBtn.BackColor = System.Drawing.SystemColors.Window;
			this.BrokenColBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BrokenColBtn.Location = new System.Drawing.Point(36, 108);
			this.BrokenColBtn.Name = "BrokenColBtn";
			this.BrokenColBtn.Size = new System.Drawing.Size(108, 24);
			this.BrokenColBtn.TabIndex = 15;
			this.BrokenColBtn.Text = "Broken by timeout";
			this.BrokenColBtn.Click += new System.EventHandler(this.BrokenColBtn_Click);
			// 
			// GoodColBtn
			// 
			this.GoodColBtn.BackColor = System.Drawing.SystemColors.Window;
			this.GoodColBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.GoodColBtn.Location = new System.Drawing.Point(36, 76);
			this.GoodColBtn.Name = "GoodColBtn";
			this.GoodColBtn.Size = new System.Drawing.Size(108, 24);
			this.GoodColBtn.TabIndex = 14;
			this.GoodColBtn.Text = "Email is Ok";
			this.GoodColBtn.Click += new System.EventHandler(this.GoodColBtn_Click);
			// 
			// UnverifiedColBtn
			// 
			this.UnverifiedColBtn.BackColor = System.Drawing.SystemColors.Window;
			this.UnverifiedColBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.UnverifiedColBtn.Location = new System.Drawing.Point(36, 44);
			this.UnverifiedColBtn.Name = "UnverifiedColBtn";
			this.UnverifiedColBtn.Size = new System.Drawing.Size(108, 24);
			this.UnverifiedColBtn.TabIndex = 13;
			this.UnverifiedColBtn.Text = "Unverified";
			this.UnverifiedColBtn.Click += new System.EventHandler(this.ColorBtn_Click);
			// 
			// OptionsTab
			// 
			this.OptionsTab.Controls.Add(this.GeneralPage);
			this.OptionsTab.Controls.Add(this.DNSPage);
			this.OptionsTab.Controls.Add(this.ProxyPage);
			this.OptionsTab.Controls.Add(this.ColorPage);
			this.OptionsTab.Dock = System.Windows.Forms.DockStyle.Top;
			this.OptionsTab.ItemSize = new System.Drawing.Size(49, 18);
			this.OptionsTab.Name = "OptionsTab";
			this.OptionsTab.SelectedIndex = 0;
			this.OptionsTab.Size = new System.Drawing.Size(392, 304);
			this.OptionsTab.TabIndex = 0;
			// 
			// Options
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 341);
			this.Controls.Add(this.HelpBtn);
			this.Controls.Add(this.ApplyBtn);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.OkBtn);
			this.Controls.Add(this.OptionsTab);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Options";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.Load += new System.EventHandler(this.Options_Load);
			this.GeneralPage.ResumeLayout(false);
			this.DNSPage.ResumeLayout(false);
			this.ProxyPage.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ColorPage.ResumeLayout(false);
			this.OptionsTab.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
		}

		private void button5_Click(object sender, System.EventArgs e)
		{
			colorDialog.ShowDialog();
  
		}

		/// <summary>
		/// Closes only when Apply took the settings, so a refused proxy port keeps the dialog open.
		/// </summary>
		private void OkBtn_Click(object sender, System.EventArgs e)
		{
			if(Apply()) Close();
		}

		/// <summary>
		/// Copies settings into the controls when the form first loads.
		/// </summary>
		private void Options_Load(object sender, System.EventArgs e)
		{
			//Common page
			SoundCheck.Checked = settings.PlayBell;
			DisComCheck.Checked = settings.CommentOff;
			DisLogCheck.Checked = settings.LogOff;
			PauseMissConCheck.Checked = settings.PauseOnDisconnet;
			//DNS
			DomainForHelo.Text = settings.DomainForHELO;
			MailFrom.Text = settings.MAILFROMAddress;
			PrDNS.Text = settings.PrimaryDNS;
			SecDNS.Text = settings.SecondaryDNS;
			// Set after PrDNS and SecDNS are filled. The designer starts this box unchecked, so a
			// true value raises DNSTCPIPCheck_CheckedChanged, which replaces the stored addresses
			// with those found in TCP/IP settings.
			DNSTCPIPCheck.Checked = settings.DNSfromTCPIP;
			//Color
			// Unchecking raises EnaColCheck_CheckedChanged, which turns the colour buttons off and
			// stores white, as the stored colours already are when colours are off.
			EnaColCheck.Checked = settings.EnableColors;
			// The designer starts EnaColCheck checked, so a true EnableColors raises no event and
			// the stored colours below are shown unchanged.
			this.UnverifiedColBtn.BackColor	= Color.FromArgb(settings.UnverifiedColor);
			PreviewList.Items[0].BackColor=Color.FromArgb(settings.UnverifiedColor);
			GoodColBtn.BackColor	= Color.FromArgb(settings.GoodColor);
			PreviewList.Items[1].BackColor=Color.FromArgb(settings.GoodColor);
			BrokenColBtn.BackColor	= Color.FromArgb(settings.BrokenColor);
			PreviewList.Items[2].BackColor=Color.FromArgb(settings.BrokenColor);
			BadColBtn.BackColor		= Color.FromArgb(settings.BadColor);
			PreviewList.Items[3].BackColor=Color.FromArgb(settings.BadColor);
			UnknownColBtn.BackColor	= Color.FromArgb(settings.UnknownColor);
			PreviewList.Items[4].BackColor=Color.FromArgb(settings.UnknownColor);
			DisVisCheck.Checked		= settings.DisableVisibility;
			AskDeleteCheck.Checked	= settings.AskDeleteConfirmation;
			//Proxy
			UseProxyCheck.Checked	= settings.UseProxy;
			ProxyAddressBox.Text	= settings.ProxyAddress;
			// Shown as text; Apply parses it back and keeps the form open if it is not a valid
			// port.
			ProxyPortBox.Text		= settings.ProxyPort.ToString();
			UseAuthCheck.Checked	= settings.UseProxyAuthentication;
			ProxyUserBox.Text		= settings.ProxyUsername;
			ProxyPswBox.Text		= settings.ProxyPassword;
			//Read flags
			ProxyAddressBox.Enabled=UseProxyCheck.Checked;
			ProxyPortBox.Enabled=UseProxyCheck.Checked;
			UseAuthCheck.Enabled=UseProxyCheck.Checked;
			ProxyUserBox.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
			ProxyPswBox.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
			AddressLab.Enabled=UseProxyCheck.Checked;
			PortLab.Enabled=UseProxyCheck.Checked;
			UserLab.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
			PaswLab.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
		}

		/// <summary>
		/// Address, port and the auth box follow the proxy box. The user and password fields need
		/// proxy and auth both checked: proxy on with auth off leaves them disabled.
		/// </summary>
		private void UseProxyCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			ProxyAddressBox.Enabled=UseProxyCheck.Checked;
			AddressLab.Enabled=UseProxyCheck.Checked;
			ProxyPortBox.Enabled=UseProxyCheck.Checked;
			PortLab.Enabled=UseProxyCheck.Checked;
			UseAuthCheck.Enabled=UseProxyCheck.Checked;
			ProxyUserBox.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
			ProxyPswBox.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;

		}

		/// <summary>
		/// Applies the same two-box rule to the user and password fields and their labels.
		/// </summary>
		private void UseAuthCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			ProxyUserBox.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
			UserLab.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
			ProxyPswBox.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
			PaswLab.Enabled=UseProxyCheck.Checked && UseAuthCheck.Checked;
		}

		/// <summary>
		/// Closes without copying the controls into settings, but colour and EnableColors changes
		/// were already stored by their handlers.
		/// </summary>
		private void CancelBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void ApplyBtn_Click(object sender, System.EventArgs e)
		{
			// The result is ignored: the form stays open either way, and a bad port has already
			// shown its message.
			Apply();
		}

		/// <summary>
		/// Copies the controls into settings and hands them to the ApplyClick handlers. Colours and
		/// EnableColors are not copied here; their own handlers write settings as soon as they
		/// change. A proxy port that is not a number from 0 to 65535 is refused before anything
		/// is copied, and false is returned.
		/// </summary>
		private bool Apply()
		{
			ushort port;
			// Parsing into ushort bounds the range: "1080" gives 1080, while "", "-1" or "70000"
			// fail. The box is checked even when the proxy is off.
			if(!ushort.TryParse(ProxyPortBox.Text, out port))
			{
				MessageBox.Show(this, "Proxy port must be a number from 0 to 65535!",
					"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			//Common page
			settings.PlayBell = SoundCheck.Checked;
			settings.CommentOff = DisComCheck.Checked;
			settings.LogOff = DisLogCheck.Checked;
			settings.PauseOnDisconnet = PauseMissConCheck.Checked;
			//Dns
			settings.DomainForHELO=this.DomainForHelo.Text;
			settings.MAILFROMAddress=this.MailFrom.Text;
			//Letter processing
			settings.DisableVisibility=this.DisVisCheck.Checked; 
			settings.AskDeleteConfirmation=this.AskDeleteCheck.Checked; 
			//Proxy
			settings.UseProxy=UseProxyCheck.Checked;
			settings.ProxyAddress=ProxyAddressBox.Text;
			settings.ProxyPort=port;
			settings.UseProxyAuthentication=UseAuthCheck.Checked;
			settings.ProxyUsername=ProxyUserBox.Text;
			settings.ProxyPassword=ProxyPswBox.Text;
			//Apply
			settings.DNSfromTCPIP = DNSTCPIPCheck.Checked;
			// An empty DNS field gets a fixed fallback address, written back into the box as well
			// as into settings.
			if(PrDNS.Text.Equals("")) PrDNS.Text="38.8.48.2";
			if(SecDNS.Text.Equals(""))SecDNS.Text="204.101.251.2";
			settings.PrimaryDNS=PrDNS.Text;
			settings.SecondaryDNS=SecDNS.Text;


			// Each subscriber receives the form as sender and an ApplyArgs built from settings.
			eh(this,new ApplyArgs(settings));
			return true;
		}

		//for Windows versions before 2000
		private ArrayList GetDNS()
		{
			SMTPHelper.Dns d = new SMTPHelper.Dns();
			return d.GetDnsServers();
		}

		//for Windows 2000 and later
		private ArrayList GetDNS5()
		{
			DNSHelper5.Dns d = new DNSHelper5.Dns();
			return d.GetDnsServers();
		}

		private void SetDNS(string Dns)
		{
			// Gives the address to a new helper's DefaultDns and also stores it in the static
			// SMTPMailer.ipAddrStr, which keeps it beyond this form.
			SMTPHelper.Dns d = new SMTPHelper.Dns();
			d.DefaultDns = Dns;
			LNetwork.SMTP.SMTPMailer.ipAddrStr=Dns;
		}
		
		private void SetDNS5(string Dns)
		{
			// Same as SetDNS but through the DNSHelper5 helper.
			DNSHelper5.Dns d = new DNSHelper5.Dns();
			d.DefaultDns = Dns;
			LNetwork.SMTP.SMTPMailer.ipAddrStr=Dns;
		}


		/// <summary>
		/// Does work only when the box becomes checked; unchecking leaves the DNS fields and the
		/// message as they are. A major version below 5 picks GetDNS and SetDNS, otherwise the
		/// DNSHelper5 pair.
		/// </summary>
		private void DNSTCPIPCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			if(DNSTCPIPCheck.Checked)
			{
				// Entries are cast to string: the first becomes the primary, the second the
				// secondary.
				ArrayList DNSArray;
				if(Environment.OSVersion.Version.Major <5) DNSArray = GetDNS(); else
                    DNSArray = GetDNS5();
				
				// No servers: both fields take fallback addresses, the message asks the user to
				// connect, and the primary is passed to SetDNS before returning.
				if(DNSArray.Count==0)
				{
					PrDNS.Text="38.8.48.2";
					DNSText.Text="The program did not find any DNS server addresses in TCP/IP settings. If you are Dial-Up user, please connect to Internet.";
					SecDNS.Text="204.101.251.2";
					if(Environment.OSVersion.Version.Major <5) SetDNS(PrDNS.Text); else
                        SetDNS5(PrDNS.Text);
					return;
				}

				// First entry empty: only the primary falls back and is passed to SetDNS; the
				// secondary is still taken from the list below if a second entry exists.
				if(((string)DNSArray[0]).Equals("")) 
				{
					PrDNS.Text="38.8.48.2";
					DNSText.Text="The program did not find any DNS server addresses in TCP/IP settings. If you are Dial-Up user, please connect to Internet.";
					if(Environment.OSVersion.Version.Major <5) SetDNS(PrDNS.Text); else
                        SetDNS5(PrDNS.Text);
				}
				else
				{
					DNSText.Text="The program found DNS servers in TCP/IP settings and will use it in verification process.";
					PrDNS.Text=(string)DNSArray[0];
				}

				// A list with one non-empty entry gives that entry as primary and the fallback as
				// secondary; with two or more entries, the first two are used and the rest are
				// ignored.
				if(DNSArray.Count>1)
					SecDNS.Text =(string)DNSArray[1];
				else SecDNS.Text="204.101.251.2";
			}
			
		}

		/// <summary>
		/// Handles the Unverified button. Each colour handler shares colorDialog and, only on OK,
		/// updates the button, the ARGB int in settings and the matching preview row. Preview rows
		/// follow the designer's item order: 0 Unverified, 1 Good, 2 Broken, 3 Bad, 4 Unknown.
		/// </summary>
		private void ColorBtn_Click(object sender, System.EventArgs e)
		{
		
			DialogResult DR=colorDialog.ShowDialog(this);
			if(DR==DialogResult.OK)
			{
				this.UnverifiedColBtn.BackColor		=colorDialog.Color;
				settings.UnverifiedColor			=colorDialog.Color.ToArgb();
				PreviewList.Items[0].BackColor=colorDialog.Color;

			}
		}

		/// <summary>
		/// Good colour, preview row 1; a cancelled dialog changes nothing.
		/// </summary>
		private void GoodColBtn_Click(object sender, System.EventArgs e)
		{

			DialogResult DR=colorDialog.ShowDialog(this);
			if(DR==DialogResult.OK)
			{
				GoodColBtn.BackColor				=colorDialog.Color;
				settings.GoodColor					=colorDialog.Color.ToArgb();
				PreviewList.Items[1].BackColor=colorDialog.Color;
			}
		
		}

		/// <summary>
		/// Broken colour, preview row 2.
		/// </summary>
		private void BrokenColBtn_Click(object sender, System.EventArgs e)
		{
			
			DialogResult DR=colorDialog.ShowDialog(this);
			if(DR==DialogResult.OK)
			{
				this.BrokenColBtn.BackColor			=colorDialog.Color;
				settings.BrokenColor				=colorDialog.Color.ToArgb();
				PreviewList.Items[2].BackColor=colorDialog.Color;
			}
		
		}

		private void VerifiedColBtn_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Bad colour, preview row 3.
		/// </summary>
		private void BadColBtn_Click(object sender, System.EventArgs e)
		{
			
			DialogResult DR=colorDialog.ShowDialog(this);
			if(DR==DialogResult.OK)
			{
				BadColBtn.BackColor					=colorDialog.Color;
				settings.BadColor					=colorDialog.Color.ToArgb();
				PreviewList.Items[3].BackColor=colorDialog.Color;
			}

		}

		/// <summary>
		/// Unknown colour, preview row 4.
		/// </summary>
		private void UnknownColBtn_Click(object sender, System.EventArgs e)
		{
			
			DialogResult DR=colorDialog.ShowDialog(this);
			if(DR==DialogResult.OK)
			{
				this.UnknownColBtn.BackColor		=colorDialog.Color;
				settings.UnknownColor				=colorDialog.Color.ToArgb();
				PreviewList.Items[4].BackColor=colorDialog.Color;
			}
		}
		
		/// <summary>
		/// Writes a fixed palette to the buttons, settings and preview rows.
		/// EnaColCheck_CheckedChanged also calls it, so turning colours back on replaces any custom
		/// choices.
		/// </summary>
		private void DefaultBtn_Click(object sender, System.EventArgs e)
		{
			this.UnverifiedColBtn.BackColor		=Color.White;
			settings.UnverifiedColor			=Color.White.ToArgb();			
			PreviewList.Items[0].BackColor=Color.White;

			GoodColBtn.BackColor				=Color.Lime;
			settings.GoodColor					=Color.Lime.ToArgb();
			PreviewList.Items[1].BackColor=Color.Lime;

			BadColBtn.BackColor					=Color.Silver;
			settings.BadColor					=Color.Silver.ToArgb();
			PreviewList.Items[3].BackColor=Color.Silver;

			UnknownColBtn.BackColor				=Color.Green;
			settings.UnknownColor				=Color.Green.ToArgb();
			PreviewList.Items[4].BackColor=Color.Green;

			BrokenColBtn.BackColor				=Color.YellowGreen;
			settings.BrokenColor				=Color.YellowGreen.ToArgb();
			PreviewList.Items[2].BackColor=Color.YellowGreen;
		}

		/// <summary>
		/// Stores EnableColors at once. It then either restores the default palette or sets all
		/// five colours to white, and the colour buttons stay enabled only while the box is
		/// checked. Options_Load also triggers it when settings has colours off.
		/// </summary>
		private void EnaColCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			settings.EnableColors=EnaColCheck.Checked;
			if(EnaColCheck.Checked) DefaultBtn_Click(this,new EventArgs()); else
            {
				this.UnverifiedColBtn.BackColor		=Color.White;
				settings.UnverifiedColor			=Color.White.ToArgb();			
				PreviewList.Items[0].BackColor=Color.White;

				GoodColBtn.BackColor				=Color.White;
				settings.GoodColor					=Color.White.ToArgb();
				PreviewList.Items[1].BackColor=Color.White;

				BadColBtn.BackColor					=Color.White;
				settings.BadColor					=Color.White.ToArgb();
				PreviewList.Items[3].BackColor=Color.White;

				UnknownColBtn.BackColor				=Color.White;
				settings.UnknownColor				=Color.White.ToArgb();
				PreviewList.Items[4].BackColor=Color.White;

				BrokenColBtn.BackColor				=Color.White;
				settings.BrokenColor				=Color.White.ToArgb();
				PreviewList.Items[2].BackColor=Color.White;
			}
			this.UnverifiedColBtn.Enabled	=EnaColCheck.Checked;
			GoodColBtn.Enabled				=EnaColCheck.Checked;
			BadColBtn.Enabled				=EnaColCheck.Checked;
			BrokenColBtn.Enabled			=EnaColCheck.Checked;
			UnknownColBtn.Enabled			=EnaColCheck.Checked;
		}

		/// <summary>
		/// Custom accessors add and remove handlers on eh while holding a lock on the form
		/// instance, so concurrent subscribe and unsubscribe calls do not interleave.
		/// </summary>
		public event ApplyHandler ApplyClick
		{
			add
			{
				lock(this)
				{
					eh+=value;	
				}
			}
			remove
			{
				lock(this)
				{
					eh-=value;
				}
			}
		}
	}
}
