/*
 * Keeps product licenses in an XML store under the common application data folder and pairs each
 * save with a registry value. The constructor resolves the product and project, creates the folder
 * and store if needed, and binds the helper to that file. Register checks a key, refuses blocked
 * keys, stores the key, drops trial limits and saves. SetShareWare instead writes a generated
 * trial key with a day or start limit. SaveSize writes the store, then puts the encrypted file
 * length into the registry, failing when that subkey can't be opened for writing.
 */
using System;
using System.IO;
using System.Net.Sockets;
using Microsoft.Win32;
using System.Windows.Forms;
using LNXMLHelper;

namespace CaldaVio 
{
    public class Registrator
    {

        /// <summary>
        /// A null or empty project becomes "all". A null product returns early, which leaves the
        /// ids empty and the helper unbound to any file.
        /// </summary>
        public Registrator(License lss)
        {
            string Product = lss.Product;
            string Project = lss.Project;
            license = lss;
            if (Project == null) Project = "";
            if (Project == "") Project = "all";
            if (Product == null) return;
            m_productid = Product;
            m_projectid = Project;
			dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Lencom\";
			if (! Directory.Exists(dir) ) Directory.CreateDirectory(dir);
			// On first run an empty store is written and its size recorded, so the registry value
			// matches the new file.
			if (! File.Exists(dir + "Licenses.xml") ) { sl.SaveToFile(dir + "Licenses.xml"); SaveSize(); }
            sl.useFile = dir + "Licenses.xml";
        }
        private string m_productid = "";
        private string m_projectid = "";
        private bool   m_canWork = false;
        private bool   m_shareware = true;
        private string m_key = "";
        private string dir = "";
        public  string Explanation = "";
        private LNXMLHelper.LNXMLHelper sl = new LNXMLHelper.LNXMLHelper();
        public  string bkURL = "http://www.veldaren.example/ftp/keys/";
        public  string SeniorProducts = "4572-1";
        public  License  license = null;

        /// <summary>
        /// Stamps today's short date under SENT only for an existing, working shareware license;
        /// otherwise it returns false without writing.
        /// </summary>
        public bool RegistrationSent()
        {
            if (license == null) return false;
            if (license.CanWork == false) return false;
            if (license.m_shareware == false) return false;
            sl.PutKey("license/" + m_projectid + "/v" + m_productid + "/SENT", null, System.DateTime.Now.ToShortDateString() );
            SaveSize();
            return true;
        }
        public bool ShowDialog()
        {
            return ShowDialog(" Registration dialog");
        }
        /// <summary>
        /// The dialog gets this instance while open and loses it afterward; the result is
        /// m_canWork, which only a successful Register sets.
        /// </summary>
        public bool ShowDialog( string caption )
        {
            RegistrationDialog f = new RegistrationDialog();
            f.rg = this; f.Text = caption;
            f.ShowDialog();
            f.rg = null;
            return m_canWork;
        }
        public string Product
        {
            get { return m_productid; }
        }
        public string Project
        {
            get { return m_projectid; }
        }

