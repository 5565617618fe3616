using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

/* The measurement and image Brivonor messages: each stores its fields into the message text and
   scans them back in the same order (codec in CMnsMessage.cs), plus the constructors, builders
   and getters their files leave to this missing half. Builders that do not store leave it to
   UpdateMessage, EndPGMImages or the next setter, as their files' siblings do. */

internal static class BrivonorStore
{
    /// <summary>
    /// Element iIndex of a native vector owned by a std.vectorOf; outside for an index outside it.
    /// </summary>
    public static unsafe T At<T>(std.vectorOf vector, int iIndex, T outside) where T : unmanaged
    {
        // The element count is the byte span divided by sizeof(T). For example, a 24-byte span of
        // doubles holds 3, so indices 0 to 2 are read; a negative index also gives outside.
        if (iIndex >= 0 && iIndex < (vector.end() - vector.begin()) / sizeof(T))
        {
            return *(T*)(vector.begin() + iIndex * sizeof(T));
        }
        return outside;
    }

    /// <summary>
    /// Passes the 3x3 rotation (row by row) and the translation of a ScanData or SixDofTr message
    /// through codec in order: storing returns each value, scanning the value read.
    /// </summary>
    public static void Transform(Func<double, double> codec, ref double dR1, ref double dR2, ref double dR3,
        ref double dR4, ref double dR5, ref double dR6, ref double dR7, ref double dR8, ref double dR9,
        ref double dTx, ref double dTy, ref double dTz)
    {
        // Storing and scanning both run through this one sequence, R1 to R9 and then Tx, Ty, Tz,
        // so the two always agree on the order.
        dR1 = codec(dR1);
        dR2 = codec(dR2);
        dR3 = codec(dR3);
        dR4 = codec(dR4);
        dR5 = codec(dR5);
        dR6 = codec(dR6);
        dR7 = codec(dR7);
        dR8 = codec(dR8);
        dR9 = codec(dR9);
        dTx = codec(dTx);
        dTy = codec(dTy);
        dTz = codec(dTz);
    }
}

public partial class CBrivonorBITMessage
{
    /// <summary>
    /// The 22 board values and the 7 probe values, as the filling constructor has them when it
    /// stores (before it marks the message filled).
    /// </summary>
    protected override unsafe void storeMessage()
    {
        BeginStore();
        // The counts 22 and 7 must match the buffer sizes Init allocates.
        for (int i = 0; i < 22; i++)
        {
            Store(m_rgiStat[i]);
        }
        for (int i = 0; i < 7; i++)
        {
            Store(m_rgdVal[i]);
        }
        EndStore();
    }

    /// <summary>
    /// Only the filling constructor stores, so a text means a filled message: the receiver marks it
    /// filled and, for a SYSTEM unit, clears slot 7 and derives both shockwatch ports from slots 8
    /// and 9 as that constructor does after storing.
    /// </summary>
    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        for (int i = 0; i < 22; i++)
        {
            m_rgiStat[i] = ScanInt();
        }
        for (int i = 0; i < 7; i++)
        {
            m_rgdVal[i] = ScanDouble();
        }
        // m_iStat must be 1 before the IsSystemBITMessage check, which returns false for an
        // unfilled message.
        m_iStat = 1;
        // For other units both ports keep their current values, which is BRIVONOR_OK on a message
        // built by the default constructor.
        if (IsSystemBITMessage())
        {
            m_rgiStat[7] = 0;
            m_iShockWatchPort1 = (EunitStatus)GetCameraPortStatus(1);
            m_iShockWatchPort2 = (EunitStatus)GetCameraPortStatus(2);
        }
    }
}

public partial class CBrivonorUnitMeasMessage
{
    /// <summary>
    /// Appends one led to every per-led vector; UpdateMessage stores them.
    /// </summary>
    public unsafe void AddLed(int iLedId, int iCameraId, int iUnitId, int iMasterUnit, int iIntensity,
        double dImageX, double dImageY, double dX, double dY, double dZ)
    {
        // Every per-led vector grows by one, so they keep the same length and index i names the
        // same led in each.
        m_iLedId.push_back(&iLedId);
        m_iCameraId.push_back(&iCameraId);
        m_iUnitId.push_back(&iUnitId);
        m_iMasterUnit.push_back(&iMasterUnit);
        m_iIntensity.push_back(&iIntensity);
        m_dImageX.push_back(&dImageX);
        m_dImageY.push_back(&dImageY);
        m_dX.push_back(&dX);
        m_dY.push_back(&dY);
        m_dZ.push_back(&dZ);
    }

