/*
 * Holds one call's id, status text, partner handle and direction, and sorts the status string into
 * new, active or ended. Statuses are matched exactly and are case-sensitive, so an unlisted value
 * counts as neither active nor ended. Each getter and setter takes a lock.
 */
using System;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for CallInfo.
	/// </summary>
	public class CallInfo
	{
		// Call types
        public const int T_NOTSET = 0;
        /// <summary>
        /// A new CallInfo stays T_NOTSET until UpdateCallType sets its direction, and
        /// CallDataCompleted treats T_NOTSET as incomplete.
        /// </summary>
        public const int T_INCOMING = 1;
        public const int T_OUTGOING = 2;
        private string status = "";
        private string id = "";
        private string partner_handle = "";
        private int type = T_NOTSET;

        /// <summary>
        /// For example, "ONHOLD" gives true, while "VM_SENT" gives false through the default
        /// branch.
        /// </summary>
        public bool Active
        {
            get
            {
                lock(status)
                {
                    switch((string)status)
                    {
                        case "RINGING":
                        case "ROUTING":
                        case "INPROGRESS":
                        case "UNPLACED":
                        case "ONHOLD":
                        case "EARLYMEDIA":

                            return true;


                        case "MISSED":
                        case "REFUSED":
                        case "FAILED":
                        case "CANCELLED":
                        case "BUSY":
                        case "FINISHED":

                            return false;


                        default:
                            return false;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the voicemail end statuses to the ended list; a status such as "VM_RECORDING" is
        /// neither active nor ended. CallManager removes the call when this is true.
        /// </summary>
        public bool IsEndCall
        {
            get
            {
                lock(status)
                {
                    switch((string)status)
                    {
                        case "MISSED":
                        case "REFUSED":
                        case "FAILED":
                        case "CANCELLED":
                        case "BUSY":
                        case "FINISHED":

                        case "VM_SENT":
                        case "VM_FAILED":
                        case "VM_CANCELLED":

                            return true;

                        default:
                            return false;
                    }
                }
            }
        }

        /// <summary>
        /// Only these three statuses allow CallManager to start tracking an unknown call id.
        /// </summary>
        public bool IsNewCall
        {
            get
            {
                lock(status)
                {
                    return ( status == "ROUTING" || status == "UNPLACED" || status == "RINGING" );
                }
            }
        }

        public string Status
        {
            get
            {
                lock(status)
                {
                    return status;
                }
            }
            set
            {
                lock(status)
                {
                    status = value;
                }
            }          
        }

        public string ID
        {
            get
            {
                lock(id)
                {
                    return id;
                }
            }
            set
            {
                lock(id)
                {
                    id = value;
                }
            }
        }

        public string Partner_handle
        {
            get
            {
                lock(partner_handle)
                {
                    return partner_handle;
                }
            }
            set
            {
                lock(partner_handle)
                {
                    partner_handle = value;
                }
            }
        }

        /// <summary>
        /// Unlike the string fields, the type is locked on the object itself.
        /// </summary>
        public int Type
        {
            get
            {
                lock(this)
                {
                    return type;
                }
            }
            set
            {
                lock(this)
                {
                    type = value;
                }
            }
        }

        /// <summary>
        /// The partner handle stays empty and the type stays T_NOTSET until they are set later.
        /// </summary>
        public CallInfo(string id, string status)
		{
			this.id = id;
			this.status = status;
		}
	}
}
