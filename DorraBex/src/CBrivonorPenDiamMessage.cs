/*
 * Carries a single pen diameter as a double, stored on construction and read back with one
 * ScanDouble in scanMessage. The message type is PenDiam, CanHandle accepts only OPCM_DIACHD, and
 * neither constructor sets a job id.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class CBrivonorPenDiamMessage : CBrivonorMessage
{
    private double m_dPenDiam;

	public CBrivonorPenDiamMessage(double dPenDiam)
	: base(CBrivonorMessage.Type.PenDiam)
	{	
		// A throw before bDone is set disposes the base object in the finally block, and the
		// exception still propagates.
		bool bDone = false;
		try
		{
			m_dPenDiam = dPenDiam;

			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	public CBrivonorPenDiamMessage()
	: base(CBrivonorMessage.Type.PenDiam)
	{	
		bool bDone = false;
		try
		{
			m_dPenDiam = 0;

			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	void Cleanup()
	{
	}

	public double GetPenDiam()
	{
		return m_dPenDiam;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool CanHandle(CBrivonorMessage.JobId jobId)
	{
		return jobId == CBrivonorMessage.JobId.OPCM_DIACHD;
	}

	protected override void storeMessage()
	{
		BeginStore();
		Store(m_dPenDiam);
		EndStore();
	}

	protected override void scanMessage()
	{
		// When BeginScan fails, the diameter keeps its previous value.
		if (!BeginScan())
		{
			return;
		}
		m_dPenDiam = ScanDouble();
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
