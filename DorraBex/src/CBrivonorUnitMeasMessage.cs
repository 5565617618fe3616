using System;
using System.Linq;
using System.Runtime.ExceptionServices;

public partial class CBrivonorUnitMeasMessage : DorraBex.CBrivonorMessage
{
    private std.vectorDouble m_dImageX;
    private std.vectorDouble m_dImageXTmp;
    private std.vectorDouble m_dImageY;
    private std.vectorDouble m_dImageYTmp;
    private std.vectorDouble m_dX;
    private std.vectorDouble m_dXTmp;
    private std.vectorDouble m_dY;
    private std.vectorDouble m_dYTmp;
    private std.vectorDouble m_dZ;
    private std.vectorDouble m_dZTmp;
    private std.vectorInt m_iCameraId;
    private std.vectorInt m_iCameraIdTmp;
    private std.vectorInt m_iLedId;
    private std.vectorInt m_iLedIdTmp;
    private std.vectorInt m_iUnitId;
    private std.vectorInt m_iUnitIdTmp;
    private std.vectorInt m_iMasterUnit;
    private std.vectorInt m_iMasterUnitTmp;
    private std.vectorInt m_iIntensity;
    private std.vectorInt m_iIntensityTmp;
    private int m_iExpoId; //image expo counter

    /// <summary>
    /// Message class for the unit coordinates based message for the jobIDs OPCM_UNIT_COORD and OPCM_CAM_UNIT_COORD
    /// 
    ///   ----------------------------------------------------------------------
    ///   |   Available from V1.1  |    
    ///   ----------------------------------------------------------------------
    /// 
    ///   Handles the ccordinates, ledIds, imageCoordinates, camera and unit IDs and Guide body IDs for the
    ///   corresponding job IDs.
    ///   Example:
    ///     ((CBrivonorUnitMeasMessage)message).GetNoLeds();
    ///     ((CBrivonorUnitMeasMessage)message).GetX(0);
    ///     ((CBrivonorUnitMeasMessage)message).GetCameraId(0);
    ///   It is also using the same indexing for the each group of elements of the same coordinate system
    ///   to retrieve the coordinates.
    /// </summary>
    public CBrivonorUnitMeasMessage(JobId jobId)
        : base(Type.UnitMeas)
    {
        /* Initial members data */
        m_dImageXTmp = new std.vectorDouble(); 
        // Each visible vector is an alias of its Tmp twin, so both names refer to one object and
        // only the Tmp fields are freed in Drop.
        m_dImageX = m_dImageXTmp;
        m_dImageYTmp = new std.vectorDouble(); 
        m_dImageY = m_dImageYTmp;
        m_dXTmp = new std.vectorDouble(); 
        m_dX = m_dXTmp;
        m_dYTmp = new std.vectorDouble(); 
        m_dY = m_dYTmp;
        m_dZTmp = new std.vectorDouble(); 
        m_dZ = m_dZTmp;
        m_iCameraIdTmp = new std.vectorInt(); 
        m_iCameraId = m_iCameraIdTmp;
        m_iLedIdTmp = new std.vectorInt(); 
        m_iLedId = m_iLedIdTmp;
        m_iUnitIdTmp = new std.vectorInt(); 
        m_iUnitId = m_iUnitIdTmp;
        m_iMasterUnitTmp = new std.vectorInt(); 
        m_iMasterUnit = m_iMasterUnitTmp;
        m_iIntensityTmp = new std.vectorInt(); 
        m_iIntensity = m_iIntensityTmp;

        // The vectors are created before the guarded block, so they exist even when the base is
        // disposed on failure.
        bool some_error = true;
        
        try
        {
            m_iExpoId = 0;
            // The job id must be set before storeMessage so the stored header carries it.
            setJobId(jobId);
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
    /// Unlike the constructor with a job id, this one never calls storeMessage, so the buffers are
    /// written only when UpdateMessage is called.
    /// </summary>
    public CBrivonorUnitMeasMessage()
        : base(Type.UnitMeas)
    {
        /* Initial members data */
        m_dImageXTmp = new std.vectorDouble(); 
        m_dImageX = m_dImageXTmp;
        m_dImageYTmp = new std.vectorDouble(); 
        m_dImageY = m_dImageYTmp;
        m_dXTmp = new std.vectorDouble(); 
        m_dX = m_dXTmp;
        m_dYTmp = new std.vectorDouble(); 
        m_dY = m_dYTmp;
        m_dZTmp = new std.vectorDouble(); 
        m_dZ = m_dZTmp;
        m_iCameraIdTmp = new std.vectorInt(); 
        m_iCameraId = m_iCameraIdTmp;
        m_iLedIdTmp = new std.vectorInt(); 
        m_iLedId = m_iLedIdTmp;
        m_iUnitIdTmp = new std.vectorInt(); 
        m_iUnitId = m_iUnitIdTmp;
        m_iMasterUnitTmp = new std.vectorInt(); 
        m_iMasterUnit = m_iMasterUnitTmp;
        m_iIntensityTmp = new std.vectorInt(); 
        m_iIntensity = m_iIntensityTmp;

        bool some_error = true;
        
        try
        {
            m_iExpoId = 0;
            // Defaults to OPCM_UNIT_COORD.
            setJobId(JobId.OPCM_UNIT_COORD);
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

    /// <summary>
    /// Frees every vector once through its Tmp field; the alias fields are not touched, so they
    /// must not be used after disposal.
    /// </summary>
    private void Drop()
    {
        // Drop all allocated members
        if (null != m_iLedIdTmp)
        {
            m_iLedIdTmp.Dispose();
            m_iLedIdTmp.Delete();
        }
        if (null != m_dImageXTmp)
        {
            m_dImageXTmp.Dispose();
            m_dImageXTmp.Delete();
        }
        if (null != m_dImageYTmp)
        {
            m_dImageYTmp.Dispose();
            m_dImageYTmp.Delete();
        }
        if (null != m_dXTmp)
        {
            m_dXTmp.Dispose();
            m_dXTmp.Delete();
        }
        if (null != m_dYTmp)
        {
            m_dYTmp.Dispose();
            m_dYTmp.Delete();
        }
        if (null != m_dZTmp)
        {
            m_dZTmp.Dispose();
            m_dZTmp.Delete();
        }
        if (null != m_iUnitIdTmp)
        {
            m_iUnitIdTmp.Dispose();
            m_iUnitIdTmp.Delete();
        }
        if (null != m_iMasterUnitTmp)
        {
            m_iMasterUnitTmp.Dispose();
            m_iMasterUnitTmp.Delete();
        }
        if (null != m_iCameraIdTmp)
        {
            m_iCameraIdTmp.Dispose();
            m_iCameraIdTmp.Delete();
        }
        if (null != m_iIntensityTmp)
        {
            m_iIntensityTmp.Dispose();
            m_iIntensityTmp.Delete();
        }
    }

    //**************************************************************
    //Description:           Return ExpoId attribute
    //Input(s)          :    None
    //Return Value(s)   :    ExpoId attribute
    //**************************************************************
    public int GetExpoId()
    {
        return m_iExpoId;
    }

    //**************************************************************
    //Description:           Return the number of all leds in the vector
    //Input(s)          :    None
    //Return Value(s)   :    vector size
    //**************************************************************
    public int GetNoLeds()
    {
        // Pointer difference is in bytes, so it is divided by the element size; for example 12
        // bytes of int ids give 3 leds.
        return (int)((m_iLedId.end() - m_iLedId.begin()) / sizeof(int));
    }

    //**************************************************************
    //Description:           Return ledIntensity attribut depending on indexing
    //Input(s)          :    None
    //Return Value(s)   :    ledIntensity attribute
    //**************************************************************
    public int GetLedIntensity()
    {
        // Reads the entry at index 0, so it needs at least one led.
        return GetLedIntensity(0);
    }

    //**************************************************************
    //Description:           Return cameraId attribut depending on indexing
    //Input(s)          :    None
    //Return Value(s)   :    cameraId attribute
    //**************************************************************
    public int GetCameraId()
    {
        return GetCameraId(0);
    }

    //**************************************************************
    //Description:           Updates the message header with the bits
    //Input(s)          :    None 
    //Return Value(s)   :    
    //**************************************************************
    public void UpdateMessage()
    {
        // Call after changing the vectors so the message buffers get the new values.
        storeMessage();
    }

    public void Reset()
    {
        // Empties the vectors by moving the end back to the start; the storage is kept for reuse.
        m_iExpoId = 0;
        m_iLedId.setEnd(m_iLedId.begin());
        m_dImageX.setEnd(m_dImageX.begin());
        m_dImageY.setEnd(m_dImageY.begin());
        m_dX.setEnd(m_dX.begin());
        m_dY.setEnd(m_dY.begin());
        m_dZ.setEnd(m_dZ.begin());
        m_iUnitId.setEnd(m_iUnitId.begin());
        m_iMasterUnit.setEnd(m_iMasterUnit.begin());
        m_iIntensity.setEnd(m_iIntensity.begin());
        m_iCameraId.setEnd(m_iCameraId.begin());
    }

    //**************************************************************
    //Description:           Returns true if the message can be
    //                       handled by CBrivonorUnitMeasMessage
    //Input(s)          :    JobId jobId - the message job id 
    //Return Value(s)   :    TRUE: if yes, FALSE otherwise 
    //**************************************************************
    public static bool CanHandle(JobId jobId)
    {
        // Both unit coordinate job ids share this layout.
        switch (jobId)
        {
            case JobId.OPCM_UNIT_COORD:
            case JobId.OPCM_CAM_UNIT_COORD:
                return true;
        }
        return false;
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                // Frees the native vectors only when disposing explicitly; the finalizer path
                // passes straight to the base.
                Drop();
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
