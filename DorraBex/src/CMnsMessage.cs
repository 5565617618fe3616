global using CBrivonorMessage = DorraBex.CBrivonorMessage;
global using NativeString = std.basic_string;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Base of every message. A message is a job id, the socket it came from or goes to, and its
/// text: a native 24-byte string that the derived classes fill in storeMessage and read back in
/// scanMessage. The job id travels beside the text, never in it.
/// </summary>
public class CMnsMessage : IDisposable
{
    /// <summary>
    /// Our own numbering: the values only have to be distinct, sender and receiver share this
    /// library.
    /// </summary>
    public enum JobId
    {
        MGR_NONE,
        MGR_ACTIVE_UNITS, MGR_ACTIVE_UNITS_EX, MGR_CAMERA_ID, MGR_CAMERA_MODE, MGR_CONTINOUS_EXPOSE,
        MGR_CONTINOUS_IMAGE_EXPOSE, MGR_INDEPENDENT_CAMERA_EXPOSE, MGR_NOTIFICATIONS,
        MGR_RIGHTLEFT_HANDED_MODE, MGR_SIGNAL_LED, MGR_TRACKING_MODE,
        MGR_SELECTABLE_LEDUNITS, MGR_SELECTABLE_BARS, MGR_SELECTABLE_PENS, MGR_SELECTABLE_AHPPENS,
        MGR_SELECTABLE_TIPS, MGR_SELECTABLE_PROBEPENS, MGR_SELECTABLE_PEN_COLS, MGR_SELECTABLE_LEDBOXES,
        MGR_SELECTABLE_CALIBPLATES, MGR_SELECTABLE_LEDS,
        MSG_MULTI_UNITS_MEAS, MSG_MULTI_UNITS_LED_MEAS, MSG_MULTI_UNITS_NOM, MSG_MULTI_UNITS_NOMPI,
        MSG_SCAN_DATA_MEAS, MSG_SCAN_DATA_MEAS_SS,
        OBJ_CCENTROID, OBJ_CSYSTEM, OBJ_CWIFIUNITSTATUS, OBJ_CCAMERACONFIG, OBJ_MEASUREMENT,
        OBJ_CSTABILITYCONTROL,
        OPCC_LEDCOMP, OPCT_LEDCOMP,
        OPCM_PENCHD, OPCM_LEDUNITCHD, OPCM_BARCHD, OPCM_TIPCHD, OPCM_CALIBPLATECHD, OPCM_AHPCHD,
        OPCM_LEDCHD, OPCM_BIT_STATUS, OPCM_CALIB_UNIT, OPCM_CAM_SIXDOFTR, OPCM_LED_SIXDOFTR,
        OPCM_UNIT_SIXDOFTR, OPCM_CAM_UNIT_COORD, OPCM_UNIT_COORD, OPCM_UNIT_STATUS, OPCM_NOM_DIST,
        OPCM_START_TIME, OPCM_START_TIME_TXT, OPCM_UNITBUTTON, OPCM_DIACHD, OPCM_PEN_SELECT,
        OPCM_MASTER, OPCM_PARREQ, OPCM_EGDE_VEC, OPCM_EGDE_VECCOMP, OPCM_UMSCRD, OPCM_LED_COORD,
        OPCM_IMAGE_COORD,
        OPCR_CATCRD, OPCR_BIGPEN, OPCR_SINCAM, OPCR_IMAGE, OPCR_SOLOPENLED, OPCR_MULTILED,
        OPCR_MULTILED3D, OPCR_MULTILED2D, OPCR_MULTILED2DCAL, OPCR_MULTILEDNOM, OPCR_EXPOSURE,
        OPCR_BUTTON,
        OPC_SNDIMG, OPC_CAMERA, OPC_CAMERAPARAM, OPC_MNSERR, OPC_MNSTRACE, OPC_MNSINFO, OPC_MNSMSG,
    }

    public enum Type
    {
        Unknown, BIT, CameraID, Image, IndependentExpose, MasterMode, Pen, PenDiam, PenSelect, Request,
        RightLeftHanded, ScanData, SelectableUnits, SelectedUnit, SelectedUnits, SignalLedMessage,
        SixDofTr, StartTime, TrackingMode, UnitButton, UnitMeas, NomDist, UnitStatus,
        Camera, CameraMode, ContinousExpose, CsObject, Exposure, ExposureTime, ImageMeas, LED, Master,
    }

