namespace FastMailVerifier
{
	/// <summary>
	/// Update wizard step for choosing the type of the database to update; TypeIndex is a row
	/// of DataSource.TypeStrings, as on the export page.
	/// </summary>
	public class UpdSelectExpDbType : SelectExpDbType
	{
		public UpdSelectExpDbType()
		{
			this.Text = "Select type of the database to update";
		}
	}
}
