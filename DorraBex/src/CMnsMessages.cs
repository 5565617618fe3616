using System.Text;

/* Each CMns message stores its fields into the message text and scans them back in the same
   order (codec in CMnsMessage.cs); CMnsCsObjectMessage's text is its XML as it stands. */

public partial class CMnsCameraMessage
{
    protected override void storeMessage()
    {
        BeginStore();
        Store(m_iCamera);
        Store(m_iMessageId);
        Store(m_iBrightness);
        Store(m_iGain);
        Store(m_iExposureTime);
        Store(m_iSizeX);
        Store(m_iSizeY);
        EndStore();
    }

    protected override void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_iCamera = ScanInt();
        m_iMessageId = ScanInt();
        m_iBrightness = ScanInt();
        m_iGain = ScanInt();
        m_iExposureTime = ScanInt();
        m_iSizeX = ScanInt();
        m_iSizeY = ScanInt();
    }
}

public partial class CMnsCameraModeMessage
{
    protected override unsafe void storeMessage()
    {
        BeginStore();
        Store((long)m_MnsCameraMode);
        StoreVector(m_iCameraId);
        Store(m_iExternalSync);
        Store(m_iCameraFlex);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_MnsCameraMode = (DorraBex.CameraMode)ScanInt();
        ScanVector(m_iCameraId);
        m_iExternalSync = ScanInt();
        m_iCameraFlex = ScanInt();
    }
}

public partial class CMnsContinousExposeMessage
{
    protected override void storeMessage()
    {
        BeginStore();
        Store(m_bContinousExpose);
        Store(m_bContinousExposeTag);
        EndStore();
    }

    protected override void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_bContinousExpose = ScanBool();
        m_bContinousExposeTag = ScanBool();
    }
}

public partial class CMnsExposureMessage
{
    protected override void storeMessage()
    {
        BeginStore();
        Store(m_iMaxAdjustments);
        Store(m_iResetCameraTimeStamp);
        EndStore();
    }

    protected override void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_iMaxAdjustments = ScanInt();
        m_iResetCameraTimeStamp = ScanInt();
    }
}

public partial class CMnsExposureTimeMessage
{
    protected override void storeMessage()
    {
        BeginStore();
        Store(m_iExposureTime);
        EndStore();
    }

    protected override void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_iExposureTime = ScanInt();
    }
}

public partial class CMnsImageMeasMessage
{
    protected override unsafe void storeMessage()
    {
        BeginStore();
        Store(m_Mode);
        Store(m_Cameras);
        StoreVector(m_iId);
        StoreVector(m_iExpoId);
        StoreVector(m_dImageX);
        StoreVector(m_dImageY);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_Mode = ScanInt();
        m_Cameras = ScanInt();
        ScanVector(m_iId);
        ScanVector(m_iExpoId);
        ScanVector(m_dImageX);
        ScanVector(m_dImageY);
    }
}

public partial class CMnsLEDMessage
{
    protected override unsafe void storeMessage()
    {
        BeginStore();
        Store(m_Mode);
        Store(m_Cameras);
        StoreVector(m_dLedX);
        StoreVector(m_dLedY);
        StoreVector(m_dLedZ);
        StoreVector(m_iId);
        StoreVector(m_iExposure);
        StoreVector(m_iCameraId);
        StoreVector(m_iUnitId);
        Store(m_lliTimeStamp);
        Store(m_lliTimeStamp2);
        Store(m_iExposureTime);
        Store(m_iExposureTime2);
        Store(m_dSigma);
        StoreVector(m_LedUnits);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_Mode = ScanInt();
        m_Cameras = ScanInt();
        ScanVector(m_dLedX);
        ScanVector(m_dLedY);
        ScanVector(m_dLedZ);
        ScanVector(m_iId);
        ScanVector(m_iExposure);
        ScanVector(m_iCameraId);
        ScanVector(m_iUnitId);
        m_lliTimeStamp = ScanLong();
        m_lliTimeStamp2 = ScanLong();
        m_iExposureTime = ScanInt();
        m_iExposureTime2 = ScanInt();
        m_dSigma = ScanDouble();
        ScanVector(m_LedUnits);
    }

    /// <summary>
    /// The unit id of LED iIndex, -1 for an index outside the list.
    /// </summary>
    public unsafe int GetUnitId(int iIndex)
    {
        if (iIndex >= 0 && iIndex < (*(int*)((nint)m_iUnitId + 4) - *(int*)m_iUnitId) >> 2)
        {
            return *(int*)(*(int*)m_iUnitId + iIndex * 4);
        }
        return -1;
    }

    /// <summary>
    /// The record of the unit with the id, null when no unit has it.
    /// </summary>
    public unsafe CMnsLedData* FindLedUnitFromUnitId(int iUnitId)
    {
        for (int i = 0; i < GetNumUnits(); i++)
        {
            if (GetLedUnit(i)->m_iUnitId == iUnitId)
            {
                return GetLedUnit(i);
            }
        }
        return null;
    }
}

public partial class CMnsMasterMessage
{
    public unsafe CMnsMasterMessage() : base(CMnsMessage.Type.Master)
    {
        m_sMessage = Native.NewString();
        m_sMessageTmp = m_sMessage;
    }

    protected override unsafe void storeMessage()
    {
        BeginStore();
        Store(m_iId);
        Store(Native.MarshalAsString(m_sMessage));
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_iId = ScanInt();
        byte[] text = Encoding.UTF8.GetBytes(ScanString());
        fixed (byte* p = text)
        {
            Native.AssignString(m_sMessage, p, text.Length);
        }
    }

    private unsafe void ReleaseNativeData()
    {
        if (m_sMessageTmp != null)
        {
            Native.DestroyString(m_sMessageTmp);
            Native.Delete(m_sMessageTmp, 24u);
            m_sMessageTmp = null;
        }
    }
}