        public bool Register( string key )
        {
            string code = "LICENSE_CODE_HERE";
            string k = m_productid;
            string p = m_projectid;
            string key2 = "";
            // The key is checked against two four-character slices of code, starting at indexes 1
            // and 9.
            if (!License.KeyValid(key, code.Substring(1, 4), code.Substring( 9, 4)) ) 
            {
                Explanation = "The key is not valid .";
                return false;
            }
            string[] kx = key.Split("-".ToCharArray() );
            // The first dash-separated segment is decrypted and its prefix, as long as the product
            // id, is taken; for product "12" that is its first two characters.
            string k3 = License.DeCrypt(kx[0], code.Substring(1, 4) );
            string kg = k3.Substring(0, k.Length);

            // A foreign product id still passes if it occurs anywhere inside the SeniorProducts
            // string, since IndexOf matches substrings.
            if ( k != kg && SeniorProducts.IndexOf(kg, 0) == -1)
            {
                Explanation = "The license is for other product. " + kg; return false;
            }

            RegistryKey LMK = Registry.LocalMachine;
            RegistryKey LMKS = LMK.CreateSubKey( "SOFTWARE\\Veldaren software Inc");
            LMK.Close();
            // A null subkey is reported as missing administrator rights, before anything is
            // written to the store.
            if (LMKS == null)
            {
                Explanation = "The key is valid but You're suppose to have Administrator's rights to register the product .";
                return false;
            }

            // key2 is the key already stored for this project and product, or empty when none
            // exists.
            if ( sl.KeyExists( "license/" + p + "/v" + k ) ) key2 = sl.GetKey("license/" + p + "/v" + k);
            // An RST entry rejects the same stored key, or one whose half key is listed under
            // badkeys, with the entry's text as the explanation; otherwise the entry is removed.
            if ( sl.KeyExists("license/" + p + "/v" + k + "/RST") )
            {
                string gc = License.GetHalfKey(key2);
                if ( key2 == key || sl.KeyExists("badkeys/v" + gc ) )
                {
                    Explanation = sl.GetKey("license/" + p + "/v" + k + "/RST"); 
                    return false;
                }
                sl.DelKey("license/" + p + "/v" + k + "/RST");
            }
            sl.PutKey("license/" + p + "/v" + k, null, key);
            // Removing the SW subtree drops any trial date or start limit.
            if ( sl.KeyExists("license/" + p + "/v" + k + "/SW") ) sl.DelKey("license/" + p + "/v" + k + "/SW");
            m_canWork = true;
            m_shareware = false;
            // The in-memory flags are set even if the save fails; only the return value and the
            // License rebuild depend on it.
            bool r = SaveSize();
            if  ( r && license != null )
            {
                license = new License( license.Product, license.Project, license.AutoDownload);
                license.Update(true);
            }
            LMKS.Close();
            return r;
        }
        /// <summary>
        /// Returns an empty string on success, or a message when a key or RST entry already exists
        /// for this project and product.
        /// </summary>
        public string SetShareWare( bool typeDate, int numberDays, int NumberStarts )
        {
           if ( sl.KeyExists("license/" + m_projectid + "/v" + m_productid) )
            {
                return "ShareWare license exists.";
            } 
            if (sl.KeyExists("license/" + m_projectid + "/v" + m_productid + "/RST") )
            {
                return sl.GetKey("license/" + m_projectid + "/v" + m_productid + "/RST");
            }        
            
            // The trial key is the product id plus "[]", encrypted once with each slice of code
            // and joined by a dash, the same two-segment shape Register splits.
            string zz = m_productid + "[]";
            string xx = zz;
            string code = "LICENSE_CODE_HERE";
            zz = License.EnCrypt(xx, code.Substring(1,4) );
            zz += "-" + License.EnCrypt(xx, code.Substring(9, 4) );
            sl.PutKey("license/" + m_projectid + "/v" + m_productid, null, zz);
     
            // typeDate picks a day count starting today; otherwise a number of starts is stored.
            if (typeDate)
            {
                sl.PutKey("license/" + m_projectid + "/v" + m_productid + "/SW/DATE", null, System.DateTime.Now.ToShortDateString());
                sl.PutKey("license/" + m_projectid + "/v" + m_productid + "/SW/DATE/COUNT", null, System.Convert.ToString(numberDays, 10));
            }
            else
            {
                sl.PutKey("license/" + m_projectid + "/v" + m_productid + "/SW/CREATIONS", null, System.Convert.ToString(NumberStarts, 10));
            }
            SaveSize();
            license = new License( license.Product, license.Project, license.AutoDownload);
            return "";
        }
       private bool SaveSize()
        {
            long size = 0;
            RegistryKey LMK = Registry.LocalMachine;
            RegistryKey LMKS = LMK.OpenSubKey( "SOFTWARE\\Veldaren software Inc", true );
            LMK.Close();
            if (LMKS == null) return false;
			// The folder path is rebuilt here, so saves reach the same location even when the
			// constructor returned early.
			dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Lencom\";
            sl.SaveToFile( dir + "Licenses.xml");
            try
            {
                FileStream fss = File.OpenRead( dir + "Licenses.xml");
                size = fss.Length;
                fss.Close();
            }
            catch (Exception)
            {
                LMKS.Close();
                return false;
            }
            // The length is stored as a decimal string, e.g. 1234 bytes gives "1234", encrypted
            // and written as the subkey's default value.
            string p = System.Convert.ToString(size, 10);
            p = License.EnCrypt(p, "SIZE_KEY");
            try
            {
                LMKS.SetValue("", p);
            }
            catch (Exception)
            {
                LMKS.Close();
                return false;
            }
            LMKS.Close();
            return true;
        }
    }
}
