using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZenvaLio.Tests
{
	/// <summary>
	/// Runs zenvalio's main window on its own UI thread with the stand-ins set up as stubs/start.sh
	/// does (the rest of that environment comes from test.runsettings); records and answers the
	/// dialogs it shows.
	/// </summary>
	public class Program : IDisposable
	{
		public const string Data = "/tmp/zenvalio-tests";
		public static readonly string Stubs = FindStubs();
		public MainForm Form;
		public readonly List<string> Messages = new List<string>();
		/// <summary>
		/// Answers a dialog; returns false to leave it to the default (recorded, then closed).
		/// </summary>
		public Func<Form, bool> OnDialog = null;
		public readonly string Speaker = Data + "/speaker";
		private Thread ui;
		private readonly List<Form> answered = new List<Form>();

		/// <summary>
		/// fresh: no profiles and no saved settings, as on first use; headset: the account's profile
		/// chooses it and the Bluetooth audio device; tagged: contacts with a voice tag (their first
		/// name spoken).
		/// </summary>
		public Program(string account = null, bool minimized = false, bool fresh = true, string headset = null, params string[] tagged)
		{
			if (fresh && Directory.Exists(Data + "/profiles"))
				Directory.Delete(Data + "/profiles", true);
			if (fresh)
				Registry.CurrentUser.DeleteSubKeyTree("Software\\Zenvalio", false);
			if (headset != null)
				Profile("Bluetooth Audio", headset);
			foreach (string id in tagged)
			{
				string tag = Data + "/profiles/echo.demo/" + id;
				Speech.Say(id.Split('.')[0], tag + ".wav");
				if (Bluetooth.Create(tag + ".wav", Configuration.SilenceDuration) != Bluetooth.SE_SUCCESS)
					throw new Exception("No voice tag for " + id);
			}
			Directory.CreateDirectory(Data);
			if (Directory.Exists(Speaker))
				Directory.Delete(Speaker, true);
			if (!File.Exists(Data + "/headset"))
				Process.Start("mkfifo", Data + "/headset").WaitForExit();
			Environment.SetEnvironmentVariable("ZENVALIO_SKYPE_ACCOUNT", account ?? Stubs + "/account.txt");
			Environment.SetEnvironmentVariable("ZENVALIO_SPEAKER_DIR", Speaker);
			Environment.SetEnvironmentVariable("ZENVALIO_MICROPHONE", Data + "/microphone.wav");
			Registry.CurrentUser.CreateSubKey("Software\\Skype\\Phone").Close();
			Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run").Close();

			ManualResetEvent created = new ManualResetEvent(false);
			ui = new Thread(delegate ()
			{
				MainForm.sc = new DMSoft.SkinCrafter();
				Form = new MainForm(minimized);
				System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer();
				dialogs.Interval = 100;
				dialogs.Tick += delegate { AnswerDialogs(); };
				dialogs.Start();
				created.Set();
				Application.Run(Form);
				dialogs.Stop();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			created.WaitOne();
			while (!Form.IsHandleCreated && ui.IsAlive)
				Thread.Sleep(50);
		}

		private static string FindStubs()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "stubs")))
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return Path.Combine(dir, "stubs");
		}

		private void AnswerDialogs()
		{
			foreach (Form dialog in new List<Form>(GetOpenForms()))
			{
				if (dialog == Form || !dialog.Visible || !dialog.Modal || answered.Contains(dialog))
					continue;
				answered.Add(dialog);
				if (OnDialog != null && OnDialog(dialog))
					continue;
				FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				Messages.Add(dialog.Text + ": " + (text != null ? text.GetValue(dialog) : Describe(dialog)));
				dialog.DialogResult = text != null ? DialogResult.OK : DialogResult.Cancel;
			}
		}

		private static IEnumerable<Form> GetOpenForms()
		{
			foreach (Form f in Application.OpenForms)
				yield return f;
		}

		/// <summary>
		/// The texts of a form's controls.
		/// </summary>
		public static string Describe(Control control)
		{
			string s = control.Text;
			foreach (Control child in control.Controls)
				s += " | " + Describe(child);
			return s;
		}

		/// <summary>
		/// The account's profile as zenvalio writes it (version 2), so that it starts configured.
		/// </summary>
		private static void Profile(string audioDevice, string headset)
		{
			Directory.CreateDirectory(Data + "/profiles/echo.demo");
			using (BinaryWriter writer = new BinaryWriter(File.Create(Data + "/profiles/echo.demo/config")))
			{
				writer.Write(17426);
				writer.Write(2);
				writer.Write(audioDevice);
				writer.Write(headset);
				writer.Write("");
				writer.Write(0);
				writer.Write(false);
				writer.Write(false);
				writer.Write(true);
			}
		}

		public object Get(string field)
		{
			return Form.Invoke(new Func<object>(() => Field(field).GetValue(Form)));
		}

		public void Set(string field, object value)
		{
			Form.Invoke(new MethodInvoker(() => Field(field).SetValue(Form, value)));
		}

		public object Call(string method, params object[] args)
		{
			return Form.Invoke(new Func<object>(() => typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(Form, args)));
		}

		/// <summary>
		/// Clicks the button of that name on a dialog.
		/// </summary>
		public static void Click(Form dialog, string button)
		{
			((Button)dialog.Controls.Find(button, true)[0]).PerformClick();
		}

		public T Control<T>(string field) where T : Control
		{
			return (T)Get(field);
		}

		public void OnUi(MethodInvoker action)
		{
			Form.Invoke(action);
		}

		private static FieldInfo Field(string name)
		{
			return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		}

		/// <summary>
		/// Waits until the condition, checked on the UI thread, holds.
		/// </summary>
		public bool WaitFor(Func<bool> condition, int seconds = 20)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end)
			{
				if (!ui.IsAlive)
					return false;
				try
				{
					if ((bool)Form.Invoke(condition))
						return true;
				}
				catch (ObjectDisposedException)
				{
				}
				catch (InvalidOperationException)
				{
				}
				Thread.Sleep(100);
			}
			return false;
		}

		public bool Closed(int seconds = 20)
		{
			return ui.Join(seconds * 1000);
		}

		public string Status(string panel)
		{
			return (string)Form.Invoke(new Func<string>(() => ((StatusBarPanel)Field(panel).GetValue(Form)).Text));
		}

		public string[] ContactList()
		{
			return (string[])Form.Invoke(new Func<string[]>(delegate
			{
				ListView list = (ListView)Field("lv_contacts").GetValue(Form);
				List<string> names = new List<string>();
				foreach (ListViewItem item in list.Items)
					if ((string)item.Tag != "")
						names.Add(item.Text);
				return names.ToArray();
			}));
		}

		/// <summary>
		/// The far side of Skype says something (see stubs/SkypeClient.cs).
		/// </summary>
		public void Skype(string line)
		{
			object skype = Get("skype");
			SkypeClient client = (SkypeClient)skype.GetType().GetField("skypeClient", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(skype);
			client.FarSide(line);
		}

		/// <summary>
		/// The person at the headset does something (see stubs/bluetooth2.c).
		/// </summary>
		public static void Headset(string line)
		{
			using (StreamWriter fifo = new StreamWriter(new FileStream(Data + "/headset", FileMode.Open, FileAccess.Write)))
				fifo.WriteLine(line);
		}

		/// <summary>
		/// As the program does after a good login (StartBT): licenseOK set and the Bluetooth stack
		/// started. StartBT's own configure thread is left out: the stack's first "available"
		/// message starts it again at once, and Mono can hang aborting that thread while it fills
		/// the headset list.
		/// </summary>
		public void BehindLicence()
		{
			Set("licenseOK", true);
			Call("BtInitialize");
		}

		public void Dispose()
		{
			if (ui.IsAlive)
			{
				try
				{
					Form.BeginInvoke(new MethodInvoker(Form.Close));
				}
				catch (InvalidOperationException)
				{
				}
				if (!Closed())
				{
					Set("forceQuit", true);
					Form.BeginInvoke(new MethodInvoker(Form.Close));
					Closed();
				}
			}
		}
	}
}
