using System;

namespace ZenvaLio
{
	/// <summary>
	/// The fixed audio settings of recording and playback.
	/// </summary>
	public class Configuration
	{
		/// <summary>
		/// Samples per second.
		/// </summary>
		public static readonly int SamplingRate = 8000;
		public static readonly int BitsPerSample = 16;
		/// <summary>
		/// Seconds of one audio block.
		/// </summary>
		public static readonly float BlockDuration = 0.1f;
		/// <summary>
		/// Seconds of silence that end a recording.
		/// </summary>
		public static readonly float SilenceDuration = 1.0f;
		/// <summary>
		/// Longest recording, in seconds.
		/// </summary>
		public static readonly float MaxDuration = 5.0f;
		public static readonly int AudioBufferCount = 4;
	}
}
