using System;
using System.Linq;
using System.Runtime.ExceptionServices;

/// <summary>
/// The bits are sent as a single unsigned word under the base type PenDiam.
/// </summary>
public class CBrivonorNotificationBitsMessage : DorraBex.CBrivonorMessage
{
    private uint m_uNotificationBits;

    /// <summary>
    /// Message for notification bits to sysControl
    ///
    ///   ----------------------------------------------------------------------
    ///   |   Available from V2.0  |    
    ///   ----------------------------------------------------------------------
    ///   This message is used by the client application to notify sysControl 
    ///   about 1.5m extended tip use, 1.5m aluminium sphere use and about the standard tip use.
    /// </summary>
    public CBrivonorNotificationBitsMessage(uint uNotificationBits)
        : base(Type.PenDiam)
    {
        bool some_error = true;
        
        try
        {
            // Stored as given, without any check of which bits are set.
            m_uNotificationBits = uNotificationBits;

            storeMessage();
            some_error = false;
        }
        finally
        {
            if (some_error)
            {
                base.Dispose(true);
            }
        }
    }

    public CBrivonorNotificationBitsMessage()
        : base(Type.PenDiam)
    {
        bool some_error = true;
        
        try
        {
            // Zero means no notification bits are set.
            m_uNotificationBits = 0;
            storeMessage();
            some_error = false;
        }
        finally
        {
            if (some_error)
            {
                base.Dispose(true);
            }
        }
    }

    //**********************************************************************
    //Free memory if any dynamically allocated memory
    //**********************************************************************
    private void Init()
    {

    }

    // Returns the notification bits
    public uint GetNotificationBits()
    {
        return m_uNotificationBits;
    }

    //**************************************************************
    //Description:           Returns true if the message can be
    //                       handled by CBrivonorNotificationBitsMessage
    //Input(s)          :    JobId jobId - the message job id 
    //Return Value(s)   :    TRUE: if yes, FALSE otherwise 
    //**************************************************************
    public static bool CanHandle(JobId jobId)
    {
        // Only MGR_NOTIFICATIONS maps to this class.
        return (jobId == JobId.MGR_NOTIFICATIONS);
    }

    protected override void storeMessage()
    {
        BeginStore();
        Store(m_uNotificationBits);
        EndStore();
    }

    protected override void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_uNotificationBits = ScanUInt();
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // There are no native members, so disposal only goes to the base.
            base.Dispose(true);
        }
        else
        {
            base.Dispose(false);
        }
    }
}
