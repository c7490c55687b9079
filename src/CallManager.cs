/*
 * Tracks calls by their id string from a stream of status updates. UpdateCallStatus adds a call
 * only when its first status marks it as new, removes it on an ending status and raises
 * CallFinished, and raises CallStarted for incoming calls that reach in-progress or voicemail
 * statuses. The partner and type methods ignore ids that are not tracked. The public members lock
 * the list; the private indexers and IndexOf do not lock, so they rely on being called inside
 * those locks.
 */
using System;
using System.Collections;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for CallManager.
	/// </summary>
	public class CallManager
	{
		#region Private Members
		/// <summary>
		/// Holds CallInfo objects, at most one per id, because a call is added only when the lookup
		/// found none.
		/// </summary>
		private ArrayList list = new ArrayList();
		/// <summary>
		/// Holds the last voicemail status seen for any id, tracked or not; nothing here clears it.
		/// </summary>
		public string VM_STATUS = "";

		#endregion
		
		/// <summary>
		/// Both events receive the id parsed with int.Parse, which throws FormatException for an id
		/// that is not a decimal integer.
		/// </summary>
		public event IntDelegate CallStarted = null;
		public event IntDelegate CallFinished = null;
		
		#region Constructors and Destructors
		public CallManager()
		{
		
		}
		#endregion


		private int Count
		{
			get { return list.Count; }
		}

		/// <summary>
		/// Counts the tracked calls whose status is active.
		/// </summary>
		public int ActiveCount
		{
			get 
            { 
                lock(list)
                {
                    int count = 0;

                    for(int i = 0; i < list.Count; i++)
                    {
                        if( this[i].Active )
                        {
                            count++;
                        }
                    }

                    return count;
                }
            }
		}

		

		
		/// <summary>
		/// Returns the ids of active calls in the order they were added.
		/// </summary>
		public StringList GetActiveCalls()
		{
			lock(list)
			{
				StringList temp = new StringList();

				for(int i = 0; i < list.Count; i++)
				{
					if( this[i].Active )
					{
						temp.Add( this[i].ID );
					}
				}

				return temp;
			}
		}



		private CallInfo this[int index]
		{
			get	{ return (CallInfo)list[index]; }
		}
		private CallInfo this[string call_id]
		{
			get
			{
				int index = IndexOf(call_id);

				//Call doesn't exist
				if( index == -1 )
				{
					return null;
				}

				return this[index];
			}
		}
		/// <summary>
		/// A linear search that returns the first match, or -1 when the id is not tracked.
		/// </summary>
		private int IndexOf(string call_id)
		{
			for(int i = 0; i < Count; i++)
			{
				if( this[i].ID == call_id)
				{
					return i;
				}
			}

			return -1;
		}



		
		
		/// <summary>
		/// Example: ("12","RINGING") adds the call and returns true. For an incoming call,
		/// ("12","INPROGRESS") raises CallStarted(12). ("12","FINISHED") removes it and raises
		/// CallFinished(12). An unknown id with "FINISHED" changes nothing and returns false.
		/// </summary>
		public bool UpdateCallStatus(string call_id, string status)
		{
			lock(list)
			{
				bool isNewCall = false;

                //Find the existing entry
                CallInfo call_info = this[call_id];
			
                // Recorded before the lookup, so it happens even for ids that are not tracked.
                if( status == "VM_RECORDING" || status == "VM_PLAYING_GREETING")
                {
                    VM_STATUS = status;
                }

                //Handle new calls
				if(call_info == null)
				{
					// A CallInfo is built for an unknown id but kept only if its first status
					// counts as new.
					call_info = new CallInfo(call_id, status);

					if(call_info.IsNewCall)
					{
						list.Add(call_info);
						isNewCall = true;
					}
				}

                //Handle existing calls
				else
				{
					call_info.Status = status;

					//Remove call on end call status
					if(call_info.IsEndCall)
					{
						list.RemoveAt( IndexOf(call_id) );
						
						//Throw call end event
						if(CallFinished != null) CallFinished(int.Parse(call_id));
					}


                    //Throw new call event only on incoming calls
                    if(call_info.Type == CallInfo.T_INCOMING)
                    {
                        // Fires on every matching update, so two "INPROGRESS" updates for the same
                        // call raise CallStarted twice.
                        if( status == "INPROGRESS" || status == "VM_RECORDING" || status == "VM_PLAYING_GREETING")
                        {
                            if(CallStarted != null) CallStarted(int.Parse(call_id));
                        }
                    }
				}


                //Return true indicates we've added a new call
				return isNewCall;
			}
		}

		/// <summary>
		/// Partner updates for ids not yet tracked are dropped, so they take effect only after the
		/// call has been added.
		/// </summary>
		public void UpdateCallPartner(string call_id, string partner)
		{
			lock(list)
			{				
				//Find new/existing call
				CallInfo call_info = this[call_id];
			
				//Don't handle unknown calls yet...
				if(call_info == null)
				{
					return;
				}

				//Update the call entry
				call_info.Partner_handle = partner;
			}
		}


        /// <summary>
        /// Like UpdateCallPartner, this ignores ids that are not in the list.
        /// </summary>
        public void UpdateCallType(string call_id, int type)
        {
            lock(list)
            {				
                //Find new/existing call
                CallInfo call_info = this[call_id];
			
                //Don't handle unknown calls yet...
                if(call_info == null)
                {
                    return;
                }

                //Update the call entry
                call_info.Type = type;
            }
        }


        /// <summary>
        /// A call counts as complete once it has a non-empty partner and a type other than
        /// T_NOTSET; untracked ids give false.
        /// </summary>
        public bool CallDataCompleted(string call_id)
        {
            lock(list)
            {				
                //Find new/existing call
                CallInfo call_info = this[call_id];
			
                //Don't handle unknown calls yet...
                if(call_info == null)
                {
                    return false;
                }

                return (call_info.Partner_handle != "" && call_info.Type != CallInfo.T_NOTSET);
            }
        }
        
        /// <summary>
        /// Returns an empty string for untracked ids, the same value as a tracked call with no
        /// partner yet.
        /// </summary>
        public string GetCallPartner(string call_id)
        {
            lock(list)
            {				
                //Find new/existing call
                CallInfo call_info = this[call_id];
			
                //Don't handle unknown calls yet...
                if(call_info == null)
                {
                    return "";
                }

                return call_info.Partner_handle;
            }
        }
        /// <summary>
        /// Returns T_NOTSET for untracked ids, the same value as a tracked call whose type is not
        /// yet set.
        /// </summary>
        public int GetCallType(string call_id)
        {
            lock(list)
            {				
                //Find new/existing call
                CallInfo call_info = this[call_id];
			
                //Don't handle unknown calls yet...
                if(call_info == null)
                {
                    return CallInfo.T_NOTSET;
                }

                return call_info.Type;
            }
        }
    }
}