    /* The per-led getters: -1 or 0.0 for an index outside the vector. */
    public int GetLedId(int iIndex) { return BrivonorStore.At(m_iLedId, iIndex, -1); }

    public int GetUnitId(int iIndex) { return BrivonorStore.At(m_iUnitId, iIndex, -1); }

    public int GetMasterUnit(int iIndex) { return BrivonorStore.At(m_iMasterUnit, iIndex, -1); }

    public double GetImageX(int iIndex) { return BrivonorStore.At(m_dImageX, iIndex, 0.0); }

    public double GetImageY(int iIndex) { return BrivonorStore.At(m_dImageY, iIndex, 0.0); }

    public double GetX(int iIndex) { return BrivonorStore.At(m_dX, iIndex, 0.0); }

    public double GetY(int iIndex) { return BrivonorStore.At(m_dY, iIndex, 0.0); }

    public double GetZ(int iIndex) { return BrivonorStore.At(m_dZ, iIndex, 0.0); }

    protected override unsafe void storeMessage()
    {
        BeginStore();
        // The exposure id comes first and the ten vectors follow in this order; scanMessage must
        // read them back in the same order.
        Store(m_iExpoId);
        StoreVector(m_iLedId.m_pVector);
        StoreVector(m_iCameraId.m_pVector);
        StoreVector(m_iUnitId.m_pVector);
        StoreVector(m_iMasterUnit.m_pVector);
        StoreVector(m_iIntensity.m_pVector);
        StoreVector(m_dImageX.m_pVector);
        StoreVector(m_dImageY.m_pVector);
        StoreVector(m_dX.m_pVector);
        StoreVector(m_dY.m_pVector);
        StoreVector(m_dZ.m_pVector);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_iExpoId = ScanInt();
        ScanVector(m_iLedId.m_pVector);
        ScanVector(m_iCameraId.m_pVector);
        ScanVector(m_iUnitId.m_pVector);
        ScanVector(m_iMasterUnit.m_pVector);
        ScanVector(m_iIntensity.m_pVector);
        ScanVector(m_dImageX.m_pVector);
        ScanVector(m_dImageY.m_pVector);
        ScanVector(m_dX.m_pVector);
        ScanVector(m_dY.m_pVector);
        ScanVector(m_dZ.m_pVector);
    }
}

public partial class CBrivonorNomDistMessage
{
    public CBrivonorNomDistMessage()
        : base(Type.NomDist)
    {
        // Each visible vector aliases its Tmp twin; Drop frees the Tmp fields.
        m_iLedIdStart = m_iLedIdStartTmp = new std.vectorInt();
        m_iLedIdEnd = m_iLedIdEndTmp = new std.vectorInt();
        m_dDistance = m_dDistanceTmp = new std.vectorDouble();
        m_bIsWidthMeasurement = m_bIsWidthMeasurementTmp = new std.vectorBool();
    }

    /// <summary>
    /// Appends one distance with its led pair and width flag; UpdateMessage stores them.
    /// </summary>
    public unsafe void AddDistance(int iLedIdStart, int iLedIdEnd, double dDistance, bool bIsWidthMeasurement)
    {
        // The four vectors grow together, so one index gives one distance with its led pair and
        // width flag.
        m_iLedIdStart.push_back(&iLedIdStart);
        m_iLedIdEnd.push_back(&iLedIdEnd);
        m_dDistance.push_back(&dDistance);
        m_bIsWidthMeasurement.push_back(&bIsWidthMeasurement);
    }

    /// <summary>
    /// The start and end led ids of distance iIndex (-1 outside the vectors).
    /// </summary>
    public int[] GetLedId(int iIndex)
    {
        // An index outside the vectors gives {-1, -1}.
        return new int[] { BrivonorStore.At(m_iLedIdStart, iIndex, -1), BrivonorStore.At(m_iLedIdEnd, iIndex, -1) };
    }

