/*
 * Holds the verifier's settings in private fields behind plain properties: SMTP timeout, HELO
 * domain and MAIL FROM address, DNS options, thread count, bell and pause flags, list colours and
 * proxy details. The constructor fills defaults and derives the thread count from the processor
 * clock through GetFrequence. Save hands this object to LNXMLHelper under the
 * MailVerifier/Settings key and writes settings.ini in the executable's directory. Load reads that
 * key into a second instance and copies every field onto this one.
 */
using System;
using LNXMLHelper;

namespace FastMailVerifier
{
	/// <summary>
	/// Сводное описание для VerifierSettings
	/// </summary>
	public class VerifierSettings
	{
		private ushort timeout;
		private bool disableVisibility;
		private bool askDeleteConfirmation;
		private string primaryDNS;
		private string secondaryDNS;
		private bool useDNSCash;
		private bool dNSfromTCPIP;
		private string domainForHELO; //   HELO companyname.com
		private string mAILFROMAddress; // MAILFROM:<youradress@companyname.com>
		private bool verifyPrimaryOnly;//  MX
		private ushort threadNumber;
		private bool playBell;//  bell
		private bool logOff; //  LOGOff  
		private bool commentOff;
		private bool pauseOnDisconnet; //  PauseOnDisconnet  
		private bool enableColors;
		/// <summary>
		/// Colours are kept as ARGB integers, produced by Color.ToArgb in the constructor, rather
		/// than as Color values.
		/// </summary>
		private int unverifiedColor;
		private int goodColor;
		private int badColor;
		private int unknownColor;
		private int brokenColor;
		/// <summary>
		/// Proxy use is off by default, with port 1080 and empty strings for the address, user name
		/// and password.
		/// </summary>
		private bool useProxy;
		private string proxyAddress;
		private ushort proxyPort;
		private bool useProxyAuthentication;
		private string proxyUsername;
		private string proxyPassword;

		/// <summary>
		/// PrimaryDNS, SecondaryDNS, VerifyPrimaryOnly and UseDNSCash are not set here, so they
		/// start as null strings and false until Load brings in stored values.
		/// </summary>
		public VerifierSettings()
		{
			Timeout = 120;
			DomainForHELO = "hotmail.com";
			MAILFROMAddress = "somebody2@hotmail.com";
			// GetFrequence returns only 10, 50, 80, 100 or 130, so the cast to ushort never
			// truncates.
			ThreadNumber = (ushort)GetFrequence();
			PlayBell = true;
			LogOff = false;
			CommentOff = false;
			PauseOnDisconnet = true;
			ProxyAddress = "";
			ProxyPassword = "";
			ProxyPort = 1080;
			ProxyUsername = "";
			UseProxy = false;
			UseProxyAuthentication = false;
			EnableColors = true;
			UnverifiedColor = System.Drawing.Color.WhiteSmoke.ToArgb();
			GoodColor = System.Drawing.Color.PaleGreen.ToArgb();
			BadColor = System.Drawing.Color.LightSalmon.ToArgb();
			UnknownColor = System.Drawing.Color.LightPink.ToArgb();
			BrokenColor = System.Drawing.Color.LightSkyBlue.ToArgb();
			DisableVisibility = false;
			AskDeleteConfirmation = true;
			DNSfromTCPIP = true;
		}

