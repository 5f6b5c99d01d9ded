/*
 * Lists the machine's DNS servers and looks up a domain's MX hosts without a resolver library.
 * BuildQuery writes a one-question MX query, which is sent over UDP to port 53 of the server in
 * ipAddrStr. The reply is parsed by hand, with ReadName following compressed names. MX answers are
 * sorted by preference and only their host names are returned. Every failure returns an empty list
 * and puts the reason in both errorStr and the shared lastError field.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace SMTPHelper
{
	public partial class Dns
	{
		/// <summary>
		/// The DNS servers of the machine's network interfaces, as strings.
		/// </summary>
		public ArrayList GetDnsServers()
		{
			ArrayList servers = new ArrayList();
			// Only IPv4 servers are kept, and an address listed by several interfaces is added
			// once, compared as a string.
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
				foreach (IPAddress addr in ni.GetIPProperties().DnsAddresses)
					if (addr.AddressFamily == AddressFamily.InterNetwork && !servers.Contains(addr.ToString()))
						servers.Add(addr.ToString());
			return servers;
		}

		/// <summary>
		/// Asks DefaultDns for the MX records of domain over UDP and returns the host names in order
		/// of preference; on failure the list is empty and errorStr says why. innerTimeout is in
		/// milliseconds.
		/// </summary>
		private ArrayList MakeQueryForMustDie(string domain, ref string errorStr, int innerTimeout)
		{
			ArrayList result = new ArrayList();
			ArrayList records = new ArrayList();
			try
			{
				ushort id = (ushort)new Random().Next(65536);
				byte[] query = BuildQuery(id, domain);
				byte[] answer;
				using (UdpClient udp = new UdpClient())
				{
					// A timeout of zero or less falls back to 5000 ms for each Receive.
					udp.Client.ReceiveTimeout = innerTimeout > 0 ? innerTimeout : 5000;
					udp.Connect(IPAddress.Parse(ipAddrStr), 53);
					udp.Send(query, query.Length);
					IPEndPoint from = null;
					// Datagrams shorter than the 12-byte header, or whose first two bytes differ
					// from the random id, are skipped and another is awaited.
					do answer = udp.Receive(ref from);
					while (answer.Length < 12 || (answer[0] << 8 | answer[1]) != id);
				}
				// RCODE is the low four bits of byte 3; 3 means the name does not exist, and any
				// other nonzero value is a server error.
				int rcode = answer[3] & 0x0F;
				if (rcode == 3) { errorStr = lastError = "Domain " + domain + " does not exist"; return result; }
				if (rcode != 0) { errorStr = lastError = "DNS server error " + rcode; return result; }
				// QDCOUNT and ANCOUNT are big-endian; for example, bytes 0x00 0x02 give 2.
				int qd = answer[4] << 8 | answer[5], an = answer[6] << 8 | answer[7];
				int pos = 12;
				// Each question is a name followed by a 2-byte type and a 2-byte class, hence the
				// extra 4.
				for (int i = 0; i < qd; i++) { ReadName(answer, ref pos); pos += 4; }
				for (int i = 0; i < an; i++)
				{
					ReadName(answer, ref pos);
					int type = answer[pos] << 8 | answer[pos + 1];
					// After the owner name come type (2), class (2), TTL (4) and RDLENGTH (2), so
					// the length sits at pos+8 and the data starts 10 bytes on.
					int len = answer[pos + 8] << 8 | answer[pos + 9];
					pos += 10;
					if (type == 15)
					{
						MXRecord mx = new MXRecord();
						mx.Pref = answer[pos] << 8 | answer[pos + 1];
						// A separate cursor reads the preference and host name, so pos still
						// advances by exactly RDLENGTH.
						int p = pos + 2;
						mx.Server = ReadName(answer, ref p);
						records.Add(mx);
					}
					pos += len;
				}
			}
			catch (SocketException e)
			{
				errorStr = lastError = e.SocketErrorCode == SocketError.TimedOut ? "DNS server " + ipAddrStr + " did not answer" : e.Message;
				return result;
			}
			catch (Exception e)
			{
				errorStr = lastError = e.Message;
				return result;
			}
			if (records.Count == 0)
			{
				errorStr = lastError = "No MX records for " + domain;
				return result;
			}
			// Ascending preference puts the most preferred host first; for example, preferences 20
			// and 10 yield the host with 10 first. ArrayList.Sort is not stable, so hosts of equal
			// preference may come back in any order.
			records.Sort(new PrefComparer());
			foreach (MXRecord mx in records) result.Add(mx.Server);
			return result;
		}

		private class PrefComparer : IComparer
		{
			public int Compare(object a, object b)
			{
				return ((MXRecord)a).Pref.CompareTo(((MXRecord)b).Pref);
			}
		}

		private static byte[] BuildQuery(ushort id, string domain)
		{
			// Header: the id, flags 0x01 0x00 to ask for recursion, one question, and all other
			// counts zero.
			ArrayList bytes = new ArrayList(new byte[] { (byte)(id >> 8), (byte)id, 1, 0, 0, 1, 0, 0, 0, 0, 0, 0 });
			// A trailing dot is dropped and each label gets a length prefix; for example, "a.bc"
			// becomes 1 'a' 2 'b' 'c'.
			foreach (string label in domain.TrimEnd('.').Split('.'))
			{
				byte[] text = Encoding.ASCII.GetBytes(label);
				bytes.Add((byte)text.Length);
				bytes.AddRange(text);
			}
			// The zero ends the name, then QTYPE 15 (MX) and QCLASS 1 (IN).
			bytes.AddRange(new byte[] { 0, 0, 15, 0, 1 });
			return (byte[])bytes.ToArray(typeof(byte));
		}

		/// <summary>Reads a possibly compressed name at pos and moves pos past it.</summary>
		private static string ReadName(byte[] msg, ref int pos)
		{
			StringBuilder name = new StringBuilder();
			int p = pos;
			bool jumped = false;
			// The cap of 64 steps ends the walk if compression pointers loop.
			for (int hops = 0; msg[p] != 0 && hops < 64; hops++)
			{
				if ((msg[p] & 0xC0) == 0xC0)
				{
					// Only the first pointer sets pos, to the two bytes after it; names reached by
					// later jumps do not move the caller's position.
					if (!jumped) pos = p + 2;
					jumped = true;
					p = (msg[p] & 0x3F) << 8 | msg[p + 1];
					continue;
				}
				if (name.Length > 0) name.Append('.');
				name.Append(Encoding.ASCII.GetString(msg, p + 1, msg[p]));
				p += msg[p] + 1;
			}
			// With no jump, pos moves past the terminating zero byte.
			if (!jumped) pos = p + 1;
			return name.ToString();
		}
	}
}
