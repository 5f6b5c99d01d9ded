// Stand-in for the maker's URL parser (LNetwork.WebCrack), written from its callers (CaldaVio).
using System;

namespace LNetwork.WebCrack
{
	public interface IUriCracker
	{
		Uri Uri { get; }
	}

	public class UriCracker3 : IUriCracker
	{
		private Uri uri;

		public UriCracker3(string uri)
		{
			this.uri = new Uri(uri);
		}

		public Uri Uri { get { return uri; } }
	}
}
