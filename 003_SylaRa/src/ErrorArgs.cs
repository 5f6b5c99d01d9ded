/*
 * Event data carrying an error's number, source label and message, the same three values
 * ConvException holds.
 */
using System;

namespace SylaRa
{
	/// <summary>
	/// Summary description for ErrorArgs.
	/// </summary>
	public class ErrorArgs : EventArgs
	{
		public int		Number;
		public string	source;
		public string	Message;

		public ErrorArgs(int number, string Source, string message)
		{
			this.source = Source;
			Number = number;
			Message = message;
		}
	}
}
