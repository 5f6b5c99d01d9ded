using System;

namespace SylaRa
{
	/// <summary>
	/// A delegate that when invoked informs the user that the operation is complete.
	/// <param name="args">A reference to the event argument.</param>
	/// </summary>
	public delegate void ProgressCompletedHandler(object sender, System.EventArgs args);
}
