using System;
using System.Windows.Forms;

namespace ZenvaLioX
{
	/// <summary>
	/// Shows a balloon tip from the tray.
	/// </summary>
	public class NotifyIcon
	{
		private System.Windows.Forms.NotifyIcon icon = new System.Windows.Forms.NotifyIcon();

		/// <summary>
		/// icon: 0 none, 1 information, 2 warning, 3 error; timeout in milliseconds.
		/// </summary>
		public void ShowBalloon(int icon, string title, string text, int timeout)
		{
			this.icon.Icon = System.Drawing.SystemIcons.Information;
			this.icon.Visible = true;
			this.icon.BalloonTipClicked += new EventHandler(Hide);
			this.icon.BalloonTipClosed += new EventHandler(Hide);
			this.icon.ShowBalloonTip(timeout, title, text, (ToolTipIcon)icon);
		}

		private void Hide(object sender, EventArgs e)
		{
			icon.Visible = false;
			icon.Dispose();
		}
	}
}
