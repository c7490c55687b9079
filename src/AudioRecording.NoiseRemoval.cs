using System;
using System.IO;

namespace ZenvaLio
{
	/// <summary>
	/// Noise removal by spectral subtraction: the noise spectrum is measured in the first
	/// silence_count blocks (Hamming windowed) and its magnitude is taken off every block.
	/// </summary>
	public partial class AudioRecording
	{
		private void RemoveNoise8(int silence_count)
		{
			double[] noise = NoiseSpectrum(silence_count);
			if (noise == null)
				return;

			for (int b = 0; b < Count; b++)
			{
				Complex[] samples = Subtract(this[b].Fourier(), noise);
				MemoryStream stream = new MemoryStream();
				for (int i = 0; i < samples.Length; i++)
					stream.WriteByte(GetByteValue(samples[i]));
				this[b].CopyData(stream);
			}
		}

		private void RemoveNoise16(int silence_count)
		{
			double[] noise = NoiseSpectrum(silence_count);
			if (noise == null)
				return;

			for (int b = 0; b < Count; b++)
			{
				Complex[] samples = Subtract(this[b].Fourier(), noise);
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(stream);
				for (int i = 0; i < samples.Length; i++)
					writer.Write((Int16)Math.Max(Int16.MinValue, Math.Min(Int16.MaxValue, Math.Round(samples[i].Real))));
				writer.Flush();
				this[b].CopyData(stream);
			}
		}

		/// <summary>
		/// Mean magnitude spectrum of the windowed silence blocks, scaled to an unwindowed block;
		/// null when there is no silence to measure.
		/// </summary>
		private double[] NoiseSpectrum(int silence_count)
		{
			if (silence_count < 1 || Count < silence_count)
				return null;

			int n = this[0].Size * 8 / bitsPerSample;
			if (n < 2)
				return null;
			create_hamming(n);

			double window_power = 0;
			for (int i = 0; i < n; i++)
				window_power += h_window[i] * h_window[i];
			double scale = Math.Sqrt(n / window_power) / silence_count;

			double[] noise = new double[n];
			for (int b = 0; b < silence_count; b++)
			{
				double[] spectrum = this[b].PowerSpectrum(h_window);
				for (int k = 0; k < n; k++)
					noise[k] += spectrum[k] * scale;
			}
			// The 8-bit samples sit around 127: the mean level is kept.
			noise[0] = 0;
			return noise;
		}

		/// <summary>
		/// Takes the noise magnitude off each coefficient, keeps its phase, and returns the samples
		/// of the inverse transform (real parts).
		/// </summary>
		private static Complex[] Subtract(Complex[] spectrum, double[] noise)
		{
			int n = spectrum.Length;
			double[] re = new double[n];
			double[] im = new double[n];
			for (int k = 0; k < n; k++)
			{
				double modulus = spectrum[k].Modulus;
				double gain = modulus > noise[k] ? (modulus - noise[k]) / modulus : 0;
				re[k] = spectrum[k].Real * gain;
				im[k] = spectrum[k].Imaginary * gain;
			}
			FFT.Transform(re, im, 1);
			Complex[] samples = new Complex[n];
			for (int t = 0; t < n; t++)
				samples[t] = new Complex(re[t] / n, 0);
			return samples;
		}
	}
}
