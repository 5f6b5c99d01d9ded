/*
 * Orders ListView items for sorting, either by the text of one sub-item column or by the domain
 * after '@' in the item text, negating the result for descending order; anything that is not a
 * ListViewItem falls back to the default comparer.
 */
using System;
using System.Collections;
using System.Windows.Forms;

//порівнюємо ListViewItem, орієнтуємось на критерій порівняння
namespace FastMailVerifier
{
	public class ListViewComparer : IComparer
	{
		private SortEnumCrt SortCrt;
		private bool Ascending;

		public ListViewComparer(SortEnumCrt sortCrt, bool ascending)
		{
			SortCrt = sortCrt;
			Ascending = ascending;
		}

		public int Compare(object a, object b) 
		{ 
			if(a.GetType().Equals(typeof(ListViewItem)) && 
				b.GetType().Equals(typeof(ListViewItem)))
			{
				ListViewItem listViewItemA = (ListViewItem)a;
				ListViewItem listViewItemB = (ListViewItem)b;
				// Criteria other than dom are used as the sub-item index.
				if(SortCrt!=SortEnumCrt.dom)
				{
					if(Ascending)
						return listViewItemA.SubItems[(int)SortCrt].Text.CompareTo(listViewItemB.SubItems[(int)SortCrt].Text); 
					else
						return -1*listViewItemA.SubItems[(int)SortCrt].Text.CompareTo(listViewItemB.SubItems[(int)SortCrt].Text); 
				}
				else
				{
					if(Ascending)
						return GetDomain(listViewItemA.Text).CompareTo(GetDomain(listViewItemB.Text)); 
					else
						return -1*GetDomain(listViewItemA.Text).CompareTo(GetDomain(listViewItemB.Text)); 
				}
			}
			else
			{
				return Comparer.Default.Compare(a, b);
			}
		}

		private string GetDomain(string email)
		{
			char[] splitter = {'@'};
			string[] splited_email = email.Split(splitter);
			return splited_email.Length > 1 ? splited_email[1] : "";
		}
	}
}
