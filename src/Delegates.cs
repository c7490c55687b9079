/*
 * Delegate types for callbacks and events across the program, grouped by general, Bluetooth and
 * messenger use. Types with the same signature, such as BoolDelegate and StopDelegate, stay
 * distinct: an instance of one can't be passed where the other is expected without wrapping it.
 */
using System;

namespace ZenvaLio
{
	#region General delegates
	/// <summary>
	/// MainForm passes MethodDelegate and StringDelegate to BeginInvoke to run UpdateLastUpdate and
	/// ShowMessage on the form's thread.
	/// </summary>
	public delegate void MethodDelegate();
	public delegate void StringDelegate(string s);
	public delegate void TextDelegate(string text);
	public delegate void BoolDelegate(bool abort);
	public delegate void StopDelegate(bool abort);
	public delegate void IntDelegate(int val);
	public delegate void ErrorDelegate(ShowErrorInfo info);
	public delegate void UpdateDelegate(ZenvaLio.webservice.Update update);
	public delegate void AudioDelegate(int requestID, int evCode);
	#endregion

	#region Bluetooth delegates
	public delegate void StateHandler(bool state);
	public delegate void BluetoothEventHandler();
	#endregion

	#region Skype delegates
	public delegate void SkypeConnectedHandler(string user_id);
	public delegate void SkypeEventHandler();
	public delegate void SkypeContactsHandler(SkypeContactList contacts);
	public delegate void SkypeContactFocusedHandler(string contact_id);
	public delegate void SkypeCallHandler(int call_id, string partner);
	public delegate void SkypeCallDurationHandler(int minutes, int seconds);
	public delegate void SkypeContactHandler(SkypeContact newContact);
	public delegate void SkypeUserStatusHandler(string user_id, string status);
	public delegate void SkypeUserToggleHandler(string user_id, bool state);
	public delegate void SkypeUserBuddyHandler(string user_id, int status);
	/// <summary>
	/// These two follow the usual sender-and-arguments event shape, unlike the other handlers here.
	/// </summary>
	public delegate void SkypeAttachHandler(object theSender, SkypeAttachEventArgs theEventArgs);
	public delegate void SkypeResponseHandler(object theSender, SkypeResponseEventArgs theEventArgs);
	#endregion
}
