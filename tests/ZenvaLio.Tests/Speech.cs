using System;
using System.Diagnostics;
using System.IO;

namespace ZenvaLio.Tests
{
	/// <summary>
	/// Spoken words for the microphone, made with espeak-ng and sox: 8 kHz, 16 bits, mono, with
	/// background noise around the word.
	/// </summary>
	public static class Speech
	{
		public static string Say(string word, string wav, int speed = 160, int pitch = 50, string voice = "en")
		{
			string raw = wav + ".raw.wav";
			Run("espeak-ng", "-v " + voice + " -s " + speed + " -p " + pitch + " -w \"" + raw + "\" \"" + word + "\"");
			Run("sox", "\"" + raw + "\" -r 8000 -c 1 -b 16 -e signed-integer \"" + raw + ".8k.wav\" pad 0.5 1.5");
			Run("sox", "\"" + raw + ".8k.wav\" -p synth whitenoise vol 0.01 | sox -m \"" + raw + ".8k.wav\" - -r 8000 -c 1 -b 16 \"" + wav + "\"");
			File.Delete(raw);
			File.Delete(raw + ".8k.wav");
			return wav;
		}

		/// <summary>
		/// Background noise only, for the given seconds.
		/// </summary>
		public static string Noise(string wav, double seconds)
		{
			Run("sox", "-n -r 8000 -c 1 -b 16 \"" + wav + "\" synth " + seconds + " whitenoise vol 0.01");
			return wav;
		}

		private static void Run(string program, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo("/bin/sh", "-c '" + program + " " + arguments + "'");
			info.UseShellExecute = false;
			Process process = Process.Start(info);
			process.WaitForExit();
			if (process.ExitCode != 0)
				throw new Exception(program + " " + arguments + " failed");
		}
	}
}
