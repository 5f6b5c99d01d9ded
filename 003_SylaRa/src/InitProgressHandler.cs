namespace SylaRa
{
	/// <summary>
	/// A delegate used to update the UI with the progress of the source meta-data load.
	/// <param name="args">A reference to the progressEvent args.</param>
	/// </summary>
	public delegate void InitProgressHandler(object sender, InitProgressEventArgs args);

}
