namespace SylaRa
{
	/// <summary>
	/// The file or database type.
	/// </summary>
	public enum FormatType
	{
		/// <summary>
		/// MDB (MS Access Database)
		/// </summary>
		Access,
		/// <summary>
		/// DBF 3 (Foxpro/dBaseIII)
		/// </summary>
		dBaseIII,
		/// <summary>
		/// DBF 4 (dBaseIV)
		/// </summary>
		dBaseIV,
		/// <summary>
		/// DBF 5 (dBaseV/VII - Extra support for MS Office types)
		/// </summary>
		dBaseV,
		/// <summary>
		/// Microsoft Excel 3.0 Worksheet Format
		/// </summary>
		Excel3,
		/// <summary>
		/// Generic OLE DB DataLink
		/// </summary>
		DataLink,
		/// <summary>
		/// Text File Import/Export format.
		/// </summary>
		Text,
		/// <summary>
		/// Microsoft Excel 4.0 Worksheet Format
		/// </summary>
		Excel4,
		/// <summary>
		/// Microsoft Excel 5.0/7.0/95 Worksheet Format
		/// </summary>
		Excel5,
		/// <summary>
		/// Microsoft Excel 97 - 2003 Worksheet Format
		/// </summary>
		Excel97,
		/// <summary>
		/// Microsoft Excel 2000/XP+ Worksheet Format
		/// </summary>
		Excel2000,
		// Names the wizards use for the rows of DataSource.TypeStrings they stand for.
		Excel = Excel3,
		MSSQl = DataLink,
		OutlookContacts = DataLink
	}
}
