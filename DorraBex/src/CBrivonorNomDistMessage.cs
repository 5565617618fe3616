using System.Linq;
using System.Runtime.ExceptionServices;

public partial class CBrivonorNomDistMessage : DorraBex.CBrivonorMessage
{
    /// <summary>
    /// Each distance at index i goes with the start led at i, the end led at i and the width flag
    /// at i.
    /// </summary>
    private std.vectorInt m_iLedIdStart;
    private std.vectorInt m_iLedIdStartTmp;
    private std.vectorInt m_iLedIdEnd;
    private std.vectorInt m_iLedIdEndTmp;
    private std.vectorDouble m_dDistance;
    private std.vectorDouble m_dDistanceTmp;
    private std.vectorBool m_bIsWidthMeasurement;
    private std.vectorBool m_bIsWidthMeasurementTmp;

    /// <summary>
    /// Message class for requesting and reporting a nominal distance between two LEDs. The nominal distance is
    /// used to e.g. calibrate the camera units and can thus be replaced by other measurements.
    /// 
    ///   ----------------------------------------------------------------------
    ///   |   Available from V1.1  |    
    ///   ----------------------------------------------------------------------
    ///
    ///   Handles the array of led ids pairs, array of distances, isWidthMeasurement bit
    ///     
    ///   Example:
    ///     ((CBrivonorNomDistMessage)message).GetNoDistances();
    ///     ((CBrivonorNomDistMessage)message).GetLedId()[0];
    ///     ((CBrivonorNomDistMessage)message).GetLedId()[1];
    ///     ((CBrivonorNomDistMessage)message).GetDistance[0];
    ///     ((CBrivonorNomDistMessage)message).IsWidthMeasurement(0);
    /// </summary>

    private void Drop()
    {
        // Drop all allocated members
        if (null != m_iLedIdStartTmp)
        {
            // Only the Tmp vectors are freed, and the null checks skip any that were never
            // created.
            m_iLedIdStartTmp.Dispose();
            m_iLedIdStartTmp.Delete();
        }
        if (null != m_iLedIdEndTmp)
        {
            m_iLedIdEndTmp.Dispose();
            m_iLedIdEndTmp.Delete();
        }
        if (null != m_dDistanceTmp)
        {
            m_dDistanceTmp.Dispose();
            m_dDistanceTmp.Delete();
        }
        if (null != m_bIsWidthMeasurementTmp)
        {
            m_bIsWidthMeasurementTmp.Dispose();
            m_bIsWidthMeasurementTmp.Delete();
        }
    }

    //**************************************************************
    //Description:           Return the number of distance values
    //Input(s)          :    None
    //Return Value(s)   :    the number of distances
    //**************************************************************
    public int GetNoDistances()
    {
        // Counted from the distance vector in bytes divided by the size of a double; for example
        // 24 bytes give 3 distances.
        return (int)((m_dDistance.end() - m_dDistance.begin()) / sizeof(double));
    }

    //**************************************************************
    //Description:           Get the width measurement bit of the first distance
    //Input(s)          :    None
    //Return Value(s)   :    the width measurement bit
    //**************************************************************
    public bool IsWidthMeasurement()
    {
        // Reads the first entry, so it needs at least one distance.
        return IsWidthMeasurement(0);
    }

    //**************************************************************
    //Description:           Updates the message header with the bits
    //Input(s)          :    
    //Return Value(s)   :    
    //**************************************************************
    public void UpdateMessage()
    {
        // Call after editing the vectors so the message buffers get the new values.
        storeMessage();
    }

    //**************************************************************
    //Description:           Returns true if the message can be
    //                       handled by CBrivonorNomDistMessage
    //Input(s)          :    JobId jobId - the message job id 
    //Return Value(s)   :    TRUE: if yes, FALSE otherwise 
    //**************************************************************
    public static bool CanHandle(JobId jobId)
    {
        return (jobId == JobId.OPCM_NOM_DIST);
    }

    /// <summary>
    /// Public and, unlike Drop, it only empties the vectors so they can be reused.
    /// </summary>
    public void Init()
    {
        m_iLedIdStart.setEnd(m_iLedIdStart.begin());
        m_iLedIdEnd.setEnd(m_iLedIdEnd.begin());
        m_dDistance.setEnd(m_dDistance.begin());
        m_bIsWidthMeasurement.setEnd(m_bIsWidthMeasurement.begin());
        // The bool vector also needs its size reset, because moving its end alone is not enough.
        m_bIsWidthMeasurement.setSize(0);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                // Only on explicit disposal; the finalizer path skips the native vectors.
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
