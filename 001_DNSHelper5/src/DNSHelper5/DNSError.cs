/*
 * Holds a numeric error code and its message, both set by the constructor.
 */
namespace DNSHelper5
{
	public class DNSError
	{
		public DNSError(int nerror, string message)
		{
			this.nError = nerror;
			this.Message = message;
		}

		public int nError;
		public string Message;
	}
}
