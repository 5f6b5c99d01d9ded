namespace FastMailVerifier
{
	/// <summary>
	/// The pages of the address book and Eudora wizards have the shape of the export pages; they
	/// inherit the controls, the nested delegate types and the events, and set their own captions.
	/// </summary>
	public class ImpWAB : ExpWAB
	{
		public ImpWAB()
		{
			Controls["label1"].Text = "This wizard will add the addresses of a Windows address book file to the list. Windows address book files have wab extension. You can specify a file name or use the default one.";
		}
	}

	public class ImpWABPrgs : ExpWABPrgs
	{
		public ImpWABPrgs()
		{
			Text = "Import from Windows Address Book";
			Controls["label1"].Text = "During import process the addresses of the specified address book file will be added to the list.";
			ImpBtn.Text = "Import";
			StatusLab.Text = "Importing";
			// The page says "Exporting" when the import starts.
			StatusLab.TextChanged += delegate { if (StatusLab.Text == "Exporting") StatusLab.Text = "Importing"; };
		}
	}

	public class ImpEud : ExpEud
	{
		public ImpEud()
		{
			Text = "Import from Eudora Address Book";
			Controls["label1"].Text = "This wizard will add the addresses of an Eudora address book or mailbox file to the list.";
			// There is no imported file to offer yet: the page asks for one.
			Controls["CurrentRadio"].Visible = false;
			Load += delegate { ((System.Windows.Forms.RadioButton)Controls["FindRadio"]).Checked = true; };
		}
	}

	public class ImpEudPrgs : ImpWABPrgs
	{
		public ImpEudPrgs()
		{
			Text = "Import from Eudora Address Book";
		}
	}

	public class ExpEudPrgs : ExpWABPrgs
	{
		public ExpEudPrgs()
		{
			Text = "Export to Eudora";
			Controls["label1"].Text = "During export process specified type of addresses will be deleted from specified Eudora file.";
		}
	}

	/// <summary>
	/// Eudora removes the addresses whose group is checked, so invalid addresses are the default;
	/// it has no unverified group.
	/// </summary>
	public class ExpEudFilter : ExpWABFilter
	{
		public ExpEudFilter()
		{
			Controls["label1"].Text = "You can specify which addresses will be deleted from Eudora file.";
			ExpInvalidCheck.Checked = true;
			ExpValidCheck.Checked = false;
			ExpUnvCheck.Visible = false;
		}
	}
}
