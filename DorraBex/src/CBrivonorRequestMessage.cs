/*
 * Asks for the job given at construction. Both constructors set the message's own job id to
 * OPCM_PARREQ, and the requested id is kept in m_RequestJobId, which storeMessage writes and
 * scanMessage reads back. The parameterless constructor requests MGR_NONE.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class CBrivonorRequestMessage : CBrivonorMessage
{
    private CBrivonorMessage.JobId m_RequestJobId;

	public CBrivonorRequestMessage(CBrivonorMessage.JobId jobId)
	: base(CBrivonorMessage.Type.Request)
	{	
		// A failure before bDone is set disposes the base object and lets the exception continue.
		bool bDone = false;
		try
		{
			setJobId(CBrivonorMessage.JobId.OPCM_PARREQ);
			m_RequestJobId = jobId;
			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	public CBrivonorRequestMessage()
	: base(CBrivonorMessage.Type.Request)
	{
		bool bDone = false;
		try
		{
			setJobId(CBrivonorMessage.JobId.OPCM_PARREQ);
			m_RequestJobId = CBrivonorMessage.JobId.MGR_NONE;
			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	void Cleanup()
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool CanHandle(CBrivonorMessage.JobId jobId)
	{
		return jobId == CBrivonorMessage.JobId.OPCM_PARREQ;
	}

	public CBrivonorMessage.JobId GetRequestJobId()
	{
		return m_RequestJobId;
	}

	protected override void storeMessage()
	{
		BeginStore();
		Store((long)m_RequestJobId);
		EndStore();
	}

	protected override void scanMessage()
	{
		if (!BeginScan())
		{
			// When BeginScan fails, the previously requested id stays.
			return;
		}
		// Any scanned integer is cast to JobId, including values that have no named member.
		m_RequestJobId = (CBrivonorMessage.JobId)ScanInt();
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
	{
	    if (disposing)
		{
			try
			{
				Cleanup();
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
