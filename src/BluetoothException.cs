using System;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for BluetoothException.
	/// </summary>
	public class BluetoothException:Exception
	{
		/// <summary>
		/// ToString returns only this text, and the base Message is not set from it.
		/// </summary>
		private string text;

		public BluetoothException(string text)
		{
			this.text = text;
		}

		public override string ToString()
		{
			return text;
		}
	}
}
