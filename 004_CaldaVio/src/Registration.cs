/*
 * A user control wrapping one button that drives product registration. On load it builds a License
 * from the product and project IDs, a Registrator dialog over that license, and a downloader whose
 * completion event reports back to the Registrator. A fully licensed, non-shareware state hides
 * the button and posts the key; otherwise the button stays visible and trial limits are applied.
 * ShowRegistration repeats that decision after the dialog closes.
 */
namespace CaldaVio
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using LNetwork.HTTP;
	using LNetwork.WebCrack;
	using LNetwork.MSWindows.WinINet.APIWrapper;

	/// <summary>
	/// Registration button control that manages the product license.
	/// </summary>
	public class Registration : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.Button btnReg;
		public License lis;
		public Registrator rg;
		private LNetwork.HTTP.UrlDownloader urlDownloader;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		private string m_ProdictID = "4572-1";
		private string m_ProjectID = "all";
		private string m_ButtonText = "Registration";
		private int m_TrialNumberDays = 360;
		private int m_TrialNumberStarts = 30000;
		private bool m_CountDays = true;

		public Registration()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(   disposing )
				if( components != null ) components.Dispose();

			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnReg = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnReg
			// 
			this.btnReg.Location = new System.Drawing.Point(8, 8);
			this.btnReg.Name = "btnReg";
			this.btnReg.Size = new System.Drawing.Size(112, 24);
			this.btnReg.TabIndex = 1;
			this.btnReg.Text = "Registration";
			this.btnReg.Click += new System.EventHandler(this.btnReg_Click);
			// 
			// Registration
			// 
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnReg});
			this.Name = "Registration";
			this.Size = new System.Drawing.Size(128, 40);
			this.Resize += new System.EventHandler(this.Registration_Resize);
			this.Load += new System.EventHandler(this.Registration_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void Registration_Resize(object sender, System.EventArgs e)
		{
			// Keeps a small margin around the button, e.g. the default 128x40 control gives a
			// 125x37 button at (1,1).
			btnReg.SetBounds(1,1,Width-3,Height-3);
		}


		private void SendRegistration(string key)
		{
			uint l_flags = 0;
			// Without a connection nothing is queued, and no retry is scheduled here.
			if (WinINet.InternetGetConnectedState(l_flags,0)!=1)
				return;

			HttpDownloadResourceTask l_registration = new HttpDownloadResourceTask();
			l_registration.Url=new UriCracker3("http://www.example-vendor.example/Report.htm?q="+key);
			l_registration.Method=HttpTaskMethod.POST;
			// The result arrives asynchronously through OnDownloadComplete.
			urlDownloader.AddHttpTask(l_registration);
		}

		public void YouCantSaveMessage()
		{
			if (MessageBox.Show("You can't proceed any further without registration information specified. Do You want to specify it now?","Alert",MessageBoxButtons.YesNo)==DialogResult.Yes)
				ShowRegistration();
		}

		public void ShowRegistration()
		{
			rg.ShowDialog();
			// Replaces the current license with whatever the dialog ends up holding.
			lis = rg.license;

			if (lis.CanWork && !lis.m_shareware)
			{
				btnReg.Visible=false;
				SendRegistration(lis.key);
			}
			else
			{
				btnReg.Visible = true;
				// Trial limits come from the property values at the time of this call.
				rg.SetShareWare(m_CountDays,m_TrialNumberDays,m_TrialNumberStarts);
			}
		}

		private void btnReg_Click(object sender, System.EventArgs e)
		{
			ShowRegistration();
		}


		private void Registration_Load(object sender, System.EventArgs e)
		{
			btnReg.Enabled =  true;
			// ProdictID and ProjectID only take effect if set before Load, since the license is
			// built once here.
			lis = new License(m_ProdictID,m_ProjectID);
			urlDownloader = new LNetwork.HTTP.UrlDownloader();
			urlDownloader.OnDownloadComplete += new LNetwork.HTTP.OnDownloadCompleteEventHandler(this.OnDownloadComplete);
			rg  = new Registrator(lis);

			if (lis.CanWork && !lis.m_shareware)
			{
				btnReg.Visible=false;
				// Unlike ShowRegistration, which posts the key on every successful registration,
				// load posts only when the license says it has not been sent.
				if (!lis.Sent)  SendRegistration(lis.key);
			}
			else
			{
				btnReg.Visible = true;
				rg.SetShareWare(m_CountDays,m_TrialNumberDays,m_TrialNumberStarts);
			}
		}
		
		private void OnDownloadComplete(object source, LNetwork.HTTP.OnDownloadCompleteEventArg info)
		{
			// A failed post leaves the Registrator unnotified.
			if (info.succeed) rg.RegistrationSent();
		}
		
		#region Properties
		public string ButtonText
		{
			get
			{
				return m_ButtonText;
			}
			set
			{
				m_ButtonText = value;
				// Updates the visible button immediately.
				btnReg.Text = m_ButtonText;
			}
		}
		
		
		public string ProjectID
		{
			get
			{
				return m_ProjectID;
			}
			set
			{
				m_ProjectID = value;
			}
		}
		
		public string ProdictID
		{
			get
			{
				return m_ProdictID;
			}
			set
			{
				m_ProdictID = value;
			}
		}

		/// <summary>
		/// Read only when SetShareWare is called, so a change applies at the next load or
		/// unsuccessful registration.
		/// </summary>
		public int TrialNumberDays
		{
			get
			{
				return m_TrialNumberDays;
			}
			set
			{
				m_TrialNumberDays = value;
			}
		}

		public int TrialNumberStarts
		{
			get
			{
				return m_TrialNumberStarts;
			}
			set
			{
				m_TrialNumberStarts = value;
			}
		}

		public bool CanSave
		{
			get
			{
				// Returns false before Load has created the license.
				return lis!=null && lis.CanWork && !lis.m_shareware;
			}
			// Assignments are ignored.
			set
			{
			}
		}

		public bool CountDays
		{
			get
			{
				return m_CountDays;
			}
			set
			{
				m_CountDays = value;
			}
		}

		#endregion
	}
}
