/*
 * Checks tag extraction and comparison without the main form. Words are synthesised to WAV files,
 * turned into .cep tags by Bluetooth.Create, and compared with Bluetooth.Distance, where a value
 * under 1.0 counts as a match. A separate test builds an AudioRecording by hand, runs RemoveNoise,
 * and compares block energies before and after.
 */
using System;
using System.IO;
using Xunit;

namespace ZenvaLio.Tests
{
	/// <summary>
	/// The voice tag logic: CreateCEP and CEPDistance through the program's own DllImports, and
	/// the noise removal of AudioRecording.
	/// </summary>
	public class VoiceTagLogicTests
	{
		private static readonly string Dir = Program.Data + "/logic";

		public VoiceTagLogicTests()
		{
			Directory.CreateDirectory(Dir);
		}

		/// <summary>
		/// Returns the .cep path with backslashes in place of slashes, the same form the wav path
		/// is given to Create in. The 1024-byte minimum is the size RecordTagFinished asks for, so
		/// any tag returned here would be accepted.
		/// </summary>
		private static string Tag(string name, string word, int speed, int pitch, string voice = "en")
		{
			string wav = Speech.Say(word, Dir + "/" + name + ".wav", speed, pitch, voice);
			Assert.Equal(Bluetooth.SE_SUCCESS, Bluetooth.Create(wav.Replace('/', '\\'), Configuration.SilenceDuration));
			Assert.True(new FileInfo(Dir + "/" + name + ".cep").Length >= 1024);
			return (Dir + "/" + name + ".cep").Replace('/', '\\');
		}

		[Fact]
		public void TheSameWordSaidAgainMatchesAndOtherWordsDoNot()
		{
			string alice = Tag("alice", "Alice", 160, 50);
			string bob = Tag("bob", "Bob", 160, 50);
			string carol = Tag("carol", "Carol", 160, 50);
			// The same word at another speed, pitch and voice, so a match must survive those
			// changes. The other three tags all share identical settings.
			string again = Tag("again", "Alice", 130, 65, "en+m3");

			Assert.True(Bluetooth.Distance(again, alice) < 1.0f);
			Assert.True(Bluetooth.Distance(again, bob) > 1.0f);
			Assert.True(Bluetooth.Distance(again, carol) > 1.0f);
		}

		[Fact]
		public void RecordingsWithoutSpeechOrNotWavAreRefused()
		{
			// Noise only: a tag too small for RecordTagFinished, which asks for 1024 bytes.
			Speech.Noise(Dir + "/noise.wav", 2.0);
			Assert.Equal(Bluetooth.SE_SUCCESS, Bluetooth.Create(Dir + "/noise.wav", Configuration.SilenceDuration));
			Assert.True(new FileInfo(Dir + "/noise.cep").Length < 1024);

			File.WriteAllText(Dir + "/text.wav", "not a recording at all");
			Assert.Equal(Bluetooth.SE_INVALIDWAVFILE, Bluetooth.Create(Dir + "/text.wav", Configuration.SilenceDuration));
			Assert.Equal(Bluetooth.SE_FILENOTFOUND, Bluetooth.Create(Dir + "/missing.wav", Configuration.SilenceDuration));
			Assert.True(Bluetooth.Distance(Dir + "/missing.cep", Dir + "/noise.cep") > 1.0f);
		}

		[Fact]
		public void NoiseRemovalLowersTheNoiseAndKeepsTheVoice()
		{
			// A fixed seed makes the noise, and so the energy ratios asserted below, identical on
			// every run.
			Random random = new Random(1);
			AudioRecording recording = new AudioRecording(8000, 16);
			for (int b = 0; b < 9; b++)
			{
				AudioBlock16 block = new AudioBlock16(1600);
				for (int i = 0; i < 800; i++)
				{
					// Each block holds 800 16-bit samples stored low byte first, which fills its
					// 1600 bytes. Only block 8, the last, adds a 440 Hz tone of amplitude 8000
					// over noise from -300 to 299.
					double tone = b == 8 ? 8000 * Math.Sin(2 * Math.PI * 440 * i / 8000.0) : 0;
					short sample = (short)(tone + random.Next(-300, 300));
					block.Data[2 * i] = (byte)sample;
					block.Data[2 * i + 1] = (byte)(sample >> 8);
				}
				recording.Add(block);
			}
			// The first block is never kept: 8 blocks, the first 7 noise, the last the voice.
			double noise = recording[3].Energy, voice = recording[7].Energy;

			recording.RemoveNoise(6, false);

			Assert.True(recording[3].Energy < noise / 4);
			Assert.InRange(recording[7].Energy, voice * 0.8, voice * 1.1);
		}
	}
}