    public int[] GetLedId()
    {
        // The parameterless form reads distance 0, so an empty message gives {-1, -1}.
        return GetLedId(0);
    }

    public double GetDistance(int iIndex)
    {
        return BrivonorStore.At(m_dDistance, iIndex, 0.0);
    }

    protected override unsafe void storeMessage()
    {
        BeginStore();
        StoreVector(m_iLedIdStart.m_pVector);
        StoreVector(m_iLedIdEnd.m_pVector);
        StoreVector(m_dDistance.m_pVector);
        StoreVector(m_bIsWidthMeasurement.m_pVector);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        ScanVector(m_iLedIdStart.m_pVector);
        ScanVector(m_iLedIdEnd.m_pVector);
        ScanVector(m_dDistance.m_pVector);
        ScanVector(m_bIsWidthMeasurement.m_pVector);
    }
}

public partial class CBrivonorUnitStatusMessage
{
    public CBrivonorUnitStatusMessage()
        : base(Type.UnitStatus)
    {
        // Each visible vector aliases its Tmp twin; Init frees the Tmp fields.
        m_dBatteryVoltageStatus = m_dBatteryVoltageStatusTmp = new std.vectorDouble();
        m_dBatteryVoltage = m_dBatteryVoltageTmp = new std.vectorDouble();
        m_dMinBatteryVoltage = m_dMinBatteryVoltageTmp = new std.vectorDouble();
        m_dLedPower = m_dLedPowerTmp = new std.vectorDouble();
        m_bConnected = m_bConnectedTmp = new std.vectorBool();
        m_bActive = m_bActiveTmp = new std.vectorBool();
        m_bLedsOn = m_bLedsOnTmp = new std.vectorBool();
        m_iUnitId = m_iUnitIdTmp = new std.vectorInt();
        m_bRequested = m_bRequestedTmp = new std.vectorBool();
        m_dMps = m_dMpsTmp = new std.vectorDouble();
        m_qMps = m_qMpsTmp = new std.vectorDouble3();
    }

    /// <summary>
    /// Appends one unit to every per-unit vector; UpdateMessage stores them.
    /// </summary>
    public unsafe void AddUnit(double dBatteryVoltageStatus, double dBatteryVoltage, double dMinBatteryVoltage,
        double dLedPower, bool bConnected, bool bActive, bool bLedsOn, int iUnitId, bool bRequested, double dMps,
        double dMpsX, double dMpsY, double dMpsZ)
    {
        // The three coordinates go into m_qMps as one element of three doubles, 24 bytes.
        double* qMps = stackalloc double[] { dMpsX, dMpsY, dMpsZ };
        m_dBatteryVoltageStatus.push_back(&dBatteryVoltageStatus);
        m_dBatteryVoltage.push_back(&dBatteryVoltage);
        m_dMinBatteryVoltage.push_back(&dMinBatteryVoltage);
        m_dLedPower.push_back(&dLedPower);
        m_bConnected.push_back(&bConnected);
        m_bActive.push_back(&bActive);
        m_bLedsOn.push_back(&bLedsOn);
        m_iUnitId.push_back(&iUnitId);
        m_bRequested.push_back(&bRequested);
        m_dMps.push_back(&dMps);
        m_qMps.push_back(qMps);
    }

    /* The per-unit getters: -1, 0.0 or false for an index outside the vector. */
    public double GetBatteryVoltageStatus(int iIndex) { return BrivonorStore.At(m_dBatteryVoltageStatus, iIndex, 0.0); }

    public double GetBatteryVoltage(int iIndex) { return BrivonorStore.At(m_dBatteryVoltage, iIndex, 0.0); }

    public double GetMinBatteryVoltage(int iIndex) { return BrivonorStore.At(m_dMinBatteryVoltage, iIndex, 0.0); }

    public double GetLedPower(int iIndex) { return BrivonorStore.At(m_dLedPower, iIndex, 0.0); }

    public bool IsConnected(int iIndex) { return BrivonorStore.At(m_bConnected, iIndex, false); }

