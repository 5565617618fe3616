/*
 * Defines camera-related message types derived from CMnsMessage. Each one passes a
 * CMnsMessage.Type to the base constructor, sets a job id in its constructor, and offers a static
 * CanHandle that tells which job ids the class accepts. Constructors set fields, set the job id
 * and mostly call storeMessage, and every setter calls storeMessage again after writing its field,
 * so storeMessage always sees the new value. Each constructor guards its body with a flag, so a
 * throw before the end disposes the partly built object. CMnsCameraModeMessage and
 * CMnsImageMeasMessage also own 12-byte native vector blocks from Native.New, which their Dispose
 * overrides free before handing over to the base.
 */
using System;
using System.Runtime.ExceptionServices;

public partial class CMnsCameraMessage : CMnsMessage
{
    /// <summary>
    /// Set only by the (iCameraNo, iId) constructor; the parameter constructor leaves it at 0.
    /// </summary>
    private int m_iCamera;
    private int m_iMessageId;
    private int m_iBrightness;
    private int m_iGain;
    private int m_iExposureTime;
    private int m_iSizeX;
    private int m_iSizeY;

    /// <summary>
    /// Builds an OPC_CAMERAPARAM message carrying image settings, and m_iCamera stays 0.
    /// </summary>
    public CMnsCameraMessage(int iId, int iBrightness, int iGain, int iExposureTime, int iSizeX, int iSizeY) : base(CMnsMessage.Type.Camera)
    {
        // flag turns true only after storeMessage returns, so any throw before that makes the
        // finally block dispose the base object before the exception leaves the constructor; the
        // other constructors in this file repeat this pattern.
        bool flag = false;
        try
        {
            this.m_iMessageId = iId;
            this.m_iBrightness = iBrightness;
            this.m_iGain = iGain;
            this.m_iExposureTime = iExposureTime;
            this.m_iSizeX = iSizeX;
            this.m_iSizeY = iSizeY;
            SetJobId(CMnsMessage.JobId.OPC_CAMERAPARAM);
            storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Builds an OPC_CAMERA message naming one camera; brightness, gain, exposure time and both
    /// sizes stay 0.
    /// </summary>
    public CMnsCameraMessage(int iCameraNo, int iId) : base(CMnsMessage.Type.Camera)
    {
        bool flag = false;
        try
        {
            this.m_iCamera = iCameraNo;
            this.m_iMessageId = iId;
            SetJobId(CMnsMessage.JobId.OPC_CAMERA);
            storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Calls neither SetJobId nor storeMessage, so every field stays 0 and no job id is set here.
    /// </summary>
    public CMnsCameraMessage() : base(CMnsMessage.Type.Camera)
    {
    }

    public int GetCameraNo()
    {
        return this.m_iCamera;
    }

    public int GetMessageId()
    {
        return this.m_iMessageId;
    }

    public int GetBrightness()
    {
        return this.m_iBrightness;
    }

    public int GetGain()
    {
        return this.m_iGain;
    }

    public int GetExposureTime()
    {
        return this.m_iExposureTime;
    }

    public int GetSizeX()
    {
        return this.m_iSizeX;
    }

    public int GetSizeY()
    {
        return this.m_iSizeY;
    }

    /// <summary>
    /// Accepts exactly the two job ids the constructors set; any other id returns false.
    /// </summary>
    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        switch (jobId)
        {
            case CMnsMessage.JobId.OPC_CAMERA:
            case CMnsMessage.JobId.OPC_CAMERAPARAM:
                return true;
        }
        return false;
    }
}

public partial class CMnsCameraModeMessage : CMnsMessage
{
    private DorraBex.CameraMode m_MnsCameraMode;
    /// <summary>
    /// Points at a 12-byte native block read as three int slots; GetCameraCount and Reset use only
    /// the first two.
    /// </summary>
    private unsafe std.IntVector* m_iCameraId;
    /// <summary>
    /// The setters store 1 or 0 here, and the Is methods compare with 1.
    /// </summary>
    private int m_iExternalSync;
    private int m_iCameraFlex;

    /// <summary>
    /// Init already calls storeMessage, so this constructor stores the message twice, the second
    /// time with unchanged fields.
    /// </summary>
    public CMnsCameraModeMessage(DorraBex.CameraMode v) : base(CMnsMessage.Type.CameraMode)
    {
        bool flag = false;
        try
        {
            this.Init(v);
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Builds with CameraMode.Undefined; storeMessage still runs once, through Init.
    /// </summary>
    public CMnsCameraModeMessage() : base(CMnsMessage.Type.CameraMode)
    {
        bool flag = false;
        try
        {
            this.Init(DorraBex.CameraMode.Undefined);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Tears the vector down and then frees the 12 bytes Init allocated; a null pointer, as left
    /// when Native.New returns null, is skipped.
    /// </summary>
    private unsafe void Release()
    {
        std.IntVector* cameraIds = this.m_iCameraId;
        if (cameraIds != null)
        {
            Native.DestroyIntVector(cameraIds);
            Native.Delete(cameraIds, 12u);
        }
    }

    public DorraBex.CameraMode GetCameraMode()
    {
        return this.m_MnsCameraMode;
    }

    public void SetCameraMode(DorraBex.CameraMode m)
    {
        this.m_MnsCameraMode = m;
        this.storeMessage();
    }

    public unsafe int GetCameraCount()
    {
        int* vector = (int*)this.m_iCameraId;
        // Slots 0 and 1 are read as start and end addresses, and the byte gap shifted right by 2
        // divides by 4, the size of an int: start 1000 and end 1016 give 16 >> 2 = 4 cameras. A
        // freshly zeroed block gives 0.
        return (vector[1] - vector[0]) >> 2;
    }

    public void SetExternalSync(bool v)
    {
        if (v)
        {
            this.m_iExternalSync = 1;
        }
        else
        {
            this.m_iExternalSync = 0;
        }
        this.storeMessage();
    }

    public bool IsExternalSync()
    {
        return this.m_iExternalSync == 1;
    }

    public void SetCameraFlex(bool v)
    {
        if (v)
        {
            this.m_iCameraFlex = 1;
        }
        else
        {
            this.m_iCameraFlex = 0;
        }
        this.storeMessage();
    }

    public bool IsCameraFlex()
    {
        return this.m_iCameraFlex == 1;
    }

    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        // MGR_CAMERA_MODE is the only job id Init sets.
        return jobId == CMnsMessage.JobId.MGR_CAMERA_MODE;
    }

    protected unsafe void Reset()
    {
        int* vector = (int*)this.m_iCameraId;
        // Moving the end slot back to the start makes the count 0 without freeing the storage or
        // touching slot 2.
        vector[1] = vector[0];
    }

    /// <summary>
    /// Resets both flags, allocates and zeroes the vector block, sets the job id and mode, then
    /// stores, so every constructor path ends with a stored message.
    /// </summary>
    private unsafe void Init(DorraBex.CameraMode m)
    {
        this.m_iExternalSync = 0;
        this.m_iCameraFlex = 0;
        // Zeroing all three slots makes an empty vector, so GetCameraCount returns 0 at first.
        int* vector = (int*)Native.New(12u);
        if (vector != null)
        {
            vector[0] = 0;
            vector[1] = 0;
            vector[2] = 0;
        }
        this.m_iCameraId = (std.IntVector*)vector;
        this.setJobId(CMnsMessage.JobId.MGR_CAMERA_MODE);
        this.m_MnsCameraMode = m;
        this.storeMessage();
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        // With disposing true, Release runs first and the finally block still calls
        // base.Dispose(true) if Release throws; with false, the native block is left alone and
        // only the base is told.
        if (disposing)
        {
            try
            {
                this.Release();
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

public partial class CMnsContinousExposeMessage : CMnsMessage
{
    private bool m_bContinousExpose;
    /// <summary>
    /// No constructor sets this field, so it starts false until SetContinousTagExpose is called.
    /// </summary>
    private bool m_bContinousExposeTag;

    public CMnsContinousExposeMessage(bool v) : base(CMnsMessage.Type.ContinousExpose)
    {
        bool flag = false;
        try
        {
            this.setJobId(CMnsMessage.JobId.MGR_CONTINOUS_EXPOSE);
            this.m_bContinousExpose = v;
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Same result as passing false to the other constructor.
    /// </summary>
    public CMnsContinousExposeMessage() : base(CMnsMessage.Type.ContinousExpose)
    {
        bool flag = false;
        try
        {
            this.setJobId(CMnsMessage.JobId.MGR_CONTINOUS_EXPOSE);
            this.m_bContinousExpose = false;
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    public bool IsContinousExpose()
    {
        return this.m_bContinousExpose;
    }

    public void SetContinousExpose(bool v)
    {
        this.m_bContinousExpose = v;
        this.storeMessage();
    }

    public bool IsContinousTagExpose()
    {
        return this.m_bContinousExposeTag;
    }

    public void SetContinousTagExpose(bool v)
    {
        this.m_bContinousExposeTag = v;
        this.storeMessage();
    }

    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        // Accepts MGR_CONTINOUS_IMAGE_EXPOSE as well, though both constructors set
        // MGR_CONTINOUS_EXPOSE.
        switch (jobId)
        {
            case CMnsMessage.JobId.MGR_CONTINOUS_EXPOSE:
            case CMnsMessage.JobId.MGR_CONTINOUS_IMAGE_EXPOSE:
                return true;
        }
        return false;
    }
}

public partial class CMnsExposureMessage : CMnsMessage
{
    /// <summary>
    /// A constructor that gets no value for this field writes -1.
    /// </summary>
    private int m_iMaxAdjustments;
    private int m_iResetCameraTimeStamp;

    public CMnsExposureMessage(int iMaxAdjustments, int iResetCameraTimeStamp) : base(CMnsMessage.Type.Exposure)
    {
        bool flag = false;
        try
        {
            this.setJobId(CMnsMessage.JobId.OPCR_EXPOSURE);
            this.m_iMaxAdjustments = iMaxAdjustments;
            this.m_iResetCameraTimeStamp = iResetCameraTimeStamp;
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Leaves the reset time stamp at -1.
    /// </summary>
    public CMnsExposureMessage(int iMaxAdjustments) : base(CMnsMessage.Type.Exposure)
    {
        bool flag = false;
        try
        {
            this.setJobId(CMnsMessage.JobId.OPCR_EXPOSURE);
            this.m_iMaxAdjustments = iMaxAdjustments;
            this.m_iResetCameraTimeStamp = -1;
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Both fields start at -1.
    /// </summary>
    public CMnsExposureMessage() : base(CMnsMessage.Type.Exposure)
    {
        bool flag = false;
        try
        {
            this.setJobId(CMnsMessage.JobId.OPCR_EXPOSURE);
            this.m_iMaxAdjustments = -1;
            this.m_iResetCameraTimeStamp = -1;
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    public void SetMaxAdjustments(int iMaxAdjustments)
    {
        this.m_iMaxAdjustments = iMaxAdjustments;
        this.storeMessage();
    }

    public void SetResetCameraTimeStamp(int iResetCameraTimeStamp)
    {
        this.m_iResetCameraTimeStamp = iResetCameraTimeStamp;
        this.storeMessage();
    }

    public int GetMaxAdjustments()
    {
        return this.m_iMaxAdjustments;
    }

    public int GetResetCameraTimeStamp()
    {
        return this.m_iResetCameraTimeStamp;
    }

    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        // OPCR_BUTTON is accepted besides OPCR_EXPOSURE, which is the only job id the constructors
        // set.
        switch (jobId)
        {
            case CMnsMessage.JobId.OPCR_EXPOSURE:
            case CMnsMessage.JobId.OPCR_BUTTON:
                return true;
        }
        return false;
    }
}

public partial class CMnsExposureTimeMessage : CMnsMessage
{
    private int m_iExposureTime;

    public CMnsExposureTimeMessage(int iExposureTime) : base(CMnsMessage.Type.ExposureTime)
    {
        bool flag = false;
        try
        {
            // OPC_SNDIMG is also the job id CanHandle checks.
            this.setJobId(CMnsMessage.JobId.OPC_SNDIMG);
            this.m_iExposureTime = iExposureTime;
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Unlike the other constructor, this one does not call storeMessage, and the exposure time
    /// stays 0.
    /// </summary>
    public CMnsExposureTimeMessage() : base(CMnsMessage.Type.ExposureTime)
    {
        bool flag = false;
        try
        {
            this.setJobId(CMnsMessage.JobId.OPC_SNDIMG);
            this.m_iExposureTime = 0;
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    public int GetExposureTime()
    {
        return this.m_iExposureTime;
    }

    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        return jobId == CMnsMessage.JobId.OPC_SNDIMG;
    }
}

public partial class CMnsImageMeasMessage : CMnsMessage
{
    /// <summary>
    /// m_Mode is -1 and m_Cameras is 0 in every constructor except (jobId, Mode, Cameras).
    /// </summary>
    private int m_Mode;
    private int m_Cameras;
    /// <summary>
    /// Each field and its Tmp partner hold the same address after CreateVectors, and Release frees
    /// through the Tmp fields.
    /// </summary>
    private unsafe std.DoubleVector* m_dImageX;
    private unsafe std.DoubleVector* m_dImageXTmp;
    private unsafe std.DoubleVector* m_dImageY;
    private unsafe std.DoubleVector* m_dImageYTmp;
    private unsafe std.IntVector* m_iId;
    private unsafe std.IntVector* m_iIdTmp;
    private unsafe std.IntVector* m_iExpoId;
    private unsafe std.IntVector* m_iExpoIdTmp;

    /// <summary>
    /// Builds an OPCM_IMAGE_COORD message under Type.LED from the caller's LED ids, exposure ids
    /// and X and Y coordinates.
    /// </summary>
    public unsafe CMnsImageMeasMessage(std.IntVector* ledId, std.IntVector* expoId, std.DoubleVector* x, std.DoubleVector* y) : base(CMnsMessage.Type.LED)
    {
        // The vectors are created before the try block, so they already exist if the copies below
        // throw, and the Dispose in the finally block releases them.
        this.CreateVectors();
        bool flag = false;
        try
        {
            this.m_Mode = -1;
            this.m_Cameras = 0;
            // Each new vector has its end slot set back to its start before the matching argument
            // is passed to Native.AssignIntVector or Native.AssignDoubleVector.
            ClearVector(this.m_iId);
            ClearVector(this.m_dImageX);
            ClearVector(this.m_dImageY);
            ClearVector(this.m_iExpoId);
            Native.AssignIntVector(this.m_iId, ledId);
            Native.AssignDoubleVector(this.m_dImageX, x);
            Native.AssignDoubleVector(this.m_dImageY, y);
            Native.AssignIntVector(this.m_iExpoId, expoId);
            this.setJobId(CMnsMessage.JobId.OPCM_IMAGE_COORD);
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                // This calls the class's own Dispose override, so Release frees all four vectors
                // before the base is disposed.
                this.Dispose(true);
            }
        }
    }

    /// <summary>
    /// CMnsImageMeasMessage Constructor
    /// </summary>
    public unsafe CMnsImageMeasMessage(CMnsMessage.JobId jobId, int Mode, int Cameras) : base(CMnsMessage.Type.Image)
    {
        // Type.Image goes to the base here, together with the caller's job id, mode and camera
        // count, and the vectors stay empty.
        this.CreateVectors();
        bool flag = false;
        try
        {
            this.m_Mode = Mode;
            this.m_Cameras = Cameras;
            this.setJobId(jobId);
            this.storeMessage();
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                this.Dispose(true);
            }
        }
    }

    /// <summary>
    /// CMnsImageMeasMessage Constructor
    /// </summary>
    public unsafe CMnsImageMeasMessage(CMnsMessage.JobId jobId) : base(CMnsMessage.Type.ImageMeas)
    {
        // Sets the caller's job id with the default mode and camera count, but unlike the two
        // constructors above it does not call storeMessage.
        this.CreateVectors();
        bool flag = false;
        try
        {
            this.m_Mode = -1;
            this.m_Cameras = 0;
            this.setJobId(jobId);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Matches the jobId constructor with OPCM_IMAGE_COORD as the job id.
    /// </summary>
    public unsafe CMnsImageMeasMessage() : base(CMnsMessage.Type.ImageMeas)
    {
        this.CreateVectors();
        bool flag = false;
        try
        {
            this.m_Mode = -1;
            this.m_Cameras = 0;
            this.setJobId(CMnsMessage.JobId.OPCM_IMAGE_COORD);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    /// <summary>
    /// Allocates the four vectors; a failed allocation leaves a null pair, which Release skips.
    /// </summary>
    private unsafe void CreateVectors()
    {
        this.m_dImageXTmp = (std.DoubleVector*)NewVector();
        this.m_dImageX = this.m_dImageXTmp;
        this.m_dImageYTmp = (std.DoubleVector*)NewVector();
        this.m_dImageY = this.m_dImageYTmp;
        this.m_iIdTmp = (std.IntVector*)NewVector();
        this.m_iId = this.m_iIdTmp;
        this.m_iExpoIdTmp = (std.IntVector*)NewVector();
        this.m_iExpoId = this.m_iExpoIdTmp;
    }

    private static unsafe void* NewVector()
    {
        // 12 bytes holds three int slots, and zeroing them gives an empty vector whose count reads
        // 0.
        int* vector = (int*)Native.New(12u);
        if (vector != null)
        {
            vector[0] = 0;
            vector[1] = 0;
            vector[2] = 0;
        }
        return vector;
    }

    private static unsafe void ClearVector(void* vector)
    {
        int* slots = (int*)vector;
        // Setting the end slot equal to the start slot empties the vector without freeing its
        // storage.
        slots[1] = slots[0];
    }

    /// <summary>
    /// Each vector is destroyed first and then its 12-byte block from NewVector is freed, in the
    /// same order for all four.
    /// </summary>
    private unsafe void Release()
    {
        std.DoubleVector* imageX = this.m_dImageXTmp;
        if (imageX != null)
        {
            Native.DestroyDoubleVector(imageX);
            Native.Delete(imageX, 12u);
        }
        std.DoubleVector* imageY = this.m_dImageYTmp;
        if (imageY != null)
        {
            Native.DestroyDoubleVector(imageY);
            Native.Delete(imageY, 12u);
        }
        std.IntVector* ids = this.m_iIdTmp;
        if (ids != null)
        {
            Native.DestroyIntVector(ids);
            Native.Delete(ids, 12u);
        }
        std.IntVector* expoIds = this.m_iExpoIdTmp;
        if (expoIds != null)
        {
            Native.DestroyIntVector(expoIds);
            Native.Delete(expoIds, 12u);
        }
    }

    public unsafe int GetNoLeds()
    {
        int* vector = (int*)this.m_iId;
        // Counts LED id entries the same way GetCameraCount does: a 40-byte gap between start and
        // end gives 40 >> 2 = 10.
        return (vector[1] - vector[0]) >> 2;
    }

    /// <summary>
    /// Exposes storeMessage so a caller can run it later, for example after building with one of
    /// the constructors that skip it.
    /// </summary>
    public void UpdateMessage()
    {
        this.storeMessage();
    }

    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        return jobId == CMnsMessage.JobId.OPCM_IMAGE_COORD;
    }

    private void Init()
    {
        this.m_Mode = -1;
        this.m_Cameras = 0;
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        // As in CMnsCameraModeMessage, the four vectors are released only when disposing is true,
        // and base.Dispose(true) still runs if Release throws.
        if (disposing)
        {
            try
            {
                this.Release();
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
