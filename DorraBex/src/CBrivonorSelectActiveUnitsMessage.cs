public partial class CBrivonorSelectActiveUnitsMessage : CBrivonorMessage {
    private unsafe std.IntVector* m_iUnitIds;
    private unsafe std.IntVector* m_iProbeIds;
    private unsafe std.IntVector* m_iRefUnitId;
    /// <summary>
    /// Chooses the MGR_ACTIVE_UNITS_EX job and passes the three ids to AppendUnit. The
    /// parameterless constructor chooses MGR_ACTIVE_UNITS and appends nothing.
    /// </summary>
    public unsafe CBrivonorSelectActiveUnitsMessage(int iUnit, int iProbe, int iRefUnit) : base(CBrivonorMessage.Type.SelectedUnits) {
        CreateLists();
        setJobId(CBrivonorMessage.JobId.MGR_ACTIVE_UNITS_EX);
        AppendUnit(iUnit, iProbe, iRefUnit);
    }
    public unsafe CBrivonorSelectActiveUnitsMessage() : base(CBrivonorMessage.Type.SelectedUnits) {
        CreateLists();
        setJobId(CBrivonorMessage.JobId.MGR_ACTIVE_UNITS);
    }
    /// <summary>
    /// Allocates a 12-byte list header made of three 32-bit fields and zeroes them, so a new list
    /// reads as empty. A null allocation is returned as is.
    /// </summary>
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
    /// Empties a list by moving its end field back to its start. The storage behind it is not
    /// released here.
    /// </summary>
    private static unsafe void ClearVector(void* vector) {
        int* fields = (int*)vector;
        fields[1] = fields[0];
    }
    private unsafe void CreateLists() {
        m_iUnitIds = (std.IntVector*)NewEmptyVector();
        m_iProbeIds = (std.IntVector*)NewEmptyVector();
        m_iRefUnitId = (std.IntVector*)NewEmptyVector();
    }
    /// <summary>
    /// Each header goes to DestroyIntVector before its 12 bytes are freed. Null headers from a
    /// failed allocation are skipped.
    /// </summary>
    private unsafe void DeleteLists() {
        if (m_iUnitIds != null) {
            Native.DestroyIntVector(m_iUnitIds);
            Native.Delete(m_iUnitIds, 12u);
        }
        if (m_iProbeIds != null) {
            Native.DestroyIntVector(m_iProbeIds);
            Native.Delete(m_iProbeIds, 12u);
        }
        if (m_iRefUnitId != null) {
            Native.DestroyIntVector(m_iRefUnitId);
            Native.Delete(m_iRefUnitId, 12u);
        }
    }
    /// <summary>
    /// The single-id form passes a probe id of 1 to the two-argument overload.
    /// </summary>
    public void AppendUnit(int unitId) {
        AppendUnit(unitId, 1);
    }
    /// <summary>
    /// The count is the byte distance from start to end divided by 4, the size of one int. For
    /// example, fields 1000 and 1012 give 3 units. Only the unit id list is measured.
    /// </summary>
    public unsafe uint GetNumberOfUnits() {
        int* fields = (int*)m_iUnitIds;
        return (uint)((fields[1] - fields[0]) / 4);
    }
    /// <summary>
    /// Clears all three lists together. Pass true to serialise at once; otherwise the stored form
    /// keeps the old contents until the next store.
    /// </summary>
    public unsafe void Reset(bool store) {
        ClearVector(m_iUnitIds);
        ClearVector(m_iProbeIds);
        ClearVector(m_iRefUnitId);
        if (store) {
            storeMessage();
        }
    }
    public void Reset() {
        Reset(false);
    }
    /// <summary>
    /// Copies rhs's three lists into this object's own headers and skips copying onto itself. The
    /// stored form is not refreshed here.
    /// </summary>
    public unsafe void Set(CBrivonorSelectActiveUnitsMessage rhs) {
        if (this != rhs) {
            Native.AssignIntVector(m_iUnitIds, rhs.m_iUnitIds);
            Native.AssignIntVector(m_iProbeIds, rhs.m_iProbeIds);
            Native.AssignIntVector(m_iRefUnitId, rhs.m_iRefUnitId);
        }
    }
    /// <summary>
    /// Returns the internal header rather than a copy. It stays owned by this message and is freed
    /// when the message is disposed.
    /// </summary>
    public unsafe std.IntVector* GetUnitIds() {
        return m_iUnitIds;
    }
    public unsafe std.IntVector* GetProbeIds() {
        return m_iProbeIds;
    }
    public unsafe std.IntVector* GetRefUnitIds() {
        return m_iRefUnitId;
    }
    public static bool CanHandle(CBrivonorMessage.JobId jobId) {
        switch (jobId) {
        case CBrivonorMessage.JobId.MGR_ACTIVE_UNITS:
        case CBrivonorMessage.JobId.MGR_ACTIVE_UNITS_EX:
            return true;
        }
        return false;
    }
    protected override unsafe void storeMessage() {
        BeginStore();
        StoreVector(m_iUnitIds);
        StoreVector(m_iProbeIds);
        StoreVector(m_iRefUnitId);
        EndStore();
    }
    protected override unsafe void scanMessage() {
        if (!BeginScan()) {
            return;
        }
        ScanVector(m_iUnitIds);
        ScanVector(m_iProbeIds);
        ScanVector(m_iRefUnitId);
    }
    /// <summary>
    /// Native lists are freed only on an explicit dispose. The finally block makes base disposal
    /// run even if freeing throws.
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
