/// <summary>
/// Carries one selected unit number, a tip diameter and a probe tip type for a given job. Every
/// constructor and setter calls storeMessage after changing a field, so the stored form follows the
/// fields. scanMessage reads the fields back in the order they were stored. If BeginScan reports
/// failure, it returns early and leaves every field as it was. CanHandle names the seven job ids
/// this message type accepts.
/// </summary>
public class CBrivonorSelectActiveUnitMessage : CBrivonorMessage {
    private int m_iUnit;
    private double m_dTipDiameter;
    private DorraBex.ProbeTipType m_ProbeTipType;
    public CBrivonorSelectActiveUnitMessage(CBrivonorMessage.JobId jobId, int ip, double tipDiameter, DorraBex.ProbeTipType probeTipType) : base(CBrivonorMessage.Type.SelectedUnit) {
        m_iUnit = ip;
        m_dTipDiameter = tipDiameter;
        m_ProbeTipType = probeTipType;
        setJobId(jobId);
        storeMessage();
    }
    /// <summary>
    /// Without tip details, the diameter is 0 and the probe type is PTT_UNDEF_PROBE. The
    /// one-argument constructor below also sets the unit to 0.
    /// </summary>
    public CBrivonorSelectActiveUnitMessage(CBrivonorMessage.JobId jobId, int ip) : base(CBrivonorMessage.Type.SelectedUnit) {
        m_iUnit = ip;
        m_dTipDiameter = 0d;
        m_ProbeTipType = DorraBex.ProbeTipType.PTT_UNDEF_PROBE;
        setJobId(jobId);
        storeMessage();
    }
    public CBrivonorSelectActiveUnitMessage(CBrivonorMessage.JobId jobId) : base(CBrivonorMessage.Type.SelectedUnit) {
        m_iUnit = 0;
        m_dTipDiameter = 0d;
        m_ProbeTipType = DorraBex.ProbeTipType.PTT_UNDEF_PROBE;
        setJobId(jobId);
        storeMessage();
    }
    public int GetSelectedUnit() {
        return m_iUnit;
    }
    public void SetSelectedUnit(int ip) {
        m_iUnit = ip;
        storeMessage();
    }
    public double GetDiameter() {
        return m_dTipDiameter;
    }
    public void SetDiameter(double v) {
        m_dTipDiameter = v;
        storeMessage();
    }
    public DorraBex.ProbeTipType GetProbeType() {
        return m_ProbeTipType;
    }
    public void SetProbeType(DorraBex.ProbeTipType v) {
        m_ProbeTipType = v;
        storeMessage();
    }
    public static bool CanHandle(CBrivonorMessage.JobId jobId) {
        switch (jobId) {
        case CBrivonorMessage.JobId.OPCM_PENCHD:
        case CBrivonorMessage.JobId.OPCM_LEDUNITCHD:
        case CBrivonorMessage.JobId.OPCM_BARCHD:
        case CBrivonorMessage.JobId.OPCM_TIPCHD:
        case CBrivonorMessage.JobId.OPCM_CALIBPLATECHD:
        case CBrivonorMessage.JobId.OPCM_AHPCHD:
        case CBrivonorMessage.JobId.OPCM_LEDCHD:
            return true;
        }
        return false;
    }
    /// <summary>
    /// The field order here is the order scanMessage reads back. Reordering only one side puts each
    /// value into the wrong field.
    /// </summary>
    protected override void storeMessage() {
        BeginStore();
        Store(m_iUnit);
        Store(m_dTipDiameter);
        Store((long)m_ProbeTipType);
        EndStore();
    }
    protected override void scanMessage() {
        if (!BeginScan()) {
            return;
        }
        m_iUnit = ScanInt();
        m_dTipDiameter = ScanDouble();
        m_ProbeTipType = (DorraBex.ProbeTipType)ScanInt();
    }
    protected override void Dispose(bool disposing) {
        base.Dispose(disposing);
    }
}
