/*
 * Holds a pen measurement: a vector of orientations in unmanaged memory, plus the tip V and W
 * triples, a timestamp, two exposure times, sigma and a tag. Each constructor allocates the vector
 * with AllocHGlobal, and Dispose releases it through FreeOrientations. The indexed getters read
 * entries straight from the vector's begin pointer, so callers need GetSize to stay in range.
 * Begin clears the vector between measurements. Most setters call storeMessage to serialize again,
 * but SetTimestamp and Begin do not.
 */
using System;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class CBrivonorPenMessage : CBrivonorMessage
{
    /// <summary>
    /// m_Orientations and m_OrientationsTmp point to the same allocation, and FreeOrientations
    /// frees it through m_OrientationsTmp.
    /// </summary>
    private unsafe std.OrientationVector* m_Orientations;
	private unsafe std.OrientationVector* m_OrientationsTmp;
	private double	m_dTipVx;
	private double	m_dTipVy;
	private double	m_dTipVz;
	private double	m_dTipWx;
	private double	m_dTipWy;
	private double	m_dTipWz;
	private int	m_lTimeStamp;
	private int	m_iExposureTime;
	private int	m_iExposureTime2;
	private double	m_dSigma;
	private int	m_iTag;

	unsafe
	public CBrivonorPenMessage(CBrivonorMessage.JobId jobId)
	: base(CBrivonorMessage.Type.Pen)
	{	
		// The block is set to default before use, so the vector's fields start zeroed rather than
		// holding whatever the allocation contained.
		m_OrientationsTmp = (std.OrientationVector*)Marshal.AllocHGlobal(sizeof(std.OrientationVector));
		*m_OrientationsTmp = default(std.OrientationVector);
		m_Orientations = m_OrientationsTmp;
		bool bDone = false;
		try
		{
			m_dTipVx = 0.0;
			m_dTipVy = 0.0;
			m_dTipVz = 0.0;
			m_dTipWx = 0.0;
			m_dTipWy = 0.0;
			m_dTipWz = 0.0;
			m_lTimeStamp  = 0;
			m_iExposureTime = 0;
			m_iExposureTime2 = 0;
			m_dSigma = 0;
			m_iTag = 0;

			setJobId(jobId);
			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	unsafe
	public CBrivonorPenMessage()
	: base(CBrivonorMessage.Type.Pen)
	{	
		m_OrientationsTmp = (std.OrientationVector*)Marshal.AllocHGlobal(sizeof(std.OrientationVector));
		*m_OrientationsTmp = default(std.OrientationVector);
		m_Orientations = m_OrientationsTmp;
		bool bDone = false;
		try
		{
			m_dTipVx = 0.0;
			m_dTipVy = 0.0;
			m_dTipVz = 0.0;
			m_dTipWx = 0.0;
			m_dTipWy = 0.0;
			m_dTipWz = 0.0;
			m_lTimeStamp  = 0;
			m_iExposureTime = 0;
			m_iExposureTime2 = 0;
			m_dSigma = 0;
			m_iTag = 0;

			bDone = true;
		}
		finally { if (!bDone) base.Dispose(true); }
	}

	unsafe
	void FreeOrientations()
	{
	    if (m_OrientationsTmp != null)
	    {
		// destroy runs before FreeHGlobal, so the vector is torn down before the memory that holds
		// it is returned.
		m_OrientationsTmp->destroy();
		Marshal.FreeHGlobal((IntPtr)m_OrientationsTmp);
	    }
	}

	unsafe
	public int GetSize()
	{
		// The pointer difference counts elements: begin at p and end at p+4 gives 4 orientations.
		return (int)(m_Orientations->end() - m_Orientations->begin());
	}

	unsafe
	public double GetTipDist(int index)
	{
		// index must lie in 0..GetSize()-1, because the pointer is offset directly from begin.
		CBrivonorOrientation* pOrientation = m_Orientations->begin() + index;
		// Returns the tip's distance from the origin in millimeters; for example, x=3, y=4, z=0
		// gives 5.
		return Math.Sqrt(
			( pOrientation->getX(MathUtility.CoordinateUnit.MILLIMETERS) * pOrientation->getX(MathUtility.CoordinateUnit.MILLIMETERS) +
		      pOrientation->getY(MathUtility.CoordinateUnit.MILLIMETERS) * pOrientation->getY(MathUtility.CoordinateUnit.MILLIMETERS) ) +
    	      ( pOrientation->getZ(MathUtility.CoordinateUnit.MILLIMETERS) * pOrientation->getZ(MathUtility.CoordinateUnit.MILLIMETERS) ) );
	}

	unsafe
	public double GetTipX()
	{
		// Reads the first orientation in millimeters, so the vector must not be empty.
		return m_Orientations->begin()->getX(MathUtility.CoordinateUnit.MILLIMETERS);
	}

	unsafe
	public double GetTipX(MathUtility.CoordinateUnit unit, int index)
	{
		return (m_Orientations->begin() + index)->getX(unit);
	}

	unsafe
	public double GetTipY()
	{
		return m_Orientations->begin()->getY(MathUtility.CoordinateUnit.MILLIMETERS);
	}

	unsafe
	public double GetTipY(MathUtility.CoordinateUnit unit, int index)
	{
		return (m_Orientations->begin() + index)->getY(unit);
	}

	unsafe
	public double GetTipZ()
	{
		return m_Orientations->begin()->getZ(MathUtility.CoordinateUnit.MILLIMETERS);
	}

	unsafe
	public double GetTipZ(MathUtility.CoordinateUnit unit, int index)
	{
		return (m_Orientations->begin() + index)->getZ(unit);
	}

	public double GetTipVx()
	{
	    return m_dTipVx;
	}

	public double GetTipVy()
	{
	    return m_dTipVy;
	}

	public double GetTipVz()
	{
	    return m_dTipVz;
	}

	public double GetTipWx()
	{
	    return m_dTipWx;
	}

	public double GetTipWy()
	{
	    return m_dTipWy;
	}

	public double GetTipWz()
	{
	    return m_dTipWz;
	}

	unsafe
	public void Begin(CBrivonorMessage.JobId uiJobId)
	{
		setJobId(uiJobId);
		// Clears the orientations and resets the tag to zero without calling storeMessage.
		m_Orientations->clear();

		m_iTag = 0;
	}

	unsafe
	public CBrivonorOrientation* GetUnitOrientation()
	{
		return m_Orientations->begin();
	}

	unsafe
	public CBrivonorOrientation* GetUnitOrientation(int i)
	{
		return m_Orientations->begin() + i;
	}

	unsafe
	public std.OrientationVector* GetUnitOrientations()
	{
		// Returns the internal vector pointer itself, which is only valid until this message is
		// disposed.
		return m_Orientations;
	}

	public void SetW(double Wx, double Wy, double Wz)
	{
		m_dTipWx = Wx;
		m_dTipWy = Wy;
		m_dTipWz = Wz;
		
		storeMessage();
	}

	public void SetV(double Vx, double Vy, double Vz)
	{
		m_dTipVx = Vx;
		m_dTipVy = Vy;
		m_dTipVz = Vz;
		
		storeMessage();
	}

	public void SetTimestamp(int lts)
	{
	    // Unlike the other setters, this one does not call storeMessage.
	    m_lTimeStamp = lts;
	}
	public int GetTimestamp()
	{
	    return m_lTimeStamp;
	}
	public int GetExpTime()
	{
	    return m_iExposureTime;
	}

	public int GetExpTime2()
	{
	    return m_iExposureTime2;
	}

	public double GetSigma()
	{
	    return m_dSigma;
	}

	public void SetExpTime(int iExpTime)
	{
		m_iExposureTime = iExpTime;
		storeMessage();
	}

	public void SetExpTime2(int iExpTime)
	{
		m_iExposureTime2 = iExpTime;
		storeMessage();
	}

	public void SetSigma(double dSigma)
	{
		m_dSigma = dSigma;
		storeMessage();
	}

	public int GetTag()
	{
	    return m_iTag;
	}

	public void SetTag(int iTag)
	{
		m_iTag = iTag;
		storeMessage();
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool CanHandle(CBrivonorMessage.JobId jobId)
	{
		// Returns true only for the seven listed job ids; any other value falls through to false.
		switch (jobId)
		{
		case CBrivonorMessage.JobId.OPCM_EGDE_VEC:
		case CBrivonorMessage.JobId.OPCR_CATCRD:
		case CBrivonorMessage.JobId.OPCM_UMSCRD:
		case CBrivonorMessage.JobId.OPCR_BIGPEN:
		case CBrivonorMessage.JobId.OPCR_SINCAM:
		case CBrivonorMessage.JobId.OPCM_EGDE_VECCOMP:
		case CBrivonorMessage.JobId.MSG_MULTI_UNITS_MEAS:
		    return true;
		}
		return false;
	}

	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
	{
	    // When disposing, the finally block disposes the base even if FreeOrientations throws. On
	    // the other path, the orientations are freed before base.Dispose(false).
	    if (disposing)
		{
			try
			{
				FreeOrientations();
			}
			finally
			{
			    base.Dispose(true);
			}
		}
	    else
	    {
			FreeOrientations();
			base.Dispose(false);
	    }
	}
}
