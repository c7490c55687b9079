/*
 * Covers the Help tab, settings that last across a restart, exit, and a minimised start. The Help
 * test puts its own xdg-open script first on PATH; the script logs each page it is asked to open.
 * Dialogs are answered through OnDialog, and handlers are called by reflection through
 * Program.Call. The restart test runs two Program instances in turn; the second passes fresh:
 * false so that the saved profile and registry key stay in place.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ZenvaLio.Tests
{
	/// <summary>
	/// The Help tab, the settings kept across restarts, the exit and the start in the tray.
	/// </summary>
	public class OptionsAndHelpTests
	{
		[Fact]
		public void HelpButtonsOpenTheirPagesAndAboutShowsVersionAndLicence()
		{
			// The browser is a script on PATH that notes the page it is asked to open.
			string bin = Program.Data + "/bin", opened = Program.Data + "/opened.txt";
			Directory.CreateDirectory(bin);
			// The script appends its first argument to opened.txt, so each opened page becomes one
			// line.
			File.WriteAllText(bin + "/xdg-open", "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
			Process.Start("chmod", "+x " + bin + "/xdg-open").WaitForExit();
			// Deleting the old log lets the count below start from zero.
			File.Delete(opened);
			string path = Environment.GetEnvironmentVariable("PATH");
			// Putting the script's directory first on PATH makes it win over any other xdg-open.
			Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
			try
			{
				using (Program program = new Program())
				{
					string about = null;
					program.OnDialog = dialog =>
					{
						if (!(dialog is AboutForm))
							return false;
						about = Program.Describe(dialog);
						Program.Click(dialog, "b_close");
						return true;
					};
					program.OnUi(() => program.Control<TabControl>("tabControl").SelectedIndex = 2);
					// The six page buttons plus b_recommend give the seven lines awaited. b_about
					// opens AboutForm instead, which OnDialog describes and closes.
					foreach (string button in new[] { "hb_1", "hb_3", "hb_4", "hb_5", "hb_7", "b_userManual", "b_about" })
						program.OnUi(() => program.Control<Button>(button).PerformClick());
					program.OnUi(() => program.Control<TabControl>("tabControl").SelectedIndex = 0);
					program.OnUi(() => program.Control<Button>("b_recommend").PerformClick());
					Assert.True(program.WaitFor(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 7));
					// Seven distinct lines means no two buttons opened the same page.
					Assert.Equal(7, new System.Collections.Generic.HashSet<string>(File.ReadAllLines(opened)).Count);
					Assert.Contains("Version: 1.0.0 |", about);
					Assert.Contains("End User License Agreement", about);

					// The hover handler is called directly, with the form as sender.
					program.Call("hb_3_MouseHover", program.Form, EventArgs.Empty);
					Assert.True(program.WaitFor(() => program.Control<Label>("l_information").Text.StartsWith("As an extra service to our Gold users")));
				}
			}
			finally
			{
				// PATH is restored even on failure, because it is process-wide and later tests
				// launch programs through it.
				Environment.SetEnvironmentVariable("PATH", path);
			}
		}

		[Fact]
		public void SettingsAndTheProfileAreKeptAcrossRestarts()
		{
			using (Program program = new Program())
			{
				Assert.True(program.WaitFor(() => program.ContactList().Length == 5));
				// The window is changed in one UI call and then closed by Dispose. The second run
				// shows what that close saved.
				program.OnUi(delegate
				{
					program.Control<Button>("b_autoUpdateOff").PerformClick();
					program.Control<CheckBox>("cb_disableBBSounds").Checked = true;
					program.Control<ComboBox>("cb_contactsort").SelectedIndex = 1;
					program.Control<CheckBox>("cb_hideoffline").Checked = true;
					program.Form.Bounds = new System.Drawing.Rectangle(40, 30, 820, 560);
				});
			}
			using (Program program = new Program(fresh: false))
			{
				// There are 4 contacts and not 5 because hiding offline contacts was kept;
				// alphabetical order (sort index 1) was kept too.
				Assert.True(program.WaitFor(() => program.ContactList().Length == 4));
				Assert.Equal(new[] { "Alice", "Bob Stone", "Carol", "Erin" }, program.ContactList());
				Assert.False((bool)program.Get("automaticUpdates"));
				Assert.True(program.Control<CheckBox>("cb_disableBBSounds").Checked);
				// The skin was never changed, so it stays at the default.
				Assert.Equal("ZenvaLio.Skins.default", program.Control<ComboBox>("cb_skin").Text);
				Assert.Equal(new System.Drawing.Rectangle(40, 30, 820, 560), program.Form.Bounds);
			}
		}

		[Fact]
		public void ExitPlaysTheClosingSoundThenSavesAndCloses()
		{
			// There is no using block, because the test closes the window itself.
			Program program = new Program();
			// The one file in the speaker directory is the start sound, as StartTests checks.
			Assert.True(program.WaitFor(() => program.ContactList().Length == 5 && Directory.GetFiles(program.Speaker).Length == 1));
			program.OnUi(() => program.Call("nm_close_Click", program.Form, EventArgs.Empty));
			// A second file means the closing sound was played before the window closed.
			Assert.True(program.WaitFor(() => Directory.GetFiles(program.Speaker).Length == 2));
			Assert.True(program.Closed());
			Assert.True(File.Exists(Program.Data + "/profiles/echo.demo/config"));
			// On fresh settings, exit writes AutoUpdates as 1 to the registry.
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Zenvalio"))
				Assert.Equal(1, key.GetValue("AutoUpdates"));
		}

		[Fact]
		public void StartingMinimisedKeepsTheWindowInTheTray()
		{
			using (Program program = new Program(minimized: true))
			{
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: connected"));
				// It is checked only after Skype connects, so the window stayed hidden through
				// start-up.
				Assert.False(program.Form.Visible);
				program.OnUi(() => program.Call("nm_show_Click", program.Form, EventArgs.Empty));
				Assert.True(program.WaitFor(() => program.Form.Visible));
			}
		}
	}
}
