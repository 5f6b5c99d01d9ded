using System.Runtime.InteropServices;

namespace DNSHelper5
{
	public class Inet
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool InetAvailable()
		{
			// Passing null for the flags means only the yes or no answer is read; a nonzero return
			// counts as online.
			return Module.InternetGetConnectedState((uint*)null, 0) != 0;
		}
	}
}
