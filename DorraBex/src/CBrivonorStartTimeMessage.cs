using System;
using System.Linq;
using System.Runtime.ExceptionServices;

/// <summary>
/// Carries a performance counter value as a long integer.
/// </summary>
public class CBrivonorStartTimeMessage : DorraBex.CBrivonorMessage
{
    private long m_lliTime;

    /// <summary>
    /// Message class for the start time request message. It is used to sync different sources which are 
    /// relying on the high resolution performance counter timer of the computer. E.g. cameras imaging 
    /// and light projecting from the laser tracker when used in the hybrid gauge.
    /// 
    ///   ----------------------------------------------------------------------
    ///   |   Available from V1.1  |    
    ///   ----------------------------------------------------------------------
    ///     
    ///   Handles the time retrieved from the high resolution performance counter timer as long integer.
    ///     
    ///   Example:
    ///     ((CBrivonorStartTimeMessage)message).GetStartTime();
    /// </summary>
    public CBrivonorStartTimeMessage(long lliTime, JobId jobId)
        : base(Type.StartTime)
    {
        bool some_error = true;
        
        try
        {
            // The caller's job id is taken as it is; CanHandle only accepts OPCM_START_TIME and
            // OPCM_START_TIME_TXT.
            setJobId(jobId);
            m_lliTime = lliTime;
            // Run last so the stored message holds the job id and the time that were just set.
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
    /// Uses OPCM_START_TIME as the job id.
    /// </summary>
    public CBrivonorStartTimeMessage(long lliTime)
        : base(Type.StartTime)
    {
        bool some_error = true;
        
        try
        {
            setJobId(JobId.OPCM_START_TIME);
            m_lliTime = lliTime;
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

    public CBrivonorStartTimeMessage()
        : base(Type.StartTime)
    {
        bool some_error = true;
        
        try
        {
            setJobId(JobId.OPCM_START_TIME);
            // Zero means no time has been received yet.
            m_lliTime = 0;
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

    // Returns time retrieved from sysControl
    public long GetStartTime()
    {
        return m_lliTime;
    }

    //**************************************************************
    //Description:           Returns true if the message can be
    //                       handled by CBrivonorStartTimeMessage
    //Input(s)          :    JobId jobId - the message job id 
    //Return Value(s)   :    TRUE: if yes, FALSE otherwise 
    //**************************************************************
    public static bool CanHandle(JobId jobId)
    {
        // The text and binary variants share this class.
        return (jobId == JobId.OPCM_START_TIME || jobId == JobId.OPCM_START_TIME_TXT);
    }

    protected override void storeMessage()
    {
        BeginStore();
        Store(m_lliTime);
        EndStore();
    }

    protected override void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_lliTime = ScanLong();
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
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
