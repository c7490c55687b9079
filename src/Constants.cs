using System;

namespace ZenvaLio
{
	/// <summary>
	/// Names of the agent's states (MainForm.S_*), so that Release(-state) hits the audio request
	/// ids -2 (tagging), -3 (identifying) and -4 (playing).
	/// </summary>
	public class States
	{
		public const int Idle = MainForm.S_STANDBY;
		public const int Tagging = MainForm.S_RECORDTAG;
		public const int Identifying = MainForm.S_IDENTIFY;
		public const int Playing = MainForm.S_PLAYTAG;
		public const int FinishingCall = MainForm.S_PLAYMATCH;
		public const int CallingIncoming = MainForm.S_INCOMING_CALL;
		public const int CallingOutgoing = MainForm.S_OUTGOING_CALL;
		public const int Ringing = MainForm.S_RINGING;
		public const int Calling = MainForm.S_BEFORECALL;
		public const int Checking = MainForm.S_PLAYIDENTIFIEDTAG;
	}

	/// <summary>
	/// Bluetooth.State values seen from the main form: no headset connected, or the stack in error.
	/// </summary>
	public class BluetoothState
	{
		public const int Off = Bluetooth.S_INIT;
		public const int NotPresent = Bluetooth.S_INIT;
		public const int Busy = Bluetooth.S_ERROR;
	}

	/// <summary>
	/// Skype's BUDDYSTATUS numbers: 0 never in the list, 1 deleted, 2 waiting for authorisation,
	/// 3 in the list.
	/// </summary>
	public class SkypeBuddyStatus
	{
		public const int NonSkypeContact = 0;
		public const int BlockedContactOrSpammer = 1;
	}

	public enum BuddyStatus
	{
		Blocked = 0,
		Removed = 1
	}

	/// <summary>
	/// Skype's results of an attach request.
	/// </summary>
	public enum SkypeAttachStatus
	{
		Success = 0,
		PendingAuthorization = 1,
		Refused = 2,
		NotAvailable = 3,
		Available = 0x8001
	}

	/// <summary>
	/// The call types of CallInfo.T_*.
	/// </summary>
	public enum CallType
	{
		Unknown = CallInfo.T_NOTSET,
		Incoming = CallInfo.T_INCOMING,
		Outgoing = CallInfo.T_OUTGOING
	}

	#region Values of the licence service messages
	public enum MessengerType
	{
		SKYPE = ZenvaLio.Messages.LoginRequest.MessengerTypes.Skype
	}

	public enum OS
	{
		WINDOWS = ZenvaLio.Messages.LoginRequest.OSValues.Windows
	}

	public enum Status
	{
		OK = ZenvaLio.Messages.Response.StatusValues.OK
	}

	public enum UpdateType
	{
		MANDATORY = ZenvaLio.Messages.Update.UpdateTypes.SecurityRelease,
		OPTIONAL = ZenvaLio.Messages.Update.UpdateTypes.FeatureRelease
	}
	#endregion
}
