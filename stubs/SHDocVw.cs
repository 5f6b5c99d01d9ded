// Stand-in for Internet Explorer's automation object (SHDocVw): Navigate hands the URL to the
// desktop's browser through xdg-open when there is one.
using System;
using System.Diagnostics;
using System.IO;

namespace SHDocVw
{
	public class InternetExplorerClass
	{
		public bool Visible;

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			foreach (string dir in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
			{
				if (dir.Length == 0 || !File.Exists(Path.Combine(dir, "xdg-open"))) continue;
				ProcessStartInfo start = new ProcessStartInfo(Path.Combine(dir, "xdg-open"), "\"" + URL + "\"");
				start.UseShellExecute = false;
				Process.Start(start).Dispose();
				return;
			}
		}
	}
}
