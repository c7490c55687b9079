using System;

namespace ZenvaLio
{
	/// <summary>
	/// A complex number.
	/// </summary>
	public class Complex
	{
		public double Real;
		public double Imaginary;

		public Complex(double real, double imaginary)
		{
			Real = real;
			Imaginary = imaginary;
		}

		public double Modulus
		{
			get { return Math.Sqrt(Real * Real + Imaginary * Imaginary); }
		}
	}

	/// <summary>
	/// Discrete Fourier transform of real data of any length (audio blocks are 800 samples).
	/// </summary>
	public class FFT
	{
		/// <summary>
		/// Transforms real data; sign -1 is the forward transform, +1 the inverse (scaled by 1/n).
		/// The result holds the real and imaginary part of each of the n coefficients in turn.
		/// </summary>
		public static double[] Transform(double[] data, int sign)
		{
			int n = data.Length;
			double[] re = new double[n];
			double[] im = new double[n];
			Array.Copy(data, re, n);
			Transform(re, im, sign);
			double[] result = new double[2 * n];
			double scale = sign > 0 ? 1.0 / n : 1.0;
			for (int i = 0; i < n; i++)
			{
				result[2 * i] = re[i] * scale;
				result[2 * i + 1] = im[i] * scale;
			}
			return result;
		}

		public static Complex[] ComplexArray(double[] transform)
		{
			Complex[] result = new Complex[transform.Length / 2];
			for (int i = 0; i < result.Length; i++)
				result[i] = new Complex(transform[2 * i], transform[2 * i + 1]);
			return result;
		}

		/// <summary>
		/// In place and unscaled: radix 2 while the length is even, a plain DFT on the odd rest.
		/// </summary>
		internal static void Transform(double[] re, double[] im, int sign)
		{
			int n = re.Length;
			if (n <= 1)
				return;
			if (n % 2 != 0)
			{
				double[] r = new double[n];
				double[] m = new double[n];
				for (int k = 0; k < n; k++)
					for (int t = 0; t < n; t++)
					{
						double a = sign * 2 * Math.PI * ((long)k * t % n) / n;
						r[k] += re[t] * Math.Cos(a) - im[t] * Math.Sin(a);
						m[k] += re[t] * Math.Sin(a) + im[t] * Math.Cos(a);
					}
				Array.Copy(r, re, n);
				Array.Copy(m, im, n);
				return;
			}
			int h = n / 2;
			double[] er = new double[h], ei = new double[h], or = new double[h], oi = new double[h];
			for (int i = 0; i < h; i++)
			{
				er[i] = re[2 * i];
				ei[i] = im[2 * i];
				or[i] = re[2 * i + 1];
				oi[i] = im[2 * i + 1];
			}
			Transform(er, ei, sign);
			Transform(or, oi, sign);
			for (int k = 0; k < h; k++)
			{
				double a = sign * 2 * Math.PI * k / n;
				double tr = or[k] * Math.Cos(a) - oi[k] * Math.Sin(a);
				double ti = or[k] * Math.Sin(a) + oi[k] * Math.Cos(a);
				re[k] = er[k] + tr;
				im[k] = ei[k] + ti;
				re[k + h] = er[k] - tr;
				im[k + h] = ei[k] - ti;
			}
		}
	}
}
