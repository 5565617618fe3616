/*
 * Carries one integer signal-LED value under job id MGR_SIGNAL_LED. The constructors store it
 * immediately, with the parameterless one using 5, and scanMessage reads it back with ScanInt.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class CBrivonorSignalLedMessage : CBrivonorMessage
{
    private int m_iSignalLed;

	public CBrivonorSignalLedMessage(int i)
	: base(CBrivonorMessage.Type.SignalLedMessage)
	{	
		bool bDone = false;
		// A throw before bDone is set disposes the base before the exception leaves the
		// constructor.
		try
		{
			setJobId(CBrivonorMessage.JobId.MGR_SIGNAL_LED);
			m_iSignalLed = i;
			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	public CBrivonorSignalLedMessage()
	: base(CBrivonorMessage.Type.SignalLedMessage)
	{	
		bool bDone = false;
		try
		{
			setJobId(CBrivonorMessage.JobId.MGR_SIGNAL_LED);
			m_iSignalLed = 5;
			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	void Cleanup()
	{
	}

	/// <summary>
	/// Returns the stored integer itself rather than a true/false flag.
	/// </summary>
	public int IsSignalLed()
	{
		return m_iSignalLed;
	}

	/// <summary>
	/// Replaces m_iSignalLed and calls storeMessage so that the serialized form matches.
	/// </summary>
	public void SetRightLeftHandedMode(int i)
	{
		m_iSignalLed = i;
		storeMessage();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool CanHandle(CBrivonorMessage.JobId jobId)
	{
		return jobId == CBrivonorMessage.JobId.MGR_SIGNAL_LED;
	}

	protected override void storeMessage()
	{
		BeginStore();
		Store(m_iSignalLed);
		EndStore();
	}

	protected override void scanMessage()
	{
		// When BeginScan fails, the current value is left unchanged.
		if (!BeginScan())
		{
			return;
		}
		m_iSignalLed = ScanInt();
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
