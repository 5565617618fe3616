/*
 * Holds LED measurement data for one LED-type message in native std::vector buffers: flat X, Y, Z
 * and id lists for single-unit jobs, and 304-byte per-unit records for the three multi-unit jobs.
 * Every constructor allocates eight empty vectors, runs Init to reset state, fills what its
 * arguments provide and sets a job id. Three of the five constructors then call storeMessage.
 * Getters read each vector's start and end words directly, and setters change one field and then
 * call storeMessage. Dispose frees the vectors through the Tmp copies of their pointers.
 */
using std;
using System;
using System.Runtime.ExceptionServices;

public partial class CMnsLEDMessage : CMnsMessage
{
    /// <summary>
    /// Set to -1 by Init; only the (jobId, Mode, Cameras) constructor assigns another value.
    /// </summary>
    private int m_Mode;

    /// <summary>
    /// Camera count given by the three-argument constructor; Init resets it to 0.
    /// </summary>
    private int m_Cameras;

    /// <summary>
    /// Each vector pointer refers to a 12-byte native block whose first word is the start address
    /// and second the end address; element counts come from the difference of these two words.
    /// </summary>
    private unsafe std.vector<double>* m_dLedX;

    /// <summary>
    /// The Tmp fields copy the pointers at construction, and ReleaseNativeData frees through these
    /// copies rather than the main fields.
    /// </summary>
    private unsafe std.vector<double>* m_dLedXTmp;

    private unsafe std.vector<double>* m_dLedY;

    private unsafe std.vector<double>* m_dLedYTmp;

    private unsafe std.vector<double>* m_dLedZ;

    private unsafe std.vector<double>* m_dLedZTmp;

    private unsafe std.vector<int>* m_iId;

    private unsafe std.vector<int>* m_iIdTmp;

    /// <summary>
    /// m_iExposure and m_iCameraId are allocated and emptied like the others, but none of the
    /// constructors here fills them.
    /// </summary>
    private unsafe std.vector<int>* m_iExposure;

    private unsafe std.vector<int>* m_iExposureTmp;

    private unsafe std.vector<int>* m_iCameraId;

    private unsafe std.vector<int>* m_iCameraIdTmp;

    private unsafe std.vector<int>* m_iUnitId;

    private unsafe std.vector<int>* m_iUnitIdTmp;

    private long m_lliTimeStamp;

    private long m_lliTimeStamp2;

    private int m_iExposureTime;

    private int m_iExposureTime2;

    private double m_dSigma;

    /// <summary>
    /// Each element is a 304-byte record: sigma at offset 8, LED count at 16, X, Y and Z doubles
    /// from 24, 104 and 184, and int ids from 264.
    /// </summary>
    private unsafe std.vector<CMnsLedData>* m_LedUnits;

    private unsafe std.vector<CMnsLedData>* m_LedUnitsTmp;

