using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

/// <summary>
/// Message telling the device whether to run in right- or left-handed mode.
/// </summary>
public class CBrivonorRightLeftHandedMessage : CBrivonorMessage
{
    private bool m_bIsRightHanded;

	#region CMNS1
	public CBrivonorRightLeftHandedMessage([MarshalAs(UnmanagedType.U1)]bool v)
	: base(CBrivonorMessage.Type.RightLeftHanded)
	{	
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

	/// <summary>
	/// Right-handed is the default when no mode is given.
	/// </summary>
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

	#endregion // CMNS1

	#region CMNS2

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsRightHandedMode()
	{
		return m_bIsRightHanded;
	}

	/// <summary>
	/// The new mode is stored at once so the sent form matches the field.
	/// </summary>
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
		if (!BeginScan())
		{
			return;
		}
		m_bIsRightHanded = ScanBool();
	}

	#endregion // CMNS2

	#region CMNS5

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
	{
	    if (A_0)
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

	#endregion // CMNS5
}