    public bool IsActive(int iIndex) { return BrivonorStore.At(m_bActive, iIndex, false); }

    public bool IsLedsOn(int iIndex) { return BrivonorStore.At(m_bLedsOn, iIndex, false); }

    public int GetUnitId(int iIndex) { return BrivonorStore.At(m_iUnitId, iIndex, -1); }

    public bool IsRequested(int iIndex) { return BrivonorStore.At(m_bRequested, iIndex, false); }

    public double GetMps(int iIndex) { return BrivonorStore.At(m_dMps, iIndex, 0.0); }

    /// <summary>
    /// The sensor position of unit iIndex as x, y, z; null outside the vector.
    /// </summary>
    public unsafe double[] GetMpsPosition(int iIndex)
    {
        // Positions are 24 bytes each. For example, a 72-byte span holds 3, so indices 0 to 2 are
        // valid.
        if (iIndex < 0 || iIndex >= (m_qMps.end() - m_qMps.begin()) / (3 * sizeof(double)))
        {
            return null;
        }
        double* qMps = (double*)(m_qMps.begin() + iIndex * 3 * sizeof(double));
        return new double[] { qMps[0], qMps[1], qMps[2] };
    }

    protected override unsafe void storeMessage()
    {
        BeginStore();
        StoreVector(m_dBatteryVoltageStatus.m_pVector);
        StoreVector(m_dBatteryVoltage.m_pVector);
        StoreVector(m_dMinBatteryVoltage.m_pVector);
        StoreVector(m_dLedPower.m_pVector);
        StoreVector(m_bConnected.m_pVector);
        StoreVector(m_bActive.m_pVector);
        StoreVector(m_bLedsOn.m_pVector);
        StoreVector(m_iUnitId.m_pVector);
        StoreVector(m_bRequested.m_pVector);
        StoreVector(m_dMps.m_pVector);
        StoreVector(m_qMps.m_pVector);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        ScanVector(m_dBatteryVoltageStatus.m_pVector);
        ScanVector(m_dBatteryVoltage.m_pVector);
        ScanVector(m_dMinBatteryVoltage.m_pVector);
        ScanVector(m_dLedPower.m_pVector);
        ScanVector(m_bConnected.m_pVector);
        ScanVector(m_bActive.m_pVector);
        ScanVector(m_bLedsOn.m_pVector);
        ScanVector(m_iUnitId.m_pVector);
        ScanVector(m_bRequested.m_pVector);
        ScanVector(m_dMps.m_pVector);
        ScanVector(m_qMps.m_pVector);
    }
}

public partial class CBrivonorScanDataMessage
{
    protected override unsafe void storeMessage()
    {
        BeginStore();
        StoreVector(m_Positions);
        Store(m_iScanStartEnd);
        Store(m_dScanResolution);
        Store(m_iBeamId);
        Store(m_iIsReady);
        Store(m_dScannerDistance);
        // The store codec returns each value unchanged, so the fields are not altered; the scan
        // codec ignores its input and overwrites each field with the next double read.
        Transform(value => { Store(value); return value; });
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        ScanVector(m_Positions);
        m_iScanStartEnd = ScanInt();
        m_dScanResolution = ScanDouble();
        m_iBeamId = ScanInt();
        m_iIsReady = ScanInt();
        m_dScannerDistance = ScanDouble();
        Transform(value => ScanDouble());
    }

    private void Transform(Func<double, double> codec)
    {
        BrivonorStore.Transform(codec, ref m_dR1, ref m_dR2, ref m_dR3, ref m_dR4, ref m_dR5, ref m_dR6, ref m_dR7, ref m_dR8,
            ref m_dR9, ref m_dTx, ref m_dTy, ref m_dTz);
    }
}

