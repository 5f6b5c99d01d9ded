namespace SylaRa
{
	/// <summary>
	/// A delegate used when an error event is raised.
	/// <param name="args">A reference Error event argument.</param>
	/// </summary>
	public delegate void ErrorHandler(object sender, ErrorArgs args);
}
