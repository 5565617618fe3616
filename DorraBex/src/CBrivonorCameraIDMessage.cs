/*
 * Carries a camera number and that camera's ID as two ints. The constructors and SetCameraID
 * serialize the pair through storeMessage, and scanMessage reads it back in the same order.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public class CBrivonorCameraIDMessage : CBrivonorMessage {

  /// <summary>
  /// Set as given; the constructors do not check this range.
  /// </summary>
  int m_iCamera;   // Is from [1, 2].
  int m_iCameraID; // Determines camera ID in sensor coordinate frame.
  
  // Constructor, filling all data.
  public CBrivonorCameraIDMessage(int ic, int id): base(CBrivonorMessage.Type.CameraID) {
    bool done = false;
    try {
      // The job id is set before storeMessage, which serializes the fields.
      setJobId(CBrivonorMessage.JobId.MGR_CAMERA_ID);
      m_iCamera = ic;
      m_iCameraID = id;
      storeMessage();
      done = true;
    } finally {
      if (!done) {
        base.Dispose(true);
      }
    }
  }
    
  // Aternative constructor, initialized to zero.
  public CBrivonorCameraIDMessage(): base(CBrivonorMessage.Type.CameraID) {
    bool done = false;
    try {
      setJobId(CBrivonorMessage.JobId.MGR_CAMERA_ID);
      m_iCamera = 0;
      m_iCameraID = 0;
      // Even the zeroed message is serialized, so its stored form matches its fields.
      storeMessage();
      done = true;
    } finally {
      if (!done) {
        base.Dispose(true);
      }
    }
  }

  void Cleanup() {
  }
  
  public int GetCamera() {
    return m_iCamera;
  }
  
  public int GetCameraID() {
    return m_iCameraID;
  }
  
  // Free function, used to interprete incoming messages: 
  [return: MarshalAs(UnmanagedType.U1)]
  public static bool CanHandle(CBrivonorMessage.JobId jobId) {
    return jobId == CBrivonorMessage.JobId.MGR_CAMERA_ID;
  }
  
  public void SetCameraID(int ic, int id) {
    m_iCamera = ic;
    m_iCameraID = id;
    // Re-serializes after the change so the stored form stays in step with the fields.
    storeMessage();
  }
  
  /// <summary>
  /// The write order, camera then ID, must match the read order in scanMessage.
  /// </summary>
  protected override void storeMessage() {
    BeginStore();
    Store(m_iCamera);
    Store(m_iCameraID);
    EndStore();
  }

  protected override void scanMessage() {
    // If BeginScan fails, both fields keep their previous values.
    if (!BeginScan()) {
      return;
    }
    m_iCamera = ScanInt();
    m_iCameraID = ScanInt();
  }
  
  // Destructor DORRABEX.
  [HandleProcessCorruptedStateExceptions]
  protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    // Cleanup releases nothing; the base is disposed in finally either way.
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
} // End of CBrivonorCameraIDMessage.
