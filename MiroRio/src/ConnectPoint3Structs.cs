using System.Runtime.InteropServices;

namespace MiroRio
{
    /// <summary>
    /// Raw position packet of the arm, read by ReadRawDevice and passed through
    /// ComputePositionFromOriginalPacket. No caller reads its fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PositionPacket3
    {
    }

    /// <summary>
    /// Status of a transfer case, read by GetTransferCaseStatus. No caller reads its fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TransferCaseStatus
    {
    }

    /// <summary>
    /// Points handed to FindCircle. No caller reads its fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FindCircleArray
    {
    }
}
