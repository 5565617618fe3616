public partial class CBrivonorSixDofTrMessage : CBrivonorMessage {
    /// <summary>
    /// Set by SetMode, which also serialises the message. Begin and InitVariables reset it to 0.
    /// </summary>
    private int m_Mode;
    /// <summary>
    /// Each list field shares its header with a Tmp twin, and DeleteLists frees through the twins.
    /// </summary>
    private unsafe std.IntVector* m_CameraIds;
    private unsafe std.IntVector* m_CameraIdsTmp;
    private unsafe std.IntVector* m_iExposureTimes;
    private unsafe std.IntVector* m_iExposureTimesTmp;
    /// <summary>
    /// R1 to R9 are the rotation in row order and Tx, Ty, Tz the translation. For
    /// OPCM_UNIT_SIXDOFTR, the getters return values from the first orientation instead of these
    /// fields.
    /// </summary>
    private double m_dR1;
    private double m_dR2;
    private double m_dR3;
    private double m_dR4;
    private double m_dR5;
    private double m_dR6;
    private double m_dR7;
    private double m_dR8;
    private double m_dR9;
    private double m_dTx;
    private double m_dTy;
    private double m_dTz;
    private double m_dRx;
    private double m_dRy;
    private double m_dRz;
    /// <summary>
    /// Orientation records are stored back to back, 232 bytes each.
    /// </summary>
    private unsafe std.OrientationVector* m_Orientations;
    private unsafe std.OrientationVector* m_OrientationsTmp;
    /// <summary>
    /// Builds an OPCM_LED_SIXDOFTR message from the given transform, with empty camera, exposure
    /// and orientation lists and mode 0, then serialises it at once.
    /// </summary>
    public unsafe CBrivonorSixDofTrMessage(double R1, double R2, double R3, double R4, double R5, double R6, double R7, double R8, double R9, double Tx, double Ty, double Tz) : base(CBrivonorMessage.Type.SixDofTr) {
        CreateLists();
        m_dR1 = R1;
        m_dR2 = R2;
        m_dR3 = R3;
        m_dR4 = R4;
        m_dR5 = R5;
        m_dR6 = R6;
        m_dR7 = R7;
        m_dR8 = R8;
        m_dR9 = R9;
        m_dTx = Tx;
        m_dTy = Ty;
        m_dTz = Tz;
        ClearVector(m_CameraIds);
        ClearVector(m_iExposureTimes);
        Native.ClearVector(m_Orientations);
        m_Mode = 0;
        setJobId(CBrivonorMessage.JobId.OPCM_LED_SIXDOFTR);
        storeMessage();
    }
    /// <summary>
    /// Sets no job id and stores nothing. InitVariables zeroes the whole transform, so
    /// IsIdentityTransform returns false here because R1 is 0 and not 1.
    /// </summary>
    public unsafe CBrivonorSixDofTrMessage() : base(CBrivonorMessage.Type.SixDofTr) {
        CreateLists();
        ClearVector(m_CameraIds);
        ClearVector(m_iExposureTimes);
        Native.ClearVector(m_Orientations);
        InitVariables();
    }
    private static unsafe int* NewEmptyVector() {
        int* vector = (int*)Native.New(12u);
        if (vector != null) {
            vector[0] = 0;
            vector[1] = 0;
            vector[2] = 0;
        }
        return vector;
    }
    /// <summary>
    /// Counts elements as (end − start) / elementSize. For example, 464 bytes of orientations at
    /// 232 each give 2.
    /// </summary>
    private static unsafe int VectorCount(void* vector, int elementSize) {
        int* fields = (int*)vector;
        return (fields[1] - fields[0]) / elementSize;
    }
    private static unsafe void ClearVector(void* vector) {
        int* fields = (int*)vector;
        fields[1] = fields[0];
    }
    private unsafe void CreateLists() {
        m_CameraIds = m_CameraIdsTmp = (std.IntVector*)NewEmptyVector();
        m_iExposureTimes = m_iExposureTimesTmp = (std.IntVector*)NewEmptyVector();
        m_Orientations = m_OrientationsTmp = (std.OrientationVector*)NewEmptyVector();
    }
    /// <summary>
    /// The record address is the start address plus iIndex × 232, so index 3 lies 696 bytes past
    /// the start. The public callers check the index range before calling.
    /// </summary>
    private unsafe CBrivonorOrientation* OrientationAt(int iIndex) {
        return (CBrivonorOrientation*)(((int*)m_Orientations)[0] + iIndex * 232);
    }
    /// <summary>
    /// Each list is freed through its Tmp twin. Orientations use DestroyVector; the int lists use
    /// DestroyIntVector.
    /// </summary>
    private unsafe void DeleteLists() {
        if (m_CameraIdsTmp != null) {
            Native.DestroyIntVector(m_CameraIdsTmp);
            Native.Delete(m_CameraIdsTmp, 12u);
        }
        if (m_iExposureTimesTmp != null) {
            Native.DestroyIntVector(m_iExposureTimesTmp);
            Native.Delete(m_iExposureTimesTmp, 12u);
        }
        if (m_OrientationsTmp != null) {
            Native.DestroyVector(m_OrientationsTmp);
            Native.Delete(m_OrientationsTmp, 12u);
        }
    }
    /// <summary>
    /// For OPCM_UNIT_SIXDOFTR, the rotation getters read the matrix of orientation 0 through GetT11
    /// to GetT33. Every other job returns the stored fields.
    /// </summary>
    public double GetR1() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT11(0);
        }
        return m_dR1;
    }
    public double GetR2() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT12(0);
        }
        return m_dR2;
    }
    public double GetR3() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT13(0);
        }
        return m_dR3;
    }
    public double GetR4() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT21(0);
        }
        return m_dR4;
    }
    public double GetR5() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT22(0);
        }
        return m_dR5;
    }
    public double GetR6() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT23(0);
        }
        return m_dR6;
    }
    public double GetR7() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT31(0);
        }
        return m_dR7;
    }
    public double GetR8() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT32(0);
        }
        return m_dR8;
    }
    public double GetR9() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT33(0);
        }
        return m_dR9;
    }
    /// <summary>
    /// The translation getters follow the same rule, taking the fourth column through GetT14,
    /// GetT24 and GetT34.
    /// </summary>
    public double GetTx() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT14(0);
        }
        return m_dTx;
    }
    public double GetTy() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT24(0);
        }
        return m_dTy;
    }
    public double GetTz() {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR) {
            return GetT34(0);
        }
        return m_dTz;
    }
    /// <summary>
    /// Values are read in millimetres, and only for OPCM_UNIT_SIXDOFTR with an index from 0 to
    /// GetSize() minus 1. In every other case the result is 0, which cannot be told apart from a
    /// measured zero.
    /// </summary>
    public unsafe double GetTipVecX(int iIndex) {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR && iIndex >= 0 && iIndex < GetSize()) {
            return OrientationAt(iIndex)->getX(MathUtility.CoordinateUnit.MILLIMETERS);
        }
        return 0d;
    }
    public unsafe double GetTipVecY(int iIndex) {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR && iIndex >= 0 && iIndex < GetSize()) {
            return OrientationAt(iIndex)->getY(MathUtility.CoordinateUnit.MILLIMETERS);
        }
        return 0d;
    }
    public unsafe double GetTipVecZ(int iIndex) {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR && iIndex >= 0 && iIndex < GetSize()) {
            return OrientationAt(iIndex)->getZ(MathUtility.CoordinateUnit.MILLIMETERS);
        }
        return 0d;
    }
    public unsafe double GetTipDiam(int iIndex) {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR && iIndex >= 0 && iIndex < GetSize()) {
            return OrientationAt(iIndex)->getDiameter(MathUtility.CoordinateUnit.MILLIMETERS);
        }
        return 0d;
    }
    /// <summary>
    /// Number of 232-byte orientation records between the start and end addresses.
    /// </summary>
    public unsafe int GetSize() {
        return VectorCount(m_Orientations, 232);
    }
    /// <summary>
    /// Clearing the camera ids does not serialise the message; the same holds for
    /// ClearExposureTimes.
    /// </summary>
    public unsafe void ClearCameraIds() {
        ClearVector(m_CameraIds);
    }
    public unsafe int GetCameraIdSize() {
        return VectorCount(m_CameraIds, 4);
    }
    /// <summary>
    /// Compares exactly against the identity matrix with zero translation, using the stored fields
    /// rather than the job-dependent getters. A near-identity transform that differs only by
    /// rounding therefore counts as not identity.
    /// </summary>
    public bool IsIdentityTransform() {
        return m_dR1 == 1d && m_dR2 == 0d && m_dR3 == 0d && m_dR4 == 0d && m_dR5 == 1d && m_dR6 == 0d && m_dR7 == 0d && m_dR8 == 0d && m_dR9 == 1d && m_dTx == 0d && m_dTy == 0d && m_dTz == 0d;
    }
    public unsafe int GetExposureTimesSize() {
        return VectorCount(m_iExposureTimes, 4);
    }
    public unsafe void ClearExposureTimes() {
        ClearVector(m_iExposureTimes);
    }
    /// <summary>
    /// Zeroes every transform field, including the diagonal, which gives an all-zero matrix rather
    /// than the identity. The lists are left as they are.
    /// </summary>
    public void InitVariables() {
        m_dR1 = 0d;
        m_dR2 = 0d;
        m_dR3 = 0d;
        m_dR4 = 0d;
        m_dR5 = 0d;
        m_dR6 = 0d;
        m_dR7 = 0d;
        m_dR8 = 0d;
        m_dR9 = 0d;
        m_dTx = 0d;
        m_dTy = 0d;
        m_dTz = 0d;
        m_Mode = 0;
    }
    public void SetMode(int mode) {
        m_Mode = mode;
        storeMessage();
    }
    public int GetMode() {
        return m_Mode;
    }
    /// <summary>
    /// Prepares for a new job by emptying all three lists and resetting the mode. It keeps the
    /// transform fields and does not serialise.
    /// </summary>
    public unsafe void Begin(CBrivonorMessage.JobId uiJob) {
        setJobId(uiJob);
        Native.ClearVector(m_Orientations);
        ClearVector(m_CameraIds);
        ClearVector(m_iExposureTimes);
        m_Mode = 0;
    }
    /// <summary>
    /// Returns a pointer into the list's own storage rather than a copy. Other jobs and
    /// out-of-range indexes get null.
    /// </summary>
    public unsafe CBrivonorOrientation* GetUnitOrientation(int iIndex) {
        if (GetJobId() == CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR && iIndex >= 0 && iIndex < GetSize()) {
            return OrientationAt(iIndex);
        }
        return null;
    }
    public static bool CanHandle(CBrivonorMessage.JobId jobId) {
        switch (jobId) {
        case CBrivonorMessage.JobId.OPCM_LED_SIXDOFTR:
        case CBrivonorMessage.JobId.OPCM_UNIT_SIXDOFTR:
        case CBrivonorMessage.JobId.OPCM_CAM_SIXDOFTR:
            return true;
        }
        return false;
    }
    /// <summary>
    /// The native lists are freed only on an explicit dispose, and the finally block makes base
    /// disposal run even if freeing throws.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing) {
            try {
                DeleteLists();
            } finally {
                base.Dispose(true);
            }
        } else {
            base.Dispose(false);
        }
    }
}