    /// <summary>
    /// Builds an OPCM_CALIB_UNIT message by copying the caller's LED ids, coordinates and unit ids
    /// into the freshly allocated vectors, then storing the message.
    /// </summary>
    public unsafe CMnsLEDMessage(std.vector<int>* ledId, std.vector<double>* x, std.vector<double>* y, std.vector<double>* z, std.vector<int>* unitId)
        : base(CMnsMessage.Type.LED)
    {
        m_dLedX = (std.vector<double>*)NewEmptyVector();
        m_dLedXTmp = m_dLedX;
        m_dLedY = (std.vector<double>*)NewEmptyVector();
        m_dLedYTmp = m_dLedY;
        m_dLedZ = (std.vector<double>*)NewEmptyVector();
        m_dLedZTmp = m_dLedZ;
        m_iId = (std.vector<int>*)NewEmptyVector();
        m_iIdTmp = m_iId;
        m_iExposure = (std.vector<int>*)NewEmptyVector();
        m_iExposureTmp = m_iExposure;
        m_iCameraId = (std.vector<int>*)NewEmptyVector();
        m_iCameraIdTmp = m_iCameraId;
        m_iUnitId = (std.vector<int>*)NewEmptyVector();
        m_iUnitIdTmp = m_iUnitId;
        m_LedUnits = (std.vector<CMnsLedData>*)NewEmptyVector();
        m_LedUnitsTmp = m_LedUnits;
        // Stays false until the body finishes; if Init, a copy or storeMessage throws, the finally
        // block runs base disposal before the exception propagates.
        bool disposing_ = false;
        try
        {
            Init();
            // Skips the copy when the source is this object's own vector; otherwise copies the
            // range from the source's start word to its end word.
            if (m_dLedX != x)
            {
                Native.AssignDoubleRange(m_dLedX, *(int*)x, *(int*)((nint)x + 4));
            }
            if (m_dLedY != y)
            {
                Native.AssignDoubleRange(m_dLedY, *(int*)y, *(int*)((nint)y + 4));
            }
            if (m_dLedZ != z)
            {
                Native.AssignDoubleRange(m_dLedZ, *(int*)z, *(int*)((nint)z + 4));
            }
            if (m_iId != ledId)
            {
                Native.AssignIntRange(m_iId, *(int*)ledId, *(int*)((nint)ledId + 4));
            }
            if (m_iUnitId != unitId)
            {
                Native.AssignIntRange(m_iUnitId, *(int*)unitId, *(int*)((nint)unitId + 4));
            }
            setJobId(CMnsMessage.JobId.OPCM_CALIB_UNIT);
            storeMessage();
            disposing_ = true;
        }
        finally
        {
            if (!disposing_)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Same as above but without unit ids, tagged OPCR_MULTILED, and filled by whole-vector
    /// assignment instead of a start/end range copy.
    /// </summary>
    public unsafe CMnsLEDMessage(std.vector<int>* ledId, std.vector<double>* x, std.vector<double>* y, std.vector<double>* z)
        : base(CMnsMessage.Type.LED)
    {
        m_dLedX = (std.vector<double>*)NewEmptyVector();
        m_dLedXTmp = m_dLedX;
        m_dLedY = (std.vector<double>*)NewEmptyVector();
        m_dLedYTmp = m_dLedY;
        m_dLedZ = (std.vector<double>*)NewEmptyVector();
        m_dLedZTmp = m_dLedZ;
        m_iId = (std.vector<int>*)NewEmptyVector();
        m_iIdTmp = m_iId;
        m_iExposure = (std.vector<int>*)NewEmptyVector();
        m_iExposureTmp = m_iExposure;
        m_iCameraId = (std.vector<int>*)NewEmptyVector();
        m_iCameraIdTmp = m_iCameraId;
        m_iUnitId = (std.vector<int>*)NewEmptyVector();
        m_iUnitIdTmp = m_iUnitId;
        m_LedUnits = (std.vector<CMnsLedData>*)NewEmptyVector();
        m_LedUnitsTmp = m_LedUnits;
        bool disposing_ = false;
        try
        {
            Init();
            Native.AssignDoubleVector(m_dLedX, x);
            Native.AssignDoubleVector(m_dLedY, y);
            Native.AssignDoubleVector(m_dLedZ, z);
            Native.AssignIntVector(m_iId, ledId);
            setJobId(CMnsMessage.JobId.OPCR_MULTILED);
            storeMessage();
            disposing_ = true;
        }
        finally
        {
            if (!disposing_)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Creates a message without LED data for the given job, overwriting Init's defaults of -1 and
    /// 0 with the mode and camera count, then stores it.
    /// </summary>
    public unsafe CMnsLEDMessage(CMnsMessage.JobId jobId, int Mode, int Cameras)
        : base(CMnsMessage.Type.LED)
    {
        m_dLedX = (std.vector<double>*)NewEmptyVector();
        m_dLedXTmp = m_dLedX;
        m_dLedY = (std.vector<double>*)NewEmptyVector();
        m_dLedYTmp = m_dLedY;
        m_dLedZ = (std.vector<double>*)NewEmptyVector();
        m_dLedZTmp = m_dLedZ;
        m_iId = (std.vector<int>*)NewEmptyVector();
        m_iIdTmp = m_iId;
        m_iExposure = (std.vector<int>*)NewEmptyVector();
        m_iExposureTmp = m_iExposure;
        m_iCameraId = (std.vector<int>*)NewEmptyVector();
        m_iCameraIdTmp = m_iCameraId;
        m_iUnitId = (std.vector<int>*)NewEmptyVector();
        m_iUnitIdTmp = m_iUnitId;
        m_LedUnits = (std.vector<CMnsLedData>*)NewEmptyVector();
        m_LedUnitsTmp = m_LedUnits;
        bool disposing_ = false;
        try
        {
            Init();
            m_Mode = Mode;
            m_Cameras = Cameras;
            setJobId(jobId);
            storeMessage();
            disposing_ = true;
        }
        finally
        {
            if (!disposing_)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Only sets the job id; storeMessage is not called here.
    /// </summary>
    public unsafe CMnsLEDMessage(CMnsMessage.JobId jobId)
        : base(CMnsMessage.Type.LED)
    {
        m_dLedX = (std.vector<double>*)NewEmptyVector();
        m_dLedXTmp = m_dLedX;
        m_dLedY = (std.vector<double>*)NewEmptyVector();
        m_dLedYTmp = m_dLedY;
        m_dLedZ = (std.vector<double>*)NewEmptyVector();
        m_dLedZTmp = m_dLedZ;
        m_iId = (std.vector<int>*)NewEmptyVector();
        m_iIdTmp = m_iId;
        m_iExposure = (std.vector<int>*)NewEmptyVector();
        m_iExposureTmp = m_iExposure;
        m_iCameraId = (std.vector<int>*)NewEmptyVector();
        m_iCameraIdTmp = m_iCameraId;
        m_iUnitId = (std.vector<int>*)NewEmptyVector();
        m_iUnitIdTmp = m_iUnitId;
        m_LedUnits = (std.vector<CMnsLedData>*)NewEmptyVector();
        m_LedUnitsTmp = m_LedUnits;
        bool disposing_ = false;
        try
        {
            Init();
            setJobId(jobId);
            disposing_ = true;
        }
        finally
        {
            if (!disposing_)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Defaults to OPCR_MULTILED and, like the jobId-only overload, does not call storeMessage.
    /// </summary>
    public unsafe CMnsLEDMessage()
        : base(CMnsMessage.Type.LED)
    {
        m_dLedX = (std.vector<double>*)NewEmptyVector();
        m_dLedXTmp = m_dLedX;
        m_dLedY = (std.vector<double>*)NewEmptyVector();
        m_dLedYTmp = m_dLedY;
        m_dLedZ = (std.vector<double>*)NewEmptyVector();
        m_dLedZTmp = m_dLedZ;
        m_iId = (std.vector<int>*)NewEmptyVector();
        m_iIdTmp = m_iId;
        m_iExposure = (std.vector<int>*)NewEmptyVector();
        m_iExposureTmp = m_iExposure;
        m_iCameraId = (std.vector<int>*)NewEmptyVector();
        m_iCameraIdTmp = m_iCameraId;
        m_iUnitId = (std.vector<int>*)NewEmptyVector();
        m_iUnitIdTmp = m_iUnitId;
        m_LedUnits = (std.vector<CMnsLedData>*)NewEmptyVector();
        m_LedUnitsTmp = m_LedUnits;
        bool disposing_ = false;
        try
        {
            Init();
            setJobId(CMnsMessage.JobId.OPCR_MULTILED);
            disposing_ = true;
        }
        finally
        {
            if (!disposing_)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Allocates 12 bytes and zeroes all three words, so start and end are equal and the vector has
    /// length zero; if the allocation returns null, null is returned unchanged.
    /// </summary>
    private static unsafe void* NewEmptyVector()
    {
        int* vector = (int*)Native.New(12u);
        if (vector != null)
        {
            vector[0] = 0;
            vector[1] = 0;
            vector[2] = 0;
        }
        return vector;
    }

    /// <summary>
    /// Destroys each vector's elements and then frees its 12-byte block, skipping any null pointer;
    /// the unit-record vector goes through the generic DestroyVector.
    /// </summary>
    private unsafe void ReleaseNativeData()
    {
        if (m_dLedXTmp != null)
        {
            Native.DestroyDoubleVector(m_dLedXTmp);
            Native.Delete(m_dLedXTmp, 12u);
        }
        if (m_dLedYTmp != null)
        {
            Native.DestroyDoubleVector(m_dLedYTmp);
            Native.Delete(m_dLedYTmp, 12u);
        }
        if (m_dLedZTmp != null)
        {
            Native.DestroyDoubleVector(m_dLedZTmp);
            Native.Delete(m_dLedZTmp, 12u);
        }
        if (m_iCameraIdTmp != null)
        {
            Native.DestroyIntVector(m_iCameraIdTmp);
            Native.Delete(m_iCameraIdTmp, 12u);
        }
        if (m_iExposureTmp != null)
        {
            Native.DestroyIntVector(m_iExposureTmp);
            Native.Delete(m_iExposureTmp, 12u);
        }
        if (m_iIdTmp != null)
        {
            Native.DestroyIntVector(m_iIdTmp);
            Native.Delete(m_iIdTmp, 12u);
        }
        if (m_iUnitIdTmp != null)
        {
            Native.DestroyIntVector(m_iUnitIdTmp);
            Native.Delete(m_iUnitIdTmp, 12u);
        }
        if (m_LedUnitsTmp != null)
        {
            Native.DestroyVector(m_LedUnitsTmp);
            Native.Delete(m_LedUnitsTmp, 12u);
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        // With disposing true, native buffers are freed first and base disposal still runs if
        // freeing throws; the false path calls only the base.
        if (disposing)
        {
            try
            {
                ReleaseNativeData();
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

    /// <summary>
    /// Counts ints in m_iId as (end − start) &gt;&gt; 2; for example, addresses 0x1000 and 0x1010
    /// give 16 bytes, so 4 LEDs. Multi-unit records are not counted here.
    /// </summary>
    public unsafe int GetNoLeds()
    {
        return (*(int*)((nint)m_iId + 4) - *(int*)m_iId) >> 2;
    }

    /// <summary>
    /// Returns the X of one LED in one unit record, or 0.0 when the job is not multi-unit, the unit
    /// index is out of range or the LED index is outside that record's count.
    /// </summary>
    public unsafe double GetLedX(int iUnitIndex, int iLedIndex)
    {
        int numUnits = GetNumUnits();
        if (iUnitIndex >= 0 && iUnitIndex < numUnits)
        {
            // Byte offset of the record within the vector storage; for example, unit 2 starts 608
            // bytes after the storage start.
            int offset = iUnitIndex * 304;
            // Guards against a zero record address before it is dereferenced.
            if (*(int*)m_LedUnits + offset != 0)
            {
                // Repeats the count check before forming the pointer; once the earlier check has
                // passed, this always yields the record address.
                CMnsLedData* ptr = ((GetNumUnits() > iUnitIndex) ? (CMnsLedData*)(*(int*)m_LedUnits + offset) : null);
                // The LED count is an int at record offset 16; a negative or too-large LED index
                // returns 0.0.
                if (iLedIndex >= 0 && iLedIndex < *(int*)((nint)ptr + 16))
                {
                    // X doubles begin at record offset 24, so LED 3 of unit 2 is read at start +
                    // 608 + 24 + 24.
                    return *(double*)((nint)ptr + 24 + iLedIndex * 8);
                }
                return 0.0;
            }
        }
        return 0.0;
    }

    public unsafe double GetLedY(int iUnitIndex, int iLedIndex)
    {
        int numUnits = GetNumUnits();
        if (iUnitIndex >= 0 && iUnitIndex < numUnits)
        {
            int offset = iUnitIndex * 304;
            if (*(int*)m_LedUnits + offset != 0)
            {
                CMnsLedData* ptr = ((GetNumUnits() > iUnitIndex) ? (CMnsLedData*)(*(int*)m_LedUnits + offset) : null);
                if (iLedIndex >= 0 && iLedIndex < *(int*)((nint)ptr + 16))
                {
                    // Y doubles begin at offset 104, 80 bytes after the X array.
                    return *(double*)((nint)ptr + 104 + iLedIndex * 8);
                }
                return 0.0;
            }
        }
        return 0.0;
    }

    public unsafe double GetLedZ(int iUnitIndex, int iLedIndex)
    {
        int numUnits = GetNumUnits();
        if (iUnitIndex >= 0 && iUnitIndex < numUnits)
        {
            int offset = iUnitIndex * 304;
            if (*(int*)m_LedUnits + offset != 0)
            {
                CMnsLedData* ptr = ((GetNumUnits() > iUnitIndex) ? (CMnsLedData*)(*(int*)m_LedUnits + offset) : null);
                if (iLedIndex >= 0 && iLedIndex < *(int*)((nint)ptr + 16))
                {
                    // Z doubles begin at offset 184, 80 bytes after the Y array.
                    return *(double*)((nint)ptr + 184 + iLedIndex * 8);
                }
                return 0.0;
            }
        }
        return 0.0;
    }

    /// <summary>
    /// Same lookup as GetLedX, but it reads 4-byte ints from offset 264 and returns -1 instead of
    /// 0.0 on any miss.
    /// </summary>
    public unsafe int GetLedId(int iUnitIndex, int iLedIndex)
    {
        int numUnits = GetNumUnits();
        if (iUnitIndex >= 0 && iUnitIndex < numUnits)
        {
            int offset = iUnitIndex * 304;
            if (*(int*)m_LedUnits + offset != 0)
            {
                CMnsLedData* ptr = ((GetNumUnits() > iUnitIndex) ? (CMnsLedData*)(*(int*)m_LedUnits + offset) : null);
                if (iLedIndex >= 0 && iLedIndex < *(int*)((nint)ptr + 16))
                {
                    return *(int*)((nint)ptr + 264 + iLedIndex * 4);
                }
                return -1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Delegates to the indexed overload with index 0.
    /// </summary>
    public int GetUnitId()
    {
        return GetUnitId(0);
    }

    public int GetMode()
    {
        return m_Mode;
    }

    /// <summary>
    /// Calls storeMessage again, the same step each setter runs after changing its field.
    /// </summary>
    public void UpdateMessage()
    {
        storeMessage();
    }

    /// <summary>
    /// True for the thirteen job ids listed, which include the three multi-unit ids that
    /// GetNumUnits checks.
    /// </summary>
    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        switch (jobId)
        {
            case CMnsMessage.JobId.OPCM_LED_COORD:
            case CMnsMessage.JobId.OPCR_SOLOPENLED:
            case CMnsMessage.JobId.OPCR_MULTILED:
            case CMnsMessage.JobId.OPCR_MULTILED3D:
            case CMnsMessage.JobId.OPCR_MULTILED2D:
            case CMnsMessage.JobId.OPCR_MULTILED2DCAL:
            case CMnsMessage.JobId.OPCR_MULTILEDNOM:
            case CMnsMessage.JobId.OPCC_LEDCOMP:
            case CMnsMessage.JobId.OPCT_LEDCOMP:
            case CMnsMessage.JobId.OPCM_CALIB_UNIT:
            case CMnsMessage.JobId.MSG_MULTI_UNITS_LED_MEAS:
            case CMnsMessage.JobId.MSG_MULTI_UNITS_NOM:
            case CMnsMessage.JobId.MSG_MULTI_UNITS_NOMPI:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Resets the scalar fields and empties each flat vector by setting its end word equal to its
    /// start word, which keeps the allocation. The vectors must already be allocated, so every
    /// constructor calls this right after allocating them. Unit records are emptied through
    /// ClearVector.
    /// </summary>
    public unsafe void Init()
    {
        m_Mode = -1;
        m_Cameras = 0;
        (*(int*)((nint)m_dLedX + 4)) = (*(int*)m_dLedX);
        (*(int*)((nint)m_dLedY + 4)) = (*(int*)m_dLedY);
        (*(int*)((nint)m_dLedZ + 4)) = (*(int*)m_dLedZ);
        (*(int*)((nint)m_iId + 4)) = (*(int*)m_iId);
        (*(int*)((nint)m_iExposure + 4)) = (*(int*)m_iExposure);
        (*(int*)((nint)m_iCameraId + 4)) = (*(int*)m_iCameraId);
        (*(int*)((nint)m_iUnitId + 4)) = (*(int*)m_iUnitId);
        Native.ClearVector(m_LedUnits);
        m_lliTimeStamp = 0L;
        m_lliTimeStamp2 = 0L;
        m_iExposureTime = 0;
        m_iExposureTime2 = 0;
        m_dSigma = 0.0;
    }

    public long GetTimeStamp()
    {
        return m_lliTimeStamp;
    }

    public long GetTimeStamp2()
    {
        return m_lliTimeStamp2;
    }

    /// <summary>
    /// Each setter here calls storeMessage right after assigning, so setting several fields stores
    /// once per call.
    /// </summary>
    public void SetTimeStamp(long lliTimeStamp)
    {
        m_lliTimeStamp = lliTimeStamp;
        storeMessage();
    }

    public void SetTimeStamp2(long lliTimeStamp)
    {
        m_lliTimeStamp2 = lliTimeStamp;
        storeMessage();
    }

    public int GetExpTime()
    {
        return m_iExposureTime;
    }

    public int GetExpTime2()
    {
        return m_iExposureTime2;
    }

    public double GetSigma()
    {
        return m_dSigma;
    }

    public void SetExpTime(int iExpTime)
    {
        m_iExposureTime = iExpTime;
        storeMessage();
    }

    public void SetExpTime2(int iExpTime)
    {
        m_iExposureTime2 = iExpTime;
        storeMessage();
    }

    public void SetSigma(double dSigma)
    {
        m_dSigma = dSigma;
        storeMessage();
    }

    /// <summary>
    /// Returns 0 for any job other than the three multi-unit ids, which makes every index-based
    /// unit getter return its miss value. Otherwise it divides the byte span by 304; for example,
    /// 912 bytes gives 3 units.
    /// </summary>
    public unsafe int GetNumUnits()
    {
        if (GetJobId() != CMnsMessage.JobId.MSG_MULTI_UNITS_LED_MEAS && GetJobId() != CMnsMessage.JobId.MSG_MULTI_UNITS_NOM && GetJobId() != CMnsMessage.JobId.MSG_MULTI_UNITS_NOMPI)
        {
            return 0;
        }
        return (*(int*)((nint)m_LedUnits + 4) - *(int*)m_LedUnits) / 304;
    }

    /// <summary>
    /// Returns the address of record i inside m_LedUnits storage, not a copy, or null when i is
    /// outside 0 to count − 1.
    /// </summary>
    public unsafe CMnsLedData* GetLedUnit(int i)
    {
        int numUnits = GetNumUnits();
        if (i >= 0 && i < numUnits)
        {
            return (CMnsLedData*)(i * 304 + *(int*)m_LedUnits);
        }
        return null;
    }

    /// <summary>
    /// Looks the record up by unit id rather than by index; sigma sits at record offset 8, and 0.0
    /// is returned when no record matches.
    /// </summary>
    public unsafe double GetSigmaFromUnitId(int iUnitId)
    {
        CMnsLedData* ptr = FindLedUnitFromUnitId(iUnitId);
        if (ptr != null)
        {
            return *(double*)((nint)ptr + 8);
        }
        return 0.0;
    }

    /// <summary>
    /// Counts ints in m_iCameraId the same way GetNoLeds counts ids.
    /// </summary>
    public unsafe int GetNumCameras()
    {
        return (*(int*)((nint)m_iCameraId + 4) - *(int*)m_iCameraId) >> 2;
    }

    /// <summary>
    /// Returns the record's LED count from offset 16, or -1 when no record has that unit id.
    /// </summary>
    public unsafe int GetNumLedsFromUnitId(int iUnitId)
    {
        CMnsLedData* ptr = FindLedUnitFromUnitId(iUnitId);
        if (ptr != null)
        {
            return *(int*)((nint)ptr + 16);
        }
        return -1;
    }

    /// <summary>
    /// Id lookups by unit id return -1 on a miss, while the coordinate variants below return 0.0.
    /// </summary>
    public unsafe int GetLedIdFromUnitId(int iUnitId, int iLedIndex)
    {
        CMnsLedData* ptr = FindLedUnitFromUnitId(iUnitId);
        if (ptr != null)
        {
            if (iLedIndex >= 0 && iLedIndex < *(int*)((nint)ptr + 16))
            {
                return *(int*)((nint)ptr + 264 + iLedIndex * 4);
            }
            return -1;
        }
        return -1;
    }

    public unsafe double GetLedXFromUnitId(int iUnitId, int iLedIndex)
    {
        CMnsLedData* ptr = FindLedUnitFromUnitId(iUnitId);
        if (ptr != null)
        {
            if (iLedIndex >= 0 && iLedIndex < *(int*)((nint)ptr + 16))
            {
                return *(double*)((nint)ptr + 24 + iLedIndex * 8);
            }
            return 0.0;
        }
        return 0.0;
    }

    public unsafe double GetLedYFromUnitId(int iUnitId, int iLedIndex)
    {
        CMnsLedData* ptr = FindLedUnitFromUnitId(iUnitId);
        if (ptr != null)
        {
            if (iLedIndex >= 0 && iLedIndex < *(int*)((nint)ptr + 16))
            {
                return *(double*)((nint)ptr + 104 + iLedIndex * 8);
            }
            return 0.0;
        }
        return 0.0;
    }

    public unsafe double GetLedZFromUnitId(int iUnitId, int iLedIndex)
    {
        CMnsLedData* ptr = FindLedUnitFromUnitId(iUnitId);
        if (ptr != null)
        {
            if (iLedIndex >= 0 && iLedIndex < *(int*)((nint)ptr + 16))
            {
                return *(double*)((nint)ptr + 184 + iLedIndex * 8);
            }
            return 0.0;
        }
        return 0.0;
    }
}
