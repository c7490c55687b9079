// Stand-in for the SkinCrafter skin library (DMSoft.SkinCrafter), which cannot be had here.
// It keeps the members MainForm calls; it draws nothing, and as it holds no theme images
// GetUserDataSize fails, so MainForm.GetImageFromTheme gives null.
using System;
using System.IO;

namespace DMSoft
{
	public class SkinCrafter
	{
		private string skinFile = "";

		public static void Init()
		{
		}

		public static void Terminate()
		{
		}

		public void InitLicenKeys(string name, string company, string email, string key)
		{
		}

		public void InitDecoration(bool decorate)
		{
		}

		public void DeInitDecoration()
		{
		}

		public void LoadSkinFromFile(string fileName)
		{
			if (!File.Exists(fileName))
				throw new FileNotFoundException("Skin not found", fileName);
			skinFile = fileName;
		}

		public void ApplySkin()
		{
		}

		public void UpdateControl(int handle)
		{
		}

		public void IncludeWnd(int handle, bool children)
		{
		}

		public void ExcludeWnd(int handle, bool children)
		{
		}

		public void AddAdditionalThread()
		{
		}

		public void DeleteAdditionalThread()
		{
		}

		public int GetUserDataSize(string name)
		{
			throw new ArgumentException("The skin " + skinFile + " holds no image " + name);
		}

		public void GetUserData(string name, byte[] data, int size)
		{
			throw new ArgumentException("The skin " + skinFile + " holds no image " + name);
		}
	}
}
