/*
 * Carries one scan record: a flat vector of point coordinates in unmanaged memory, plus a status
 * code, a scan resolution, a beam id, a ready flag, a scanner distance, nine values R1..R9 set by
 * SetOrientation and three values Tx..Tz set by SetPosition. Each constructor allocates the
 * vector, zeroes the scalar fields through InitData and sets the job id; the first constructor
 * also loads points. Every public setter ends with storeMessage, so the serialized form follows
 * the fields. m_iScanStartEnd is one shared status code, so setting one state replaces any other.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class CBrivonorScanDataMessage : CBrivonorMessage
{
    /// <summary>
    /// Both pointers refer to one allocation, and FreePositions frees it through m_PositionsTmp.
    /// </summary>
    private unsafe std.DoubleVector* m_Positions;
	private unsafe std.DoubleVector* m_PositionsTmp;
	/// <summary>
	/// Status codes: 1 and 2 are scan start and end, 3 and 4 session start and end, 5 and 6 fast
	/// calibration start and end, 98 scanner distance, 99 function button, and 0 after InitData.
	/// </summary>
	private int m_iScanStartEnd;
	private double m_dScanResolution;
	private int m_iBeamId;
	/// <summary>
	/// Holds 1 when ready and 0 otherwise, but SetFunctionButton reuses it to hold the button
	/// number.
	/// </summary>
	private int m_iIsReady;
	private double m_dScannerDistance;
	private double m_dR1;
	private double m_dR2;
	private double m_dR3;
	private double m_dR4;
	private double m_dR5;
	private double m_dR6;
	private double m_dR7;
	private double m_dR8;
	private double m_dR9;
	private double m_dTx;
	private double m_dTy;
	private double m_dTz;

	unsafe
	public CBrivonorScanDataMessage(int n, double* x, double* y, double* z)
	: base(CBrivonorMessage.Type.ScanData)
	{	
		m_PositionsTmp = (std.DoubleVector*)Marshal.AllocHGlobal(sizeof(std.DoubleVector));
		*m_PositionsTmp = default(std.DoubleVector);
		m_Positions = m_PositionsTmp;
		bool bDone = false;
		try
		{
			// InitData runs before SetScanData, so every scalar field is zero when SetScanData's
			// storeMessage serializes.
			InitData();
			setJobId(CBrivonorMessage.JobId.MSG_SCAN_DATA_MEAS);
			SetScanData(n, x, y, z);
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	unsafe
	public CBrivonorScanDataMessage(CBrivonorMessage.JobId JobId)
	: base(CBrivonorMessage.Type.ScanData)
	{	
		m_PositionsTmp = (std.DoubleVector*)Marshal.AllocHGlobal(sizeof(std.DoubleVector));
		*m_PositionsTmp = default(std.DoubleVector);
		m_Positions = m_PositionsTmp;
		bool bDone = false;
		try
		{
			InitData();
			setJobId(JobId);
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	unsafe
	public CBrivonorScanDataMessage()
	: base(CBrivonorMessage.Type.ScanData)
	{	
		m_PositionsTmp = (std.DoubleVector*)Marshal.AllocHGlobal(sizeof(std.DoubleVector));
		*m_PositionsTmp = default(std.DoubleVector);
		m_Positions = m_PositionsTmp;
		bool bDone = false;
		try
		{
			InitData();
			setJobId(CBrivonorMessage.JobId.MSG_SCAN_DATA_MEAS);
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	unsafe
	void FreePositions()
	{
	    if (m_PositionsTmp != null)
	    {
		m_PositionsTmp->destroy();
		Marshal.FreeHGlobal((IntPtr)m_PositionsTmp);
	    }
	}

	unsafe
	public void SetScanData(int n, double* x, double* y, double* z)
	{
		// Init ignores n and only clears the vector, so each call replaces the previous points
		// instead of appending to them.
		Init(n);
		// For n of zero or less, no points are added, but the cleared vector is still stored.
		if (0<n)
		{
			// Walks y by pointer and uses the same offset into x and z, so the vector holds
			// x0,y0,z0,x1,y1,z1 and so on; x, y and z must each hold n values.
			for (double* pY = y, pEnd = y + n; pY != pEnd; ++pY)
			{
				m_Positions->push_back(x + (pY - y));
				m_Positions->push_back(pY);
				m_Positions->push_back(z + (pY - y));
			}
		}
		storeMessage();
	}

	unsafe
	public int GetN()
	{
		// There are three entries per point, so 12 entries give 4 points.
		return (int)((uint)(m_Positions->end() - m_Positions->begin()) / 3u);
	}

	public void SetScanStart()
	{
		m_iScanStartEnd = 1;
		storeMessage();
	}

	public void SetScanEnd()
	{
		m_iScanStartEnd = 2;
		storeMessage();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsScanStart()
	{
		return m_iScanStartEnd == 1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsScanEnd()
	{
		return m_iScanStartEnd == 2;
	}

	public void SetScanSessionStart()
	{
		m_iScanStartEnd = 3;
		storeMessage();
	}

	public void SetScanSessionEnd()
	{
		m_iScanStartEnd = 4;
		storeMessage();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsScanSessionStart()
	{
		return m_iScanStartEnd == 3;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsScanSessionEnd()
	{
		return m_iScanStartEnd == 4;
	}

	public void SetFastCalibrationStart()
	{
		m_iScanStartEnd = 5;
		storeMessage();
	}

	public void SetFastCalibrationEnd()
	{
		m_iScanStartEnd = 6;
		storeMessage();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsFastCalibrationStart()
	{
		return m_iScanStartEnd == 5;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsFastCalibrationEnd()
	{
		return m_iScanStartEnd == 6;
	}

	public void SetReady([MarshalAs(UnmanagedType.U1)]bool v)
	{
		m_iIsReady = (v == true) ? 1 : 0;
		storeMessage();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsReady()
	{
		return m_iIsReady == 1;
	}

	public void SetFunctionButton(int i)
	{
		// Sets the status to 99 and puts the button number in the ready field. IsReady then
		// reports true only for button 1, and GetFunctionButton returns i.
		m_iScanStartEnd = 99;
		m_iIsReady = i;
		storeMessage();
	}

	public int GetFunctionButton()
	{
		return m_iIsReady;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsFunctionButtonPressed()
	{
		return m_iScanStartEnd == 99;
	}

	public void SetScannerDistance(double v)
	{
		// Setting a distance also sets the status to 98, which replaces any scan or session state.
		m_iScanStartEnd = 98;
		m_dScannerDistance = v;
		storeMessage();
	}

	public double GetScannerDistance()
	{
	    return m_dScannerDistance;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool IsScannerDistance()
	{
		return m_iScanStartEnd == 98;
	}

	public void SetScanResolution(double v)
	{
		m_dScanResolution = v;
		// Negative resolutions are clamped to zero, so -0.5 becomes 0. NaN fails the comparison
		// and is kept as it is.
		if (v < (double)(0))
		{
			m_dScanResolution = (double)(0);
		}
		storeMessage();
	}

	public double GetScanResolution()
	{
	    return m_dScanResolution;
	}

	public void SetBeamId(int id)
	{
		m_iBeamId = id;
		// Negative ids become 0, so -3 is stored as 0.
		if (id < 0)
		{
			m_iBeamId = 0;
		}
		storeMessage();
	}

	public int GetBeamId()
	{
	    return m_iBeamId;
	}

	public void SetOrientation(double R1, double R2, double R3,  double R4, double R5, double R6,  double R7, double R8, double R9)
	{
		m_dR1 = R1;
		m_dR2 = R2;
		m_dR3 = R3;
		m_dR4 = R4;
		m_dR5 = R5;
		m_dR6 = R6;
		m_dR7 = R7;
		m_dR8 = R8;
		m_dR9 = R9;
		storeMessage();
	}

	public void SetPosition(double Tx, double Ty, double Tz)
	{
		m_dTx = Tx;
		m_dTy = Ty;
		m_dTz = Tz;
		storeMessage();
	}

	public double GetR1()
	{
	    return m_dR1;
	}

	public double GetR2()
	{
	    return m_dR2;
	}

	public double GetR3()
	{
	    return m_dR3;
	}

	public double GetR4()
	{
	    return m_dR4;
	}

	public double GetR5()
	{
	    return m_dR5;
	}

	public double GetR6()
	{
	    return m_dR6;
	}

	public double GetR7()
	{
	    return m_dR7;
	}

	public double GetR8()
	{
	    return m_dR8;
	}

	public double GetR9()
	{
	    return m_dR9;
	}

	public double GetTx()
	{
	    return m_dTx;
	}

	public double GetTy()
	{
	    return m_dTy;
	}

	public double GetTz()
	{
	    return m_dTz;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool CanHandle(CBrivonorMessage.JobId jobId)
	{
		// Accepts only the two scan-data job ids.
		switch (jobId)
		{
		case CBrivonorMessage.JobId.MSG_SCAN_DATA_MEAS:
		case CBrivonorMessage.JobId.MSG_SCAN_DATA_MEAS_SS:
		    return true;
		}
		return false;
	}

	unsafe
	void Init(int n)
	{
	    m_Positions->clear();
	}

	void InitData()
	{
		m_iScanStartEnd = 0;
		m_dScanResolution = (double)(0);
		m_iBeamId = 0;
		m_iIsReady = 0;
		m_dScannerDistance = (double)(0);
		m_dR1 = (double)(0);
		m_dR2 = (double)(0);
		m_dR3 = (double)(0);
		m_dR4 = (double)(0);
		m_dR5 = (double)(0);
		m_dR6 = (double)(0);
		m_dR7 = (double)(0);
		m_dR8 = (double)(0);
		m_dR9 = (double)(0);
		m_dTx = (double)(0);
		m_dTy = (double)(0);
		m_dTz = (double)(0);
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
	{
	    // When disposing, the base is disposed in the finally block even if FreePositions throws;
	    // the other path calls only base.Dispose(false).
	    if (disposing)
		{
			try
			{
				FreePositions();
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
