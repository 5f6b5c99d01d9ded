namespace FastMailVerifier
{
	/// <summary>
	/// Update wizard step for choosing the database file or connection.
	/// </summary>
	public class UpdSelectExpDB : SelectDB
	{
		public UpdSelectExpDB()
		{
			this.Text = "Select database to update";
			this.InfoLab.Text = "Press Select to choose the database file, or for a Data Link the data source, whose table will be updated.";
		}
	}
}
