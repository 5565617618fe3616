/*
 * Carries a right- or left-handed flag under job id MGR_RIGHTLEFT_HANDED_MODE. The constructors
 * store the flag at once and default to right-handed. SetRightLeftHandedMode stores it again after
 * each change, and scanMessage reads it back with ScanBool.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class CBrivonorRightLeftHandedMessage : CBrivonorMessage
{
    /// <summary>
    /// true means right-handed and false means left-handed.
    /// </summary>
    private bool m_bIsRightHanded;

	/// <summary>
	/// The MarshalAs U1 attributes make the bool cross native boundaries as a single byte.
	/// </summary>
	public CBrivonorRightLeftHandedMessage([MarshalAs(UnmanagedType.U1)]bool v)
	: base(CBrivonorMessage.Type.RightLeftHanded)
	{	
		// If any step throws before bDone is set, the finally block disposes the base and the
		// exception propagates.
		bool bDone = false;
		try
		{
			setJobId(CBrivonorMessage.JobId.MGR_RIGHTLEFT_HANDED_MODE);
			m_bIsRightHanded = v;
			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	public CBrivonorRightLeftHandedMessage()
	: base(CBrivonorMessage.Type.RightLeftHanded)
	{	
		bool bDone = false;
		try
		{
			setJobId(CBrivonorMessage.JobId.MGR_RIGHTLEFT_HANDED_MODE);
			m_bIsRightHanded = true;
			storeMessage();
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	void Cleanup()
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsRightHandedMode()
	{
		return m_bIsRightHanded;
	}

	public void SetRightLeftHandedMode([MarshalAs(UnmanagedType.U1)]bool v)
	{
		m_bIsRightHanded = v;
		storeMessage();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool CanHandle(CBrivonorMessage.JobId jobId)
	{
		return jobId == CBrivonorMessage.JobId.MGR_RIGHTLEFT_HANDED_MODE;
	}

	protected override void storeMessage()
	{
		BeginStore();
		Store(m_bIsRightHanded);
		EndStore();
	}

	protected override void scanMessage()
	{
		// When BeginScan fails, the flag keeps its current value.
		if (!BeginScan())
		{
			return;
		}
		m_bIsRightHanded = ScanBool();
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
