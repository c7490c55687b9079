/*
 * Runs the configuration wizard through the Program's OnDialog hook, which is handed each dialog
 * the program opens. The handlers record the dialog's type name and click next or finish. The
 * first test checks the step order, the saved config file, and a one-page run from the Help tab.
 * The second checks that finishing at the welcome page writes no config at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZenvaLio.ConfigurationWizard;
using Xunit;

namespace ZenvaLio.Tests
{
	/// <summary>
	/// The configuration wizard on first use of a Skype account and from the Help tab.
	/// </summary>
	public class WizardTests
	{
		private const string Config = Program.Data + "/profiles/echo.demo/config";

		[Fact]
		public void TheChoicesOfTheWizardAreSavedAndTheHeadsetConnects()
		{
			using (Program program = new Program())
			{
				List<string> steps = new List<string>();
				program.OnDialog = dialog =>
				{
					steps.Add(dialog.GetType().Name);
					if (dialog is SelectHeadset)
						((ListBox)dialog.Controls.Find("lb_headsets", false)[0]).SelectedIndex = 1;
					if (dialog is SelectAudioDevice)
						Assert.Equal("Bluetooth Audio", ((ComboBox)dialog.Controls.Find("cb_audioDev", false)[0]).Text);
					Program.Click(dialog, "b_next");
					return true;
				};
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: connected"));
				program.BehindLicence();
				Assert.True(program.WaitFor(() => program.Status("bluetoothStatus") == "HeadSet: connected"));
				Assert.Equal("WelcomeForm SelectHeadset SelectAudioDevice VoiceTagForm", string.Join(" ", steps));
				using (BinaryReader profile = new BinaryReader(File.OpenRead(Config)))
				{
					// Skips 8 leading bytes, then reads two length-prefixed strings, the audio
					// device and then the headset, as BinaryReader.ReadString expects them.
					profile.ReadBytes(8);
					Assert.Equal("Bluetooth Audio", profile.ReadString());
					Assert.Equal(BluetoothTests.Plantronics, profile.ReadString());
				}

				steps.Clear();
				program.OnDialog = dialog =>
				{
					steps.Add(dialog.GetType().Name);
					Program.Click(dialog, "b_finish");
					return true;
				};
				program.OnUi(() => program.Control<TabControl>("tabControl").SelectedIndex = 2);
				program.OnUi(() => program.Control<Button>("hb_6").PerformClick());
				// From the Help tab only the welcome page shows, because finish is clicked there.
				Assert.Equal(new[] { "WelcomeForm" }, steps);
			}
		}

		[Fact]
		public void AnAbortedWizardSavesNothing()
		{
			using (Program program = new Program())
			{
				bool aborted = false;
				program.OnDialog = dialog =>
				{
					if (!(dialog is WelcomeForm))
						return false;
					Program.Click(dialog, "b_finish");
					// The assignment both returns true for the welcome dialog and records that the
					// wizard was aborted.
					return aborted = true;
				};
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: connected"));
				program.BehindLicence();
				Assert.True(program.WaitFor(() => aborted));
				Assert.False(File.Exists(Config));
				Assert.Equal("BT Device Connected", program.Status("bluetoothStatus"));
			}
		}
	}
}
