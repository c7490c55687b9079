/*
 * Starts the window on fresh settings and checks what a first start shows. These are the Skype
 * link, the visible window, the three tab titles, and the white icon on the form that holds the
 * contact list. The test also expects exactly one file in the speaker directory, the start sound.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZenvaLio.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartShowsTheMainWindowConnectedToSkypeWithTheStartSound()
		{
			using (Program program = new Program())
			{
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: connected"));
				Assert.True(program.WaitFor(() => program.Form.Visible));
				TabControl tabs = program.Control<TabControl>("tabControl");
				Assert.Equal(new[] { "Contacts", "Options", "Help / FAQ" }, (string[])program.Form.Invoke(new Func<string[]>(() => new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text, tabs.TabPages[2].Text })));
				// Assert.Same compares by reference with the form's i_white field.
				Assert.Same(program.Get("i_white"), program.Control<Control>("lv_contacts").FindForm().Icon);
				Assert.True(program.WaitFor(() => Directory.Exists(program.Speaker) && Directory.GetFiles(program.Speaker).Length == 1));
			}
		}
	}
}