		/// <summary>
		/// Get maximum frequency of the processor is based on the ~MHz property.
		/// </summary>
		/// <returns>Maximum recommended thread number</returns>
		public int GetFrequence()
		{
            int maxOperationalThreadNumber = 0;

			Microsoft.Win32.RegistryKey _RegKey = Microsoft.Win32.Registry.LocalMachine;

			// Reads the first processor's key under HKEY_LOCAL_MACHINE; OpenSubKey returns null
			// when the key is absent, which leads to the default of 80.
			Microsoft.Win32.RegistryKey _SubKey = _RegKey.OpenSubKey(
				@"Hardware\Description\System\CentralProcessor\0");

			if(_SubKey != null) 
			{
				// The ~MHz registry value is unboxed straight to int. The ranges are disjoint, so
				// exactly one branch sets the count: 2400 fails every test until value >= 1500 and
				// gives 130, while 600 falls in 300 to 849 and gives 80.
				int value = (int)_SubKey.GetValue("~MHz");

				if(value < 200)
				{
					maxOperationalThreadNumber = 10;
				}
				if(value >= 200 && value < 300)
				{
					maxOperationalThreadNumber = 50;
				}
				if(value >= 300 && value < 850)
				{
					maxOperationalThreadNumber = 80;
				}
				if(value >= 850 && value < 1500)
				{
					maxOperationalThreadNumber = 100;
				}
				if(value >= 1500)
				{
					maxOperationalThreadNumber = 130;
				}
				_RegKey.Close();
				_SubKey.Close();

			}
			else 
			{
				maxOperationalThreadNumber = 80;
			}
			return maxOperationalThreadNumber;
        }

		/// <summary>
		/// Splits on backslash and slash, then rejoins all segments except the last with
		/// backslashes, which drops the file name. For C:\App\bin\x.exe the parts are C:, App, bin
		/// and x.exe; the loop adds C:\ and App\, then bin is appended, giving C:\App\bin with no
		/// trailing separator. A string with no separator yields one part, so res.Length - 2 is -1
		/// and the indexing throws.
		/// </summary>
		public string GetPath(string str)
		{
			char[] delimeter = { '\\', '/' };
			string[] res =  str.Split(delimeter);
			string tmp="";
			for(int i = 0; i < res.Length - 2; i++)
			{	
				tmp = tmp + res[i] + "\\";
			}
			tmp = tmp + res[res.Length - 2];
			return tmp;
		}
		//Сериализация - сохранение настроек в файл
		public void Save()
		{
			// A fresh helper is built on each call; PutKey stores this instance under
			// MailVerifier/Settings before SaveToFile writes it.
			LNXMLHelper.LNXMLHelper xml = new LNXMLHelper.LNXMLHelper();
			xml.PutKey("MailVerifier/Settings", null, this);
			System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
			string path = System.Windows.Forms.Application.ExecutablePath;
			// Save and Load build the same settings.ini path next to the executable, so a change
			// to the name or folder must be made in both.
			string pt = GetPath(path);
			//Директория                              файл
			path =  pt+ "\\settings.ini";
			xml.SaveToFile(path);
		}

		public void Load()
		{
			LNXMLHelper.LNXMLHelper xml = new LNXMLHelper.LNXMLHelper();
			System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
			string path = System.Windows.Forms.Application.ExecutablePath;
			string pt = GetPath(path);
			//Директория                              файл
			path =  pt + "\\settings.ini";
			System.IO.FileInfo fi = new System.IO.FileInfo(path);
			// Without the file nothing is read, and current values such as the constructor
			// defaults are kept.
			if(fi.Exists)
			{
				// The helper is pointed at the file before GetKey, which returns a separate
				// VerifierSettings whose values are then copied across.
				xml.useFile = path;
				VerifierSettings me = (VerifierSettings)xml.GetKey("MailVerifier/Settings", typeof(VerifierSettings));
				// Every property is copied by hand, so a new setting must be added to this list or
				// it will keep its default after loading.
				this.DomainForHELO = me.DomainForHELO;
				this.LogOff = me.LogOff;
				this.CommentOff = me.CommentOff;
				this.MAILFROMAddress = me.MAILFROMAddress;
				this.PauseOnDisconnet = me.PauseOnDisconnet;
				this.PlayBell = me.PlayBell;
				this.ProxyAddress = me.ProxyAddress;
				this.ProxyPassword = me.ProxyPassword;
				this.ProxyPort = me.ProxyPort;
				this.ProxyUsername = me.ProxyUsername;
				this.UnverifiedColor = me.UnverifiedColor;
				this.GoodColor = me.GoodColor;
				this.BadColor = me.BadColor;
				this.UnknownColor = me.UnknownColor;
				this.BrokenColor = me.BrokenColor;
				this.DisableVisibility = me.DisableVisibility;
				this.AskDeleteConfirmation = me.AskDeleteConfirmation;
				this.ThreadNumber = me.ThreadNumber;
				this.Timeout = me.Timeout;
				this.UseProxy = me.UseProxy;
				this.UseProxyAuthentication = me.UseProxyAuthentication;
				this.DNSfromTCPIP = me.DNSfromTCPIP;
				this.VerifyPrimaryOnly = me.VerifyPrimaryOnly;
				this.UseDNSCash = me.UseDNSCash;
				this.EnableColors = me.EnableColors;
				// The DNS strings are assigned through their fields rather than their properties;
				// with these plain accessors the effect is the same.
				this.primaryDNS = me.primaryDNS;
				this.secondaryDNS = me.secondaryDNS;
			}
		}

