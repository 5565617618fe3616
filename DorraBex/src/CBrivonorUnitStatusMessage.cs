using System.Linq;
using System.Runtime.ExceptionServices;

/// <summary>
/// Carries one entry per unit in parallel vectors indexed by unit position.
/// </summary>
public partial class CBrivonorUnitStatusMessage : DorraBex.CBrivonorMessage
{
    private std.vectorDouble m_dBatteryVoltageStatus;
    private std.vectorDouble m_dBatteryVoltageStatusTmp;
    private std.vectorDouble m_dBatteryVoltage;
    private std.vectorDouble m_dBatteryVoltageTmp;
    private std.vectorDouble m_dMinBatteryVoltage;
    private std.vectorDouble m_dMinBatteryVoltageTmp;
    private std.vectorDouble m_dLedPower;
    private std.vectorDouble m_dLedPowerTmp;
    private std.vectorBool m_bConnected;
    private std.vectorBool m_bConnectedTmp;
    private std.vectorBool m_bActive;
    private std.vectorBool m_bActiveTmp;
    private std.vectorBool m_bLedsOn;
    private std.vectorBool m_bLedsOnTmp;
    private std.vectorInt m_iUnitId;
    private std.vectorInt m_iUnitIdTmp;
    private std.vectorBool m_bRequested;
    private std.vectorBool m_bRequestedTmp;
    private std.vectorDouble m_dMps;
    private std.vectorDouble m_dMpsTmp;
    private std.vectorDouble3 m_qMps;
    private std.vectorDouble3 m_qMpsTmp;

    /// <summary>
    /// Message class for the unit status report with regard to battery and leds status.
    /// 
    ///   ----------------------------------------------------------------------
    ///   |   Available from V1.1  |    
    ///   ----------------------------------------------------------------------
    /// 
    ///   Handles the battery voltage, min battery voltage, led on/off, connection and active status
    ///   bits, led power, unit id, request bit and sensor position
    ///   Example:
    ///     ((CBrivonorUnitStatusMessage)message).GetNoUnits();
    ///     ((CBrivonorUnitStatusMessage)message).GetBatteryVoltage(0);
    /// </summary>

    //**********************************************************************
    //Free memory if any dynamically allocated memory
    //**********************************************************************
    private void Init()
    {
// Drop all allocated members
    if( m_dBatteryVoltageStatusTmp != null){
        // Each Tmp vector is disposed and then deleted, with a null check, so a vector that was
        // never created is skipped.
        m_dBatteryVoltageStatusTmp.Dispose();
        m_dBatteryVoltageStatusTmp.Delete();
    }
    if( m_dBatteryVoltageTmp != null){
        m_dBatteryVoltageTmp.Dispose();
        m_dBatteryVoltageTmp.Delete();
    }
    if( m_dMinBatteryVoltageTmp != null){
        m_dMinBatteryVoltageTmp.Dispose();
        m_dMinBatteryVoltageTmp.Delete();
    }
    if( m_dLedPowerTmp != null){
        m_dLedPowerTmp.Dispose();
        m_dLedPowerTmp.Delete();
    }
    if( m_bConnectedTmp != null){
        m_bConnectedTmp.Dispose();
        m_bConnectedTmp.Delete();
    }
    if( m_bActiveTmp != null){
        m_bActiveTmp.Dispose();
        m_bActiveTmp.Delete();
    }
    if( m_bLedsOnTmp != null){
        m_bLedsOnTmp.Dispose();
        m_bLedsOnTmp.Delete();
    }
    if( m_iUnitIdTmp != null){
        m_iUnitIdTmp.Dispose();
        m_iUnitIdTmp.Delete();
    }
    if( m_bRequestedTmp != null){
        m_bRequestedTmp.Dispose();
        m_bRequestedTmp.Delete();
    }
    if( m_dMpsTmp != null){
        m_dMpsTmp.Dispose();
        m_dMpsTmp.Delete();
    }
    // The non-Tmp fields are not freed here, so they must not be used after disposal.
    if( m_qMpsTmp != null){
        m_qMpsTmp.Dispose();
        m_qMpsTmp.Delete();
    }
    }

    //**************************************************************
    //Description:           Return the number of all connected units
    //Input(s)          :    None
    //Return Value(s)   :    the number of all connected units
    //**************************************************************
    public int GetNoUnits()
    {
        // Byte span divided by the size of an int; for example 8 bytes give 2 units.
        return (int)((m_iUnitId.end() - m_iUnitId.begin()) / sizeof(int));
    }

    //**************************************************************
    //Description:           Updates the message header with the bits
    //Input(s)          :    
    //Return Value(s)   :    
    //**************************************************************
    public void UpdateMessage()
    {
        storeMessage();
    }

    //**************************************************************
    //Description:           Returns true if the message can be
    //                       handled by CBrivonorUnitStatusMessage
    //Input(s)          :    JobId jobId - the message job id 
    //Return Value(s)   :    TRUE: if yes, FALSE otherwise 
    //**************************************************************
    public static bool CanHandle(JobId jobId)
    {
        // Only OPCM_UNIT_STATUS maps to this class.
        return (jobId == JobId.OPCM_UNIT_STATUS);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            try
            {
                // Runs only on explicit disposal; the finalizer skips touching the vectors.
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
