/*
 * Acts as a hidden Windows Forms window that receives the native library's notifications as custom
 * messages just above WM_USER and raises each one as a .NET event. The constructor creates the
 * window handle without showing the form, so the handle can be given to bt_initialize. Events are
 * raised from WndProc, so handlers run on the thread that pumps this window's messages. The owner
 * sets Disabled during teardown to stop all events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for Client.
	/// </summary>
	public class BluetoothClient : System.Windows.Forms.Form
	{
		#region Windows message definitions
		/// <summary>
		/// Each notification is one above the previous one, from 0x0401 to 0x0409, and must match
		/// the numbers the native library sends.
		/// </summary>
		private const int WM_USER					= 0x0400;
		private const int WM_BT_AVAILABLE			= 0x0401;
		private const int WM_BT_UNAVAILABLE			= 0x0402;
		private const int WM_HS_CONNECTED			= 0x0403;
		private const int WM_HS_DISCONNECTED		= 0x0404;
		private const int WM_HS_AUDIOCONNECTED		= 0x0405;
		private const int WM_HS_AUDIODISCONNECTED	= 0x0406;
		private const int WM_HS_ERROR				= 0x0407;
		private const int WM_HS_BUTTONPRESSED		= 0x0408;
		private const int WM_HS_REJECT				= 0x0409;
		#endregion
  

		#region OnBTAvailable
		public event StateHandler OnBTAvailable = null;
		#endregion
		#region OnBTUnavailable
		public event StateHandler OnBTUnavailable = null;
		#endregion
		#region OnHeadsetConnected
		public event BluetoothEventHandler OnHeadsetConnected = null;
		#endregion
		#region OnHeadsetDisconnected
		public event BluetoothEventHandler OnHeadsetDisconnected = null;
		#endregion
		#region OnAudioConnected
		public event BluetoothEventHandler OnAudioConnected = null;
		#endregion
		#region OnAudioDisconnected
		public event BluetoothEventHandler OnAudioDisconnected = null;
		#endregion
		#region OnHeadsetError
		public event BluetoothEventHandler OnHeadsetError = null;
		#endregion
		#region OnButtonPressed
		public event BluetoothEventHandler OnButtonPressed = null;
		#endregion
		#region OnReject
		public event BluetoothEventHandler OnReject = null;
		#endregion

		#region Private Members
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// When true, WndProc raises no events and passes every message to the base class.
		/// </summary>
		public bool Disabled = false;
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// CreateHandle makes the window handle exist even though the form is never shown.
		/// </summary>
		public BluetoothClient()
		{
			InitializeComponent();

			//Create the handle without Show()
			this.CreateHandle();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "BluetoothClient";
		}
		#endregion

		#region Window Procedure
		/// <summary>
		/// A recognised message raises its event if there are subscribers, sets Result to 1 and
		/// skips the base handler; any other message goes to base.WndProc.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			//Disable when the we're cleaning up
			if(Disabled == true)
			{
				base.WndProc(ref m);
				return;
			}

			//Determine if this message is a ZenvaLio event
			switch(m.Msg)
			{
				case WM_BT_AVAILABLE:
				{
					// WParam becomes the restarted flag: 0 gives false and any other value, such
					// as 1, gives true.
					if(OnBTAvailable != null) OnBTAvailable( (int)m.WParam != 0 );
					m.Result = new IntPtr(1);
					break;
				}
				case WM_BT_UNAVAILABLE:
				{
					if(OnBTUnavailable != null) OnBTUnavailable( (int)m.WParam != 0 );
					m.Result = new IntPtr(1);
					break;
				}
				case WM_HS_CONNECTED:
				{
					if(OnHeadsetConnected != null) OnHeadsetConnected();
					m.Result = new IntPtr(1);
					break;
				}
				case WM_HS_DISCONNECTED:
				{
					if(OnHeadsetDisconnected != null) OnHeadsetDisconnected();
					m.Result = new IntPtr(1);
					break;
				}
				case WM_HS_AUDIOCONNECTED:
				{
					if(OnAudioConnected != null) OnAudioConnected();
					m.Result = new IntPtr(1);
					break;
				}
				case WM_HS_AUDIODISCONNECTED:
				{
					if(OnAudioDisconnected != null) OnAudioDisconnected();
					m.Result = new IntPtr(1);
					break;
				}
				case WM_HS_ERROR:
				{
					if(OnHeadsetError != null) OnHeadsetError();
					m.Result = new IntPtr(1);
					break;
				}
				case WM_HS_BUTTONPRESSED:
				{
					if(OnButtonPressed != null) OnButtonPressed();
					m.Result = new IntPtr(1);
					break;
				}
				case WM_HS_REJECT:
				{
					if(OnReject != null) OnReject();
					m.Result = new IntPtr(1);
					break;
				}

				//Defer to parent class for other messages
				default:
					// Messages other than the notifications keep their normal Windows Forms
					// handling.
					base.WndProc(ref m);
					break;
			}
		}
		#endregion
	}
}
