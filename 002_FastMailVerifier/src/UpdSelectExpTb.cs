namespace FastMailVerifier
{
	/// <summary>
	/// Update wizard step for choosing the table to update.
	/// </summary>
	public class UpdSelectExpTb : SelectTable
	{
		public UpdSelectExpTb()
		{
			this.Text = "Select table to update";
			this.InfoLab.Text = "Select the table whose records will be updated with the results.";
		}
	}
}