    private JobId m_JobId;
    private uint m_iSocketId;
    private unsafe std.basic_string* m_sMessage;
    private StringBuilder m_sStore;
    private string m_sScan;
    private int m_iScanPos;

    protected CMnsMessage() : this(Type.Unknown)
    {
    }

    /// <summary>
    /// The job id starts at the first one the class's CanHandle accepts, so a constructor that
    /// sets none still sends its message under a job id it can be received as.
    /// </summary>
    protected unsafe CMnsMessage(Type type)
    {
        m_JobId = DefaultJobId(GetType());
        m_sMessage = Native.NewString();
    }

    ~CMnsMessage()
    {
        Dispose(false);
    }

    public JobId GetJobId()
    {
        return m_JobId;
    }

    public void setJobId(JobId jobId)
    {
        m_JobId = jobId;
    }

    public void SetJobId(JobId jobId)
    {
        setJobId(jobId);
    }

    public uint GetSocketId()
    {
        return m_iSocketId;
    }

    public void SetSocketId(uint socketId)
    {
        m_iSocketId = socketId;
    }

    public unsafe std.basic_string* GetMessageString()
    {
        return m_sMessage;
    }

    protected virtual void storeMessage()
    {
    }

    protected virtual void scanMessage()
    {
    }

    /// <summary>
    /// Copies messageSize bytes into the message text and scans them into the fields.
    /// </summary>
    protected virtual unsafe void setMessage(byte* cpMessage, int messageSize)
    {
        setMessage(cpMessage, messageSize, true);
    }

    protected unsafe void setMessage(byte* cpMessage, int messageSize, bool scan)
    {
        Native.AssignString(m_sMessage, cpMessage, cpMessage == null ? 0 : messageSize);
        if (scan)
        {
            scanMessage();
        }
    }

    /// <summary>
    /// Takes a zero-terminated text.
    /// </summary>
    protected unsafe void setMessage(byte* cpMessage, bool scan)
    {
        int length = 0;
        while (cpMessage != null && cpMessage[length] != 0)
        {
            length++;
        }
        setMessage(cpMessage, length, scan);
    }

    protected unsafe void setMessage(std.basic_string* message)
    {
        setMessage(Native.StringData(message), Native.StringLength(message), false);
    }

    /// <summary>
    /// Messages without a binary part (only CBrivonorImageMessage has one) report none.
    /// </summary>
    public virtual long GetBinaryMessageSize()
    {
        return 0L;
    }

    public virtual unsafe byte* GetBinaryMessage()
    {
        return null;
    }

    #region Message text codec
    /*
     * storeMessage writes the fields into the text in order, scanMessage reads them back in the
     * same order:
     *     protected override void storeMessage() { BeginStore(); Store(m_iId); Store(m_dX); EndStore(); }
     *     protected override void scanMessage() { if (!BeginScan()) return; m_iId = ScanInt(); m_dX = ScanDouble(); }
     * BeginScan returns false for an empty text (a job sent without data), so the fields keep the
     * values the receiving constructor gave them.
     * Each value is followed by ';'. Integers (int, uint, long, enums cast to long) in invariant
     * decimal, doubles lossless ("G17", also NaN and infinities), bools as 1/0, strings with
     * '\' ';' and NUL escaped as "\\" "\;" "\0", byte arrays as base64, and native vectors
     * (12-byte headers, any element without pointers) as the base64 of their element bytes with
     * StoreVector/ScanVector, which refill the vector in place. The text never holds a NUL byte.
     * A value missing at the end of the text scans as 0, false, "" or an empty array.
     */

    protected void BeginStore()
    {
        m_sStore = new StringBuilder();
    }

    protected void Store(long value)
    {
        Put(value.ToString(CultureInfo.InvariantCulture));
    }

    protected void Store(double value)
    {
        Put(value.ToString("G17", CultureInfo.InvariantCulture));
    }

    protected void Store(bool value)
    {
        Put(value ? "1" : "0");
    }