public partial class CBrivonorPenMessage
{
    protected override unsafe void storeMessage()
    {
        BeginStore();
        StoreVector(m_Orientations);
        // The six tip values go out in this array order, which scanMessage follows from Vx to Wz.
        foreach (double value in new[] { m_dTipVx, m_dTipVy, m_dTipVz, m_dTipWx, m_dTipWy, m_dTipWz })
        {
            Store(value);
        }
        Store(m_lTimeStamp);
        Store(m_iExposureTime);
        Store(m_iExposureTime2);
        Store(m_dSigma);
        Store(m_iTag);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        ScanVector(m_Orientations);
        m_dTipVx = ScanDouble();
        m_dTipVy = ScanDouble();
        m_dTipVz = ScanDouble();
        m_dTipWx = ScanDouble();
        m_dTipWy = ScanDouble();
        m_dTipWz = ScanDouble();
        m_lTimeStamp = ScanInt();
        m_iExposureTime = ScanInt();
        m_iExposureTime2 = ScanInt();
        m_dSigma = ScanDouble();
        m_iTag = ScanInt();
    }
}

public partial class CBrivonorSixDofTrMessage
{
    /* The list builders after Begin; each stores, like SetMode. */
    public unsafe void AddCameraId(int iCameraId)
    {
        // Int elements are pushed as 4 bytes each.
        Native.PushBack(m_CameraIds, &iCameraId, 4);
        storeMessage();
    }

    public unsafe void AddExposureTime(int iExposureTime)
    {
        Native.PushBack(m_iExposureTimes, &iExposureTime, 4);
        storeMessage();
    }

    public unsafe void AddUnitOrientation(CBrivonorOrientation* pOrientation)
    {
        Native.PushBack(m_Orientations, pOrientation, 232);
        storeMessage();
    }

    /* -1 for an index outside the list. */
    public unsafe int GetCameraId(int iIndex)
    {
        // Word 0 of the list block is taken as the pointer to the int elements, and the index is
        // checked against GetCameraIdSize first.
        return iIndex >= 0 && iIndex < GetCameraIdSize() ? ((int*)((int*)m_CameraIds)[0])[iIndex] : -1;
    }

    public unsafe int GetExposureTime(int iIndex)
    {
        return iIndex >= 0 && iIndex < GetExposureTimesSize() ? ((int*)((int*)m_iExposureTimes)[0])[iIndex] : -1;
    }

    protected override unsafe void storeMessage()
    {
        BeginStore();
        Store(m_Mode);
        StoreVector(m_CameraIds);
        StoreVector(m_iExposureTimes);
        StoreVector(m_Orientations);
        // The 12 transform values sit between the orientation list and Rx, Ry, Rz, the same place
        // scanMessage reads them.
        Transform(value => { Store(value); return value; });
        Store(m_dRx);
        Store(m_dRy);
        Store(m_dRz);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_Mode = ScanInt();
        ScanVector(m_CameraIds);
        ScanVector(m_iExposureTimes);
        ScanVector(m_Orientations);
        Transform(value => ScanDouble());
        m_dRx = ScanDouble();
        m_dRy = ScanDouble();
        m_dRz = ScanDouble();
    }

    private void Transform(Func<double, double> codec)
    {
        BrivonorStore.Transform(codec, ref m_dR1, ref m_dR2, ref m_dR3, ref m_dR4, ref m_dR5, ref m_dR6, ref m_dR7, ref m_dR8,
            ref m_dR9, ref m_dTx, ref m_dTy, ref m_dTz);
    }
}

