/*
 * Wraps a master-mode setting and an integer value in a message whose job id is set to
 * OPCM_MASTER. The constructors that take arguments store the fields at once through storeMessage,
 * and SetMasterMode stores them again after each change. scanMessage reads the two integers back
 * in the order they are stored.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class CBrivonorMasterModeMessage : CBrivonorMessage
{
    private int m_iMasterMode;
    private int m_iMasterModeValue;

	public CBrivonorMasterModeMessage(int iMasterMode, int iMasterModeValue)
	: base(CBrivonorMessage.Type.MasterMode)
	{	
		// bDone stays false if any step throws, so the finally block disposes the base object
		// before the exception leaves the constructor.
		bool bDone = false;
		try
		{
			setJobId(CBrivonorMessage.JobId.OPCM_MASTER);
			m_iMasterMode = iMasterMode;
			m_iMasterModeValue = iMasterModeValue;

			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	public CBrivonorMasterModeMessage(int iMasterMode)
	: base(CBrivonorMessage.Type.MasterMode)
	{	
		bool bDone = false;
		try
		{
			setJobId(CBrivonorMessage.JobId.OPCM_MASTER);
			m_iMasterMode = iMasterMode;
			// With only a mode given, the value defaults to zero, and both fields are still
			// stored.
			m_iMasterModeValue = 0;

			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	/// <summary>
	/// Both fields start at zero, and unlike the other constructors nothing is stored here.
	/// </summary>
	public CBrivonorMasterModeMessage()
	: base(CBrivonorMessage.Type.MasterMode)
	{	
		bool bDone = false;
		try
		{
			setJobId(CBrivonorMessage.JobId.OPCM_MASTER);
			m_iMasterMode = 0;
			m_iMasterModeValue = 0;

			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	void Cleanup()
	{
	}

	public int GetMasterMode()
	{
		return m_iMasterMode;
	}

	public void SetMasterMode(int iMasterMode)
	{
		m_iMasterMode = iMasterMode;
		storeMessage();
	}

	public int GetMasterModeIntValue()
	{
		return m_iMasterModeValue;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool CanHandle(CBrivonorMessage.JobId jobId)
	{
		return jobId == CBrivonorMessage.JobId.OPCM_MASTER;
	}

	protected override void storeMessage()
	{
		// Field order here must match scanMessage: the mode comes first, then the value.
		BeginStore();
		Store(m_iMasterMode);
		Store(m_iMasterModeValue);
		EndStore();
	}

	protected override void scanMessage()
	{
		// If BeginScan reports failure, both fields keep the values they had before.
		if (!BeginScan())
		{
			return;
		}
		m_iMasterMode = ScanInt();
		m_iMasterModeValue = ScanInt();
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
