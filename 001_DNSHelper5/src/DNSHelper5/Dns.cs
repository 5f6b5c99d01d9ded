/*
 * Keeps a chosen DNS server address string and lists the IPv4 DNS servers configured on the
 * machine's network interfaces.
 */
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

		/// <summary>
		/// Both accessors reset lastError, so even a read clears it, and the setter stores the
		/// value without checking it.
		/// </summary>
		public string DefaultDns
		{
			get
			{
				this.lastError = null;
				return this.ipAddrStr;
			}
			set
			{
				this.lastError = null;
				this.ipAddrStr = value;
			}
		}

		/// <summary>
		/// The DNS servers of the machine's network interfaces, as strings.
		/// </summary>
		public System.Collections.ArrayList GetDnsServers()
		{
			System.Collections.ArrayList servers = new System.Collections.ArrayList();
			foreach (System.Net.NetworkInformation.NetworkInterface ni in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
				foreach (System.Net.IPAddress addr in ni.GetIPProperties().DnsAddresses)
					if (addr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !servers.Contains(addr.ToString()))
						servers.Add(addr.ToString());
			return servers;
		}

		public virtual void __dtor()
		{
			GC.SuppressFinalize(this);
		}

		private string ipAddrStr;
		private string lastError;
		private DNSError[] Errors;
	}
}
