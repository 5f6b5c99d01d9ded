namespace SylaRa
{
	/// <summary>
	/// A delegate for updating progress of a process.
	/// <param name="args">A reference to the ProgressEvent args.</param>
	/// </summary>
	public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);
}