    protected void Store(string value)
    {
        Put((value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace("\0", "\\0"));
    }

    protected void Store(byte[] value)
    {
        Put(Convert.ToBase64String(value ?? new byte[0]));
    }

    protected unsafe void StoreVector(void* vector)
    {
        Store(Native.VectorBytes(vector));
    }

    protected unsafe void EndStore()
    {
        byte[] text = Encoding.UTF8.GetBytes(m_sStore.ToString());
        m_sStore = null;
        fixed (byte* p = text)
        {
            setMessage(p, text.Length, false);
        }
    }

    private void Put(string value)
    {
        m_sStore.Append(value).Append(';');
    }

    protected unsafe bool BeginScan()
    {
        m_sScan = Native.MarshalAsString(m_sMessage);
        m_iScanPos = 0;
        return m_sScan.Length != 0;
    }

    protected string ScanString()
    {
        StringBuilder value = new StringBuilder();
        while (m_iScanPos < m_sScan.Length)
        {
            char c = m_sScan[m_iScanPos++];
            if (c == ';')
            {
                break;
            }
            if (c == '\\' && m_iScanPos < m_sScan.Length)
            {
                c = m_sScan[m_iScanPos++];
                if (c == '0')
                {
                    c = '\0';
                }
            }
            value.Append(c);
        }
        return value.ToString();
    }

    protected long ScanLong()
    {
        string value = ScanString();
        return value.Length == 0 ? 0L : long.Parse(value, CultureInfo.InvariantCulture);
    }

    protected int ScanInt()
    {
        return (int)ScanLong();
    }

    protected uint ScanUInt()
    {
        return (uint)ScanLong();
    }

    protected double ScanDouble()
    {
        string value = ScanString();
        return value.Length == 0 ? 0.0 : double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    protected bool ScanBool()
    {
        return ScanString() == "1";
    }

    protected byte[] ScanBytes()
    {
        return Convert.FromBase64String(ScanString());
    }

    protected unsafe void ScanVector(void* vector)
    {
        byte[] bytes = ScanBytes();
        fixed (byte* p = bytes)
        {
            Native.AssignBytes(vector, p, bytes.Length);
        }
    }
    #endregion

    #region Dispatch
    private class Handler
    {
        public System.Type m_Class;
        public Func<JobId, bool> m_CanHandle;
        public Func<CMnsMessage> m_Create;
    }

    private static Handler H<T>(Func<JobId, bool> canHandle) where T : CMnsMessage, new()
    {
        return H<T>(canHandle, () => new T());
    }

    private static Handler H<T>(Func<JobId, bool> canHandle, Func<CMnsMessage> create)
    {
        return new Handler { m_Class = typeof(T), m_CanHandle = canHandle, m_Create = create };
    }

    /// <summary>
    /// Every message class with its CanHandle. CBrivonorUnknownMessage accepts any job id, so it
    /// comes last.
    /// </summary>
    private static readonly Handler[] s_Handlers =
    {
        H<CMnsCameraMessage>(CMnsCameraMessage.CanHandle),
        H<CMnsCameraModeMessage>(CMnsCameraModeMessage.CanHandle),
        H<CMnsContinousExposeMessage>(CMnsContinousExposeMessage.CanHandle),
        H<CMnsCsObjectMessage>(CMnsCsObjectMessage.CanHandle),
        H<CMnsExposureMessage>(CMnsExposureMessage.CanHandle),
        H<CMnsExposureTimeMessage>(CMnsExposureTimeMessage.CanHandle),
        H<CMnsImageMeasMessage>(CMnsImageMeasMessage.CanHandle),
        H<CMnsLEDMessage>(CMnsLEDMessage.CanHandle),
        H<CMnsMasterMessage>(CMnsMasterMessage.CanHandle),
        H<CBrivonorBITMessage>(CBrivonorBITMessage.CanHandle),
        H<CBrivonorCameraIDMessage>(CBrivonorCameraIDMessage.CanHandle),
        H<CBrivonorImageMessage>(CBrivonorImageMessage.CanHandle),
        H<CBrivonorIndependentCameraExposeMessage>(CBrivonorIndependentCameraExposeMessage.CanHandle),
        H<CBrivonorMasterModeMessage>(CBrivonorMasterModeMessage.CanHandle),
        H<CBrivonorNomDistMessage>(CBrivonorNomDistMessage.CanHandle),
        H<CBrivonorNotificationBitsMessage>(CBrivonorNotificationBitsMessage.CanHandle),
        H<CBrivonorPenDiamMessage>(CBrivonorPenDiamMessage.CanHandle),
        H<CBrivonorPenMessage>(CBrivonorPenMessage.CanHandle),
        H<CBrivonorPenSelectMessage>(CBrivonorPenSelectMessage.CanHandle),
        H<CBrivonorRequestMessage>(CBrivonorRequestMessage.CanHandle),
        H<CBrivonorRightLeftHandedMessage>(CBrivonorRightLeftHandedMessage.CanHandle),
        H<CBrivonorScanDataMessage>(CBrivonorScanDataMessage.CanHandle),
        H<CBrivonorSelectActiveUnitMessage>(CBrivonorSelectActiveUnitMessage.CanHandle,
            () => new CBrivonorSelectActiveUnitMessage(JobId.OPCM_PENCHD)),
        H<CBrivonorSelectActiveUnitsMessage>(CBrivonorSelectActiveUnitsMessage.CanHandle),
        H<CBrivonorSelectableUnitsMessage>(CBrivonorSelectableUnitsMessage.CanHandle),
        H<CBrivonorSignalLedMessage>(CBrivonorSignalLedMessage.CanHandle),
        H<CBrivonorSixDofTrMessage>(CBrivonorSixDofTrMessage.CanHandle),
        H<CBrivonorStartTimeMessage>(CBrivonorStartTimeMessage.CanHandle),
        H<CBrivonorTrackingModeMessage>(CBrivonorTrackingModeMessage.CanHandle),
        H<CBrivonorUnitButtonMessage>(CBrivonorUnitButtonMessage.CanHandle,
            () => new CBrivonorUnitButtonMessage(0, 0)),
        H<CBrivonorUnitMeasMessage>(CBrivonorUnitMeasMessage.CanHandle),
        H<CBrivonorUnitStatusMessage>(CBrivonorUnitStatusMessage.CanHandle),
        H<CBrivonorUnknownMessage>(CBrivonorUnknownMessage.CanHandle),
    };

    private static readonly Dictionary<System.Type, JobId> s_DefaultJobIds = new Dictionary<System.Type, JobId>();

    private static JobId DefaultJobId(System.Type messageClass)
    {
        lock (s_DefaultJobIds)
        {
            JobId jobId;
            if (!s_DefaultJobIds.TryGetValue(messageClass, out jobId))
            {
                Handler handler = Array.Find(s_Handlers, h => h.m_Class == messageClass);
                jobId = JobId.MGR_NONE;
                foreach (JobId candidate in Enum.GetValues(typeof(JobId)))
                {
                    if (handler != null && handler.m_CanHandle(candidate))
                    {
                        jobId = candidate;
                        break;
                    }
                }
                s_DefaultJobIds[messageClass] = jobId;
            }
            return jobId;
        }
    }

    /// <summary>
    /// Creates the message class that handles the job id, with the received text scanned into it.
    /// Null when no class handles it.
    /// </summary>
    public static unsafe CMnsMessage CreateMnsMessage(JobId jobId, byte* msg, int msgLength)
    {
        foreach (Handler handler in s_Handlers)
        {
            if (handler.m_CanHandle(jobId))
            {
                CMnsMessage message = handler.m_Create();
                message.setJobId(jobId);
                message.setMessage(msg, msgLength);
                return message;
            }
        }
        return null;
    }
    #endregion

    protected virtual unsafe void Dispose(bool disposing)
    {
        if (m_sMessage != null)
        {
            Native.DestroyString(m_sMessage);
            Native.Delete(m_sMessage, 24u);
            m_sMessage = null;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

namespace DorraBex
{
    /// <summary>
    /// The Brivonor messages' name for the message base.
    /// </summary>
    public class CBrivonorMessage : CMnsMessage
    {
        protected CBrivonorMessage()
        {
        }

        protected CBrivonorMessage(Type type) : base(type)
        {
        }
    }
}
