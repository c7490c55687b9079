/*
 * Checks how the main window follows the headset link once it has been moved past the licence.
 * Each test starts the window through Program with a profile already naming a headset. It then
 * writes headset events into the fifo through Program.Headset and watches the status panel and the
 * form icon. The repair dialog is answered through OnDialog. The second test fills and applies the
 * Options headset list, then reads back the profile that the program saved on exit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZenvaLio.Tests
{
	/// <summary>
	/// The Bluetooth stack and headsets behind the licence, with the headset stand-in.
	/// </summary>
	public class BluetoothTests
	{
		public const string Jabra = "00:0A:95:9D:68:16";
		public const string Plantronics = "00:1B:63:84:45:E6";

		/// <summary>
		/// Both parts must hold. The icon is compared by reference with the form's i_green field,
		/// so an icon that only looks the same fails.
		/// </summary>
		private static bool Connected(Program program, string icon)
		{
			return program.Status("bluetoothStatus") == "HeadSet: connected" && program.Get(icon) == program.Form.Icon;
		}

		[Fact]
		public void ThePreferredHeadsetConnectsAndTheDongleAndErrorsAreShown()
		{
			// Before the window starts, the headset argument writes a profile naming "Bluetooth
			// Audio" and this address.
			using (Program program = new Program(headset: Plantronics))
			{
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: connected"));
				program.BehindLicence();
				Assert.True(program.WaitFor(() => Connected(program, "i_green")));
				// The form takes its headset address from the profile written at start.
				Assert.Equal(Plantronics, program.Get("HeadsetAddress"));

				bool repairShown = false;
				// Only RepairForm is answered here. Returning false for any other dialog leaves it
				// to the default, which records it in Messages and closes it.
				program.OnDialog = dialog =>
				{
					if (!(dialog is RepairForm))
						return false;
					repairShown = true;
					Program.Click(dialog, "b_repair");
					return true;
				};
				// Emptying the panel means the later Connected wait cannot pass on the old
				// "HeadSet: connected" text; it needs a fresh one after the repair.
				program.OnUi(() => ((StatusBarPanel)program.Get("bluetoothStatus")).Text = "");
				Program.Headset("error");
				Assert.True(program.WaitFor(() => repairShown));
				// Repair restarts the stack, which comes back and connects the headset again.
				Assert.True(program.WaitFor(() => Connected(program, "i_green")));

				Program.Headset("dongle out");
				Assert.True(program.WaitFor(() => program.Messages.Exists(m => m.StartsWith("Info: Your Bluetooth device (dongle)"))));
				Assert.Same(program.Get("i_red"), program.Form.Icon);
				Assert.Equal("BT Device Disconnected", program.Status("bluetoothStatus"));
				Program.Headset("dongle in");
				Assert.True(program.WaitFor(() => Connected(program, "i_green")));

				// The grace period ends the link, and a request comes before it is down: the link
				// starts again for it.
				List<int> events = new List<int>();
				// GraceTime of 0 makes Release end the link without waiting.
				AudioManager audio = ((Bluetooth)program.Get("bt")).AudioManager;
				audio.GraceTime = 0;
				// Request -9 adds each event code it is given to events. One event means the first
				// start has been reported.
				program.OnUi(() => audio.Request(-9, (id, ev) => events.Add(ev)));
				Assert.True(program.WaitFor(() => events.Count == 1));
				// Release, sleep and the new request run in one call on the UI thread, so no other
				// UI message is handled between them.
				program.OnUi(delegate
				{
					audio.Release(-9);
					Thread.Sleep(500);
					audio.Request(-9, (id, ev) => events.Add(ev));
				});
				Assert.True(program.WaitFor(() => events.Count == 2));
				// Both entries must be EV_AUDIO_STARTED. Any stop or error code reaching either
				// callback would change the count or the sequence.
				Assert.Equal(new[] { AudioManager.EV_AUDIO_STARTED, AudioManager.EV_AUDIO_STARTED }, events);
			}
		}

		[Fact]
		public void OptionsListTheHeadsetsAndApplySwitchesToTheChosenOne()
		{
			using (Program program = new Program(headset: Jabra))
			{
				Assert.True(program.WaitFor(() => program.Status("skypeStatus") == "Skype: connected"));
				// The headset list is filled from the configure and search threads.
				Control.CheckForIllegalCrossThreadCalls = true;
				ComboBox headsets = program.Control<ComboBox>("cb_headset");
				// CheckForIllegalCrossThreadCalls is a static flag for the whole process. The
				// finally block resets it so later tests are not run under it.
				try
				{
					program.BehindLicence();
					Assert.True(program.WaitFor(() => Connected(program, "i_green")));
					// Emptied, so that only the list that opening the tab fills is waited for.
					program.OnUi(() => headsets.Items.Clear());
					// Index 1 is the Options tab, as StartTests lists the tab titles.
					program.OnUi(() => program.Control<TabControl>("tabControl").SelectedIndex = 1);
					// The wait needs the box enabled, three entries and a selection, so a list
					// that is only partly filled does not pass.
					Assert.True(program.WaitFor(() => headsets.Enabled && headsets.Items.Count == 3 && headsets.SelectedIndex == 1));
				}
				finally
				{
					Control.CheckForIllegalCrossThreadCalls = false;
				}
				// Each entry is a name followed by its address in parentheses, with no space
				// between them.
				Assert.Equal("Plantronics Voyager(" + Plantronics + ")", program.Form.Invoke(new Func<object>(() => headsets.Items[2])));
				Assert.Equal("Bluetooth Audio", program.Form.Invoke(new Func<object>(() => program.Control<ComboBox>("cb_audioDev").Text)));

				program.OnUi(() => headsets.SelectedIndex = 2);
				program.OnUi(() => program.Control<Button>("b_applySettings").PerformClick());
				// The address is checked without waiting, so the Apply click must have set it
				// before PerformClick returns.
				Assert.Equal(Plantronics, program.Get("HeadsetAddress"));
				Assert.True(program.WaitFor(() => Connected(program, "i_green")));
			}
			// Leaving the using block closed the window, which wrote this profile.
			using (BinaryReader profile = new BinaryReader(File.OpenRead(Program.Data + "/profiles/echo.demo/config")))
			{
				// These 8 bytes are the two 4-byte integers that Profile writes first. The strings
				// after them carry BinaryWriter's length prefix, which ReadString expects.
				profile.ReadBytes(8);
				Assert.Equal("Bluetooth Audio", profile.ReadString());
				Assert.Equal(Plantronics, profile.ReadString());
			}
		}
	}
}