public partial class CBrivonorImageMessage
{
    /// <summary>
    /// Appends one image after BeginPGMImages: its binary PGM ("P5", width, height and the largest
    /// grey value, then iWidth * iHeight pixels of iFormatFactor bytes from pData) goes into the
    /// binary buffer at GetPGMDataSize(), and its header, image and data starts and its size into
    /// the per-image lists. The buffer is reallocated to the set's length; EndPGMImages stores.
    /// </summary>
    public unsafe void AddPGMImage(int iCamSerialNo, int iCamNo, int iBackOrFore, int iWidth, int iHeight,
        int iFormatFactor, byte* pData)
    {
        // The grey maximum is 65535 when iFormatFactor is above 1, else 255. For example, 640 by
        // 480 with factor 1 gives the 15-byte header "P5\n640 480\n255\n", 307200 data bytes and
        // an image size of 307215.
        byte[] header = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, "P5\n{0} {1}\n{2}\n",
            iWidth, iHeight, iFormatFactor > 1 ? 65535 : 255));
        // Each image starts where the previous one ended.
        long lStart = m_iLength;
        long lDataStart = lStart + header.Length;
        long lDataSize = (long)iWidth * iHeight * iFormatFactor;
        long lImageSize = header.Length + lDataSize;
        // Every image reallocates the whole set and copies what came before; the total is narrowed
        // to uint for Native.New.
        byte* buffer = (byte*)Native.New((uint)(lStart + lImageSize));
        Buffer.MemoryCopy(m_ByteBuf, buffer, lStart, lStart);
        Marshal.Copy(header, 0, (IntPtr)(buffer + lStart), header.Length);
        Buffer.MemoryCopy(pData, buffer + lDataStart, lDataSize, lDataSize);
        // The old buffer is freed only after its bytes were copied into the new one.
        Native.DeleteArray(m_ByteBuf);
        m_ByteBuf = buffer;
        m_iByteBufSize = lStart + lImageSize;
        m_iLength = (int)m_iByteBufSize;
        m_iNumImages++;
        Native.PushBack(m_iCamSerialNo, &iCamSerialNo, 4);
        Native.PushBack(m_iCamNo, &iCamNo, 4);
        Native.PushBack(m_iBackOrFore, &iBackOrFore, 4);
        Native.PushBack(m_iWidth, &iWidth, 4);
        Native.PushBack(m_iHeight, &iHeight, 4);
        Native.PushBack(m_iFormatFactor, &iFormatFactor, 4);
        // The header begins the image, so header start and image start are both lStart; data start
        // is lStart plus the header length.
        Native.PushBack(m_iHeaderStart, &lStart, 8);
        Native.PushBack(m_iImageStart, &lStart, 8);
        Native.PushBack(m_iDataStart, &lDataStart, 8);
        Native.PushBack(m_iImageSize, &lImageSize, 8);
    }

    /// <summary>
    /// The binary buffer travels in the text as base64, so the text stays free of NUL bytes.
    /// </summary>
    protected override unsafe void storeMessage()
    {
        // With no buffer the array stays empty, so an empty set stores zero bytes.
        byte[] binary = new byte[m_iByteBufSize];
        if (m_ByteBuf != null)
        {
            Marshal.Copy((IntPtr)m_ByteBuf, binary, 0, binary.Length);
        }
        BeginStore();
        // The order below is the wire order; scanMessage reads the same fields back in the same
        // order, ending with the binary buffer.
        Store(m_iNumImages);
        Store(m_iLength);
        StoreVector(m_iCamSerialNo);
        StoreVector(m_iCamNo);
        StoreVector(m_iBackOrFore);
        StoreVector(m_iWidth);
        StoreVector(m_iHeight);
        StoreVector(m_iFormatFactor);
        StoreVector(m_iHeaderStart);
        StoreVector(m_iImageStart);
        StoreVector(m_iDataStart);
        StoreVector(m_iImageSize);
        Store(binary);
        EndStore();
    }

    protected override unsafe void scanMessage()
    {
        if (!BeginScan())
        {
            return;
        }
        m_iNumImages = ScanInt();
        m_iLength = ScanInt();
        ScanVector(m_iCamSerialNo);
        ScanVector(m_iCamNo);
        ScanVector(m_iBackOrFore);
        ScanVector(m_iWidth);
        ScanVector(m_iHeight);
        ScanVector(m_iFormatFactor);
        ScanVector(m_iHeaderStart);
        ScanVector(m_iImageStart);
        ScanVector(m_iDataStart);
        ScanVector(m_iImageSize);
        byte[] binary = ScanBytes();
        Native.DeleteArray(m_ByteBuf);
        // Zero bytes leave the buffer null, the same state the constructor and ReleaseResources
        // leave.
        m_ByteBuf = binary.Length == 0 ? null : (byte*)Native.New((uint)binary.Length);
        fixed (byte* p = binary)
        {
            Buffer.MemoryCopy(p, m_ByteBuf, binary.Length, binary.Length);
        }
        // The size comes from the bytes read, not from the scanned m_iLength.
        m_iByteBufSize = binary.Length;
    }
}
