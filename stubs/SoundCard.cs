// Stand-in for the sound card and the Windows multimedia API (waveIn/waveOut), which this machine
// lacks. Settings (environment):
//   ZENVALIO_AUDIO_DEVICES  device names, separated by ';' (input and output devices alike)
//   ZENVALIO_MICROPHONE     a PCM mono WAV file in the recording format (8 kHz, 16 bits): the
//                           microphone plays it once as one stream shared by the recorders in
//                           turn, then digital silence; replacing the file starts it again
//   ZENVALIO_SPEAKER_DIR    every player writes what it played there as a numbered WAV file
// Blocks are delivered through the callbacks at real-time pace on the device's own thread.
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace ZenvaLio
{
	public delegate void BufferDoneEventHandler(IntPtr data, int size);
	public delegate void BufferFillEventHandler(IntPtr data, int size);

	public class WaveFormat
	{
		public int SamplesPerSec;
		public int BitsPerSample;
		public int Channels;

		public WaveFormat(int rate, int bits, int channels)
		{
			SamplesPerSec = rate;
			BitsPerSample = bits;
			Channels = channels;
		}

		public int BytesPerSecond
		{
			get { return SamplesPerSec * Channels * BitsPerSample / 8; }
		}
	}

	public class Win32
	{
		// WAVECAPS format flags: 11.025, 22.05 and 44.1 kHz, mono and stereo, 8 and 16 bits.
		private static readonly string[] formatNames = {
			"11.025 kHz, mono, 8-bit", "11.025 kHz, stereo, 8-bit", "11.025 kHz, mono, 16-bit", "11.025 kHz, stereo, 16-bit",
			"22.05 kHz, mono, 8-bit", "22.05 kHz, stereo, 8-bit", "22.05 kHz, mono, 16-bit", "22.05 kHz, stereo, 16-bit",
			"44.1 kHz, mono, 8-bit", "44.1 kHz, stereo, 8-bit", "44.1 kHz, mono, 16-bit", "44.1 kHz, stereo, 16-bit" };

		public static StringList GetAudioInDevices()
		{
			StringList devices = new StringList();
			string setting = Environment.GetEnvironmentVariable("ZENVALIO_AUDIO_DEVICES");
			if (setting != null)
				foreach (string name in setting.Split(';'))
					if (name.Trim() != "")
						devices.Add(name.Trim());
			return devices;
		}

		public static StringList GetAudioOutDevices()
		{
			return GetAudioInDevices();
		}

		/// <summary>
		/// The stand-in device plays every PCM format.
		/// </summary>
		public static int GetAudioOutFormats(int id)
		{
			return (1 << formatNames.Length) - 1;
		}

		public static void OutputAudioFormats(int formats, TextDelegate output)
		{
			for (int i = 0; i < formatNames.Length; i++)
				if ((formats & (1 << i)) != 0)
					output(formatNames[i]);
		}
	}

	/// <summary>
	/// The microphone: the WAV file of the setting, shared by all recorders.
	/// </summary>
	internal class Microphone
	{
		private static string file = null;
		private static DateTime fileTime;
		private static Stream stream = null;

		/// <summary>
		/// Fills buffer with the next bytes of the stream, then with silence.
		/// </summary>
		public static void Read(byte[] buffer, int bitsPerSample)
		{
			lock (typeof(Microphone))
			{
				string name = Environment.GetEnvironmentVariable("ZENVALIO_MICROPHONE");
				if (name != file || (name != null && File.Exists(name) && File.GetLastWriteTimeUtc(name) != fileTime))
				{
					if (stream != null)
						stream.Close();
					stream = null;
					file = name;
					if (name != null && File.Exists(name))
					{
						fileTime = File.GetLastWriteTimeUtc(name);
						stream = new MemoryStream(File.ReadAllBytes(name));
						int rate, bps, count;
						if (!AudioRecording.ReadWAVHeader(new BinaryReader(stream), out rate, out bps, out count))
							stream = null;
					}
				}
				int n = stream == null ? 0 : stream.Read(buffer, 0, buffer.Length);
				for (int i = n; i < buffer.Length; i++)
					buffer[i] = (byte)(bitsPerSample == 8 ? 128 : 0);
			}
		}
	}

	/// <summary>
	/// A device thread that handles one block per block duration.
	/// </summary>
	public abstract class WaveDevice : IDisposable
	{
		protected WaveFormat format;
		private int size;
		private Thread thread;
		private ManualResetEvent stop = new ManualResetEvent(false);

		protected WaveDevice(WaveFormat format, int size)
		{
			this.format = format;
			this.size = size;
			thread = new Thread(new ThreadStart(Run));
			thread.Name = GetType().Name;
			thread.IsBackground = true;
			thread.Start();
		}

		protected abstract void Block(IntPtr data, int size);

		private void Run()
		{
			IntPtr data = Marshal.AllocHGlobal(size);
			Stopwatch clock = Stopwatch.StartNew();
			double blockMs = 1000.0 * size / format.BytesPerSecond;
			try
			{
				for (long n = 1; ; n++)
				{
					Block(data, size);
					int wait = (int)(n * blockMs - clock.ElapsedMilliseconds);
					if (stop.WaitOne(Math.Max(wait, 0), false))
						break;
				}
			}
			finally
			{
				Marshal.FreeHGlobal(data);
			}
		}

		public virtual void Dispose()
		{
			stop.Set();
			if (Thread.CurrentThread != thread)
				thread.Join();
		}
	}

	public class WaveInRecorder : WaveDevice
	{
		private BufferDoneEventHandler done;
		private byte[] buffer;

		public WaveInRecorder(int device, WaveFormat format, int size, int bufferCount, BufferDoneEventHandler done) : base(format, size)
		{
			this.done = done;
		}

		protected override void Block(IntPtr data, int size)
		{
			if (done == null)
				return;
			if (buffer == null)
				buffer = new byte[size];
			Microphone.Read(buffer, format.BitsPerSample);
			Marshal.Copy(buffer, 0, data, size);
			done(data, size);
		}
	}

	public class WaveOutPlayer : WaveDevice
	{
		private BufferFillEventHandler fill;
		private byte[] buffer;
		private FileStream output = null;

		public WaveOutPlayer(int device, WaveFormat format, int size, int bufferCount, bool loop, BufferFillEventHandler fill) : base(format, size)
		{
			this.fill = fill;
		}

		protected override void Block(IntPtr data, int size)
		{
			if (fill == null)
				return;
			fill(data, size);
			if (buffer == null)
			{
				buffer = new byte[size];
				output = CreateOutput();
			}
			Marshal.Copy(data, buffer, 0, size);
			if (output != null)
				output.Write(buffer, 0, size);
		}

		/// <summary>
		/// The next numbered WAV file in the speaker folder; its header gets the sizes at Dispose.
		/// </summary>
		private FileStream CreateOutput()
		{
			string dir = Environment.GetEnvironmentVariable("ZENVALIO_SPEAKER_DIR");
			if (dir == null || dir == "")
				return null;
			Directory.CreateDirectory(dir);
			lock (typeof(WaveOutPlayer))
			{
				int number = Directory.GetFiles(dir, "*.wav").Length + 1;
				FileStream stream = new FileStream(Path.Combine(dir, number.ToString("0000") + ".wav"), FileMode.Create, FileAccess.Write);
				stream.Write(new byte[44], 0, 44);
				return stream;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			if (output == null)
				return;
			int length = (int)output.Length - 44;
			output.Position = 0;
			BinaryWriter writer = new BinaryWriter(output);
			writer.Write(new char[] { 'R', 'I', 'F', 'F' });
			writer.Write(length + 36);
			writer.Write(new char[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
			writer.Write(16);
			writer.Write((short)1);
			writer.Write((short)format.Channels);
			writer.Write(format.SamplesPerSec);
			writer.Write(format.BytesPerSecond);
			writer.Write((short)(format.Channels * format.BitsPerSample / 8));
			writer.Write((short)format.BitsPerSample);
			writer.Write(new char[] { 'd', 'a', 't', 'a' });
			writer.Write(length);
			writer.Close();
			output = null;
		}
	}
}
