/*
 * These classes hold one block of raw PCM audio as a byte buffer and read it as samples. The
 * abstract base owns the buffer and its byte length, fills it from a BinaryReader or from
 * unmanaged memory, and writes it back out. AudioBlock16 reads signed little-endian 16-bit
 * samples. AudioBlock8 reads unsigned bytes. Each subclass builds a double table of its samples,
 * can weight it by a filter, passes it through FFT, and computes energy and peak value, caching
 * the peak.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for AudioBlock.
	/// </summary>
	public abstract class AudioBlock
	{
		public int Size
		{
			get
			{
				return size;
			}
		}

		public byte[] Data
		{
			get
			{
				return data;
			}
		}

		public double Energy
		{
			get
			{
				return GetEnergy();
			}
		}

		public int MaxValue
		{
			get
			{
				return GetMaxValue();
			}
		}	
	
		/// <summary>
		/// Size counts bytes, not samples, so a 16-bit block of 320 bytes holds 160 samples.
		/// </summary>
		protected int size;
		protected byte[] data;

		abstract public double[] PowerSpectrum();
		abstract public double[] PowerSpectrum(double[] filter);
		abstract public Complex[] Fourier();
		abstract public Complex[] Fourier(double[] filter);
		abstract protected double GetEnergy();
		abstract protected int GetMaxValue();

		/// <summary>
		/// Copies exactly size bytes from the pointer into the existing buffer. The source must
		/// hold at least that many bytes.
		/// </summary>
		public void Marshal(IntPtr dptr)
		{
			System.Runtime.InteropServices.Marshal.Copy(dptr,data,0,size);
		}
		
		public AudioBlock(int size)
		{
			this.size = size;
			data = new byte[size];
		}

		/// <summary>
		/// ReadBytes returns fewer bytes near the end of the stream, so size follows the real
		/// length. On an IOException the block is left empty.
		/// </summary>
		public AudioBlock(BinaryReader reader, int size)
		{
			try
			{
				data = reader.ReadBytes(size);
				this.size = data.Length;
			}
			catch (System.IO.IOException )
			{
				this.size = 0;
				data = new byte[0];
			}
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(data);
		}

		public virtual void CopyData(MemoryStream stream)
		{
			data = stream.ToArray();
		}

		/// <summary>
		/// dest must be at least size bytes long. Only the first size bytes are written.
		/// </summary>
		public void CopyTo(ref byte[] dest)
		{
			if (size==0)
				return;

			for (int i=0;i<size;i++)
				dest[i]=data[i];
		}
	}

	public class AudioBlock16:AudioBlock
	{
		public AudioBlock16(int size):base(size)
		{
		}

		public AudioBlock16(BinaryReader reader, int size):base(reader,size)
		{
		}

		private int maxvalue = 0;

		/// <summary>
		/// The stream and reader are created lazily over data on the first GetValue and reused
		/// after that.
		/// </summary>
		private MemoryStream stream = null;
		private BinaryReader reader = null;

		/// <summary>
		/// The reader is built again over the new buffer on the next GetValue.
		/// </summary>
		public override void CopyData(MemoryStream stream)
		{
			base.CopyData(stream);
			this.stream = null;
		}

		/// <summary>
		/// index is a byte offset, not a sample number. Index 4 reads bytes 4 and 5, which is the
		/// third sample.
		/// </summary>
		public int GetValue(int index)
		{
			if (stream== null)
			{
				stream = new MemoryStream(data,0,size);
				reader = new BinaryReader(stream);
			}

			stream.Position = index;
			return reader.ReadInt16();
		}

		/// <summary>
		/// One double is made per sample, so size/2 values go in. The moduli of the first size/2
		/// FFT results come out.
		/// </summary>
		override public double[] PowerSpectrum()
		{
			double[] table = new double[size/2];

			int i;
			for (i=0;i<size;i+=2)
				table[i/2] = GetValue(i);

			Complex[] result = FFT.ComplexArray(FFT.Transform(table,-1));

			for (i=0;i<size/2;i++)
				table[i]=result[i].Modulus;

			return table;
		}

		override public double[] PowerSpectrum(double[] filter)
		{
			// The filter is indexed per sample and needs at least size/2 entries.
			double[] table = new double[size/2];

			int i;
			for (i=0;i<size;i+=2)
				table[i/2] = GetValue(i)*filter[i/2];

			Complex[] result = FFT.ComplexArray(FFT.Transform(table,-1));

			for (i=0;i<size/2;i++)
				table[i]=result[i].Modulus;

			return table;
		}

		override public Complex[] Fourier()
		{
			double[] table = new double[size/2];

			int i;
			for (i=0;i<size;i+=2)
				table[i/2] = GetValue(i);

			Complex[] result = FFT.ComplexArray(FFT.Transform(table,-1));

			return result;
		}

		override public Complex[] Fourier(double[] filter)
		{
			double[] table = new double[size/2];

			int i;
			for (i=0;i<size;i+=2)
				table[i/2] = GetValue(i)*filter[i/2];

			Complex[] result = FFT.ComplexArray(FFT.Transform(table,-1));

			return result;
		}

		/// <summary>
		/// This is the mean square of the samples: the sum of squares divided by the sample count
		/// (size/2). For samples 3 and -4, that is (9+16)*2/4 = 6.25*2 = 12.5. It also stores the
		/// peak, so MaxValue does not rescan the block after Energy has run.
		/// </summary>
		protected override double GetEnergy()
		{
			maxvalue = Math.Abs(GetValue(0));

			double energy = 0;
			energy+=maxvalue*maxvalue;

			int i;
			int val;
			for (i=2;i<size;i+=2)
			{
				val = Math.Abs(GetValue(i));
				energy+=val*val;
				if (val>maxvalue)
					maxvalue = val;
			}

			return (energy*2)/(size);
		}

		protected override int GetMaxValue()
		{
			if (size==0)
				return 0;

			// A peak of 0 counts as not yet computed, so a silent block is rescanned on every
			// call.
			if (maxvalue == 0)
			{
				maxvalue = Math.Abs(GetValue(0));

				for (int i=2;i<size;i+=2)
				{
					int val = Math.Abs(GetValue(i));
					if (val>maxvalue)
						maxvalue = val;
				}
			}

			return maxvalue;
		}
	}

	public class AudioBlock8:AudioBlock
	{
		public AudioBlock8(int size):base(size)
		{
		}

		public AudioBlock8(BinaryReader reader, int size):base(reader,size)
		{
		}

		private int maxvalue = 0;

		/// <summary>
		/// The spectra use the raw unsigned byte values without removing the 127 offset.
		/// </summary>
		override public double[] PowerSpectrum()
		{
			double[] table = new double[size];

			int i;
			for (i=0;i<size;i++)
				table[i] = data[i];

			Complex[] result = FFT.ComplexArray(FFT.Transform(table,-1));

			for (i=0;i<size;i++)
				table[i]=result[i].Modulus;

			return table;
		}

		override public double[] PowerSpectrum(double[] filter)
		{
			double[] table = new double[size];

			int i;
			for (i=0;i<size;i++)
				table[i] = data[i]*filter[i];

			Complex[] result = FFT.ComplexArray(FFT.Transform(table,-1));

			for (i=0;i<size;i++)
				table[i]=result[i].Modulus;

			return table;
		}

		override public Complex[] Fourier()
		{
			double[] table = new double[size];

			int i;
			for (i=0;i<size;i++)
				table[i] = data[i];

			Complex[] result = FFT.ComplexArray(FFT.Transform(table,-1));

			return result;
		}

		override public Complex[] Fourier(double[] filter)
		{
			double[] table = new double[size];

			int i;
			for (i=0;i<size;i++)
				table[i] = data[i]*filter[i];

			Complex[] result = FFT.ComplexArray(FFT.Transform(table,-1));

			return result;
		}

		protected override double GetEnergy()
		{
			// Energy and peak are measured around 127. A byte of 130 counts as 3, and a byte of 0
			// counts as 127.
			maxvalue = Math.Abs(data[0]-127);
			double energy = 0;
			energy+=maxvalue*maxvalue;

			int i;
			int val;
			for (i=1;i<size;i++)
			{
				val = Math.Abs(data[i]-127);
				energy+=val*val;
				if (val>maxvalue)
					maxvalue = val;
			}

			return energy/size;
		}

		protected override int GetMaxValue()
		{
			if (size==0)
				return 0;

			if (maxvalue == 0)
			{
				maxvalue = Math.Abs(data[0]-127);

				for (int i=1;i<size;i++)
				{
					int val = Math.Abs(data[i]-127);
					if (val>maxvalue)
						maxvalue = val;
				}
			}

			return maxvalue;
		}
	}
}
