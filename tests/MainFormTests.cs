/*
 * Tests of the main window's list, menus and status bar. WithAddresses shows a MainForm and adds
 * items directly, each tagged with a new ItemData. The tests then act through menu items or, for
 * the column-click handler, through reflection. Answer arms a timer that clicks a button on a
 * modal form, so it must be armed before the click that opens the box. Field and Answer are shared
 * with the other test classes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FastMailVerifier;
using Xunit;

namespace Tests
{
	public class MainFormTests
	{
		internal static object Field(object form, string name)
		{
			// Looks up an instance field of any visibility on the runtime type; a private field
			// declared on a base class is not found.
			return form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>Answers the next message box with the button whose text is given.</summary>
		internal static void Answer(string button)
		{
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				// Only direct child buttons of a modal form are searched; the timer stops after
				// the first click, so one call answers one box.
				foreach (Form f in Application.OpenForms)
					foreach (Control c in f.Controls)
						if (f.Modal && c is Button && c.Text.Replace("&", "") == button)
						{
							timer.Stop();
							((Button)c).PerformClick();
							return;
						}
			};
			timer.Start();
		}

		private static MainForm WithAddresses(params string[] addresses)
		{
			MainForm form = new MainForm();
			form.Show();
			foreach (string a in addresses)
			{
				ListViewItem item = form.MainList.Items.Add(a);
				item.Tag = new ItemData(item);
			}
			return form;
		}

		[Fact]
		public void OpensWithColumnsMenuAndStatusBar()
		{
			using (MainForm form = WithAddresses())
			{
				Assert.Equal(new[] { "Email", "SMTP", "Result", "Comments", "Log" },
					new[] { form.MainList.Columns[0].Text, form.MainList.Columns[1].Text, form.MainList.Columns[2].Text, form.MainList.Columns[3].Text, form.MainList.Columns[4].Text });
				Assert.Equal(new[] { "&File", "&Verify", "&Tools" }, new[] { form.Menu.MenuItems[0].Text, form.Menu.MenuItems[1].Text, form.Menu.MenuItems[2].Text });
				Assert.Equal("Total:0", form.stBarCountPanel.Text);
			}
		}

		[Fact]
		public void SortsByDomainThenByColumnText()
		{
			using (MainForm form = WithAddresses("a@zeta.test", "b@alpha.test", "c@mid.test"))
			{
				((ItemData)form.MainList.Items[0].Tag).SMTP = "mx2";
				((ItemData)form.MainList.Items[1].Tag).SMTP = "mx3";
				((ItemData)form.MainList.Items[2].Tag).SMTP = "mx1";
				MethodInfo click = typeof(MainForm).GetMethod("MainList_ColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
				// Traced: the first click on column 0 orders by domain, alpha, mid, zeta. A second
				// click on the same column reverses that. Column 1 orders by the SMTP text, so
				// c@mid with mx1 comes first and mx3 comes last.
				click.Invoke(form, new object[] { form.MainList, new ColumnClickEventArgs(0) });
				Assert.Equal("b@alpha.test", form.MainList.Items[0].Text);
				Assert.Equal("a@zeta.test", form.MainList.Items[2].Text);
				click.Invoke(form, new object[] { form.MainList, new ColumnClickEventArgs(0) });
				Assert.Equal("a@zeta.test", form.MainList.Items[0].Text);
				click.Invoke(form, new object[] { form.MainList, new ColumnClickEventArgs(1) });
				Assert.Equal("c@mid.test", form.MainList.Items[0].Text);
				Assert.Equal("mx3", form.MainList.Items[2].SubItems[1].Text);
			}
		}

		[Fact]
		public void DeletesSelectedAskingWhenSet()
		{
			using (MainForm form = WithAddresses("a@x.test", "b@x.test", "c@x.test"))
			{
				form.MainList.Items[0].Selected = true;
				form.settings.AskDeleteConfirmation = true;
				// The menu click blocks in the confirmation box until it is answered, which is why
				// Answer comes first.
				Answer("No");
				form.DeleteMenu.PerformClick();
				Assert.Equal(3, form.MainList.Items.Count);
				Answer("Yes");
				form.DeleteMenu.PerformClick();
				Assert.Equal(2, form.MainList.Items.Count);
				// After Yes removed "a", the list holds b and c. With confirmation off, deleting
				// the selected "c" needs no box and leaves only "b", counted as Total:1.
				form.settings.AskDeleteConfirmation = false;
				form.MainList.Items[1].Selected = true;
				form.DeleteMenu.PerformClick();
				Assert.Equal("b@x.test", form.MainList.Items[0].Text);
				Assert.Equal("Total:1", form.stBarCountPanel.Text);
			}
		}
	}
}