		public ushort Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}
		public bool DisableVisibility
		{
			get { return disableVisibility; }
			set { disableVisibility = value; }
		}
		public bool AskDeleteConfirmation
		{
			get { return askDeleteConfirmation; }
			set { askDeleteConfirmation = value; }
		}
		public string PrimaryDNS
		{
			get { return primaryDNS; }
			set { primaryDNS = value; }
		}
		public string SecondaryDNS
		{
			get { return secondaryDNS; }
			set { secondaryDNS = value; }
		}
		public bool UseDNSCash
		{
			get { return useDNSCash; }
			set { useDNSCash = value; }
		}
		public bool DNSfromTCPIP
		{
			get { return dNSfromTCPIP; }
			set { dNSfromTCPIP = value; }
		}
		public string DomainForHELO
		{
			get { return domainForHELO; }
			set { domainForHELO = value; }
		}
		public string MAILFROMAddress
		{
			get { return mAILFROMAddress; }
			set { mAILFROMAddress = value; }
		}
		public bool VerifyPrimaryOnly
		{
			get { return verifyPrimaryOnly; }
			set { verifyPrimaryOnly = value; }
		}
		public ushort ThreadNumber
		{
			get { return threadNumber; }
			set { threadNumber = value; }
		}
		public bool PlayBell
		{
			get { return playBell; }
			set { playBell = value; }
		}
		public bool LogOff
		{
			get { return logOff; }
			set { logOff = value;}
		}
		public bool CommentOff
		{
			get { return commentOff; }
			set { commentOff = value;}
		}
		public bool PauseOnDisconnet
		{
			get { return pauseOnDisconnet; }
			set { pauseOnDisconnet = value;}
		}
		public bool EnableColors
		{
			get { return enableColors; }
			set { enableColors = value; }
		}
		public int UnverifiedColor
		{
			get { return unverifiedColor; }
			set { unverifiedColor = value; }
		}
		public int GoodColor
		{
			get { return goodColor; }
			set { goodColor = value; }
		}
		public int BadColor
		{
			get { return badColor; }
			set { badColor = value; }
		}
		public int UnknownColor
		{
			get { return unknownColor; }
			set { unknownColor = value; }
		}
		public int BrokenColor
		{
			get { return brokenColor; }
			set { brokenColor = value; }
		}
		public void Serialize(string Key)
		{
		}
		public bool UseProxy
		{
			get { return useProxy; }
			set { useProxy = value;}
		}
		public string ProxyAddress
		{
			get { return proxyAddress; }
			set { proxyAddress = value; }
		}
		public ushort ProxyPort
		{
			get { return proxyPort; }
			set { proxyPort = value; }
		}
		public bool UseProxyAuthentication
		{
			get { return useProxyAuthentication; }
			set { useProxyAuthentication = value;}
		}
		public string ProxyUsername
		{
			get { return proxyUsername; }
			set { proxyUsername = value; }
		}
		public string ProxyPassword
		{
			get { return proxyPassword; }
			set { proxyPassword = value; }
		}
		public static VerifierSettings Deserialize(string Key)
		{
			VerifierSettings vs = new VerifierSettings();

			return null;
		}
	}
}
