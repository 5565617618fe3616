/*
 * Holds one built-in-test status report for a unit. The report is kept as 22 integer status slots
 * and 7 probe doubles in natively allocated buffers, and the class answers queries about
 * connection, unit type, camera, probe and shockwatch state from them. Init must run first,
 * because it allocates both buffers and clears the fill flag m_iStat. The filling constructor then
 * copies the arguments in, calls storeMessage, sets m_iStat to 1 and, for SYSTEM units, grades the
 * two shockwatch ports. Dispose(true) frees both buffers through Cleanup.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class CBrivonorBITMessage : CBrivonorMessage {

  // Indicates whether the BIT message was filled.
  int m_iStat;
  /// <summary>
  /// Native buffer of 22 ints, indexed in the filling constructor's argument order: slot 0 is the
  /// unit address, 1 the unit type, 7 the second general purpose value, 8 and 9 the first two
  /// digitized values, 12 connected, 18 the probe id, 21 has-data.
  /// </summary>
  unsafe int *m_rgiStat;
  /// <summary>
  /// Native buffer of 7 doubles: diameter, then X, Y, Z, then Vx, Vy, Vz.
  /// </summary>
  unsafe double *m_rgdVal;

  // If this message describes a SYSTEM unit, this is the strain of either
  // of the shockwatch ports.
  EunitStatus m_iShockWatchPort1;
  /// <summary>
  /// Init sets both ports to BRIVONOR_OK, and only a SYSTEM report changes them, so other unit
  /// types keep OK here.
  /// </summary>
  EunitStatus m_iShockWatchPort2;

  // Construtor, filling the message.
  public CBrivonorBITMessage(
    int iUnitAddr, int iUnitType, int iParityError,
    int iExpTimeOK,
    int iExposeButton, int iSelectButton,
    int iGeneralPurpose1, int iGeneralPurpose2,
    int iDigitalizedValue1, int iDigitalizedValue2,
    int iDigitalizedValue3, int iDigitalizedValue4,
    int iConnected,
    int iCameraInvalidCalibrationTable,
    int iCameraTableVersionMismatch,
    int iCameraUnitVersionMismatch,
    int iCameraNumber,
    int iIsMenuPen,
    int iProbeId,
    int iProbeCameraVersion,
    int iProbeTipType,
    int iUnitHasData,
    double dProbeDiam,
    double dProbeX,
    double dProbeY,
    double dProbeZ,
    double dProbeVx,
    double dProbeVy,
    double dProbeVz): base(CBrivonorMessage.Type.BIT) {
    // Stays false until the constructor finishes, so the finally block disposes the base whenever
    // an exception escapes.
    bool done = false;
    try {
      Init();
      // Save data.
      unsafe {
        m_rgiStat[0] = iUnitAddr;
        m_rgiStat[1] = iUnitType;
        m_rgiStat[2] = iParityError;
        m_rgiStat[3] = iExpTimeOK;
        m_rgiStat[4] = iExposeButton;
        m_rgiStat[5] = iSelectButton;
        m_rgiStat[6] = iGeneralPurpose1;
        m_rgiStat[7] = iGeneralPurpose2;
        m_rgiStat[8] = iDigitalizedValue1;
        m_rgiStat[9] = iDigitalizedValue2;
        m_rgiStat[10] = iDigitalizedValue3;
        m_rgiStat[11] = iDigitalizedValue4;
        m_rgiStat[12] = iConnected;
        m_rgiStat[13] = iCameraInvalidCalibrationTable;
        m_rgiStat[14] = iCameraTableVersionMismatch;
        m_rgiStat[15] = iCameraUnitVersionMismatch;
        m_rgiStat[16] = iCameraNumber;
        m_rgiStat[17] = iIsMenuPen;
        m_rgiStat[18] = iProbeId;
        m_rgiStat[19] = iProbeCameraVersion;
        m_rgiStat[20] = iProbeTipType;
        m_rgiStat[21] = iUnitHasData;

        m_rgdVal[0] = dProbeDiam;
        m_rgdVal[1] = dProbeX;
        m_rgdVal[2] = dProbeY;
        m_rgdVal[3] = dProbeZ;
        m_rgdVal[4] = dProbeVx;
        m_rgdVal[5] = dProbeVy;
        m_rgdVal[6] = dProbeVz;
      }
      // Runs before slot 7 is cleared below, so the stored message keeps the original second
      // general purpose value.
      storeMessage();

      m_iStat = 1;

      // Master unit reads the shockwatch status.
      unsafe {
        // A SYSTEM unit's shockwatch state comes from the graded ports, so slot 7 is zeroed here
        // and the slot 7 branch of IsShockwatchBroken never sees it.
        if (m_rgiStat[1] == (int)DorraBex.UnitType.SYSTEM) { // Re-set.
          m_rgiStat[7] = 0;
        }
      }
      if (!IsSystemBITMessage()) {
        done = true;
        return;
      }

      // Digitized values 1 and 2 (slots 8 and 9) give the shockwatch levels of ports 1 and 2.
      int iHw4 = -1;
      unsafe {
        if (m_iStat != 0) {
          iHw4 = m_rgiStat[8];
        }
      }
      int iHw5 = -1;
      unsafe {
        if (m_iStat != 0) {
          iHw5 = m_rgiStat[9];
        }
      }
      
      // Grading: above 224 is OK, 129 to 224 is BLACK, 128 or less is FAIL; for example 230 gives
      // OK, 200 gives BLACK and 128 gives FAIL.
      if (iHw4 > 224) {
        m_iShockWatchPort1 = EunitStatus.BRIVONOR_OK;
      } else if (iHw4 > 128) {
        m_iShockWatchPort1 = EunitStatus.BRIVONOR_BLACK;
      } else {
        m_iShockWatchPort1 = EunitStatus.BRIVONOR_FAIL;
      }
      
      if (iHw5 > 224) {
        m_iShockWatchPort2 = EunitStatus.BRIVONOR_OK;
      } else if (iHw5 > 128) {
        m_iShockWatchPort2 = EunitStatus.BRIVONOR_BLACK;
      } else {
        m_iShockWatchPort2 = EunitStatus.BRIVONOR_FAIL;
      }

      done = true;
    }
    finally {
      if (!done) {
        base.Dispose(true); // Cleanup resources.
      }
    }
  } // End of constructor.
    
  // Default constructor.
  public CBrivonorBITMessage(): base(CBrivonorMessage.Type.BIT) {
    bool done = false;
    try {
      Init();
      done = true;
    }
    finally {
      if (!done) {
        base.Dispose(true); // Cleanup resources.
      }
    }
  }
  
  /// <summary>
  /// Frees both native buffers; only Dispose(true) calls it.
  /// </summary>
  void Cleanup() {
    unsafe {
      void *p1 = m_rgiStat;
      Native.DeleteArray(p1);
    }
    unsafe {
      void *p2 = m_rgdVal;
      Native.DeleteArray(p2);
    }
  }

  /************************** Commands. **************************/
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsBITMessage() {
    // Only the filling constructor sets m_iStat to 1, and Init resets it to 0, so a
    // default-constructed message answers false.
    bool bResult = m_iStat == 1;
    return bResult;
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsConnected() {
    unsafe {
      return m_iStat != 0 && m_rgiStat[12] > 0;
    }
  }
  
  public int GetUnitId() {
    int iUnitId = -1;
    unsafe {
      if (m_iStat != 0) {
        iUnitId = m_rgiStat[0];
      }
    }
    return iUnitId;
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsUnitLegal() {
    unsafe {
      // An unfilled message counts as legal; a filled one is legal only when its unit address
      // (slot 0) is nonzero.
      return m_iStat == 0 || m_rgiStat[0] != 0;
    }
  }

  // Returns true, iff all values were filled in this message.
  [return: MarshalAs(UnmanagedType.U1)]
  public bool HasUnitData() {
    unsafe {
      return m_iStat != 0 && m_rgiStat[21] > 0;
    }
  }
  
  public DorraBex.UnitType GetUnitType() {
    unsafe {
      // Needs m_iStat to equal 1 exactly; otherwise UNDEF is returned, and the Is…Type queries
      // below all build on this.
      if (m_iStat == 1) {
        return (DorraBex.UnitType)m_rgiStat[1];
      } else {
        return DorraBex.UnitType.UNDEF;
      }
    }
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsUndefType() {
    bool bUndef = GetUnitType() == DorraBex.UnitType.UNDEF;
    return bUndef;
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsPenType() {
    bool bPen = GetUnitType() == DorraBex.UnitType.PEN;
    return bPen;
  }

  [return: MarshalAs(UnmanagedType.U1)]  
  public bool IsMenuPen() {
    unsafe {
      return m_iStat != 0 && m_rgiStat[17] > 0;
    }
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsBarType() {
    bool bBar;
    // True for BAR and WIFIBAR.
    if (GetUnitType() != DorraBex.UnitType.BAR && GetUnitType() != DorraBex.UnitType.WIFIBAR) {
      bBar = false;
    }
    else {
      bBar = true;
    }
    return bBar;
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsLedBoxType() {
    bool bLedBox = GetUnitType() == DorraBex.UnitType.LEDBOX;
    return bLedBox;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsWiFiType() {
    bool bWiFi;
    // True for WIFIPEN, WIFIBAR and WIFIAHPPEN.
    if (GetUnitType() != DorraBex.UnitType.WIFIPEN && GetUnitType() != DorraBex.UnitType.WIFIBAR && GetUnitType() != DorraBex.UnitType.WIFIAHPPEN) {
      bWiFi = false;
    } else {
      bWiFi = true;
    }
    return bWiFi;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsAhpPenType() {
    bool bAhpPen;
    // True for AHPPEN and WIFIAHPPEN.
    if (GetUnitType() != DorraBex.UnitType.AHPPEN && GetUnitType() != DorraBex.UnitType.WIFIAHPPEN) {
      bAhpPen = false;
    } else {
      bAhpPen = true;
    }
    return bAhpPen;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsAnyType() {
    bool bAny = GetUnitType() == DorraBex.UnitType.ANY;
    return bAny;
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsSystemType() {
    bool bSystem = GetUnitType() == DorraBex.UnitType.SYSTEM;
    return bSystem;
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsCameraType() {
    bool bCamera = GetUnitType() == DorraBex.UnitType.CAMERA;
    return bCamera;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsShockwatchBroken() {
    unsafe {
      // An unconnected unit never reports a broken shockwatch.
      if (IsConnected()) {
        if (IsSystemBITMessage()) {
          EunitStatus eShockPort1 = m_iShockWatchPort1;
          EunitStatus eShockPort2;
          // For a SYSTEM report, a BLACK port counts as broken, and so does a FAIL port, so the
          // result is false only when both ports are OK.
          if (eShockPort1 != EunitStatus.BRIVONOR_BLACK) {
            eShockPort2 = m_iShockWatchPort2;
            if (eShockPort2 != EunitStatus.BRIVONOR_BLACK) {
              return eShockPort1 != EunitStatus.BRIVONOR_OK || eShockPort2 != EunitStatus.BRIVONOR_OK;
            }
          }
          return true;
        } else if (m_iStat != 0) {
          // Other unit types report breakage through the second general purpose value (slot 7)
          // being positive.
          return m_rgiStat[7] > 0;
        }
      }
      return false;
    }
  }
  
  /// <summary>
  /// Grades a port with the same thresholds as the shockwatch ports: 0 above 224, 1 above 128,
  /// otherwise 2. An unfilled message reads -1 and so gives 2, and any port other than 1 or 2 gives
  /// -1.
  /// </summary>
  public int GetCameraPortStatus(int iPort) {
    unsafe {
      if (iPort == 1) {
        int iValue1 = -1;
        if (m_iStat != 0) {
          iValue1 = m_rgiStat[8];
        }
        int iHw4 = iValue1;
        if (iHw4 > 224) {
          return 0;
        } else if (iHw4 > 128) {
          return 1;
        } else {
          return 2;
        }
      } else if (iPort == 2) {
        int iValue2 = -1;
        if (m_iStat != 0) {
          iValue2 = m_rgiStat[9];
        }
        int iHw5 = iValue2;
        if (iHw5 > 224) {
          return 0;
        } else if (iHw5 > 128) {
          return 1;
        } else {
          return 2;
        }
      }
      return -1;
    }
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsCalibrationTableInvalid() {
    unsafe {
      return m_iStat != 0 && m_rgiStat[13] > 0;
    }
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsCalibrationTableVersionInconsistent() {
    unsafe {
      return m_iStat != 0 && m_rgiStat[14] > 0;
    }
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsUnitVersionInconsistent() {
    unsafe {
      return m_iStat != 0 && m_rgiStat[15] > 0;
    }
  }

  public int GetCamera() {
    int iCamera = -1;
    unsafe {
      if (m_iStat != 0) {
        iCamera = m_rgiStat[16];
      }
    }
    return iCamera;
  }

  // Probes.
  [return: MarshalAs(UnmanagedType.U1)]
  public bool IsProbeLegal() {
    unsafe {
      // A probe id of zero or more is legal, but only in a filled message.
      return m_iStat != 0 && m_rgiStat[18] >= 0;
    }
  }
  
  public int GetProbeId() {
    int id = -1;
    int iCond;
    unsafe {
      iCond = m_iStat;
      if (iCond != 0) {
        id = m_rgiStat[18];
      }
    }
    // A negative probe id in a filled message is returned as its magnitude, so -5 gives 5; an
    // unfilled message gives -1.
    if (iCond == 1 && id < 0) {
      return -id;
    }
    return id;
  }
  
  public DorraBex.ProbeTipType GetProbeTipType() {
    int m = -1;
    unsafe {
      if (m_iStat != 0) {
        m = m_rgiStat[20];
      }
    }
    // An unfilled message casts -1 to the tip type.
    return (DorraBex.ProbeTipType)m;
  }
  
  public int GetProbeCameraVersion() {
    int iVersion = -1;
    unsafe {
      if (m_iStat != 0) {
        iVersion = m_rgiStat[19];
      }
    }
    return iVersion;
  }
  
  public double GetProbeX() {
    unsafe {
      // The probe doubles are read whatever m_iStat is; a default-constructed message returns
      // whatever the freshly allocated buffer holds.
      return m_rgdVal[1];
    }
  }
  
  public double GetProbeY() {
    unsafe {
      return m_rgdVal[2];
    }
  }
  
  public double GetProbeZ() {
    unsafe {
      return m_rgdVal[3];
    }
  }
  
  public double GetProbeVx() {
    unsafe {
      return m_rgdVal[4];
    }
  }
  
  public double GetProbeVy() {
    unsafe {
      return m_rgdVal[5];
    }
  }
  
  public double GetProbeVz() {
    unsafe {
      return m_rgdVal[6];
    }
  }
  
  public double GetProbeDiameter() {
    unsafe {
      return m_rgdVal[0];
    }
  }
  
  [return: MarshalAs(UnmanagedType.U1)]
  public static bool CanHandle(CBrivonorMessage.JobId jobId) {
    // Matches the job id that Init sets on every instance.
    return jobId == CBrivonorMessage.JobId.OPCM_BIT_STATUS;
  }

  public EunitStatus GetShockWatchPort(int ipt) {
    // Any port number other than 1, such as 0 or 3, yields port 2.
    if (ipt != 1) {
      return m_iShockWatchPort2;
    } else {
      return m_iShockWatchPort1;
    }
  }
  
  // Allocate memory and reset pointers.
  protected void Init() {
    unsafe {
      // Sizes are in bytes: 4 * 22 holds 22 ints and 8 * 7 holds 7 doubles.
      m_rgiStat = (int*)Native.New(4 * 22);
      m_rgdVal = (double*)Native.New(8 * 7);
      m_iStat = 0;
      // Clearing slot 0 makes the unit address zero until the message is filled.
      m_rgiStat[0] = 0;
      m_iShockWatchPort1 = EunitStatus.BRIVONOR_OK;
      m_iShockWatchPort2 = EunitStatus.BRIVONOR_OK;
    }
    
    setJobId(CBrivonorMessage.JobId.OPCM_BIT_STATUS);
  }

  /************ Auxiliaries. **************/

  // Returns true, iff this is a BIT message from the SYSTEM unit.
  [return: MarshalAs(UnmanagedType.U1)]
  protected bool IsSystemBITMessage() {
    bool bSystemBIT;
    unsafe {
      // Needs a filled report (m_iStat equal to 1) whose type slot is SYSTEM.
      if (m_iStat == 1 && m_rgiStat[1] == (int)DorraBex.UnitType.SYSTEM) {
        bSystemBIT = true;
      } else {
        bSystemBIT = false;
      }
    }
    return bSystemBIT;
  }

  /************ Data access. **************/

  // Returns the value or -1, if not filled in the message.
  protected int GetValue(EBoardValue eBoardValue) {
    int iValue = -1;
    unsafe{
      if (m_iStat != 0) {
        // The enumeration value is used directly as a slot index into the 22-entry buffer.
        iValue = m_rgiStat[(int)eBoardValue];
      }
    }
    return iValue;
  }
  
  // Returns the status of the ShockWatch or -1, if not filled in this message.
  protected int GetShockWatch() {
    int iShockWatch = -1;
    unsafe {
      if (m_iStat != 0) {
        // For SYSTEM units this reads 0, because the constructor clears slot 7.
        iShockWatch = m_rgiStat[7];
      }
    }
    return iShockWatch;
  }

  // Destructor DORRABEX.
  [HandleProcessCorruptedStateExceptions]
  protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    // Cleanup runs first, and base.Dispose(true) sits in finally so it still runs if Cleanup
    // throws; with disposing false the native buffers are not freed here.
    if (disposing) {
      try {
        Cleanup();
      }
      finally {
        base.Dispose(true);
      }
    } else {
      base.Dispose(false);
    }
  }

} // End of CBrivonorBITMessage.
