using System;
using System.Linq;
using System.Runtime.ExceptionServices;

/// <summary>
/// Carries the pressed button and the unit that reported it under OPCM_UNITBUTTON.
/// </summary>
public class CBrivonorUnitButtonMessage : DorraBex.CBrivonorMessage
{
    private int m_iUnitButton;
    private int m_iUnitIdentifier;

    /// <summary>
    /// the global pen button signal message class 
    /// 
    ///   ----------------------------------------------------------------------
    ///   |   Available from V1.1  |    
    ///   ----------------------------------------------------------------------
    ///   Handles the triggering of pen button.
    ///     
    ///   Example:
    ///     ((CBrivonorUnitButtonMessage)message).GetUnitButtonPressed();   
    /// </summary>
    public CBrivonorUnitButtonMessage(int ButtonSelected, int UnitIdentifier)
        : base(Type.UnitButton)
    {
        // Same guard as in the other messages: a failure before the last step disposes the base
        // object.
        bool some_error = true;
        
        try
        {
            // No job id is set here, so the job id stays whatever the base gives Type.UnitButton.
            m_iUnitButton = ButtonSelected;
            m_iUnitIdentifier = UnitIdentifier;

            // Called after both fields are assigned so the stored message holds both values.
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

    //**************************************************************
    //Description:           Return UnitButton
    //Input(s)          :    None
    //Return Value(s)   :    int - unit button
    //**************************************************************
    public int GetUnitButtonPressed()
    {
        return m_iUnitButton;
    }

    //**************************************************************
    //Description:           Return UnitId 
    //Input(s)          :    None
    //Return Value(s)   :    int - unit identifier 
    //**************************************************************
    public int GetUnitId()
    {
        return m_iUnitIdentifier;
    }

    //**************************************************************
    //Description:           Returns true if the message can be
    //                       handled by CBrivonorUnitButtonMessage
    //Input(s)          :    JobId jobId - the message job id 
    //Return Value(s)   :    TRUE: if yes, FALSE otherwise 
    //**************************************************************
    public static bool CanHandle(JobId jobId)
    {
        // Only OPCM_UNITBUTTON maps to this class.
        return (jobId == JobId.OPCM_UNITBUTTON);
    }

    protected override void storeMessage()
    {
        BeginStore();
        Store(m_iUnitButton);
        Store(m_iUnitIdentifier);
        EndStore();
    }

    protected override void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_iUnitButton = ScanInt();
        m_iUnitIdentifier = ScanInt();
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
                // Runs even if the local cleanup throws, so the base resources are always
                // released.
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
