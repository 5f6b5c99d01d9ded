/*
 * Settings for a delimited or fixed-width text file: field separator, text qualifier, date
 * delimiter, decimal symbol and whether field names are included. The four character settings must
 * stay distinct from one another. Each setter compares the new value with the other three and
 * throws ConvException 141 on a clash, so the order of assignments matters. The constructor sets
 * the date delimiter before the field separator and the decimal symbol, so each check sees values
 * already in place. A character that has not been set yet is '\0'.
 */
namespace SylaRa
{
	/// <summary>
	/// Summary description for TextFormat.
	/// </summary>

	public class TextFormat
	{
		public TextFormat()
		{
			DateDelimiter = '/';
			FixedWidth    = false;
			FieldSeparator = ';';
			IncludeFieldName = true;
			DecimalSymbol = '.';
			// With the flag false, the constructor leaves textQualifier at '\0' rather than a
			// space.
			HaveTextQualifier = false;
		}
		public int Width;
		private char fieldSeparator;
		private bool fixedWidth;
		public char FieldSeparator
		{
			get
			{ 
				return fieldSeparator;
			}
			set
			{
				if (value == TextQualifier)
					throw new ConvException (141, "Text Format", "FieldSeparator can not be the same as TextQualifier");
				if (value == DateDelimiter)
					throw new ConvException (141, "Text Format", "FieldSeparator can not be the same as DateDelimiter");
				if (value == DecimalSymbol)
					throw new ConvException (141, "Text Format", "FieldSeparator can not be the same as DecimalSymbol");
				fieldSeparator = value;
			}
		}

		public bool FixedWidth
		{
			get
			{
				return fixedWidth;
			}
			set
			{
				fixedWidth = value;
				// Any assignment, true or false, resets Width to 3, so Width must be set after
				// FixedWidth.
				Width = 3;
			}
		}

		private char textQualifier;
		public char TextQualifier
		{
			get{ return textQualifier;}
			set
			{ 
				if (value == FieldSeparator)
					throw new ConvException (141, "Text Format", "TextQualifier can not be the same as FieldSeparator");
				if (value == DateDelimiter)
					throw new ConvException (141, "Text Format", "TextQualifier can not be the same as DateDelimiter");
				if (value == DecimalSymbol)
					throw new ConvException (141, "Text Format", "TextQualifier can not be the same as DecimalSymbol");
				textQualifier = value;
				// A space means no qualifier, so it clears HaveTextQualifier; any other character
				// sets it.
				if (value != ' ')
					haveTextQualifier = true;
				else 
					haveTextQualifier = false;
			}
		}

		private char dateDelimiter;
		public char DateDelimiter
		{
			get{ return dateDelimiter;}
			set
			{ 
				if (value == FieldSeparator)
					throw new ConvException (141, "Text Format", "DateDelimiter can not be the same as FieldSeparator");
				if (value == TextQualifier)
					throw new ConvException (141, "Text Format", "DateDelimiter can not be the same as TextQualifier");
				if (value == DecimalSymbol)
					throw new ConvException (141, "Text Format", "DateDelimiter can not be the same as DecimalSymbol");
				dateDelimiter = value;
			}
		}

		private bool includeFieldName;
		public bool IncludeFieldName
		{
			get{ return includeFieldName;}
			set{ includeFieldName = value;}
		}
		private bool haveTextQualifier;
		public bool HaveTextQualifier
		{
			get{ return haveTextQualifier;}
			set
			{
				haveTextQualifier = value;
				// Turning the flag on writes a double quote straight into the field without the
				// clash checks; turning it off leaves the old character in place.
				if (value)
					textQualifier = '"';
			}
		}

		private char decimalSymbol;
		public char DecimalSymbol
		{
			get{ return decimalSymbol;}
			set
			{ 
				if (value == FieldSeparator)
					throw new ConvException (141, "Text Format", "DecimalSymbol can not be the same as FieldSeparator");
				if (value == TextQualifier)
					throw new ConvException (141, "Text Format", "DecimalSymbol can not be the same as TextQualifier");
				if (value == DateDelimiter)
					throw new ConvException (141, "Text Format", "DecimalSymbol can not be the same as DateDelimiter");
				decimalSymbol = value;
			}
		}
	}
}
