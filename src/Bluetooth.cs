/*
 * Wraps a native Bluetooth headset library in a managed object. The constructor allocates an
 * unmanaged error buffer and creates a hidden BluetoothClient window. It subscribes to each of the
 * window's events and then passes the window handle to bt_initialize. The calls that request a
 * connection or audio do not change State themselves; State and the AudioManager change only when
 * the client raises the matching event, and the private handlers here then re-raise that event to
 * subscribers. Headsets builds its collection lazily from the last search count, and Dispose
 * releases the native side, the child objects and the buffer.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for Bluetooth.
	/// </summary>
	public class Bluetooth : IDisposable
	{
		// States
		public const int S_INIT		= 1;
		/// <summary>
		/// Values held by State: S_INIT after construction, after an availability change and after
		/// a headset disconnect; S_STANDBY after a headset connect or an audio disconnect; S_AUDIO
		/// after an audio connect.
		/// </summary>
		public const int S_STANDBY	= 2;
		public const int S_AUDIO	= 3;
		public const int S_ERROR	= 4;

		/// <summary>
		/// Result codes: zero means success and each failure has its own negative value.
		/// </summary>
		public const int SE_SUCCESS					= 0;
		public const int SE_FILENOTFOUND			= -1;
		public const int SE_OUTPUTFILEERROR			= -2;
		public const int SE_INVALIDWAVFILE			= -3;
		public const int SE_UNSUPPORTEDWAV			= -4;
		public const int SE_OUTOFMEMORY				= -5;


		#region Native methods

		/// <summary>
		/// Receives the handle of the hidden BluetoothClient window, whose WndProc turns the
		/// library's custom messages into events; a false result means LastErrorText holds the
		/// reason.
		/// </summary>
		[DllImport("bluetooth2.dll", EntryPoint = "?bt_initialize@@YAHPAUHWND__@@@Z")]
		public static extern bool bt_initialize(IntPtr windowHandle);

		[DllImport("bluetooth2.dll", EntryPoint = "?bt_finalize@@YAXXZ")]
		public static extern void bt_finalize();
		
		/// <summary>
		/// Writes the last error text into the caller's buffer; LastErrorText passes the 256-byte
		/// unmanaged block and reads it up to the first zero byte.
		/// </summary>
		[DllImport("bluetooth2.dll", EntryPoint = "?bt_getLastErrorText@@YAXPAD@Z")]
		public static extern void bt_getLastErrorText(IntPtr errorText);

		/// <summary>
		/// TestAudioDeviceName counts only a return of 1 as a match.
		/// </summary>
		[DllImport("bluetooth2.dll", EntryPoint = "?bt_testAudioDeviceName@@YAHPAD@Z")]
		public static extern int bt_testAudioDeviceName( 
			string deviceName);

		/// <summary>
		/// The returned count fixes the valid hid range for the name and address calls, 0 to
		/// count-1, as used by Headsets.
		/// </summary>
		[DllImport("bluetooth2.dll", EntryPoint = "?bt_searchHeadsets@@YAHXZ")]
		public static extern int bt_searchHeadsets(); 

		/// <summary>
		/// Fills the builder for headset index hid with at most maxLen characters; Headsets passes
		/// 128.
		/// </summary>
		[DllImport("bluetooth2.dll", EntryPoint = "?bt_getHeadsetName@@YAXHPADH@Z")]
		public static extern bool bt_getHeadsetName(int hid, 
			[MarshalAs( UnmanagedType.LPStr)] StringBuilder buffer, 
			int maxLen);

		[DllImport("bluetooth2.dll", EntryPoint = "?bt_getHeadsetAddress@@YAXHPADH@Z")]
		public static extern bool bt_getHeadsetAddress(int hid, 
			[MarshalAs( UnmanagedType.LPStr)] StringBuilder buffer, 
			int maxLen);

		[DllImport("bluetooth2.dll", EntryPoint = "?bt_connectHeadset@@YAXPAD@Z")]
		public static extern bool bt_connectHeadset(string headsetAddress);

		[DllImport("bluetooth2.dll", EntryPoint = "?bt_disconnectHeadset@@YAXXZ")]
		public static extern bool bt_disconnectHeadset();

		[DllImport("bluetooth2.dll", EntryPoint = "?bt_startAudio@@YAXXZ")]
		public static extern void bt_startAudio();

		[DllImport("bluetooth2.dll", EntryPoint = "?bt_stopAudio@@YAXXZ")]
		public static extern void bt_stopAudio();



		[DllImport("bluetooth2.dll", EntryPoint = "?CreateCEP@@YAHPADM@Z")]
		public static extern int Create( string name, float silence);

		[DllImport("bluetooth2.dll", EntryPoint = "?CEPDistance@@YAMPAD0@Z")]
		public static extern float Distance( string name1, string name2);



		//widcomm.dll - Widcomm stack
		[DllImport("widcomm.dll", EntryPoint = "?BTRestart@@YAXXZ")]
		public static extern void BTRestart();

		[DllImport("widcomm.dll", EntryPoint = "?BTPairingWizard@@YAHXZ")]
		public static extern bool BTPairingWizard();
		#endregion


		#region BTAvailable
		/// <summary>
		/// Raised from bt_client_OnBTAvailable after DeviceAvailable is set true and State is
		/// reset, with the restarted flag taken from the message's WParam.
		/// </summary>
		public event StateHandler OnBTAvailable = null;
		#endregion
		#region BTUnavailable
		public event StateHandler OnBTUnavailable = null;
		#endregion

		#region BTConnect
		/// <summary>
		/// The handlers update State before they raise these events, so subscribers already see the
		/// new State.
		/// </summary>
		public event BluetoothEventHandler OnHeadsetConnected = null;
		#endregion
		#region BTDisconnect
		public event BluetoothEventHandler OnHeadsetDisconnected = null;
		#endregion
		#region BTAudioConnect
		public event BluetoothEventHandler OnAudioConnected = null;
		#endregion
		#region BTAudioDisconnect
		public event BluetoothEventHandler OnAudioDisconnected = null;
		#endregion
		#region BTError
		public event BluetoothEventHandler OnHeadsetError = null;
		#endregion
		#region BTButtonPress
		public event BluetoothEventHandler OnButtonPressed = null;
		#endregion
		#region BTReject
		public event BluetoothEventHandler OnReject = null;
		#endregion




		#region Properties
		/// <summary>
		/// Starts true and changes only when the client reports that Bluetooth became available or
		/// unavailable.
		/// </summary>
		public bool DeviceAvailable
		{
			get { return deviceAvailable; }
		}




		/// <summary>
		/// Builds the collection once and caches it until SearchHeadsets clears it; while no search
		/// has run the count is -1, so the first read triggers one.
		/// </summary>
		public HeadsetCollection Headsets
		{
			get
			{
				//Initialize headset array
				if(m_headsets == null)
				{
					//Get headset count if necessary
					if(m_headsetCount == -1)
					{
						m_headsetCount = bt_searchHeadsets();
					}

					//Create collection
					m_headsets = new HeadsetCollection();

					//Create temporary string builder for native headset calls
					StringBuilder tempStringHolder = new StringBuilder(128);

					//Create temporary strings for headset name and address
					string tempName = "";
					string tempAddress = "";

					//Fill our headset collection
					for(int i = 0; i < m_headsetCount; i++)
					{
						// One 128-character builder is refilled for the name and then for the
						// address; ToString returns a new string each time, so the next native
						// call cannot change the stored values.
						bt_getHeadsetName(i, tempStringHolder, 128);
						tempName = tempStringHolder.ToString();

						bt_getHeadsetAddress(i, tempStringHolder, 128);
						tempAddress = tempStringHolder.ToString();

						// Headsets are added in native index order, so position i in the
						// collection matches hid i.
						m_headsets.Add( new Headset( tempName, tempAddress) );
					}
				}

				return m_headsets;
			}
		}

		public bool TestAudioDeviceName(string deviceName)
		{
			int result = bt_testAudioDeviceName( deviceName);
			
			return result == 1;
		}

		public AudioManager AudioManager
		{
			get { return audioManager; }
		}

		/// <summary>
		/// Each read calls the native function again, copies all 256 bytes into errorArray and
		/// converts them up to the first zero byte.
		/// </summary>
		public string LastErrorText
		{
			get
			{
				//Call unmanaged code
				bt_getLastErrorText(errorPtr);
 
				//Copy from unmanaged memory to byte array
				Marshal.Copy( errorPtr, errorArray, 0, 256);
 
				//Convert value to string
				return GetString(errorArray, 256);
			}
		}

		public int State
		{
		  get { return state; }
		}
		#endregion

		#region Private members
		private int state = S_INIT;
		/// <summary>
		/// Keeps the last address passed to ConnectHeadset.
		/// </summary>
		private string headset_address = "";
		private BluetoothClient bt_client;
		private HeadsetCollection m_headsets = null;
		/// <summary>
		/// -1 means no search has run yet, which is different from a search that found 0 headsets.
		/// </summary>
		private int m_headsetCount = -1;
		/// <summary>
		/// A 256-byte block from AllocHGlobal, freed in Dispose or when the constructor fails.
		/// </summary>
		private IntPtr errorPtr;
		private byte[] errorArray;
		private bool deviceAvailable = true;
		private AudioManager audioManager;
		#endregion




		#region Constructors and Destructors
		/// <summary>
		/// The error buffer is allocated first so LastErrorText works if initialization fails. The
		/// handlers are attached before bt_initialize so that any message the window receives
		/// afterward reaches this object.
		/// </summary>
		public Bluetooth()
		{
			//Create shared memory
			errorPtr = Marshal.AllocHGlobal(256);
			errorArray = new byte[256];

			//Start as initialized
			state = S_INIT;

			//Create audio manager
			audioManager = new AudioManager(this);

			//Create Bluetooth Client
			bt_client = new BluetoothClient();
			bt_client.OnBTAvailable += new StateHandler(bt_client_OnBTAvailable);
			bt_client.OnBTUnavailable += new StateHandler(bt_client_OnBTUnavailable);
			bt_client.OnHeadsetConnected += new BluetoothEventHandler(bt_client_OnHeadsetConnected);
			bt_client.OnHeadsetDisconnected += new BluetoothEventHandler(bt_client_OnHeadsetDisconnected);
			bt_client.OnAudioConnected += new BluetoothEventHandler(bt_client_OnAudioConnected);
			bt_client.OnAudioDisconnected += new BluetoothEventHandler(bt_client_OnAudioDisconnected);
			bt_client.OnHeadsetError += new BluetoothEventHandler(bt_client_OnHeadsetError);
			bt_client.OnButtonPressed += new BluetoothEventHandler(bt_client_OnButtonPressed);
			bt_client.OnReject += new BluetoothEventHandler(bt_client_OnReject);
			
			//Perform native initialization
			if( !bt_initialize( bt_client.Handle ) )
			{
				// The error text is read before errorPtr is freed because LastErrorText reads from
				// it; the cleanup is done here because a constructor that throws returns no object
				// that could be disposed.
				BluetoothException error = new BluetoothException(this.LastErrorText);
				bt_client.Dispose();
				audioManager.Dispose();
				Marshal.FreeHGlobal(errorPtr);
				throw error;
			}
		}

		/// <summary>
		/// Turns each byte into a char with the same code and stops at the first zero byte or at
		/// maxLength; for example, the bytes 0x4F 0x4B 0x00 give "OK".
		/// </summary>
		private string GetString(byte[] buffer, int maxLength)
		{
			string str = "";
			int i = 0;
 
			while(i < maxLength && buffer[i] != 0)
			{
				str += (char)(buffer[i++]);
			}
 
			return str;
		}

		/// <summary>
		/// Refreshes the count and drops the cached collection, so the next read of Headsets
		/// rebuilds it from the new count.
		/// </summary>
		public int SearchHeadsets()
		{
			m_headsetCount = bt_searchHeadsets();

			if(m_headsets != null)
			{
				m_headsets = null;
			}

			return m_headsetCount;
		}

		/// <summary>
		/// Records the address and asks the native side to connect; State becomes S_STANDBY only
		/// when the headset-connected event arrives.
		/// </summary>
		public void ConnectHeadset(string address)
		{
			Log.WriteLine("->BT: ConnectHeadset=" + address);

			headset_address = address;

			bt_connectHeadset(address);
		}
		public void Disconnect()
		{
			Log.WriteLine("->BT: DisconnectHeadset");

			bt_disconnectHeadset();
		}
		/// <summary>
		/// Reset to false by each StartAudio call.
		/// </summary>
		public bool CancelAudioConnect = false;

		public void StartAudio()
		{
			CancelAudioConnect = false;

			Log.WriteLine("->BT: StartAudio");

			bt_startAudio();
		}
		public void StopAudio()
		{
			Log.WriteLine("->BT: StopAudio");

			bt_stopAudio();
		}

		/// <summary>
		/// The client is disabled first, so messages that arrive during bt_finalize fall through to
		/// default handling and do not reach handlers of a half-disposed object. Then come the
		/// native cleanup, the children and finally the buffer.
		/// </summary>
		public void Dispose()
		{
			//Disable client to prevent messages from getting to a disposed object
			bt_client.Disabled = true;

			//Perform native cleanup
			bt_finalize();

			//Dispose of our child objects
			bt_client.Dispose();
			audioManager.Dispose();
			
			//Free shared memory
			Marshal.FreeHGlobal(errorPtr);
		}
		#endregion

		#region Event Handlers
		private void bt_client_OnBTAvailable(bool restarted)
		{
			deviceAvailable = true;

			state = S_INIT;
			if(OnBTAvailable != null) OnBTAvailable(restarted);
		}

		/// <summary>
		/// Tells the audio manager that audio is gone before State is reset and subscribers are
		/// told.
		/// </summary>
		private void bt_client_OnBTUnavailable(bool restarted)
		{
			deviceAvailable = false;

			audioManager.AudioDisconnected();

			state = S_INIT;
			if(OnBTUnavailable != null) OnBTUnavailable(restarted);
		}

		private void bt_client_OnHeadsetConnected()
		{
			//Set state
			state = S_STANDBY;

			//Throw BluetoothEvent
			if(OnHeadsetConnected != null) OnHeadsetConnected();
		}

		/// <summary>
		/// A headset disconnect also ends audio, so the audio manager is told before State drops to
		/// S_INIT.
		/// </summary>
		private void bt_client_OnHeadsetDisconnected()
		{
			audioManager.AudioDisconnected();

			//Set state
			state = S_INIT;

			//Throw BluetoothEvent
			if(OnHeadsetDisconnected != null) OnHeadsetDisconnected();
		}

		/// <summary>
		/// The audio manager is notified before State becomes S_AUDIO and before subscribers run.
		/// </summary>
		private void bt_client_OnAudioConnected()
		{
			audioManager.AudioConnected();

			//Set state
			state = S_AUDIO;

			//Throw BluetoothEvent
			if(OnAudioConnected != null) OnAudioConnected();
		}

		/// <summary>
		/// Audio loss keeps the headset link, so State goes back to S_STANDBY and not to S_INIT.
		/// </summary>
		private void bt_client_OnAudioDisconnected()
		{
			audioManager.AudioDisconnected();

			//Set state
			state = S_STANDBY;

			//Throw BluetoothEvent
			if(OnAudioDisconnected != null) OnAudioDisconnected();
		}

		/// <summary>
		/// Error, button and reject notifications pass straight through without changing State.
		/// </summary>
		private void bt_client_OnHeadsetError()
		{
			//Throw BluetoothEvent
			if(OnHeadsetError != null) OnHeadsetError();
		}

		private void bt_client_OnButtonPressed()
		{			
			//Throw BluetoothEvent
			if(OnButtonPressed != null) OnButtonPressed();
		}

		private void bt_client_OnReject()
		{			
			//Throw BluetoothEvent
			if(OnReject != null) OnReject();
		}
		#endregion
	}
}
