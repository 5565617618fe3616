using System;
using System.Linq;
using System.Runtime.ExceptionServices;

/// <summary>
/// Carries a single boolean tracking mode flag under the job id MGR_TRACKING_MODE.
/// </summary>
public class CBrivonorTrackingModeMessage : DorraBex.CBrivonorMessage
{
    private bool m_bTrackingMode;

    /// <summary>
    /// Message class for the tracking mode notification. It is turned on and off with CBrivonorMgr.Connect(,,TrackingMode,) and CBrivonorMgr.Disconnect(TrackingMode).
    /// When turned off, sysControl will try to estimate/extrapolate pens position.
    /// sysControl processes replies on a individual level, hence there might be proceeding replies with TrackingMode false.
    /// 
    ///   ----------------------------------------------------------------------
    ///   |   Available from V2.0  |    
    ///   ----------------------------------------------------------------------
    ///     
    ///   Example:
    ///   ((CBrivonorTrackingModeMessage)message).IsTrackingModeOn()
    /// </summary>
    public CBrivonorTrackingModeMessage(bool bTrackingMode)
        : base(Type.TrackingMode)
    {
        // Stays true until every step below has finished, so any exception leaves it set and the
        // finally block releases the base message before the exception propagates.
        bool some_error = true;
        
        try
        {
            setJobId(JobId.MGR_TRACKING_MODE);
            m_bTrackingMode = bTrackingMode;

            // Must run after the job id and the mode are set, because it stores the current field
            // values into the message buffers.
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

    /// <summary>
    /// Same as the other constructor with the tracking mode off.
    /// </summary>
    public CBrivonorTrackingModeMessage()
        : base(Type.TrackingMode)
    {
        bool some_error = true;
        
        try
        {
            setJobId(JobId.MGR_TRACKING_MODE);
            m_bTrackingMode = false;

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

    //returns the tracking mode
    public bool IsTrackingModeOn()
    {
        return m_bTrackingMode;
    }

    //sets the tracking mode
    public void SetTrackingMode(bool bTrackingMode)
    {
        // The new value is stored into the message right away so that the message and the field
        // never disagree.
        m_bTrackingMode = bTrackingMode;

        storeMessage();
    }

    //**************************************************************
    //Description:           Returns true if the message can be
    //                       handled by CBrivonorTrackingModeMessage
    //Input(s)          :    JobId jobId - the message job id 
    //Return Value(s)   :    TRUE: if yes, FALSE otherwise 
    //**************************************************************
    public static bool CanHandle(JobId jobId)
    {
        return (jobId == JobId.MGR_TRACKING_MODE);
    }

    protected override void storeMessage()
    {
        BeginStore();
        Store(m_bTrackingMode);
        EndStore();
    }

    protected override void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_bTrackingMode = ScanBool();
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                Init();
            }
            finally
            {
                // The base is disposed even if the local cleanup throws.
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
