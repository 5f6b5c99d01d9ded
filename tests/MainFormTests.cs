using System;
using System.IO;
using System.Windows.Forms;
using FastMailVerifier;
using Xunit;

namespace Tests
{
	public class MainFormTests
	{
		[Fact]
		public void OpensWithColumnsMenuAndStatusBar()
		{
			Console.WriteLine("exe path: " + Application.ExecutablePath);
			using (MainForm form = new MainForm())
			{
				form.Show();
				Assert.Equal(new[] { "Email", "SMTP", "Result", "Comments", "Log" },
					new[] { form.MainList.Columns[0].Text, form.MainList.Columns[1].Text, form.MainList.Columns[2].Text, form.MainList.Columns[3].Text, form.MainList.Columns[4].Text });
				Assert.Equal(new[] { "&File", "&Verify", "&Tools" }, new[] { form.Menu.MenuItems[0].Text, form.Menu.MenuItems[1].Text, form.Menu.MenuItems[2].Text });
				Assert.Equal("Total:0", form.stBarCountPanel.Text);
			}
		}
	}
}
