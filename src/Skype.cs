/*
 * Wraps a Skype client connection: it sends text commands through SkypeClient and turns the text
 * replies and notifications into typed .NET events for contacts, calls, voicemail and user status.
 * Replies arrive in skypeClient_SkypeResponse, which routes each line by its leading tag:
 * #bluebell lines drive the login handshake (protocol check, current user, groups, contact
 * details), #bbnc lines fill in a newly authorized contact, #ping lines feed the keep-alive
 * thread, and untagged lines are live notifications. The handshake is a chain in which each reply
 * handler sends the next command, so fields such as current_user_id, contacts_groupid and
 * details_counter are shared across calls and reset when the connection drops. Connected and
 * Contacts are raised only after every detail reply for the contact list has been counted, and
 * that same point starts a background thread that pings the client and calls Connect again when no
 * reply comes.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Threading;
using System.Text;

namespace ZenvaLio
{
/// <summary>
/// Carries the attach state reported by SkypeClient into skypeClient_SkypeAttach, which switches on
/// it.
/// </summary>
public class SkypeAttachEventArgs: EventArgs
{
    public SkypeAttachStatus AttachStatus;

    public SkypeAttachEventArgs(SkypeAttachStatus theAttachStatus)
    {
        AttachStatus = theAttachStatus;
    }
}

/// <summary>
/// Carries one raw text line from SkypeClient; skypeClient_SkypeResponse logs it and routes it by
/// its first word.
/// </summary>
public class SkypeResponseEventArgs: EventArgs
{
    public string Response;

    public SkypeResponseEventArgs(string theResponse)
    {
        Response = theResponse;
    }
}

public class Skype: IDisposable
{
    private SkypeClient skypeClient;
    /// <summary>
    /// Each public event below keeps its handlers in one of these private delegate fields; they
    /// stay null until a handler is added, and every place that raises one checks for null first.
    /// </summary>
    private SkypeConnectedHandler SkypeConnectedEvent = null;
    private SkypeEventHandler SkypeDisconnectedEvent = null;
    private SkypeEventHandler SkypeRefusedEvent = null;
    private SkypeContactsHandler SkypeContactsEvent = null;
    private SkypeContactFocusedHandler SkypeContactFocusedEvent = null;
    private SkypeEventHandler SkypeOldVersionEvent = null;
    private SkypeCallHandler SkypeIncomingCallEvent = null;
    private SkypeCallHandler SkypeOutgoingCallEvent = null;
    private IntDelegate SkypeCallFinishedEvent = null;
    private IntDelegate SkypeCallStartedEvent = null;
    private SkypeCallDurationHandler SkypeCallDurationEvent = null;
    private SkypeContactHandler SkypeContactAddedEvent = null;
    private SkypeUserStatusHandler SkypeUserStatusChangedEvent = null;
    private SkypeUserStatusHandler SkypeUserDisplaynameChangedEvent = null;
    private SkypeUserToggleHandler SkypeUserCallForwardingChangedEvent = null;
    private SkypeUserToggleHandler SkypeUserVoiceMailChangedEvent = null;
    private SkypeUserBuddyHandler SkypeUserBuddyStatusChangedEvent = null;
    private SkypeEventHandler SkypePendingAuthorizationEvent = null;
    private SkypeEventHandler SkypeAuthorizedEvent = null;
    private SkypeEventHandler SkypeConnectingEvent = null;
    private SkypeUserToggleHandler SkypeUserBlockedChangedEvent = null;
    /// <summary>
    /// Contact list built during the handshake; BB_GROUP replaces it each time the member list of
    /// the ALL_USERS group arrives.
    /// </summary>
    private SkypeContactList contacts = null;
    /// <summary>
    /// The one contact currently being filled by #bbnc replies; a second authorization before the
    /// first finishes replaces it and restarts the count.
    /// </summary>
    private SkypeContact newContact = null;
    /// <summary>
    /// Counts detail replies for the contact list; CheckDetails compares it with six per contact.
    /// </summary>
    private int details_counter = 0;
    /// <summary>
    /// The same count for newContact, complete at six.
    /// </summary>
    private int newdetails_counter = 0;
    /// <summary>
    /// Handle of the logged-in user; while it is empty, CheckDetails withholds Connected, and
    /// Skype_CURRENTUSERHANDLE treats any handle as new.
    /// </summary>
    private string current_user_id = "";
    /// <summary>
    /// Set on the first Success attach so Authorized and the PROTOCOL request are not repeated;
    /// cleared when the client becomes unavailable or goes offline.
    /// </summary>
    private bool attached = false;
    /// <summary>
    /// Id from the latest VOICEMAIL TYPE OUTGOING notification; StopVoiceMail acts on it and then
    /// clears it.
    /// </summary>
    private string voicemail_id = "";
    /// <summary>
    /// Id of the voicemail last seen with status PLAYING; StopVoiceMail stops its playback while a
    /// greeting plays.
    /// </summary>
    private string playvoicemail_id = "";
    /// <summary>
    /// Starts true so the first ONLINE status starts the handshake; set again on logout, offline or
    /// connecting.
    /// </summary>
    private bool disconnected = true;
    private UTF8Encoding utf = new UTF8Encoding();
    private CallManager callManager = new CallManager();
    /// <summary>
    /// Last incoming call announced to IncomingCall subscribers; the parameterless AcceptCall
    /// answers it. Nothing in this class clears it.
    /// </summary>
    private string incoming_call_id = "";
    private Thread pingThread = null;
    /// <summary>
    /// Set by HandlePing when a #ping reply arrives; the ping thread waits on it.
    /// </summary>
    private ManualResetEvent pingReceived = new ManualResetEvent(false);
    /// <summary>
    /// Set by StopPingThread to end the ping thread from either of its waits.
    /// </summary>
    private ManualResetEvent finishPing = new ManualResetEvent(false);
    /// <summary>
    /// Device name sent by SwitchToBluetooth for input, output and ringer.
    /// </summary>
    public string BluetoothAudioDevice = "";
    /// <summary>
    /// When false, SwitchToBluetooth and SwitchToDefault return without sending anything.
    /// </summary>
    public bool ManageAudio = true;
    /// <summary>
    /// Id of the group whose TYPE is ALL_USERS; BB_GROUP only reads the member list of this group,
    /// and clearing it on a drop makes the next handshake ask for the member list again.
    /// </summary>
    private string contacts_groupid = "";

    public string VoiceMailID
    {
        get 
        {
            return voicemail_id;
        }
    }

    public CallManager CallManager
    {
        get
        {
            return callManager;
        }
    }

    public bool Attached
    {
        get
        {
            return attached;
        }
    }

    //Delegates
    public event SkypeConnectedHandler Connected
    {
        add
        {
            // Delegate.Combine and Remove build a new invocation list; removing the last handler
            // leaves the field null again, which the null checks before each raise rely on.
            SkypeConnectedEvent = (SkypeConnectedHandler)SkypeConnectedHandler.Combine(SkypeConnectedEvent, value);
        }
        remove
        {
            SkypeConnectedEvent = (SkypeConnectedHandler)SkypeConnectedHandler.Remove(SkypeConnectedEvent, value);
        }
    }

    public event SkypeEventHandler Disconnected
    {
        add
        {
            SkypeDisconnectedEvent = (SkypeEventHandler)SkypeEventHandler.Combine(SkypeDisconnectedEvent, value);
        }
        remove
        {
            SkypeDisconnectedEvent = (SkypeEventHandler)SkypeEventHandler.Remove(SkypeDisconnectedEvent, value);
        }
    }

    public event SkypeEventHandler Refused
    {
        add
        {
            SkypeRefusedEvent = (SkypeEventHandler)SkypeEventHandler.Combine(SkypeRefusedEvent, value);
        }
        remove
        {
            SkypeRefusedEvent = (SkypeEventHandler)SkypeEventHandler.Remove(SkypeRefusedEvent, value);
        }
    }

    public event SkypeContactsHandler Contacts
    {
        add
        {
            SkypeContactsEvent = (SkypeContactsHandler)SkypeContactsHandler.Combine(SkypeContactsEvent, value);
        }
        remove
        {
            SkypeContactsEvent = (SkypeContactsHandler)SkypeContactsHandler.Remove(SkypeContactsEvent, value);
        }
    }

    public event SkypeContactFocusedHandler ContactFocused
    {
        add
        {
            SkypeContactFocusedEvent = (SkypeContactFocusedHandler)SkypeContactFocusedHandler.Combine(SkypeContactFocusedEvent, value);
        }
        remove
        {
            SkypeContactFocusedEvent = (SkypeContactFocusedHandler)SkypeContactFocusedHandler.Remove(SkypeContactFocusedEvent, value);
        }
    }

    public event SkypeEventHandler OldVersion
    {
        add
        {
            SkypeOldVersionEvent = (SkypeEventHandler)SkypeEventHandler.Combine(SkypeOldVersionEvent, value);
        }
        remove
        {
            SkypeOldVersionEvent = (SkypeEventHandler)SkypeEventHandler.Remove(SkypeOldVersionEvent, value);
        }
    }

    public event SkypeCallHandler IncomingCall
    {
        add
        {
            SkypeIncomingCallEvent = (SkypeCallHandler)SkypeCallHandler.Combine(SkypeIncomingCallEvent, value);
        }
        remove
        {
            SkypeIncomingCallEvent = (SkypeCallHandler)SkypeCallHandler.Remove(SkypeIncomingCallEvent, value);
        }
    }

    public event SkypeCallHandler OutgoingCall
    {
        add
        {
            SkypeOutgoingCallEvent = (SkypeCallHandler)SkypeCallHandler.Combine(SkypeOutgoingCallEvent, value);
        }
        remove
        {
            SkypeOutgoingCallEvent = (SkypeCallHandler)SkypeCallHandler.Remove(SkypeOutgoingCallEvent, value);
        }
    }

    public event IntDelegate CallFinished
    {
        add
        {
            SkypeCallFinishedEvent = (IntDelegate)IntDelegate.Combine(SkypeCallFinishedEvent, value);
        }
        remove
        {
            SkypeCallFinishedEvent = (IntDelegate)IntDelegate.Remove(SkypeCallFinishedEvent, value);
        }
    }

    public event IntDelegate CallStarted
    {
        add
        {
            SkypeCallStartedEvent = (IntDelegate)IntDelegate.Combine(SkypeCallStartedEvent, value);
        }
        remove
        {
            SkypeCallStartedEvent = (IntDelegate)IntDelegate.Remove(SkypeCallStartedEvent, value);
        }
    }

    public event SkypeCallDurationHandler CallDuration
    {
        add
        {
            SkypeCallDurationEvent = (SkypeCallDurationHandler)SkypeCallDurationHandler.Combine(SkypeCallDurationEvent, value);
        }
        remove
        {
            SkypeCallDurationEvent = (SkypeCallDurationHandler)SkypeCallDurationHandler.Remove(SkypeCallDurationEvent, value);
        }
    }

    public event SkypeContactHandler ContactAdded
    {
        add
        {
            SkypeContactAddedEvent = (SkypeContactHandler)SkypeContactHandler.Combine(SkypeContactAddedEvent, value);
        }
        remove
        {
            SkypeContactAddedEvent = (SkypeContactHandler)SkypeContactHandler.Remove(SkypeContactAddedEvent, value);
        }
    }

    public event SkypeUserStatusHandler UserStatusChanged
    {
        add
        {
            SkypeUserStatusChangedEvent = (SkypeUserStatusHandler)SkypeUserStatusHandler.Combine(SkypeUserStatusChangedEvent, value);
        }
        remove
        {
            SkypeUserStatusChangedEvent = (SkypeUserStatusHandler)SkypeUserStatusHandler.Remove(SkypeUserStatusChangedEvent, value);
        }
    }

    public event SkypeUserStatusHandler UserDisplayNameChanged
    {
        add
        {
            SkypeUserDisplaynameChangedEvent = (SkypeUserStatusHandler)SkypeUserStatusHandler.Combine(SkypeUserDisplaynameChangedEvent, value);
        }
        remove
        {
            SkypeUserDisplaynameChangedEvent = (SkypeUserStatusHandler)SkypeUserStatusHandler.Remove(SkypeUserDisplaynameChangedEvent, value);
        }
    }

    public event SkypeUserToggleHandler UserCallForwardingChanged
    {
        add
        {
            SkypeUserCallForwardingChangedEvent = (SkypeUserToggleHandler)SkypeUserToggleHandler.Combine(SkypeUserCallForwardingChangedEvent, value);
        }
        remove
        {
            SkypeUserCallForwardingChangedEvent = (SkypeUserToggleHandler)SkypeUserToggleHandler.Remove(SkypeUserCallForwardingChangedEvent, value);
        }
    }

    public event SkypeUserToggleHandler UserVoiceMailChanged
    {
        add
        {
            SkypeUserVoiceMailChangedEvent = (SkypeUserToggleHandler)SkypeUserToggleHandler.Combine(SkypeUserVoiceMailChangedEvent, value);
        }
        remove
        {
            SkypeUserVoiceMailChangedEvent = (SkypeUserToggleHandler)SkypeUserToggleHandler.Remove(SkypeUserVoiceMailChangedEvent, value);
        }
    }

    public event SkypeUserBuddyHandler UserBuddyStatusChanged
    {
        add
        {
            SkypeUserBuddyStatusChangedEvent = (SkypeUserBuddyHandler)SkypeUserBuddyHandler.Combine(SkypeUserBuddyStatusChangedEvent, value);
        }
        remove
        {
            SkypeUserBuddyStatusChangedEvent = (SkypeUserBuddyHandler)SkypeUserBuddyHandler.Remove(SkypeUserBuddyStatusChangedEvent, value);
        }
    }

    public event SkypeEventHandler PendingAuthorization
    {
        add
        {
            SkypePendingAuthorizationEvent = (SkypeEventHandler)SkypeEventHandler.Combine(SkypePendingAuthorizationEvent, value);
        }
        remove
        {
            SkypePendingAuthorizationEvent = (SkypeEventHandler)SkypeEventHandler.Remove(SkypePendingAuthorizationEvent, value);
        }
    }

    public event SkypeEventHandler Authorized
    {
        add
        {
            SkypeAuthorizedEvent = (SkypeEventHandler)SkypeEventHandler.Combine(SkypeAuthorizedEvent, value);
        }
        remove
        {
            SkypeAuthorizedEvent = (SkypeEventHandler)SkypeEventHandler.Remove(SkypeAuthorizedEvent, value);
        }
    }

    public event SkypeEventHandler Connecting
    {
        add
        {
            SkypeConnectingEvent = (SkypeEventHandler)SkypeEventHandler.Combine(SkypeConnectingEvent, value);
        }
        remove
        {
            SkypeConnectingEvent = (SkypeEventHandler)SkypeEventHandler.Remove(SkypeConnectingEvent, value);
        }
    }

    public event SkypeUserToggleHandler UserBlockedChanged
    {
        add
        {
            SkypeUserBlockedChangedEvent = (SkypeUserToggleHandler)SkypeUserToggleHandler.Combine(SkypeUserBlockedChangedEvent, value);
        }
        remove
        {
            SkypeUserBlockedChangedEvent = (SkypeUserToggleHandler)SkypeUserToggleHandler.Remove(SkypeUserBlockedChangedEvent, value);
        }
    }


    /// <summary>
    /// Wires the client's attach and response events to the private dispatchers, and forwards
    /// callManager's call start and finish to this class's CallStarted and CallFinished.
    /// </summary>
    public Skype() 
    {
        skypeClient = new SkypeClient();
        skypeClient.SkypeAttach += new SkypeAttachHandler(skypeClient_SkypeAttach);
        skypeClient.SkypeResponse += new SkypeResponseHandler(skypeClient_SkypeResponse);
        callManager.CallStarted += new IntDelegate(callManager_CallStarted);
        callManager.CallFinished += new IntDelegate(callManager_CallFinished);
    }

    /// <summary>
    /// Looks for the Software\Skype\Phone key first under the current user, then under the local
    /// machine, closing whichever key it opens; returns true if either exists.
    /// </summary>
    public static bool Installed()
    {
        Microsoft.Win32.RegistryKey regKey;

        regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Skype\\Phone");
        if (regKey != null) 
        {
            regKey.Close();
        }
        else 
        {
            regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Skype\\Phone");
            if (regKey == null) 
            {
                return false;
            }
            else 
            {
                regKey.Close();
            }
        }

        return true;
    }

    /// <summary>
    /// The attach outcome arrives later through skypeClient_SkypeAttach; the bool comes straight
    /// from the client. Also called by the ping thread after a time-out and when the client reports
    /// Available.
    /// </summary>
    public bool Connect()
    {
        return skypeClient.Connect();
    }

    /// <summary>
    /// The ping thread is joined first so it cannot call Connect during teardown, and audio is
    /// reset while the client can still take commands.
    /// </summary>
    public void Disconnect()
    {
        StopPingThread();
        SwitchToDefault();
        skypeClient.Disconnect();
    }

    /// <summary>
    /// Public wrapper that the handshake, ping and call code in this class also use to send their
    /// tagged command lines.
    /// </summary>
    public bool Command(string theCommand)
    {
        return skypeClient.Command(theCommand);
    }

    public void CallUser(string user_id)
    {
        skypeClient.Command("CALL " + user_id);
    }

    /// <summary>
    /// Sends the same command as FinishCall; CheckCall uses it to turn away a second concurrent
    /// incoming call.
    /// </summary>
    public void RejectCall(string call_id)
    {
        skypeClient.Command("SET CALL " + call_id + " STATUS FINISHED");
    }

    public void AcceptCall(string call_id)
    {
        skypeClient.Command("SET CALL " + call_id + " STATUS INPROGRESS");
    }

    /// <summary>
    /// Answers the last announced incoming call; does nothing if no incoming call has been
    /// announced yet.
    /// </summary>
    public void AcceptCall()
    {
        if (incoming_call_id != "")
        {
            AcceptCall(incoming_call_id);
        }
    }

    public void FinishCall(string call_id)
    {
        skypeClient.Command("SET CALL " + call_id + " STATUS FINISHED");
    }

    /// <summary>
    /// The branch depends on callManager.VM_STATUS: while the greeting plays, the outgoing
    /// voicemail is deleted and playback of the tracked playing voicemail is stopped; otherwise its
    /// recording is stopped. voicemail_id is cleared either way, playvoicemail_id is kept.
    /// </summary>
    public void StopVoiceMail()
    {
        Log.WriteLine("StopVoiceMail: status=" + callManager.VM_STATUS);
        if (callManager.VM_STATUS == "VM_PLAYING_GREETING")
        {
            skypeClient.Command("ALTER VOICEMAIL " + voicemail_id + " DELETE");
            if (playvoicemail_id != "")
            {
                skypeClient.Command("ALTER VOICEMAIL " + playvoicemail_id + " STOPPLAYBACK");
            }
        }
        else
        {
            skypeClient.Command("ALTER VOICEMAIL " + voicemail_id + " STOPRECORDING");
        }
        voicemail_id = "";
    }

    /// <summary>
    /// Routes input, output and ringer to BluetoothAudioDevice; an empty device name is sent as it
    /// is.
    /// </summary>
    public void SwitchToBluetooth()
    {
        Log.WriteLine("Switch2Bluetooth");

        if (!ManageAudio)
        {
            return;
        }

        skypeClient.Command("SET AUDIO_IN " + BluetoothAudioDevice);
        skypeClient.Command("SET AUDIO_OUT " + BluetoothAudioDevice);
        skypeClient.Command("SET RINGER " + BluetoothAudioDevice);
    }

    /// <summary>
    /// Called by Disconnect; sends the same three audio settings with no device name.
    /// </summary>
    public void SwitchToDefault()
    {
        Log.WriteLine("Switch2Default");

        if (!ManageAudio)
        {
            return;
        }

        skypeClient.Command("SET AUDIO_IN");
        skypeClient.Command("SET AUDIO_OUT");
        skypeClient.Command("SET RINGER");
    }

    /// <summary>
    /// Ends every call that callManager lists as active, one FINISHED command per call.
    /// </summary>
    public void StopCalls()
    {
        StringList active_calls = callManager.GetActiveCalls();
        for (int i = 0; i < active_calls.Count; i++)
        {
            FinishCall(active_calls[i]);
        }
    }

    /// <summary>
    /// A ping thread still running (a reload after CONNECTING) is stopped first. Both events are
    /// reset before the thread starts. A stale signal from a previous run would otherwise end the
    /// new thread or skip a timeout at once.
    /// </summary>
    private void StartPingThread()
    {
        StopPingThread();
        pingReceived.Reset();
        finishPing.Reset();
        pingThread = new Thread(new ThreadStart(PingThread));
        pingThread.Name = "PingThread";
        pingThread.Start();
    }

    /// <summary>
    /// Returns at once when no thread runs. Setting finishPing wakes the thread from either wait,
    /// and Join blocks the caller until the loop has exited, so pingThread is cleared only after
    /// the thread is gone.
    /// </summary>
    private void StopPingThread()
    {
        if (null == pingThread)
        {
            return;
        }
        finishPing.Set();
        pingThread.Join();
        pingThread = null;
    }

    /// <summary>
    /// The reply text is ignored; any #ping line counts as an answer.
    /// </summary>
    private void HandlePing(string str)
    {
        Log.WriteLine("Ping response received");
        pingReceived.Set();
    }

    /// <summary>
    /// Each round sends a tagged CONNSTATUS request and waits up to 10 s for a reply or the stop
    /// signal. After a reply it pauses 10 s, which the stop signal can cut short, so with a reply
    /// after 1 s the next ping goes out at about 11 s. A time-out calls Connect and sends the next
    /// ping at once, without a pause.
    /// </summary>
    private void PingThread()
    {
        Log.WriteLine("PingThread started");
        WaitHandle[] handles = new WaitHandle[2];
        const int timeout = 10000;
        
        while (true)
        {
            handles[0] = pingReceived;
            handles[1] = finishPing;
            Command("#ping GET CONNSTATUS");
            // WaitAny returns the index of the signaled handle, 0 or 1, or WaitHandle.WaitTimeout
            // when neither is set in time, which falls into the last branch.
            int result = WaitHandle.WaitAny(handles, timeout, true);
            if (result == 0)
            {
                // Reset so the next round waits for a fresh reply instead of seeing this one.
                pingReceived.Reset();

                if (finishPing.WaitOne(timeout, true))
                {
                    break;
                }
            }
            else if (result == 1)
            {
                break;
            }
            else 
            {
                Log.WriteLine("ping time-out");
                Connect();
            }
        }
        Log.WriteLine("PingThread finished");
    }

    /// <summary>
    /// Authorized and the PROTOCOL request happen only on the first Success since construction or
    /// the last NotAvailable, since attached guards them; Available asks for a new attach.
    /// </summary>
    private void skypeClient_SkypeAttach(object theSender, SkypeAttachEventArgs theEventArgs)
    {
        switch(theEventArgs.AttachStatus)
        {
            case SkypeAttachStatus.PendingAuthorization:
                if (SkypePendingAuthorizationEvent != null) 
                    SkypePendingAuthorizationEvent();
                break;
            case SkypeAttachStatus.Success:
                if (!attached)
                {
                    if (SkypeAuthorizedEvent != null) 
                        SkypeAuthorizedEvent();
                    attached = true;
                    Command("#bluebell PROTOCOL 6");
                }
                break;
            // Losing the client drops the user and group ids so the next handshake reloads
            // everything, and stops the ping thread.
            case SkypeAttachStatus.NotAvailable:
                current_user_id = "";
                contacts_groupid = "";
                StopPingThread();
                attached = false;
                break;
            case SkypeAttachStatus.Refused:
                if (SkypeRefusedEvent != null) 
                    SkypeRefusedEvent();
                break;
            case SkypeAttachStatus.Available:
                Connect();
                break;
        }
    }

    /// <summary>
    /// A new incoming call while more than one call is active is rejected at once and never
    /// announced. Otherwise incoming calls raise IncomingCall and outgoing or Unknown types raise
    /// OutgoingCall, each only when a partner handle is known and a handler is attached. call_id
    /// must parse as an int.
    /// </summary>
    private void CheckCall(string call_id)
    {
        #region Check incoming multiple concurrent calls
        if ((callManager.ActiveCount > 1) && (callManager.GetCallType(call_id) == (int)CallType.Incoming))
        {
            RejectCall(call_id);
            return;
        }
        #endregion

        if (callManager.GetCallType(call_id) == (int)CallType.Incoming)
        {
            if (SkypeIncomingCallEvent != null)
            {
                string from = callManager.GetCallPartner(call_id);
                if (from != "")
                {
                    SkypeIncomingCallEvent(int.Parse(call_id), from);
                    // Stored only after the event was raised, so AcceptCall() answers the last
                    // announced call.
                    incoming_call_id = call_id;
                }
            }
        }
        else
        {
            if (SkypeOutgoingCallEvent != null)
            {
                string to = callManager.GetCallPartner(call_id);
                if (to != "")
                    SkypeOutgoingCallEvent(int.Parse(call_id), to);
            }
        }
    }

    //BB GROUPS 1, 3, 4, 5
    private void BB_GROUPS(string str)
    {
        string[] arr = str.Split(new char[] { ',' });

        for (int i = 0; i < arr.Length; i++)
        {
            Command("#bluebell GET GROUP " + arr[i].TrimStart(new char[] { }) + " TYPE");
        }
    }

    //BB GROUP 3389 TYPE ALL_USERS
    private void BB_GROUP(string str)
    {
        string[] arr = str.Split(new char[]{',',' '});

        string groupid = arr[0];

        if ( (arr[1] == "TYPE") && (arr[2] == "ALL_USERS") && (contacts_groupid != groupid)  )
        {
            contacts_groupid = groupid;
            Command("#bluebell GET GROUP " + groupid + " USERS");
        }

        // A member list replaces contacts, resets the counter and requests six details per
        // contact; these six GET USER lines match the six branches in BB_USER and the factor 6 in
        // CheckDetails. With no members no request is sent, so CheckDetails is never reached.
        if ( (groupid == contacts_groupid) && (arr[1] == "USERS") )
        {
            int index = 2;

            contacts = new SkypeContactList();
            details_counter = 0;

            for (; index < arr.Length; index++)
            {
                if (arr[index] != "")
                {
                    String user_id = arr[index];
                
                    contacts.Add(new SkypeContact(user_id));

                    Command("#bluebell GET USER " + user_id + " FULLNAME");
                    Command("#bluebell GET USER " + user_id + " DISPLAYNAME");
                    Command("#bluebell GET USER " + user_id + " ONLINESTATUS");
                    Command("#bluebell GET USER " + user_id + " IS_CF_ACTIVE");
                    Command("#bluebell GET USER " + user_id + " CAN_LEAVE_VM");
                    Command("#bluebell GET USER " + user_id + " BUDDYSTATUS");
                }
            }
        }
    }

    /// <summary>
    /// Runs once per detail reply. Because it tests equality with six per contact, the completion
    /// step fires at one reply only: with 4 contacts, on the 24th. If Connected has handlers but
    /// current_user_id is empty, it returns before Contacts and the ping thread.
    /// </summary>
    private void CheckDetails()
    {
        details_counter++;
        if (details_counter == contacts.Count*6)
        {
            if (SkypeConnectedEvent != null)
            {
                if (current_user_id == "")
                {
                    return;
                }
                SkypeConnectedEvent(current_user_id);
            }
            if (SkypeContactsEvent != null)
            {
                SkypeContactsEvent(contacts);
            }
            StartPingThread();
        }
    }

    /// <summary>
    /// Treats each char as one byte (its low 8 bits) and decodes the bytes as UTF-8, so text whose
    /// chars hold raw UTF-8 bytes becomes proper Unicode: the two chars U+00C3 U+00A9 become "é".
    /// </summary>
    private string DecodeUtf8(string str)
    {
        Char[] chars = str.ToCharArray();
        byte[] bytes = new byte[chars.Length];
        for (int i = 0; i < chars.Length; i++)
        {
            bytes[i] = (byte)chars[i];
        }
        return utf.GetString(bytes);
    }    

    /// <summary>
    /// Split into at most three parts so a name containing spaces stays whole in arr[2]. Each
    /// recognised property calls CheckDetails whether or not the user was found in contacts.
    /// </summary>
    private void BB_USER(string str)
    {
        string[] arr = str.Split(new Char[] {' '}, 3);
        string user_id = arr[0];

        if (arr[1] == "FULLNAME")
        {
            int index = contacts.IndexOf(user_id);
            if (index != -1)
                contacts[index].Fullname = DecodeUtf8(arr[2]);
            CheckDetails();
        }

        if (arr[1] == "DISPLAYNAME")
        {
            int index = contacts.IndexOf(user_id);
            if (index != -1)
                contacts[index].Displayname = DecodeUtf8(arr[2]);
            CheckDetails();
        }

        if (arr[1] == "ONLINESTATUS")
        {
            int index = contacts.IndexOf(user_id);
            if (index != -1)
            {
                contacts[index].OnlineStatus = arr[2];
                // "NA" is shown as "N/A" here, in NewUserHandler and in Skype_USER alike.
                if (contacts[index].OnlineStatus == "NA")
                    contacts[index].OnlineStatus = "N/A";
            }
            CheckDetails();
        }

        if (arr[1] == "IS_CF_ACTIVE")
        {
            int index = contacts.IndexOf(user_id);
            if (index != -1)
            {
                if (arr[2] == "TRUE")
                    contacts[index].CallForwardingActive = true;
                else
                    contacts[index].CallForwardingActive = false;
            }
            CheckDetails();
        }

        if (arr[1] == "CAN_LEAVE_VM")
        {
            int index = contacts.IndexOf(user_id);
            if (index != -1)
            {
                if (arr[2] == "TRUE")
                    contacts[index].VoiceMail = true;
                else
                    contacts[index].VoiceMail = false;
            }
            CheckDetails();
        }

        if (arr[1] == "BUDDYSTATUS")
        {
            int index = contacts.IndexOf(user_id);
            if (index != -1)
            {
                // int.Parse throws if the value is not numeric.
                contacts[index].BuddyStatus = int.Parse(arr[2]);
            }
            CheckDetails();
        }
    }

    /// <summary>
    /// Skype_CALL requests TYPE and PARTNER_HANDLE together; each reply stores its part and then
    /// asks callManager whether the call data is complete, so CheckCall runs from whichever reply
    /// finds it complete.
    /// </summary>
    private void BB_CALL(string str)
    {
        string[] arr = str.Split(new Char[] { ' ' });
        string call_id = arr[0];

        if (arr[1] == "TYPE")
        {
            CallType call_type = CallType.Unknown;
            // Prefix match, so any type starting with INCOMING or OUTGOING is classified; any
            // other value stays Unknown, which CheckCall treats like outgoing.
            if (arr[2].StartsWith("INCOMING")) call_type = CallType.Incoming;
            if (arr[2].StartsWith("OUTGOING")) call_type = CallType.Outgoing;
            callManager.UpdateCallType(call_id, (int)call_type);
            if (callManager.CallDataCompleted(call_id))
                CheckCall(call_id);
        }

        if (arr[1] == "PARTNER_HANDLE")
        {
            callManager.UpdateCallPartner(call_id, arr[2]);
            if (callManager.CallDataCompleted(call_id))
                CheckCall(call_id);
        }
    }

    /// <summary>
    /// A value that does not parse leaves protocol at 0 and is handled as an old version. Protocol
    /// 6 or higher continues the handshake by asking for the current user handle.
    /// </summary>
    private void BB_PROTOCOL(string str)
    {
        int protocol = 0;
        try
        {
            protocol = int.Parse(str);
        }
        catch{}
        if (protocol >= 6)
        {
            Command("#bluebell GET CURRENTUSERHANDLE");
        }
        else
        {
            if (SkypeOldVersionEvent != null)
            {
                SkypeOldVersionEvent();
            }
        }
    }

    /// <summary>
    /// Dispatches #bluebell replies by their first word to the handshake and call-detail handlers;
    /// other words are ignored.
    /// </summary>
    private void HandleAppResponse(string response)
    {
        string[] arr = response.Split(new Char[] { ' ' }, 2);

        // Unlike Skype_CURRENTUSERHANDLE, this reply reloads the groups even if the handle is
        // unchanged.
        if (arr[0] == "CURRENTUSERHANDLE")
        {
            current_user_id = arr[1];
            Command("#bluebell SEARCH GROUPS ALL");
        }

        if (arr[0] == "GROUPS")
        {
            BB_GROUPS(arr[1]);
        }

        if (arr[0] == "GROUP")
        {
            BB_GROUP(arr[1]);
        }

        if (arr[0] == "USER")
        {
            BB_USER(arr[1]);
        }

        if (arr[0] == "CALL")
        {
            BB_CALL(arr[1]);
        }

        if (arr[0] == "PROTOCOL")
        {
            BB_PROTOCOL(arr[1]);
        }

    }

    /// <summary>
    /// Only FOCUSED is handled; the first id after it is passed to ContactFocused.
    /// </summary>
    private void Skype_CONTACTS(string str)
    {
        string[] arr = str.Split(new Char[] { ',', ' ' });

        if (arr[0] == "FOCUSED")
        {
            string user_id = arr[1];
            if (SkypeContactFocusedEvent != null)
                SkypeContactFocusedEvent(user_id);
        }
    }

    /// <summary>
    /// A status change for which callManager.UpdateCallStatus returns true triggers the TYPE and
    /// PARTNER_HANDLE requests answered in BB_CALL. A DURATION of 125 seconds is reported as 2
    /// minutes and 5 seconds; int.Parse throws on a non-numeric value.
    /// </summary>
    private void Skype_CALL(string str)
    {
        string[] arr = str.Split(new Char[] { ' ' });
        string call_id = arr[0];

        if (arr[1] == "STATUS")
        {
            string call_status = arr[2];
            if (callManager.UpdateCallStatus(call_id, call_status))
            {
                Command("#bluebell GET CALL " + call_id + " TYPE");
                Command("#bluebell GET CALL " + call_id + " PARTNER_HANDLE");
            }
        }

        if (arr[1] == "DURATION")
        {
            int secs = int.Parse(arr[2]);
            int durationmins = secs / 60;
            int durationsecs = secs - (durationmins * 60);
            if (SkypeCallDurationEvent != null)
            {
                SkypeCallDurationEvent(durationmins, durationsecs);
            }
        }

    }

    /// <summary>
    /// LOGGEDOUT and OFFLINE clear the session, stop the ping thread and raise Disconnected. ONLINE
    /// restarts the handshake only after such a drop or CONNECTING, because disconnected is cleared
    /// here. CONNECTING clears the ids but leaves the ping thread running.
    /// </summary>
    private void Skype_CONNSTATUS(string str)
    {
        if (str == "LOGGEDOUT" || str == "OFFLINE")
        {
            current_user_id = "";
            contacts_groupid = "";
            StopPingThread();
            attached = false;
            disconnected = true;
            if (SkypeDisconnectedEvent != null)
            {
                SkypeDisconnectedEvent();
            }
        }
        if ((str == "ONLINE") && (disconnected))
        {
            disconnected = false;
            Command("#bluebell PROTOCOL 6");
        }
        if (str == "CONNECTING")
        {
            current_user_id = "";
            contacts_groupid = "";
            disconnected = true;
            if (SkypeConnectingEvent != null)
                SkypeConnectingEvent();
        }
    }

    /// <summary>
    /// Keeps the two ids StopVoiceMail needs: the outgoing voicemail and the one being played.
    /// </summary>
    private void Skype_VOICEMAIL(string str)
    {
        string[] arr = str.Split(new Char[] { ' ' });
        string vm_id = arr[0];

        if (arr[1] == "TYPE" && arr[2] == "OUTGOING")
        {
            voicemail_id = vm_id;
        }
        if (arr[1] == "STATUS" && arr[2] == "PLAYING")
        {
            playvoicemail_id = vm_id;
        }
    }

    /// <summary>
    /// Handles untagged USER notifications. ISAUTHORIZED TRUE starts a #bbnc detail fetch for a new
    /// contact, answered in NewUserHandler; the other properties raise the matching change event
    /// directly.
    /// </summary>
    private void Skype_USER(string str)
    {
        string[] arr = str.Split(new Char[] { ' ' }, 3);
        string user_id = arr[0];
        if (arr[1] == "ISAUTHORIZED" && arr[2] == "TRUE")
        {
            newContact = new SkypeContact(user_id);
            newdetails_counter = 0;
            Command("#bbnc GET USER " + user_id + " FULLNAME");
            Command("#bbnc GET USER " + user_id + " DISPLAYNAME");
            Command("#bbnc GET USER " + user_id + " ONLINESTATUS");
            Command("#bbnc GET USER " + user_id + " IS_CF_ACTIVE");
            Command("#bbnc GET USER " + user_id + " CAN_LEAVE_VM");
            Command("#bbnc GET USER " + user_id + " BUDDYSTATUS");
        }
        if (arr[1] == "ISBLOCKED")
        {
            if (arr[2] == "FALSE")
            {
                if (SkypeUserBlockedChangedEvent != null)
                    SkypeUserBlockedChangedEvent(user_id, false);
            }
            else
            {
                if (SkypeUserBlockedChangedEvent != null)
                    SkypeUserBlockedChangedEvent(user_id, true);
            }
        }
        if (arr[1] == "ONLINESTATUS")
        {
            string onlinestatus = arr[2];
            if (onlinestatus == "NA")
                onlinestatus = "N/A";
            // Going offline asks again for call forwarding and voicemail. Without a tag, their
            // replies are not caught by the #bluebell or #bbnc routes and reach HandleSkypeEvent
            // like any notification.
            if (onlinestatus == "OFFLINE")
            {
                Command("GET USER " + user_id + " IS_CF_ACTIVE");
                Command("GET USER " + user_id + " CAN_LEAVE_VM");
            }    
            if (SkypeUserStatusChangedEvent != null)
                SkypeUserStatusChangedEvent(user_id, onlinestatus);
        }
        if (arr[1] == "IS_CF_ACTIVE")
        {
            bool cfenabled = (arr[2] == "TRUE");
            if (SkypeUserCallForwardingChangedEvent != null)
                SkypeUserCallForwardingChangedEvent(user_id, cfenabled);
        }
        if (arr[1] == "CAN_LEAVE_VM")
        {
            bool canleavevm = (arr[2] == "TRUE");
            if (SkypeUserVoiceMailChangedEvent != null)
                SkypeUserVoiceMailChangedEvent(user_id, canleavevm);
        }
        if (arr[1] == "BUDDYSTATUS")
        {
            int buddystatus = int.Parse(arr[2]);
            if (SkypeUserBuddyStatusChangedEvent != null)
                SkypeUserBuddyStatusChangedEvent(user_id, buddystatus);
        }
        if (arr[1] == "DISPLAYNAME")
        {
            if (SkypeUserDisplaynameChangedEvent != null)
                SkypeUserDisplaynameChangedEvent(user_id, arr[2]);
        }
    }

    /// <summary>
    /// Reloads groups only when the handle differs from the stored one; after CONNECTING or a drop
    /// the stored id is empty, so any handle triggers a reload.
    /// </summary>
    private void Skype_CURRENTUSERHANDLE(string user_id)
    {
        if (current_user_id != user_id)
        {
            current_user_id = user_id;
            Command("#bluebell SEARCH GROUPS ALL");
        }
    }

    /// <summary>
    /// Dispatches untagged lines by their first word; other words are ignored.
    /// </summary>
    private void HandleSkypeEvent(string response)
    {
        string[] arr = response.Split(new Char[] { ' ' }, 2);

        if (arr[0] == "CONTACTS")
        {
            Skype_CONTACTS(arr[1]);
        }

        if (arr[0] == "CALL")
        {
            Skype_CALL(arr[1]);
        }

        if (arr[0] == "CONNSTATUS")
        {
            Skype_CONNSTATUS(arr[1]);
        }

        if (arr[0] == "VOICEMAIL")
        {
            Skype_VOICEMAIL(arr[1]);
        }

        if (arr[0] == "USER")
        {
            Skype_USER(arr[1]);
        }

        if (arr[0] == "CURRENTUSERHANDLE")
        {
            Skype_CURRENTUSERHANDLE(arr[1]);
        }
    }

    /// <summary>
    /// Raises ContactAdded on exactly the sixth reply for newContact; later replies do nothing
    /// until the next ISAUTHORIZED resets the counter.
    /// </summary>
    private void NewCheckDetails()
    {
        newdetails_counter++;
        if (newdetails_counter == 6 && SkypeContactAddedEvent != null)
        {
            SkypeContactAddedEvent(newContact);
        }
    }

    /// <summary>
    /// The user id in the reply is not checked; every value goes to the current newContact.
    /// </summary>
    private void NewUserHandler(string str)
    {
        string[] arr = str.Split(new Char[] { ' ' }, 3);
        string user_id = arr[0];

        if (arr[1] == "FULLNAME")
        {
            newContact.Fullname = DecodeUtf8(arr[2]);
            NewCheckDetails();
        }

        if (arr[1] == "DISPLAYNAME")
        {
            newContact.Displayname = DecodeUtf8(arr[2]);
            NewCheckDetails();
        }

        if (arr[1] == "ONLINESTATUS")
        {
            newContact.OnlineStatus = arr[2];
            if (newContact.OnlineStatus == "NA")
                newContact.OnlineStatus = "N/A";
            NewCheckDetails();
        }

        if (arr[1] == "IS_CF_ACTIVE")
        {
            if (arr[2] == "TRUE")
                newContact.CallForwardingActive = true;
            else
                newContact.CallForwardingActive = false;
            NewCheckDetails();
        }

        if (arr[1] == "CAN_LEAVE_VM")
        {
            if (arr[2] == "TRUE")
                newContact.VoiceMail = true;
            else
                newContact.VoiceMail = false;
            NewCheckDetails();
        }

        if (arr[1] == "BUDDYSTATUS")
        {
            newContact.BuddyStatus = int.Parse(arr[2]);
            NewCheckDetails();
        }
    }

    /// <summary>
    /// Of the #bbnc lines, only USER replies are used.
    /// </summary>
    private void HandleNewContact(string response)
    {
        string[] arr = response.Split(new Char[] { ' ' }, 2);

        if (arr[0] == "USER")
        {
            NewUserHandler(arr[1]);
        }
    }

    /// <summary>
    /// Splits off the first word: #bluebell, #bbnc and #ping lines go to their handlers with the
    /// tag removed, and any other line is passed whole to HandleSkypeEvent.
    /// </summary>
    private void skypeClient_SkypeResponse(object theSender, SkypeResponseEventArgs theEventArgs)
    {
        string fulline = theEventArgs.Response;
        Log.WriteLine(fulline);

        string[] arr = fulline.Split(new Char[] { ' ' }, 2);

        if (arr[0] == "#bluebell")
        {
            HandleAppResponse(arr[1]);
            return;
        }
    
        if (arr[0] == "#bbnc")
        {
            HandleNewContact(arr[1]);
            return;
        }

        if (arr[0] == "#ping")
        {
            HandlePing(arr[1]);
            return;
        }

        HandleSkypeEvent(fulline);
    }

    /// <summary>
    /// Joins the ping thread before disposing the client, since that thread sends commands through
    /// it.
    /// </summary>
    public void Dispose()
    {
        StopPingThread();
        skypeClient.Dispose();
    }

    /// <summary>
    /// Forwards callManager's events with the id unchanged.
    /// </summary>
    private void callManager_CallStarted(int call_id)
    {
        if (SkypeCallStartedEvent != null)
            SkypeCallStartedEvent(call_id);
    }

    private void callManager_CallFinished(int call_id)
    {
        if (SkypeCallFinishedEvent != null)
            SkypeCallFinishedEvent(call_id);
    }

}
}
