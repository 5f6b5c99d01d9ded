/*
 * Exception that carries a numeric error code and a source label alongside its message.
 */
using System;

namespace SylaRa
{
	/// <summary>
	/// Summary description for ConvException.
	/// </summary>
	public class ConvException : Exception 
	{
		public int Number;
		public string source;
		public ConvException(int number, string Source, string message):base (message)
		{
			this.source = Source;
			this.Number = number;
		}

	}
}
