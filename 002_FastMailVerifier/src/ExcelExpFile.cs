namespace FastMailVerifier
{
	/// <summary>
	/// Excel export step for choosing the workbook.
	/// </summary>
	public class ExcelExpFile : SelectDB
	{
		public ExcelExpFile()
		{
			this.Text = "Select Excel file";
			this.InfoLab.Text = "Press Select to choose the workbook to export to; a new name may be typed.";
		}
	}
}
