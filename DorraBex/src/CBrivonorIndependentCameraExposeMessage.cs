/*
 * Represents a message that carries one Boolean flag for independent camera exposure and keeps its
 * serialized form in step with that flag. Both constructors set the job id and the flag and then
 * call storeMessage, and the setter stores again. The binary form is therefore rebuilt after every
 * change through BeginStore, Store and EndStore. scanMessage reads the flag back with ScanBool
 * once BeginScan succeeds.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class CBrivonorIndependentCameraExposeMessage : CBrivonorMessage
{
    private bool m_bIndependentCameraExpose;

    public CBrivonorIndependentCameraExposeMessage([MarshalAs(UnmanagedType.U1)] bool v)
        : base(CBrivonorMessage.Type.IndependentExpose)
    {
        bool constructed = false;
        try
        {
            // The job id is set before storeMessage so the stored message carries it; if anything
            // here throws, the finally disposes the base.
            setJobId(CBrivonorMessage.JobId.MGR_INDEPENDENT_CAMERA_EXPOSE);
            m_bIndependentCameraExpose = v;
            storeMessage();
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

    public CBrivonorIndependentCameraExposeMessage()
        : base(CBrivonorMessage.Type.IndependentExpose)
    {
        bool constructed = false;
        try
        {
            setJobId(CBrivonorMessage.JobId.MGR_INDEPENDENT_CAMERA_EXPOSE);
            // The parameterless form stores a false flag.
            m_bIndependentCameraExpose = false;
            storeMessage();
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

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsIndependentCameraExpose()
    {
        return m_bIndependentCameraExpose;
    }

    public void SetIndependentCameraExpose([MarshalAs(UnmanagedType.U1)] bool v)
    {
        // The value is stored right away so the binary message matches it.
        m_bIndependentCameraExpose = v;
        storeMessage();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CanHandle(CBrivonorMessage.JobId jobId)
    {
        return jobId == CBrivonorMessage.JobId.MGR_INDEPENDENT_CAMERA_EXPOSE;
    }

    protected override void storeMessage()
    {
        BeginStore();
        Store(m_bIndependentCameraExpose);
        EndStore();
    }

    protected override void scanMessage()
    {
        // When BeginScan fails, the flag keeps its previous value.
        if (!BeginScan())
        {
            return;
        }
        m_bIndependentCameraExpose = ScanBool();
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            try
            {
                // The return still runs the finally, so disposing always reaches
                // base.Dispose(true).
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
