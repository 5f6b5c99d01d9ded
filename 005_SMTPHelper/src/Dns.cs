/*
 * Keeps a DNS server address and the last error text. GetMXRecord passes the domain, error
 * reference and timeout to MakeQueryForMustDie and returns its list.
 */
using System;
using System.Collections;


namespace SMTPHelper
{
	public partial class Dns
	{
		
		#region misc

		private bool IsMustDie()
		{
			// True only for an OS major version below 5, so 4 gives true and 5 gives false.
			return (Environment.OSVersion.Version.Major < 5);
		}
		
		public string DefaultDns
		{
			get
			{
				// Reading or setting the address clears the stored error, so GetLastError then
				// returns null.
				lastError = null;
				return this.ipAddrStr;
			}
			set
			{
				lastError = null;
				this.ipAddrStr = value;
			}
		}

		public string GetLastError()
		{
			return lastError;
		}
		
		#endregion


		#region func statarr corr

		public System.Collections.ArrayList GetMXRecord(string domain, ref string errorStr, int innerTimeout, ref bool _must_getout)
		{

			return MakeQueryForMustDie(domain, ref errorStr, innerTimeout);
		}

		#endregion

		#region Mod2

        private class MXRecord
        {
            public int Pref;
            public string Server;
        }
		#endregion

		#region vars

		private string ipAddrStr;
		private string lastError;

		#endregion

	}
}
