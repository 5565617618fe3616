/* Members the Brivonor messages call that their files do not define. */

public partial class CBrivonorImageMessage
{
    /// <summary>
    /// Points into the binary buffer at image iIndex: at its PGM header or at its pixel data,
    /// plus iOffset bytes. Null for an index outside the set.
    /// </summary>
    public unsafe byte* GetPGMImage(int iIndex, bool bWithHeader, int iOffset)
    {
        if (iIndex < 0 || iIndex >= m_iNumImages || m_ByteBuf == null)
        {
            return null;
        }
        long* starts = (long*)((int*)(bWithHeader ? m_iHeaderStart : m_iDataStart))[0];
        return m_ByteBuf + starts[iIndex] + iOffset;
    }
}

public partial class CBrivonorNomDistMessage
{
    public unsafe bool IsWidthMeasurement(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_bIsWidthMeasurement.end() - m_bIsWidthMeasurement.begin()
            && *(bool*)(m_bIsWidthMeasurement.begin() + iIndex);
    }
}

public partial class CBrivonorSelectActiveUnitsMessage
{
    public unsafe void AppendUnit(int iUnit, int iProbe, int iRefUnit)
    {
        Native.PushBack(m_iUnitIds, &iUnit, 4);
        Native.PushBack(m_iProbeIds, &iProbe, 4);
        Native.PushBack(m_iRefUnitId, &iRefUnit, 4);
        storeMessage();
    }

    public void AppendUnit(int iUnit, int iProbe)
    {
        AppendUnit(iUnit, iProbe, (int)DorraBex.BrivonorUnitNo.NO_UNIT);
    }
}

public partial class CBrivonorSelectableUnitsMessage
{
    /// <summary>
    /// The pen's id, the first entry of its list; -1 for an index outside the list or an empty
    /// entry.
    /// </summary>
    public unsafe int GetPen(int iPenIndex)
    {
        if (iPenIndex >= 0 && iPenIndex < VectorCount(m_iPenProbeList, 12)) {
            int* pen = (int*)(((int*)m_iPenProbeList)[0] + iPenIndex * 12);
            if (pen[1] != pen[0]) {
                return *(int*)pen[0];
            }
        }
        return -1;
    }
}

public partial class CBrivonorSixDofTrMessage
{
    public unsafe double GetT11(int iIndex) { return OrientationAt(iIndex)->m_dT11; }
    public unsafe double GetT12(int iIndex) { return OrientationAt(iIndex)->m_dT12; }
    public unsafe double GetT13(int iIndex) { return OrientationAt(iIndex)->m_dT13; }
    public unsafe double GetT14(int iIndex) { return OrientationAt(iIndex)->m_dT14; }
    public unsafe double GetT21(int iIndex) { return OrientationAt(iIndex)->m_dT21; }
    public unsafe double GetT22(int iIndex) { return OrientationAt(iIndex)->m_dT22; }
    public unsafe double GetT23(int iIndex) { return OrientationAt(iIndex)->m_dT23; }
    public unsafe double GetT24(int iIndex) { return OrientationAt(iIndex)->m_dT24; }
    public unsafe double GetT31(int iIndex) { return OrientationAt(iIndex)->m_dT31; }
    public unsafe double GetT32(int iIndex) { return OrientationAt(iIndex)->m_dT32; }
    public unsafe double GetT33(int iIndex) { return OrientationAt(iIndex)->m_dT33; }
    public unsafe double GetT34(int iIndex) { return OrientationAt(iIndex)->m_dT34; }
}

public partial class CBrivonorUnitMeasMessage
{
    public int GetLedIntensity(int iIndex)
    {
        return IntAt(m_iIntensity, iIndex);
    }

    public int GetCameraId(int iIndex)
    {
        return IntAt(m_iCameraId, iIndex);
    }

    /// <summary>
    /// -1 for an index outside the vector.
    /// </summary>
    private static unsafe int IntAt(std.vectorInt vector, int iIndex)
    {
        if (iIndex >= 0 && iIndex < (vector.end() - vector.begin()) / sizeof(int))
        {
            return *(int*)(vector.begin() + iIndex * sizeof(int));
        }
        return -1;
    }
}
