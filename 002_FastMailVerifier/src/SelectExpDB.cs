namespace FastMailVerifier
{
	/// <summary>
	/// Export wizard step for choosing the destination file or connection.
	/// </summary>
	public class SelectExpDB : SelectDB
	{
		public SelectExpDB()
		{
			this.Text = "Select export database";
			this.InfoLab.Text = "Press Select to choose the file to export to, or for a Data Link the data source.";
		}
	}
}
