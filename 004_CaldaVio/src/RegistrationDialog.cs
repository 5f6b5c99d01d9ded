/*
 * Provides the form where a user pastes a registration key and submits it to the Registrator held
 * in the public rg field. rg must be set before the form loads, because the load handler reads its
 * Product and Project. Each text change strips whitespace and enables Register only when
 * License.KeyValid accepts the key. Register decrypts the key's first half to find the product
 * prefix. If a bracketed earlier version follows that prefix, the user may first have to register
 * that version before rg.Register is called.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace CaldaVio
{
	/// <summary>
	/// Summary description for RegistrationDialog.
	/// </summary>
	public class RegistrationDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button RegisterButton;
		private System.Windows.Forms.TextBox txtCode;
		private System.Windows.Forms.Button buttonOrder;
		private System.Windows.Forms.Label label1;

		private License ls = null;

		public Registrator rg = null;

		public string OrderURL = "http://www.vendor.example/howToOrder.html";

		public bool AskForUpgradeLicense = true;

		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;

		private string password = "2VLDRVENADKLVVENA";

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		public RegistrationDialog()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.RegisterButton = new System.Windows.Forms.Button();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.buttonOrder = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			this.SuspendLayout();
			// 
			// RegisterButton
			// 
			this.RegisterButton.Enabled = false;
			this.RegisterButton.Location = new System.Drawing.Point(80, 114);
			this.RegisterButton.Name = "RegisterButton";
			this.RegisterButton.Size = new System.Drawing.Size(96, 24);
			this.RegisterButton.TabIndex = 0;
			this.RegisterButton.Text = "Register";
			this.RegisterButton.Click += new System.EventHandler(this.RegisterButton_Click);
			// 
			// txtCode
			// 
			this.txtCode.Location = new System.Drawing.Point(8, 82);
			this.txtCode.Multiline = true;
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(520, 20);
			this.txtCode.TabIndex = 1;
			this.txtCode.Text = "";
			this.txtCode.TextChanged += new System.EventHandler(this.txtCode_TextChanged);
			// 
			// buttonOrder
			// 
			this.buttonOrder.Location = new System.Drawing.Point(352, 114);
			this.buttonOrder.Name = "buttonOrder";
			this.buttonOrder.Size = new System.Drawing.Size(96, 24);
			this.buttonOrder.TabIndex = 2;
			this.buttonOrder.Text = "Order";
			this.buttonOrder.Click += new System.EventHandler(this.buttonOrder_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(512, 56);
			this.label1.TabIndex = 3;
			this.label1.Text = "Please pay attention that registration key is your private property that You sho" +
				"uldn\'t share with anybody. It gives You a right to use the software on single co" +
				"mputer. Permanent use of this key on several computers is a violation of license" +
				" agreement and can lead to cancellation of your right to use the key";
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 154);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel1});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(538, 16);
			this.statusBar1.TabIndex = 4;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel1.Width = 522;
			// 
			// RegistrationDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(538, 170);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.statusBar1,
																		  this.label1,
																		  this.buttonOrder,
																		  this.txtCode,
																		  this.RegisterButton});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "RegistrationDialog";
			this.Text = "  Registration dialog";
			this.Load += new System.EventHandler(this.RegistrationDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void txtCode_TextChanged(object sender, System.EventArgs e)
		{


			// Strips line breaks, spaces and tabs so that a key pasted across two lines becomes
			// one string.
			txtCode.Text = txtCode.Text.Replace("\r", "");
			txtCode.Text = txtCode.Text.Replace(" ", "");
			txtCode.Text = txtCode.Text.Replace("\t", "");
			txtCode.Text = txtCode.Text.Replace("\n", "");

			RegisterButton.Enabled = false;
			if(rg == null){return;}

			// Short input is ignored, so the alert does not fire while the key is still being
			// typed.
			if(txtCode.Text.Length < 5){return;}



			// These four-character slices at offsets 1 and 9 match the ones License's constructor
			// takes from its own copy of the password. A key accepted here is checked there again,
			// so both must change together.
			string pass1 = password.Substring(1, 4);
			string pass2 = password.Substring(9, 4);

			// Register stays disabled unless both dash-separated halves decrypt to the same text.
			if(!License.KeyValid(this.txtCode.Text, pass1, pass2))
			{

				MessageBox.Show("The password is incorrect. Please  select, copy and paste the number from registration email using CTRL-C for the copy and CTRL-V for the paste. Usually the number is 2 lines long.", "Alert");
				return;
			}
			RegisterButton.Enabled = true;
		}

		private void buttonOrder_Click(object sender, System.EventArgs e)
		{

			// Opens OrderURL in a new Internet Explorer instance through COM, passing one null
			// reference for each optional Navigate argument. The dialog then closes without
			// registering.
			SHDocVw.InternetExplorerClass iexplore = new SHDocVw.InternetExplorerClass();
			iexplore.Visible = true;
			object o = null;
			iexplore.Navigate(OrderURL, ref o, ref o, ref o, ref o);
			

			Close();
			
		}

		private void RegisterButton_Click(object sender, System.EventArgs e)
		{

			// Only the first half is decrypted. It starts with the product id, and an upgrade key
			// adds a bracketed earlier id. For example, with Product "5" and decrypted text
			// "5[4]x", upgradefrom becomes "4".
			string[] repkeys = this.txtCode.Text.Split("-".ToCharArray());

			string deKey = CaldaVio.License.DeCrypt(repkeys[0], password.Substring(1, 4));
		
			string str = deKey.Substring(0, rg.Product.Length);

			if(deKey.Length > rg.Product.Length && AskForUpgradeLicense && 
				deKey.Substring(rg.Product.Length, 1) == "[")
			{
				string upgradefrom = deKey.Substring(rg.Product.Length + 1);
				upgradefrom = upgradefrom.Substring(0, upgradefrom.IndexOf("]"));
			


				// Reads the earlier version's stored license without downloading. It counts as
				// missing when it is shareware, cannot work, or holds the same key being entered.
				ls = new License(upgradefrom, rg.Project, false);

				if(ls.m_shareware || !ls.CanWork || ls.key == txtCode.Text)
				{

					MessageBox.Show("This is an upgrade license. You'll be asked for the license key of previous version");

					// The nested dialog lets the user register the earlier version. The license is
					// then reloaded from disk to see whether that worked.
					Registrator poleznoResend = new Registrator(ls);
					poleznoResend.ShowDialog("UPGRADE LICENSE DIALOG");


					License ls2 = new License(upgradefrom, rg.Project, false);

					if(ls2.m_shareware || !ls2.CanWork || ls2.key == txtCode.Text)
					{

						// Shows the reason recorded before the nested dialog and aborts without
						// registering the new key.
						if(ls.Explanation.Length > 1)
						{
							MessageBox.Show(ls.Explanation);
						}

						return;

					}

				}
			}

		
			// rg performs the registration and supplies the failure text. The dialog closes
			// whether or not it succeeds.
			if(!rg.Register(txtCode.Text))
			{
				MessageBox.Show(rg.Explanation, "Error");
			}
			else
			{
				MessageBox.Show("Your registration finished successfully.", "Thank You!");
			}


			Close();

		}

		private void RegistrationDialog_Load(object sender, System.EventArgs e)
		{
			License license = new License(this.rg.Product, this.rg.Project, false);

			// key is empty for shareware. A stored key changes the text, which raises TextChanged,
			// so a valid key enables Register at once.
			txtCode.Text = license.key;
			statusBar1.Panels[0].Text = license.Explanation;
		}

	}
}
