// Stand-in for the maker's mail library (LNetwork.SMTP), written from its callers.
namespace LNetwork.SMTP
{
	public class SMTPMailer
	{
		/// <summary>The DNS server the MX lookups ask.</summary>
		public static string ipAddrStr;
	}
}
