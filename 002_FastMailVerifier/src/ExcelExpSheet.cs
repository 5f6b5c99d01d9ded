namespace FastMailVerifier
{
	/// <summary>
	/// Excel export step for choosing the worksheet.
	/// </summary>
	public class ExcelExpSheet : SelectTable
	{
		public ExcelExpSheet()
		{
			this.Text = "Select worksheet";
			this.InfoLab.Text = "Select the worksheet that receives the results, or name a new one.";
			// A new table or sheet may be named instead of one from the list.
			this.NewTbCheck.Visible = true;
			this.TbNameText.Visible = true;
		}
	}
}
