/// <summary>
/// Declares the connection status values, the callback signatures for connection changes and raw
/// messages, and enums for camera modes and for the sentinel numbers that stand for any, all or
/// current cameras, probes, sockets, sub-units and units.
/// </summary>
public enum ConnectionStatus : int
{
    Off = 0,
    Ok = 1,
    Closed = 2,
    Error = 3,
}

public delegate void Delegate_ConnectionHandler(int idx, ConnectionStatus s);

/// <summary>
/// The message arrives as an unmanaged byte pointer, so handlers need an unsafe context and should
/// read at most msgLength bytes.
/// </summary>
public unsafe delegate void Delegate_ProcessMessageString(int jobId, byte* msg, int msgLength, uint socketId);

namespace DorraBex
{
    public enum CameraMode : int
    {
        Solo = 0,
        SoloTwin = 1,
        Duo = 2,
        Trio = 3,
        Quad = 4,
        DuoPlain = 5,
        CameraDisplay = 6,
        Undefined = 7,
    }

    public enum BrivonorCameraNo : int
    {
        ANY_CAMERA = -3,
        ALL_CAMERAS = -2,
        CUR_CAMERA_NO = -1,
    }

    public enum BrivonorProbeNo : int
    {
        TipCalibProbe = -3,
        CurrentProbe = -2,
        NoProbe = -1,
        TalroniaProbeNo = 0,
        ChuckProbeNo = 100,
    }

    public enum BrivonorSocketId : int
    {
        ANY_SOCKET = -1,
        ALL_SOCKETS = 0,
    }

    public enum BrivonorSubUnitNo : int
    {
        ANY_SUB_UNIT = -3,
        ALL_SUB_UNITS = -2,
        CUR_SUB_UNIT_NO = -1,
    }

    public enum BrivonorUnitNo : int
    {
        ANY_UNIT = -1,
        CUR_UNIT_NO = -2,
        NO_UNIT = -1,
    }
}
