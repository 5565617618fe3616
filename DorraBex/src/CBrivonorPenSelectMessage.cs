/*
 * Carries one integer select-button value, stored on construction and read back with ScanInt.
 * CanHandle accepts only OPCM_PEN_SELECT.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class CBrivonorPenSelectMessage : CBrivonorMessage
{
    private int m_bSelectButton;

	public CBrivonorPenSelectMessage(int PenSelected)
	: base(CBrivonorMessage.Type.PenSelect)
	{	
		// If the assignment or storeMessage throws, the finally block disposes the base before the
		// exception propagates.
		bool bDone = false;
		try
		{
			m_bSelectButton = PenSelected;

			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	public CBrivonorPenSelectMessage()
	: base(CBrivonorMessage.Type.PenSelect)
	{	
		bool bDone = false;
		try
		{
			m_bSelectButton = 0;

			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	void Cleanup()
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsSelectButtonPressed()
	{
		// Any positive value counts as pressed: 2 gives true, while 0 or -1 gives false.
		return m_bSelectButton > 0;
	}

	public int GetSelectButtonValue()
	{
		return m_bSelectButton;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool CanHandle(CBrivonorMessage.JobId jobId)
	{
		return jobId == CBrivonorMessage.JobId.OPCM_PEN_SELECT;
	}

	protected override void storeMessage()
	{
		BeginStore();
		Store(m_bSelectButton);
		EndStore();
	}

	protected override void scanMessage()
	{
		// When BeginScan fails, the previous button value stays in place.
		if (!BeginScan())
		{
			return;
		}
		m_bSelectButton = ScanInt();
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
	{
	    if (disposing)
		{
			// Cleanup does nothing, and base.Dispose(true) runs in the finally block regardless.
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
