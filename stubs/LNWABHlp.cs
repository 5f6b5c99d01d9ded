// Stand-in for the maker's Windows Address Book access (LNWABHlp.LNWABAccess), written from its
// callers (WABImpWizard, WABExpWizard): a cursor over the contacts of a .wab file. Here the .wab
// file is text, one contact a line: its main address, then its other addresses, separated by
// spaces, tabs, commas or semicolons; an empty line is a contact without an address.
using System;
using System.Collections.Generic;
using System.IO;

namespace LNWABHlp
{
	public class LNWABAccess
	{
		private static readonly char[] separators = { ' ', '\t', ',', ';' };
		private List<string> contacts = new List<string>();
		private string file;
		private int current;
		private bool changed;

		public void Open(string wabFile)
		{
			file = wabFile;
			contacts = new List<string>(File.ReadAllLines(wabFile));
			current = 0;
			changed = false;
		}

		public int Count { get { return contacts.Count; } }

		/// <summary>
		/// "Email" is the current contact's main address, "Emails" all its addresses in one
		/// string; null when the contact has none or the cursor is past the last contact.
		/// </summary>
		public string GetProperty(string name)
		{
			if (current >= contacts.Count) return null;
			string[] addresses = contacts[current].Split(separators, StringSplitOptions.RemoveEmptyEntries);
			if (addresses.Length == 0) return null;
			if (name == "Email") return addresses[0];
			if (name == "Emails") return string.Join(" ", addresses);
			return null;
		}

		public void MoveNext() { current++; }

		public void MoveFirst() { current = 0; }

		/// <summary>Removes the current contact; the cursor is then on the next one.</summary>
		public void Delete()
		{
			if (current >= contacts.Count) return;
			contacts.RemoveAt(current);
			changed = true;
		}

		/// <summary>Writes the contacts back to the file when some were deleted.</summary>
		public void Close()
		{
			if (changed) File.WriteAllLines(file, contacts.ToArray());
			changed = false;
		}
	}
}
