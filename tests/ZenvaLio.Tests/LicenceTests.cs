/*
 * Runs the window against a Python licence service that refuses every request. xUnit builds the
 * class once per test, so each test gets its own service process, started with argument 8732 and
 * killed in Dispose. One test checks that a refused login shows an error and closes the window.
 * The other checks Update Now.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Xunit;

namespace ZenvaLio.Tests
{
	/// <summary>
	/// The licence service stand-in, which always refuses.
	/// </summary>
	public class LicenceTests : IDisposable
	{
		private Process service;

		public LicenceTests()
		{
			service = Process.Start("python3", Program.Stubs + "/licence_service.py 8732");
			// The service is given a second to start. No readiness check is made before the window
			// is created.
			System.Threading.Thread.Sleep(1000);
		}

		public void Dispose()
		{
			service.Kill();
			service.WaitForExit();
		}

		[Fact]
		public void TheRefusedLoginIsShownAndTheProgramCloses()
		{
			using (Program program = new Program())
			{
				Assert.True(program.Closed(40));
				Assert.Contains("Login Error: Your zenvalio licence could not be confirmed: the licence service refused the login.", program.Messages);
				// licenseOK is private, so it is read by reflection. The UI thread has already
				// ended here.
				Assert.False((bool)typeof(MainForm).GetField("licenseOK", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(program.Form));
			}
		}

		[Fact]
		public void UpdateNowShowsTheAnswerOfTheService()
		{
			using (Program program = new Program())
			{
				program.OnUi(() => program.Control<Button>("b_updateNow").PerformClick());
				Assert.True(program.WaitFor(() => program.Messages.Contains("Info: The licence service refused the check for a new version.")));
				Assert.NotEqual("N/A", program.Control<Label>("l_lastUpdate").Text);
			}
		}
	}
}
