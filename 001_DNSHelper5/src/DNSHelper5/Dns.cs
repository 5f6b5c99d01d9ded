using System;

namespace DNSHelper5
{
	public class Dns
	{
		public class MXRecord
		{
			public MXRecord()
			{
			}

			public int Pref;
			public string Server;
		}

		public string get_DefaultDns()
		{
			// Reading or writing the server clears the last error, so an earlier failure text is
			// lost after either access.
			this.lastError = null;
			return this.ipAddrStr;
		}

		public void set_DefaultDns(string dnsServerAddr)
		{
			this.lastError = null;
			this.ipAddrStr = dnsServerAddr;
		}

		public virtual void __dtor()
		{
			// Only stops finalization; no native resource is released here.
			GC.SuppressFinalize(this);
		}

		private string ipAddrStr;
		private string lastError;
		private DNSError[] Errors;
	}
}
