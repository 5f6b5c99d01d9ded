/*
 * Event data for progress reporting: InitProgressEventArgs gives the range's min and max,
 * ProgressEventArgs the current counter.
 */
using System;

namespace SylaRa
{
	/// <summary>
	/// Summary description for ProgressEventArgs.
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		public int Counter;
		public ProgressEventArgs(int counter)
		{
			Counter = counter;
		}
	}

	public class InitProgressEventArgs : EventArgs
	{
		public int Min;
		public int Max;
		
		public InitProgressEventArgs(int min, int max)
		{
			this.Min = min;
			this.Max = max;
		}
	}
}
