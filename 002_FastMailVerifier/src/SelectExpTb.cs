namespace FastMailVerifier
{
	/// <summary>
	/// Export wizard step for choosing the destination table.
	/// </summary>
	public class SelectExpTb : SelectTable
	{
		public SelectExpTb()
		{
			this.Text = "Select export table";
			this.InfoLab.Text = "Select the table that receives the results. Its fields take the exported columns in their order.";
			// A new table or sheet may be named instead of one from the list.
			this.NewTbCheck.Visible = true;
			this.TbNameText.Visible = true;
		}
	}
}
