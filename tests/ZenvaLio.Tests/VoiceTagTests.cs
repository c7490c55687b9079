/*
 * Drives a whole Program through its form. Start launches it with the headset connected and the
 * given contacts already tagged, waits for the five contacts, and steps past the licence. The
 * tests then click buttons on the UI thread, write the microphone WAV, or send Skype and headset
 * events. Because recording, extraction and call state change asynchronously, every outcome is
 * polled with WaitFor. Results are read from the profile's .wav and .cep files, the contact's
 * VoiceTag flag, the form's state field and the active call count.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZenvaLio.Tests
{
	/// <summary>
	/// Voice tags, voice dialling and calls behind the licence, with the microphone, headset and
	/// Skype stand-ins.
	/// </summary>
	public class VoiceTagTests
	{
		/// <summary>
		/// The account's profile folder, where a contact's tag is saved as its Skype name plus .wav
		/// and .cep.
		/// </summary>
		private const string Profile = Program.Data + "/profiles/echo.demo/";
		private const string Microphone = Program.Data + "/microphone.wav";

		/// <summary>
		/// Started behind the licence with the headset connected and the given contacts tagged.
		/// </summary>
		private static Program Start(params string[] tagged)
		{
			// With the file deleted, the microphone stays silent until a test writes one.
			File.Delete(Microphone);
			Program program = new Program(headset: BluetoothTests.Jabra, tagged: tagged);
			// All five contacts must be loaded first, so that Select and the lookups by Skype name
			// find them.
			Assert.True(program.WaitFor(() => program.ContactList().Length == 5));
			program.BehindLicence();
			Assert.True(program.WaitFor(() => program.Status("bluetoothStatus") == "HeadSet: connected"));
			return program;
		}

		/// <summary>
		/// Selects only the item whose text equals name and deselects the rest, on the UI thread as
		/// WinForms controls require.
		/// </summary>
		private static void Select(Program program, string name)
		{
			program.OnUi(delegate
			{
				ListView list = program.Control<ListView>("lv_contacts");
				foreach (ListViewItem item in list.Items)
					item.Selected = item.Text == name;
			});
		}

		/// <summary>
		/// Counts the files in the headset's speaker folder, or returns zero before that folder
		/// exists.
		/// </summary>
		private static int SpeakerFiles(Program program)
		{
			return Directory.Exists(program.Speaker) ? Directory.GetFiles(program.Speaker).Length : 0;
		}

		[Fact]
		public void RecordingATagMarksTheContact()
		{
			using (Program program = Start())
			{
				Speech.Say("Alice", Microphone);
				Select(program, "Alice");
				program.OnUi(() => program.Control<Button>("b_controlRecord").PerformClick());
				// The VoiceTag flag turns true only once recording and extraction are done, so it
				// is polled with a larger wait.
				Assert.True(program.WaitFor(() => ((SkypeContactList)program.Get("contacts"))["alice.walker"].VoiceTag, 40));
				Assert.True(File.Exists(Profile + "alice.walker.wav") && new FileInfo(Profile + "alice.walker.cep").Length >= 1024);
				Assert.True(program.Control<Button>("b_playback").Enabled);
				// Messages starting with "zenvalio Error" are tolerated; any other message fails
				// the test.
				Assert.Empty(program.Messages.FindAll(m => !m.StartsWith("zenvalio Error")));
			}
		}

		[Fact]
		public void AnUnusableRecordingIsRefused()
		{
			using (Program program = Start())
			{
				// A silent microphone: the recording device never gets ready.
				Select(program, "Bob Stone");
				program.OnUi(() => program.Control<Button>("b_controlRecord").PerformClick());
				Assert.True(program.WaitFor(() => program.Messages.Contains("Error: Recording device is not ready, please try again."), 60));
				Assert.True(program.WaitFor(() => (int)program.Get("state") == MainForm.S_STANDBY));

				// Noise only: the device now records, but no viable tag comes out of it, so
				// neither the file nor the flag may be kept.
				Speech.Noise(Microphone, 8);
				Select(program, "Bob Stone");
				program.OnUi(() => program.Control<Button>("b_controlRecord").PerformClick());
				Assert.True(program.WaitFor(() => program.Messages.Exists(m => m.StartsWith("Warning: Could not extract a viable voice tag")), 40));
				Assert.False(File.Exists(Profile + "bob.stone.wav"));
				Assert.False(((SkypeContactList)program.Get("contacts"))["bob.stone"].VoiceTag);
			}
		}

		[Fact]
		public void PlayWritesTheTagToTheHeadsetAndRemoveDeletesIt()
		{
			using (Program program = Start("alice.walker"))
			{
				// One file is already in the speaker folder before playback, so the played tag is
				// expected as the second file, 0002.wav.
				Assert.True(program.WaitFor(() => program.Messages.Count == 0 && SpeakerFiles(program) == 1));
				Select(program, "Alice");
				Assert.True(program.WaitFor(() => program.Control<Button>("b_playback").Enabled));
				program.OnUi(() => program.Control<Button>("b_playback").PerformClick());
				Assert.True(program.WaitFor(() => SpeakerFiles(program) == 2 && (int)program.Get("state") == MainForm.S_STANDBY, 20));
				byte[] played = File.ReadAllBytes(program.Speaker + "/0002.wav");
				byte[] tag = File.ReadAllBytes(Profile + "alice.walker.wav");
				// A single byte at offset 3000, well past the WAV header, is compared to show the
				// played audio is the tag's data.
				Assert.Equal(tag[3000], played[3000]);

				// The removal acts on the contact that is still selected.
				program.OnUi(() => program.Control<Button>("b_removetag").PerformClick());
				Assert.False(File.Exists(Profile + "alice.walker.wav") || File.Exists(Profile + "alice.walker.cep"));
				Assert.False(((SkypeContactList)program.Get("contacts"))["alice.walker"].VoiceTag);
			}
		}

		[Fact]
		public void TheHeadsetButtonAndASpokenNameCallThatContact()
		{
			using (Program program = Start("alice.walker", "bob.stone", "carol.king"))
			{
				// A name without a tag: the error sound and the advice, no call.
				Speech.Say("Zachary", Microphone, 130, 65, "en+m3");
				Program.Headset("button");
				Assert.True(program.WaitFor(() => program.Control<Label>("helpLabel").Text.StartsWith("Speak clearly. Avoid"), 40));
				Assert.True(program.WaitFor(() => (int)program.Get("state") == MainForm.S_STANDBY && ((Skype)program.Get("skype")).CallManager.ActiveCount == 0));

				// Spoken with the same altered voice as the mismatch above, so recognition must
				// match across the speed and pitch change.
				Speech.Say("Bob", Microphone, 130, 65, "en+m3");
				Program.Headset("button");
				Assert.True(program.WaitFor(() => ((Skype)program.Get("skype")).CallManager.ActiveCount == 1, 40));
				Skype skype = (Skype)program.Get("skype");
				Assert.Equal("bob.stone", skype.CallManager.GetCallPartner(skype.CallManager.GetActiveCalls()[0]));
				Assert.Equal(MainForm.S_OUTGOING_CALL, program.Get("state"));

				// Carol is no longer a confirmed contact: her tag goes, and she is no longer tagged.
				program.Skype("user carol.king BUDDYSTATUS 2");
				Assert.True(program.WaitFor(() => !File.Exists(Profile + "carol.king.wav")));
				Assert.False(((SkypeContactList)program.Get("contacts"))["carol.king"].VoiceTag);
			}
		}

		[Fact]
		public void AnIncomingCallRingsWithTheTagAndTheButtonAnswersIt()
		{
			using (Program program = Start("alice.walker"))
			{
				// The ring names the caller, and the form picks that contact's tag file to ring
				// with.
				program.Skype("ring alice.walker");
				Assert.True(program.WaitFor(() => (int)program.Get("state") == MainForm.S_RINGING));
				Assert.EndsWith("alice.walker.wav", (string)program.Get("ringingtag"));
				Program.Headset("button");
				Assert.True(program.WaitFor(() => (int)program.Get("state") == MainForm.S_INCOMING_CALL));
				Skype skype = (Skype)program.Get("skype");
				Assert.True(program.WaitFor(() => skype.CallManager.ActiveCount == 1));

				// A second ring during a call must not replace it: the count stays at one and the
				// state stays incoming.
				program.Skype("ring bob.stone");
				Assert.True(program.WaitFor(() => skype.CallManager.ActiveCount == 1 && (int)program.Get("state") == MainForm.S_INCOMING_CALL));
				program.Skype("hangup");
				Assert.True(program.WaitFor(() => skype.CallManager.ActiveCount == 0 && (int)program.Get("state") == MainForm.S_STANDBY));
			}
		}

		[Fact]
		public void DoubleClickCallsTheContactOnTheHeadsetUntilTheCallEnds()
		{
			using (Program program = Start())
			{
				Skype skype = (Skype)program.Get("skype");
				Select(program, "Alice");
				// Invokes the double-click handler directly, with the form as sender.
				program.OnUi(() => program.Call("lv_contacts_DoubleClick", program.Form, EventArgs.Empty));
				Assert.True(program.WaitFor(() => (int)program.Get("state") == MainForm.S_OUTGOING_CALL && skype.CallManager.ActiveCount == 1));
				Assert.True(program.WaitFor(() => program.Status("bluetoothStatus") == "Headset: audio"));
				program.Skype("answer");
				program.Skype("hangup");
				Assert.True(program.WaitFor(() => skype.CallManager.ActiveCount == 0 && (int)program.Get("state") == MainForm.S_STANDBY));
			}
		}
	}
}
