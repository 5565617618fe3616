using System;
using System.Linq;
using System.Runtime.ExceptionServices;

/// <summary>
/// Fallback message that keeps the raw bytes of a job id no other class handles.
/// </summary>
public class CBrivonorUnknownMessage : DorraBex.CBrivonorMessage
{
    /// <summary>
    /// Message class for unknown messages. Handles every type of JobID.
    /// 
    ///   ----------------------------------------------------------------------
    ///   |   Available from V1.1  |    
    ///   ----------------------------------------------------------------------
    /// </summary>

    public unsafe CBrivonorUnknownMessage(Byte* message)
        : base(Type.Unknown)
    {
        // If setMessage throws, the finally block disposes the base before the exception
        // propagates.
        bool some_error = true;
        
        try
        {
            // The raw buffer is handed to the base as it stands; the false flag is passed through
            // unchanged.
            setMessage(message, false);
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
    /// Leaves the message empty, with no job id and no buffer.
    /// </summary>
    public CBrivonorUnknownMessage()
        : base(Type.Unknown)
    {
    }

    //**********************************************************************
    //Free memory if any dynamically allocated memory
    //**********************************************************************
    private void Init()
    {
    }


    //**************************************************************
    //Description:           Returns true if the message can be
    //                       handled by CBrivonorUnknownMessage
    //Input(s)          :    JobId jobId - the message job id 
    //Return Value(s)   :    TRUE: if yes, FALSE otherwise 
    //**************************************************************
    public static bool CanHandle(JobId jobId)
    {
        // Accepts every job id, so it has to be checked after all the specific classes or it would
        // catch their messages.
        return true;
    }

    //**************************************************************
    //Description:           Copies the message defining data to
    //                       external buffers after they are 
    //                       all updated
    //Input(s)          :    None 
    //Return Value(s)   :    None
    //**************************************************************
    protected override void scanMessage()
    {
    }

    //**************************************************************
    //Description:           Stores the defining message data to 
    //                       the external buffers before the message
    //                       sent to the system control
    //Input(s)          :    None 
    //Return Value(s)   :    None.
    //**************************************************************
    protected override void storeMessage()
    {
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
