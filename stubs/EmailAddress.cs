// Stand-in for the maker's address corrector (EmailAddress.Corrector), written from its callers:
// Correct gives the same text for a valid address, the repaired text when stripping what
// surrounds it makes it valid, and "" when it can't be made valid.
using System.Text.RegularExpressions;

namespace EmailAddress
{
	public class Corrector
	{
		private static readonly Regex valid = new Regex(
			@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$");

		public string Correct(string address)
		{
			if (address == null) return "";
			if (valid.IsMatch(address)) return address;
			string s = address.Trim();
			// "Name" <box@domain>: the address is what the angle brackets hold.
			int open = s.LastIndexOf('<'), close = s.LastIndexOf('>');
			if (open >= 0 && close > open) s = s.Substring(open + 1, close - open - 1);
			s = s.Trim(' ', '\t', '"', '\'', '<', '>');
			if (s.ToLower().StartsWith("mailto:")) s = s.Substring(7).Trim(' ', '\t', '"', '\'');
			return valid.IsMatch(s) ? s : "";
		}
	}
}
