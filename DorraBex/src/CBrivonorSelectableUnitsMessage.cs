public partial class CBrivonorSelectableUnitsMessage : CBrivonorMessage {
    /// <summary>
    /// CreateLists points each list field and its Tmp twin at the same header. DeleteLists frees
    /// the lists through the twins.
    /// </summary>
    private unsafe std.vector<std.IntVector>* m_iPenProbeList;
    private unsafe std.vector<std.IntVector>* m_iPenProbeListTmp;
    private unsafe std.IntVector* m_iWiFiList;
    private unsafe std.IntVector* m_iWiFiListTmp;
    private unsafe std.vector<std.basic_string>* m_sProductTypeList;
    private unsafe std.vector<std.basic_string>* m_sProductTypeListTmp;
    private unsafe std.IntVector* m_iFlexiblePenList;
    private unsafe std.IntVector* m_iFlexiblePenListTmp;
    private unsafe std.IntVector* m_iUnitTypeList;
    private unsafe std.IntVector* m_iUnitTypeListTmp;
    public unsafe CBrivonorSelectableUnitsMessage(CBrivonorMessage.JobId jobId) : base(CBrivonorMessage.Type.SelectableUnits) {
        CreateLists();
        setJobId(jobId);
    }
    public unsafe CBrivonorSelectableUnitsMessage() : base(CBrivonorMessage.Type.SelectableUnits) {
        CreateLists();
        setJobId(CBrivonorMessage.JobId.MGR_SELECTABLE_PROBEPENS);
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
    /// Divides the byte distance from start to end by the element size. Pen-probe entries are
    /// 12-byte nested list headers, product types are 24-byte string objects and ints are 4 bytes.
    /// Addresses are read from 32-bit fields.
    /// </summary>
    private static unsafe int VectorCount(void* vector, int elementSize) {
        int* fields = (int*)vector;
        return (fields[1] - fields[0]) / elementSize;
    }
    private static unsafe void ClearVector(void* vector) {
        int* fields = (int*)vector;
        fields[1] = fields[0];
    }
    /// <summary>
    /// Returns the characters of a 24-byte string object. When its sixth int field is 16 or more,
    /// the characters are at the address held in its first field; otherwise they sit inside the
    /// object itself.
    /// </summary>
    private static unsafe sbyte* GetStringData(void* str) {
        int* fields = (int*)str;
        if ((uint)fields[5] >= 16u) {
            return (sbyte*)fields[0];
        }
        return (sbyte*)str;
    }
    private unsafe void CreateLists() {
        m_iPenProbeList = m_iPenProbeListTmp = (std.vector<std.IntVector>*)NewEmptyVector();
        m_iWiFiList = m_iWiFiListTmp = (std.IntVector*)NewEmptyVector();
        m_sProductTypeList = m_sProductTypeListTmp = (std.vector<std.basic_string>*)NewEmptyVector();
        m_iFlexiblePenList = m_iFlexiblePenListTmp = (std.IntVector*)NewEmptyVector();
        m_iUnitTypeList = m_iUnitTypeListTmp = (std.IntVector*)NewEmptyVector();
    }
    /// <summary>
    /// Each list is freed through its Tmp twin. The release call matches the element kind:
    /// DestroyVectorOfVectors for pen-probe lists and DestroyStringVector for product types.
    /// </summary>
    private unsafe void DeleteLists() {
        if (m_iPenProbeListTmp != null) {
            Native.DestroyVectorOfVectors(m_iPenProbeListTmp);
            Native.Delete(m_iPenProbeListTmp, 12u);
        }
        if (m_iWiFiListTmp != null) {
            Native.DestroyIntVector(m_iWiFiListTmp);
            Native.Delete(m_iWiFiListTmp, 12u);
        }
        if (m_sProductTypeListTmp != null) {
            Native.DestroyStringVector(m_sProductTypeListTmp);
            Native.Delete(m_sProductTypeListTmp, 12u);
        }
        if (m_iFlexiblePenListTmp != null) {
            Native.DestroyIntVector(m_iFlexiblePenListTmp);
            Native.Delete(m_iFlexiblePenListTmp, 12u);
        }
        if (m_iUnitTypeListTmp != null) {
            Native.DestroyIntVector(m_iUnitTypeListTmp);
            Native.Delete(m_iUnitTypeListTmp, 12u);
        }
    }
    /// <summary>
    /// Reads the characters out of the string object returned by GetMessageString, not out of any
    /// of the lists.
    /// </summary>
    public unsafe sbyte* GetSelectableUnits() {
        return GetStringData(GetMessageString());
    }
    /// <summary>
    /// Pens and units are both counted as pen-probe entries, so GetNumPens and GetNumUnits always
    /// return the same value.
    /// </summary>
    public unsafe int GetNumPens() {
        return VectorCount(m_iPenProbeList, 12);
    }
    public unsafe int GetNumUnits() {
        return VectorCount(m_iPenProbeList, 12);
    }
    /// <summary>
    /// Product type strings lie back to back from the list's start address, so index 2 reads the
    /// object at start plus 48. An index outside 0 to count minus 1 returns null.
    /// </summary>
    public unsafe sbyte* GetProductTypeStr(int iPenIndex) {
        if (iPenIndex >= 0 && iPenIndex < VectorCount(m_sProductTypeList, 24)) {
            byte* first = (byte*)((int*)m_sProductTypeList)[0];
            return GetStringData(first + iPenIndex * 24);
        }
        return null;
    }
    /// <summary>
    /// Units and pens share one index, so this forwards to GetPen.
    /// </summary>
    public int GetUnit(int iUnit) {
        return GetPen(iUnit);
    }
    /// <summary>
    /// Only the pen-probe list is emptied before the message is stored. The WiFi, product type,
    /// flexible pen and unit type lists keep their contents.
    /// </summary>
    public unsafe void Begin(CBrivonorMessage.JobId jobId) {
        setJobId(jobId);
        // Each pen-probe entry is itself a 12-byte list, and it is emptied in place before the
        // outer list is cleared. The message is stored even when the list was already empty.
        if (VectorCount(m_iPenProbeList, 12) != 0) {
            for (int n = 0; n < VectorCount(m_iPenProbeList, 12); n++) {
                byte* first = (byte*)((int*)m_iPenProbeList)[0];
                ClearVector(first + n * 12);
            }
            Native.ClearVectorOfVectors(m_iPenProbeList);
        }
        storeMessage();
    }
    /// <summary>
    /// Ten selectable job ids are accepted. The parameterless constructor uses
    /// MGR_SELECTABLE_PROBEPENS, one of them.
    /// </summary>
    public static bool CanHandle(CBrivonorMessage.JobId jobId) {
        switch (jobId) {
        case CBrivonorMessage.JobId.MGR_SELECTABLE_LEDUNITS:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_BARS:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_PENS:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_AHPPENS:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_TIPS:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_PROBEPENS:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_PEN_COLS:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_LEDBOXES:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_CALIBPLATES:
        case CBrivonorMessage.JobId.MGR_SELECTABLE_LEDS:
            return true;
        }
        return false;
    }
    /// <summary>
    /// Each pen's probe list and each product type follow their count. Scanning refills the lists
    /// in place, so each Tmp twin stays on its block.
    /// </summary>
    protected override unsafe void storeMessage() {
        BeginStore();
        Store(VectorCount(m_iPenProbeList, 12));
        for (int n = 0; n < VectorCount(m_iPenProbeList, 12); n++) {
            StoreVector((byte*)((int*)m_iPenProbeList)[0] + n * 12);
        }
        // These lists are written between and after the counted sections, in the same positions
        // scanMessage reads them from.
        StoreVector(m_iWiFiList);
        Store(VectorCount(m_sProductTypeList, 24));
        for (int n = 0; n < VectorCount(m_sProductTypeList, 24); n++) {
            Store(Native.MarshalAsString((byte*)((int*)m_sProductTypeList)[0] + n * 24));
        }
        StoreVector(m_iFlexiblePenList);
        StoreVector(m_iUnitTypeList);
        EndStore();
    }
    protected override unsafe void scanMessage() {
        if (!BeginScan()) {
            return;
        }
        // Empties the outer list before the count is read, so scanning replaces the entries rather
        // than appending to them.
        Native.ClearVectorOfVectors(m_iPenProbeList);
        for (int n = ScanInt(); n > 0; n--) {
            // Passes (count + 1) × 12 to Resize and then scans into the entry that begins 12 bytes
            // before the end address. Starting from empty, three entries grow the list to 12, 24
            // and then 36 bytes.
            Native.Resize(m_iPenProbeList, (VectorCount(m_iPenProbeList, 12) + 1) * 12);
            ScanVector((byte*)((int*)m_iPenProbeList)[1] - 12);
        }
        ScanVector(m_iWiFiList);
        // Releases the old strings before the list is rebuilt from the scanned count.
        Native.DestroyStringVector(m_sProductTypeList);
        for (int n = ScanInt(); n > 0; n--) {
            Native.Resize(m_sProductTypeList, (VectorCount(m_sProductTypeList, 24) + 1) * 24);
            // Each scanned string is encoded as UTF-8 and copied into the newly added last object,
            // 24 bytes before the end. The byte array is pinned only for that copy.
            byte[] text = System.Text.Encoding.UTF8.GetBytes(ScanString());
            fixed (byte* p = text) {
                Native.AssignString((byte*)((int*)m_sProductTypeList)[1] - 24, p, text.Length);
            }
        }
        ScanVector(m_iFlexiblePenList);
        ScanVector(m_iUnitTypeList);
    }
    /// <summary>
    /// The native lists are freed only on an explicit dispose, and base disposal still runs if
    /// freeing throws.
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
