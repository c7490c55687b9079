/*
 * AudioRecording keeps an ordered list of AudioBlocks together with their sampling rate and bit
 * depth. The first block passed to Add is dropped. RemoveNoise can move trailing blocks to the
 * front and then dispatches by bit depth. The static readers parse a fixed 44-byte mono or
 * multichannel PCM WAV header. Write saves the blocks, optionally after a matching header.
 */
using System;
using System.Collections;
using System.IO;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for AudioRecording.
	/// </summary>
	public partial class AudioRecording
	{
		public AudioBlock this[int index]
		{
			get
			{
				return (AudioBlock)blocks[index];
			}
		}

		public int Count
		{
			get
			{
				return blocks.Count;
			}
		}

		public int SamplingRate 
		{
			get
			{
				return samplingRate;
			}
		}

		public int BitsPerSample
		{
			get
			{
				return bitsPerSample;
			}
		}

		private ArrayList blocks = new ArrayList();
		/// <summary>
		/// These are the defaults used by the parameterless constructor: 8000 Hz and 8 bits.
		/// </summary>
		private int samplingRate = 8000;
		private int bitsPerSample = 8;
		private double[] h_window;
		private bool ignoreFirst = true;


		public AudioRecording()
		{
		}

		public AudioRecording(int samplingRate, int bitsPerSample)
		{
			this.samplingRate = samplingRate;
			this.bitsPerSample = bitsPerSample;
		}

		public void Add(AudioBlock block)
		{
			if (ignoreFirst)
			{
				ignoreFirst = false;
				return;
			}

			blocks.Add(block);
		}

		/// <summary>
		/// The real part is clamped to 0..255 and rounded, so -3 gives 0, 300 gives 255 and 127.6
		/// gives 128.
		/// </summary>
		private byte GetByteValue(Complex x)
		{
			if (x.Real < 0)
				return 0x00;

			if (x.Real > 255)
				return 0xFF;

			return (byte)Math.Round((x.Real));
		}

		private void create_hamming(int size)
		{
			h_window = new double[size];

			for (int i=0;i<size;i++)
			{
				// This is a Hamming window. Both ends are 0.08, and the middle is close to 1.
				h_window[i] = 0.54-0.46*Math.Cos(2*Math.PI*i/(size-1));
			}
		}

		/// <summary>
		/// With move_in_front, the last silence_count blocks move to the front in their order: A B
		/// C D with a count of 2 becomes C D A B. silence_count must not exceed Count. Only 8- and
		/// 16-bit recordings are processed.
		/// </summary>
		public void RemoveNoise(int silence_count, bool move_in_front)
		{
			if (move_in_front)
			{
				for (int i=0;i<silence_count;i++)
					blocks.Insert(i,blocks[blocks.Count-silence_count+i]);

				blocks.RemoveRange(blocks.Count-silence_count,silence_count);
			}

			if (bitsPerSample == 8)
				RemoveNoise8(silence_count);

			if (bitsPerSample == 16)
				RemoveNoise16(silence_count);

		}


		/// <summary>
		/// Only the layout "RIFF", size, "WAVEfmt ", a 16-byte PCM mono fmt chunk, then "data" is
		/// accepted. headersize is not used to skip, so a longer fmt chunk fails the "data" check.
		/// sample_count is the data chunk's byte length, and the reader is left at the first sample
		/// byte.
		/// </summary>
		public static bool ReadWAVHeader(BinaryReader reader, out int srate, out int bps, out int sample_count)
		{
			srate = 0;
			bps = 0;
			sample_count = 0;

			string s;

			s = new string(reader.ReadChars(4),0,4);
			if (s!="RIFF")
				return false;

			int filesize = reader.ReadInt32();

			s = new string(reader.ReadChars(8),0,8);
			if (s!="WAVEfmt ")
				return false;

			int headersize = reader.ReadInt32();

			ushort compression = reader.ReadUInt16();
			if (compression!=0x0001)
				return false;

			ushort num_channels = reader.ReadUInt16();
			if (num_channels!=1)
				return false;

			srate = reader.ReadInt32();
			int data_transfer_rate = reader.ReadInt32();
			Int16 block_align = reader.ReadInt16();
			Int16 bits_per_sample = reader.ReadInt16();
			bps = bits_per_sample;

			s = new string(reader.ReadChars(4),0,4);
			if (s!="data")
				return false;

			sample_count = reader.ReadInt32();

			return true;
		}

		/// <summary>
		/// This overload works like the one above but accepts any channel count and returns it.
		/// </summary>
		public static bool ReadWAVHeader(BinaryReader reader, out int srate, out int bps, out int sample_count, out int num_channels)
		{
			srate = 0;
			bps = 0;
			sample_count = 0;
			num_channels = 0;

			string s;

			s = new string(reader.ReadChars(4),0,4);
			if (s!="RIFF")
				return false;

			int filesize = reader.ReadInt32();

			s = new string(reader.ReadChars(8),0,8);
			if (s!="WAVEfmt ")
				return false;

			int headersize = reader.ReadInt32();

			ushort compression = reader.ReadUInt16();
			if (compression!=0x0001)
				return false;

			ushort nc = reader.ReadUInt16();
			num_channels = nc;

			srate = reader.ReadInt32();
			int data_transfer_rate = reader.ReadInt32();
			Int16 block_align = reader.ReadInt16();
			Int16 bits_per_sample = reader.ReadInt16();
			bps = bits_per_sample;

			s = new string(reader.ReadChars(4),0,4);
			if (s!="data")
				return false;

			sample_count = reader.ReadInt32();

			return true;
		}


		public void Write(string filename, bool wavheader)
		{
			// FileMode.Create overwrites any existing file.
			FileStream stream = new FileStream(filename,FileMode.Create,FileAccess.Write);
			BinaryWriter writer = new BinaryWriter(stream);

			try
			{
				if (wavheader)
					WriteWAVHeader(writer);

				for (int i=0;i<Count;i++)
					this[i].Write(writer);

				writer.Flush();
			}
			finally
			{
				writer.Close();
				stream.Close();
			}
		}

		private void WriteWAVHeader(BinaryWriter writer)
		{
			// The data length assumes every block is as large as the first one: 50 blocks of 320
			// bytes make 16000.
			int datasize = Count*this[0].Size;

			// Each char is written through the writer's encoding, which by default is UTF-8, so
			// each ASCII letter takes one byte.
			writer.Write('R');
			writer.Write('I');
			writer.Write('F');
			writer.Write('F');
			
			// The RIFF size leaves out the first 8 bytes: 44+16000-8 = 16036.
			int filesize = 44+datasize-8;
			writer.Write(filesize);

			writer.Write('W');
			writer.Write('A');
			writer.Write('V');
			writer.Write('E');

			writer.Write('f');
			writer.Write('m');
			writer.Write('t');
			writer.Write(' ');

			int headersize = 16;
			writer.Write(headersize);

			ushort compression = 1;
			writer.Write(compression);

			ushort num_channels = 1;
			writer.Write(num_channels);

			int sample_rate = samplingRate;
			writer.Write(sample_rate);

			// 8000 Hz at 16 bits gives 16000 bytes per second, and the block align is 2.
			int data_transfer_rate = samplingRate*bitsPerSample/8;
			writer.Write(data_transfer_rate);

			Int16 block_align = (Int16)(bitsPerSample/8);
			writer.Write(block_align);

			Int16 bits_per_sample = (Int16)bitsPerSample;
			writer.Write(bits_per_sample);

			writer.Write('d');
			writer.Write('a');
			writer.Write('t');
			writer.Write('a');

			int data_size = datasize;
			writer.Write(data_size);
		}
	}
}
