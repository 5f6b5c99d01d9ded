/*
 * Asks wininet whether a connection exists and treats any nonzero reply as available.
 */
namespace DNSHelper5
{
	public class Inet
	{
		public unsafe bool InetAvailable()
		{
			return Module.InternetGetConnectedState(null, 0) != 0;
		}
	}
}
