using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ZenvaLio
{
	/// <summary>
	/// Trace log of the program: the file zenvalio.log in the per-user data folder, one line per
	/// call, with the thread name and a time stamp in front when they are switched on.
	/// </summary>
	public class Log
	{
		private static StreamWriter writer = null;
		private static bool threadInfo = false;
		private static bool timeStamp = false;

		public static void ShowThreadInfo(bool show)
		{
			threadInfo = show;
		}

		public static void ShowTimeStamp(bool show)
		{
			timeStamp = show;
		}

		public static void WriteLine(string text)
		{
			Write(text + Environment.NewLine);
		}

		public static void Write(string text)
		{
			lock (typeof(Log))
			{
				try
				{
					if (writer == null)
					{
						// The data folder is the parent of Application.UserAppDataPath, as in MainForm.
						string dir = Application.UserAppDataPath;
						dir = dir.Substring(0, Math.Max(dir.LastIndexOf('\\'), 0));
						if (dir == "")
							dir = Application.UserAppDataPath;
						Directory.CreateDirectory(dir);
						writer = new StreamWriter(dir + "\\zenvalio.log", true);
					}
					string prefix = "";
					if (timeStamp)
						prefix += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " ";
					if (threadInfo)
						prefix += "[" + (Thread.CurrentThread.Name == null ? Thread.CurrentThread.ManagedThreadId.ToString() : Thread.CurrentThread.Name) + "] ";
					writer.Write(prefix + text);
					writer.Flush();
				}
				catch (IOException)
				{
				}
			}
		}

		public static void Close()
		{
			lock (typeof(Log))
			{
				if (writer != null)
				{
					writer.Flush();
					writer.Close();
					writer = null;
				}
			}
		}
	}
}
