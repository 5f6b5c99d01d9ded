/*
 * Decides whether a product may run from a key stored in a Licenses.xml file under the common
 * application-data folder. The default value of a registry key under LocalMachine holds the file's
 * encrypted byte length as a consistency check. The constructor creates the file and its size
 * record if missing, then validates the stored key with KeyValid and DeCrypt. It then applies
 * shareware limits on creations and days and finally calls Update. When the machine is online and
 * the last check is older than days, Update queues a download named after the key's first half.
 * OnDownloadComplete stores any matching reply as a restriction, and each change to the XML is
 * followed by SaveSize so the recorded length keeps up with the file.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

using LNXMLHelper;
using LNetwork.WebCrack;
using LNetwork.HTTP;

using LNetwork;

namespace CaldaVio
{

	/// <summary>
	/// Summary description for WinINet.
	/// </summary>
	/// 

public class WinINet {
	 /// <summary>
	 /// Update treats a return value of 1 as meaning the machine is connected.
	 /// </summary>
	 [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState", CharSet = CharSet.Auto)]
	 public static extern int InternetGetConnectedState(uint flags, uint reserved);
}

	public class License
	{
		/// <summary>
		/// XML key store bound to Licenses.xml. Keys are slash paths such as
		/// license/&lt;project&gt;/v&lt;product&gt;.
		/// </summary>
		LNXMLHelper.LNXMLHelper sl;
		LNetwork.HTTP.UrlDownloader urlDownloader;

		String m_productid = "";
		String m_projectid = "";

		bool m_canWork = false;


		public bool m_shareware = true;
		String m_key  = "";

		public String Product	{ get  { return m_productid; }}
		public String Project	{ get  { return m_projectid; }}

		/// <summary>
		/// Shareware licenses report an empty key. RegistrationDialog displays it and compares
		/// against it.
		/// </summary>
		public String key	{ get  { if(m_shareware){return "";} else { return m_key;}}}

		public bool CanWork	{ get  { return m_canWork; }}

		private string dir = "";
		public string Explanation = "";


		/// <summary>
		/// Minimum age in days of the last online check before Update downloads again.
		/// </summary>
		public int days = 15;

		/// <summary>
		/// True when a SENT entry exists for the product. It is set only in the constructor.
		/// </summary>
		public bool Sent = false;

		public bool AutoDownload = true;

		public License(String ProductID, String projectID)
		{
			constr(ProductID, projectID, true);
		}

		public License(String ProductID, String projectID, bool download)
		{
			constr(ProductID, projectID, download);
		}

		/// <summary>
		/// A null product id leaves the object as shareware with CanWork false. The file and its
		/// size record must exist before SizeIsOK runs, because that check fails when the registry
		/// key is absent or the recorded length differs from the file.
		/// </summary>
		private void constr(String ProductID, String projectID, bool download)
		{
			AutoDownload = download;

			if(ProductID == null){return;}

			dir = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Veldaren\";

			urlDownloader = new LNetwork.HTTP.UrlDownloader();
			urlDownloader.OnDownloadComplete += new LNetwork.HTTP.OnDownloadCompleteEventHandler(OnDownloadComplete);

			sl = new LNXMLHelper.LNXMLHelper();

			if(!System.IO.Directory.Exists(dir)){System.IO.Directory.CreateDirectory(dir);}

			// A new empty file is saved and its length recorded at once, so the size check below
			// can pass.
			if(!System.IO.File.Exists(dir + "Licenses.xml")) 
			{
				sl.SaveToFile(dir + "Licenses.xml");
				SaveSize();
			}

			m_productid = ProductID;
			m_projectid = projectID;

			if(!SizeIsOK())
			{
				return;
			}

			sl.useFile = dir + "Licenses.xml";

			// A null or empty project maps to the "all" node. m_projectid keeps the raw value
			// until the final assignments below.
			if(projectID == null){projectID = "";}
			if(projectID == "") {projectID = "all";}

			if(!sl.KeyExists("license/" + projectID + "/v" + ProductID))
			{

				Explanation = "License doesn't exist.";

				return;
			}

			

			String key =  sl.GetKey("license/" + projectID + "/v" + ProductID);

			// Must match RegistrationDialog's password and slices, since a key accepted there is
			// validated again here.
			string passcopy = "2VLDRVENADKLVVENA";
			string pass1 = passcopy.Substring(1, 4);
			string pass2 = passcopy.Substring(9, 4);

			if(!KeyValid(key, pass1, pass2))
			{

				Explanation = "The license is corruped. Please repeat registration .";
				return;
			}

			string[] repkeys = key.Split("-".ToCharArray());


			string deKey = DeCrypt(repkeys[0], pass1); 


			// The decrypted first half must begin with the product id. For example, product "12"
			// against decrypted "13[..." fails, and the first four decrypted characters go into
			// Explanation.
			if(ProductID != deKey.Substring(0, ProductID.Length))
			{
				Explanation = "The license is for other product. " + deKey.Substring(0, 4);
				return;
			}

			// From here key reports the stored key, but CanWork stays false until the restriction
			// and trial checks pass.
			m_shareware = false;
			m_canWork = false;

			m_key = key;

			// An RST entry holds text stored by OnDownloadComplete. Its presence blocks the
			// license and becomes the explanation.
			if(sl.KeyExists("license/" + projectID + "/v" + ProductID + "/RST"))
			{
				Explanation = sl.GetKey("license/" + projectID + "/v" + ProductID + "/RST");
				return;
			}



			Explanation = "";

			// An empty bracket pair after the first character of the decrypted text marks the key
			// as shareware.
			if(deKey.IndexOf("[]") > 0)
			{
				m_shareware = true;
			}



			// An SW node imposes trial limits. CREATIONS caps the counter kept in CREATIONS/REAL,
			// and DATE with DATE/COUNT caps the days elapsed since that date.
			if(sl.KeyExists("license/" + projectID + "/v" + ProductID + "/SW"))
			{
				m_shareware = true;

				if(sl.KeyExists("license/" + projectID + "/v" + ProductID + "/SW/CREATIONS"))
				{

					if(!sl.KeyExists("license/" + projectID + "/v" + ProductID + "/SW/CREATIONS/REAL"))
					{						
						sl.PutKey("license/" + projectID + "/v" + ProductID + "/SW/CREATIONS/REAL", null, "1");
						SaveSize();
					}
					else
					{
						int creationtemp = Convert.ToInt16(sl.GetKey("license/" + projectID + "/v" + ProductID + "/SW/CREATIONS/REAL"), 10);

						sl.PutKey("license/" + projectID + "/v" + ProductID + "/SW/CREATIONS/REAL", null, Convert.ToString(creationtemp, 10));
						SaveSize();
					}

					int creationReal = Convert.ToInt16(sl.GetKey("license/" + projectID + "/v" + ProductID + "/SW/CREATIONS/REAL"), 10);

					int creationMax = Convert.ToInt16(sl.GetKey("license/" + projectID + "/v" + ProductID + "/SW/CREATIONS"), 10);

					// For example, REAL 4 against CREATIONS 3 expires, while equal values still
					// run.
					if(creationReal > creationMax)
					{

						Explanation = "Your trial is expired.";
						return;
					}
				}

				if(sl.KeyExists("license/" + projectID + "/v" + ProductID + "/SW/DATE"))
				{
					if(!sl.KeyExists("license/" + projectID + "/v" + ProductID + "/SW/DATE/COUNT"))
					{						
						// A missing day count defaults to 10.
						sl.PutKey("license/" + projectID + "/v" + ProductID + "/SW/DATE/COUNT", null, "10");
						SaveSize();
					}

					DateTime curdate = DateTime.Now;

					int counter = Convert.ToInt16(sl.GetKey("license/" + projectID + "/v" + ProductID + "/SW/DATE/COUNT"));

					DateTime date = Convert.ToDateTime(sl.GetKey("license/" + projectID + "/v" + ProductID + "/SW/DATE"));

					TimeSpan span = curdate.Subtract(date);

					// span.Days counts whole days. With COUNT 10, a date 10 days and some hours
					// ago still runs, while 11 days expires.
					if(span.Days > counter)
					{

						Explanation = "Your trial is expired.";
						return;
					}
				}

			}




			m_productid = ProductID;
			m_projectid = projectID;

			m_key = key;

			m_canWork = true;


			Sent = sl.KeyExists("license/" + projectID + "/v" + ProductID + "/SENT");

			// Reached only for a usable license. A restriction found by the download clears
			// CanWork here and is stored as RST, which blocks later constructions.
			Update();
			

		}
		public void Update(){Update(false);}


		/// <summary>
		/// Goes online only when downloading is allowed, the size check passes, a key is set, its
		/// license node exists and the machine is connected. forced skips only the age test.
		/// </summary>
		public void Update(bool forced)
		{

			if(!AutoDownload)
			{
				return;
			}

			if(!SizeIsOK()){
				return;
			}

			if(m_key == ""){return;}

			string[] repkeys = m_key.Split("-".ToCharArray());

			string half = repkeys[0];


			if(!sl.KeyExists("license/" + m_projectid + "/v" + m_productid))
			{
				return;
			}


			uint i = 0;
			if(WinINet.InternetGetConnectedState(i, 0) != 1)
			{
				return;
			}

			


			// The first check date is written 30 days in the past, so with the default days of 15
			// the age test below passes immediately.
			if(!sl.KeyExists("update"))
			{
				TimeSpan span;
				DateTime curdate;



				span = new TimeSpan(30, 0, 0, 0);

				curdate = DateTime.Now;

				sl.PutKey("update", null, curdate.Subtract(span).ToShortDateString());
				SaveSize();
			}


			// Parses with the current culture, the same one ToShortDateString used when writing.
			DateTime date = DateTime.Parse(sl.GetKey("update"));


			TimeSpan span2 = (DateTime.Now - date);

			if(forced || span2.Days > days)
			{


				HttpDownloadResourceTask download = new HttpDownloadResourceTask();

				// The URL ends in the key's first half, which OnDownloadComplete looks for to
				// match the reply to this key.
				download.Url = new UriCracker3("http://www.vendor.example/ftp/keys/" + half);

				download.Method = LNetwork.HTTP.HttpTaskMethod.GET_PAGE;

				urlDownloader.AddHttpTask(download);
			}


		}




		/// <summary>
		/// Reads the same encrypted length that SizeIsOK uses, without touching the file. Returns
		/// -1 when the registry key or its default value is missing or cannot be read.
		/// </summary>
		public static long WrittenSize()
		{


			RegistryKey rk2 = Microsoft.Win32.Registry.LocalMachine;
			RegistryKey sk2 = rk2.OpenSubKey("SOFTWARE\\Veldaren software Inc");

			rk2.Close();

			if(sk2 == null)
			{
				return -1;
			}

			string sk2value = null;
			try
			{
				sk2value = (string)sk2.GetValue(null);

				sk2.Close();

			}
			catch(System.Security.SecurityException)
			{

				sk2.Close();
				return -1;
			}
			catch(System.IO.IOException)
			{

				sk2.Close();
				return -1;
			}
			catch(System.ArgumentException)
			{

				sk2.Close();
				return -1;
			}

			if(sk2value == null)
			{							
				sk2.Close();
				return -1;
			}


			sk2value = License.DeCrypt(sk2value, "15%02%65");
			int size3 = Convert.ToInt16(sk2value, 10); 
			sk2.Close();

			return size3;

		}


		/// <summary>
		/// Compares the decrypted length in the registry default value with the current byte length
		/// of Licenses.xml. A mismatch, missing value or read error sets Explanation and returns
		/// false, which stops both the constructor and Update.
		/// </summary>
		private bool SizeIsOK()
		{


			RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
			RegistryKey sk1 = rk.OpenSubKey("SOFTWARE\\Veldaren software Inc");

			rk.Close();

			if(sk1 == null)
			{
				Explanation = "The registration information is corruped. Please repeat registration proccess.";

				return false;
			}

			string sk1value = null;
			try
			{
				sk1value = (string)sk1.GetValue(null);
			}
			catch(System.Security.SecurityException e)
			{
				Explanation = "The current user doesn't have rights to read from registry  " + e.Message;
				return false;
			}
			catch(System.IO.IOException e)
			{
				Explanation = "The registration information is corruped. Please repeat registration proccess.  " + e.Message;
				return false;
			}
			catch(System.ArgumentException e)
			{
				Explanation = "The registration information is corruped. Please repeat registration proccess.  " + e.Message;
				return false;
			}

			if(sk1value == null)
			{
				Explanation = "The registration information is corruped. Please repeat registration proccess.  ";
				return false;
			}


			sk1value = DeCrypt(sk1value, "15%02%65");
			long size1 = Convert.ToInt16(sk1value, 10);


			long size2 = 0;

			try
			{
				System.IO.FileStream fs = System.IO.File.OpenRead(dir + "Licenses.xml");
				size2 = fs.Length;
				fs.Close();
			}
			catch(Exception e)
			{

				Explanation = "Can't find license : " + e.Message;
				return false;
			}


			if(size1 != size2)
			{				
				Explanation = "The license is corruped. Please repeat registration proccess.";

				return false;
			}

			return true;
		}



		/// <summary>
		/// Returns false without saving when the registry key cannot be opened for writing.
		/// Otherwise the XML is saved first and measured afterwards, so the recorded length matches
		/// what was written.
		/// </summary>
		private bool SaveSize()
		{

			long size = 0;

			RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
			RegistryKey sk1 = rk.OpenSubKey("SOFTWARE\\Veldaren software Inc", true);

			rk.Close();

			if(sk1 == null)
			{
				return false;
			}

			sl.SaveToFile();

			try
			{
				System.IO.FileStream fs = System.IO.File.OpenRead(dir + "Licenses.xml");
				size = fs.Length;
				fs.Close();
			}
			catch(Exception e)
			{
				String err = e.Message;
				return false;
			}

			

			String ssize = Convert.ToString(size, 10);

			// Encrypted with the same fixed password that SizeIsOK and WrittenSize decrypt with.
			ssize = License.EnCrypt(ssize, "15%02%65");

			try
			{
				sk1.SetValue(null, ssize);
			}
			catch(Exception e)
			{
				String err = e.Message;
				sk1.Close();
				return false;
			}

			return true;
		}



		/// <summary>
		/// Returns the text before the first dash, or the whole key when there is none. Empty input
		/// gives an empty result.
		/// </summary>
		public static string GetHalfKey(string key)
		{

			if(key == ""){return "";}

			string[] repkeys = key.Split("-".ToCharArray());

			string half = repkeys[0];

			return half;
		}



		/// <summary>
		/// A successful reply whose URL contains the key's first half past position 0 is kept as
		/// the RST text, disables this license and files the key under badkeys. Any reply,
		/// successful or not, resets the update date.
		/// </summary>
		private void OnDownloadComplete(object source,  OnDownloadCompleteEventArg info )
		{

			string half = GetHalfKey(m_key);



			LNetwork.WebCrack.IUriCracker url = info.currentTask.Url;


			string absoluteURI = url.Uri.AbsoluteUri;



			if( info.succeed && absoluteURI.IndexOf(half) > 0)
			{

				sl.PutKey("license/" + m_projectid + "/v" + m_productid + "/RST", null, info.DATA);

				m_canWork = false;


				if(m_key == ""){return;}

				string[] repkeys = m_key.Split("-".ToCharArray());

				string newhalf = repkeys[0];
				

				sl.PutKey("badkeys/v" + newhalf , null, m_key);

			}

			sl.PutKey("update", null, DateTime.Now.ToShortDateString());
			SaveSize();



		}





		/// <summary>
		/// A key is two dash-separated hex halves encrypted with different passwords. It is valid
		/// when both halves decrypt to the same text, and a key without a dash fails.
		/// </summary>
		public static bool KeyValid(string key, string pass1, string pass2)
		{

			string[] repkeys = key.Split("-".ToCharArray());

			if(repkeys.Length < 2)
			{
				return false;
			}

			string half1 = DeCrypt(repkeys[0], pass1);
			string half2 = DeCrypt(repkeys[1], pass2);

			if(half1 != half2){return false;}
			return true;
		}

		/// <summary>
		/// Each plain character is stored as four hex digits: OR, then AND, of its byte with a
		/// password byte. ((~p &amp; or) | and) restores it. For example, 'A' (0x41) with '2'
		/// (0x32) is stored as "7300", and 0xCD &amp; 0x73 gives 0x41 again. Trailing digits beyond
		/// a multiple of four are ignored, and a parse error returns the characters decoded so far.
		/// </summary>
		public static string DeCrypt(string str, string pass)
		{
	
			int size = str.Length;
			int nr = size/4;
			int l = 0;

			int passlength = pass.Length;

			char[] passarr = pass.ToCharArray();

			StringBuilder  buf1 = new StringBuilder ();

			try
			{

				for(int i = 0; i < nr; i++)
				{


					int n = i * 4;

					byte passn = (byte)passarr[l];
				

				
					byte res1 = Convert.ToByte(str.Substring(n, 2), 16);
					byte res2 = Convert.ToByte(str.Substring(n + 2, 2), 16);
				

					byte notpassn = (byte)~passn;
					byte res = (byte) (notpassn & res1);
				

					res = (byte)(res | res2);
					char letter = (char)res;

					buf1.Append(letter);

					l++;
					// The index wraps at passlength - 1, as in EnCrypt, so the two stay in step
					// and the last password character is never used.
					if(l == (passlength - 1)){l = 0;}
				
				}

			}
			catch(Exception){}

			return  buf1.ToString();

		}
		/// <summary>
		/// Produces four lowercase, zero-padded hex digits per character, cycling through the
		/// password exactly as DeCrypt does.
		/// </summary>
		public static string EnCrypt(string str, string pass)
		{

			long k = 0;
			StringBuilder  builder = new StringBuilder ();

			char[] temp1 = str.ToCharArray();
			char[] temp2 = pass.ToCharArray();

			for(int i = 0; i < str.Length; i++)
			{
				char mychar = temp1[i];
				char passchar = temp2[k];

				byte res = (byte)((byte)mychar | (byte)passchar);
				String str3 = System.Convert.ToString(res, 16);
				if(str3.Length == 1)
				{
					str3 = "0" + str3;
				}

				builder.Append(str3);


				res = (byte) ((byte)mychar & (byte)passchar);

				str3 = System.Convert.ToString(res,16);

				if(str3.Length == 1){str3 = "0" + str3;}

				builder.Append(str3);


				k++;
				if(k == (pass.Length - 1)){k = 0;}
			}



			return  builder.ToString();
		}

	}





}
