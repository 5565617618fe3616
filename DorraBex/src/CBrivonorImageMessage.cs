/*
 * Builds and holds an image message whose per-image metadata (camera numbers, offsets, sizes,
 * width, height and other values) sits in ten native vectors, next to a native byte buffer that is
 * returned as the binary message. Each vector is a 12-byte native block of three 32-bit words,
 * zeroed when it is created. The Tmp fields own these blocks, and the plain fields point at the
 * same ones. BeginPGMImages resets the counts and empties every vector, and EndPGMImages then
 * serializes through storeMessage. Dispose frees the byte buffer and each vector block once, then
 * hands over to the base class.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class CBrivonorImageMessage : CBrivonorMessage
{
    private unsafe byte* m_ByteBuf;

    private long m_iByteBufSize;

    /// <summary>
    /// Holds -1 until BeginPGMImages runs and 0 after it; ReleaseResources sets it back to -1.
    /// </summary>
    private int m_iNumImages;

    private int m_iLength;

    private unsafe std.IntVector* m_iCamSerialNo;

    private unsafe std.IntVector* m_iCamNo;

    private unsafe std.vector<long>* m_iHeaderStart;

    private unsafe std.vector<long>* m_iImageStart;

    private unsafe std.vector<long>* m_iDataStart;

    private unsafe std.vector<long>* m_iImageSize;

    private unsafe std.IntVector* m_iBackOrFore;

    private unsafe std.IntVector* m_iWidth;

    private unsafe std.IntVector* m_iHeight;

    private unsafe std.IntVector* m_iFormatFactor;

    /// <summary>
    /// These Tmp fields are the owning pointers: only they are passed to the Destroy helpers. The
    /// constructor aims the matching plain field at the same block, so each block is freed exactly
    /// once.
    /// </summary>
    private unsafe std.IntVector* m_iCamSerialNoTmp;

    private unsafe std.IntVector* m_iCamNoTmp;

    private unsafe std.vector<long>* m_iHeaderStartTmp;

    private unsafe std.vector<long>* m_iImageStartTmp;

    private unsafe std.vector<long>* m_iDataStartTmp;

    private unsafe std.vector<long>* m_iImageSizeTmp;

    private unsafe std.IntVector* m_iBackOrForeTmp;

    private unsafe std.IntVector* m_iWidthTmp;

    private unsafe std.IntVector* m_iHeightTmp;

    private unsafe std.IntVector* m_iFormatFactorTmp;

    public unsafe CBrivonorImageMessage()
        : base(CBrivonorMessage.Type.Image)
    {
        m_iCamSerialNoTmp = CreateIntVector();
        m_iCamSerialNo = m_iCamSerialNoTmp;
        m_iCamNoTmp = CreateIntVector();
        m_iCamNo = m_iCamNoTmp;
        m_iHeaderStartTmp = CreateOffsetVector();
        m_iHeaderStart = m_iHeaderStartTmp;
        m_iImageStartTmp = CreateOffsetVector();
        m_iImageStart = m_iImageStartTmp;
        m_iDataStartTmp = CreateOffsetVector();
        m_iDataStart = m_iDataStartTmp;
        m_iImageSizeTmp = CreateOffsetVector();
        m_iImageSize = m_iImageSizeTmp;
        m_iBackOrForeTmp = CreateIntVector();
        m_iBackOrFore = m_iBackOrForeTmp;
        m_iWidthTmp = CreateIntVector();
        m_iWidth = m_iWidthTmp;
        m_iHeightTmp = CreateIntVector();
        m_iHeight = m_iHeightTmp;
        m_iFormatFactorTmp = CreateIntVector();
        m_iFormatFactor = m_iFormatFactorTmp;
        // If anything in the try throws before constructed is set, the finally disposes the base
        // so it is not left half-built.
        bool constructed = false;
        try
        {
            m_ByteBuf = null;
            m_iByteBufSize = 0L;
            m_iNumImages = -1;
            m_iLength = 0;
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                base.Dispose(true);
            }
        }
    }

    private static unsafe std.IntVector* CreateIntVector()
    {
        // Twelve bytes holds three 32-bit words, which is the size that ZeroVector and ClearVector
        // both assume.
        std.IntVector* vector = (std.IntVector*)Native.New(12);
        ZeroVector(vector);
        return vector;
    }

    private static unsafe std.vector<long>* CreateOffsetVector()
    {
        std.vector<long>* vector = (std.vector<long>*)Native.New(12);
        ZeroVector(vector);
        return vector;
    }

    private static unsafe void ZeroVector(void* vector)
    {
        if (vector != null)
        {
            int* words = (int*)vector;
            words[0] = 0;
            words[1] = 0;
            words[2] = 0;
        }
    }

    /// <summary>
    /// Copies the first word into the second and leaves the third alone, so no memory is released.
    /// Unlike ZeroVector it does not check for null, so the pointer must be valid.
    /// </summary>
    private static unsafe void ClearVector(void* vector)
    {
        int* words = (int*)vector;
        words[1] = words[0];
    }

    private static unsafe void DestroyIntVector(std.IntVector* vector)
    {
        if (vector != null)
        {
            Native.DestroyIntVector(vector);
            Native.Delete(vector, 12);
        }
    }

    private static unsafe void DestroyOffsetVector(std.vector<long>* vector)
    {
        if (vector != null)
        {
            Native.DestroyVector(vector);
            Native.Delete(vector, 12);
        }
    }

    /// <summary>
    /// Frees the byte buffer with the array delete and resets the scalars to the constructor's
    /// values. It then destroys the ten vector blocks through their owning Tmp pointers.
    /// </summary>
    private unsafe void ReleaseResources()
    {
        byte* buffer = m_ByteBuf;
        if (buffer != null)
        {
            Native.DeleteArray(buffer);
        }
        m_ByteBuf = null;
        m_iByteBufSize = 0L;
        m_iNumImages = -1;
        m_iLength = 0;
        DestroyIntVector(m_iCamSerialNoTmp);
        DestroyIntVector(m_iCamNoTmp);
        DestroyOffsetVector(m_iHeaderStartTmp);
        DestroyOffsetVector(m_iImageStartTmp);
        DestroyOffsetVector(m_iDataStartTmp);
        DestroyOffsetVector(m_iImageSizeTmp);
        DestroyIntVector(m_iBackOrForeTmp);
        DestroyIntVector(m_iWidthTmp);
        DestroyIntVector(m_iHeightTmp);
        DestroyIntVector(m_iFormatFactorTmp);
    }

    protected override unsafe void setMessage(byte* cpMessage, int messageSize)
    {
        // Forwards to the three-argument overload, passing true as the last argument.
        setMessage(cpMessage, messageSize, true);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CanHandle(CBrivonorMessage.JobId jobId)
    {
        return jobId == CBrivonorMessage.JobId.OPCR_IMAGE;
    }

    public unsafe byte* GetPGMImage(int iIndex)
    {
        // Same as calling the three-argument overload with false and 0.
        return GetPGMImage(iIndex, false, 0);
    }

    /// <summary>
    /// Must run before images are added. It sets the count to 0 and empties each vector without
    /// freeing it, so the same storage is reused for the next set.
    /// </summary>
    public unsafe void BeginPGMImages()
    {
        m_iNumImages = 0;
        m_iLength = 0;
        ClearVector(m_iCamSerialNo);
        ClearVector(m_iCamNo);
        ClearVector(m_iHeaderStart);
        ClearVector(m_iImageStart);
        ClearVector(m_iDataStart);
        ClearVector(m_iImageSize);
        ClearVector(m_iBackOrFore);
        ClearVector(m_iWidth);
        ClearVector(m_iHeight);
        ClearVector(m_iFormatFactor);
    }

    public void EndPGMImages()
    {
        // Call this after the last image so that the collected data is serialized by storeMessage.
        storeMessage();
    }

    public int GetPGMDataSize()
    {
        return m_iLength;
    }

    public override long GetBinaryMessageSize()
    {
        // Returns 0 until a buffer has been set, and again after ReleaseResources.
        return m_iByteBufSize;
    }

    public override unsafe byte* GetBinaryMessage()
    {
        return m_ByteBuf;
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // When disposing, native memory is released first, and the finally still calls
        // base.Dispose(true) even if the release throws; otherwise only the base is disposed.
        if (disposing)
        {
            try
            {
                ReleaseResources();
                return;
            }
            finally
            {
                base.Dispose(true);
            }
        }
        base.Dispose(false);
    }
}
