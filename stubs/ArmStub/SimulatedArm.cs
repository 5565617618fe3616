/* Stand-in for the measuring arm and its COM device server (the server VELNONORConnectPoint3Class
 * wraps). Mono has no COM, so callers get this managed arm through IFAROConnectPoint3 instead:
 * one arm with a serial number, one handle while it is open, a probe tip that moves a step on
 * every read and a probe table. The members no caller in the project uses throw
 * NotSupportedException. */
using System;
using MiroRio;

namespace ArmStub
{
    public class SimulatedArm : IFAROConnectPoint3
    {
        /* return values: a handle (> 0) from Open, 0 from the others, negative on an error */
        public const int ErrorNone = 0;
        public const int ErrorNoDevice = -1;
        public const int ErrorBadHandle = -2;
        public const int ErrorBadProbeIndex = -3;

        private class Probe
        {
            public string m_sName;
            public double m_lfX, m_lfY, m_lfZ, m_lfDiameter;
        }

        private readonly string m_sSerialNumber;
        private int m_lHandle;
        private int m_lLastHandle;
        private int m_lTimeStamp;
        private readonly double[] m_lfPosition = { 250.0, -120.0, 80.0, 0.0, 90.0, 0.0 };
        private readonly double m_lfStep = 0.5;
        private readonly double m_lfTemperature = 20.0;
        private readonly int m_nButtons;
        private readonly Probe[] m_Probes =
        {
            new Probe { m_sName = "Ball 3mm", m_lfZ = 105.0, m_lfDiameter = 3.0 },
            new Probe { m_sName = "Ball 6mm", m_lfZ = 110.0, m_lfDiameter = 6.0 },
        };

        public SimulatedArm(string sSerialNumber)
        {
            m_sSerialNumber = sSerialNumber;
        }

        private bool IsOpen(int lHandle)
        {
            return m_lHandle != 0 && lHandle == m_lHandle;
        }

        public int GetNumberOfDevices(out int nDevices)
        {
            nDevices = 1;
            return ErrorNone;
        }

        public int OpenFirstDetected()
        {
            return Open(m_sSerialNumber);
        }

        public int Open(string bstrSerialNumber)
        {
            if (bstrSerialNumber != m_sSerialNumber)
                return ErrorNoDevice;
            m_lHandle = ++m_lLastHandle;
            return m_lHandle;
        }

        public int Close(int lHandle)
        {
            if (!IsOpen(lHandle))
                return ErrorBadHandle;
            m_lHandle = 0;
            return ErrorNone;
        }

        public int GetSerialNumber(int lHandle, out string sSerialNumber)
        {
            sSerialNumber = IsOpen(lHandle) ? m_sSerialNumber : null;
            return sSerialNumber != null ? ErrorNone : ErrorBadHandle;
        }

        /* every read is one time stamp later, and the tip has moved one step along X */
        public int ReadDevice(int lHandle, out double lfX, out double lfY, out double lfZ, out double lfA, out double lfB, out double lfC, out double lfE1, out double lfE2, out double lfE3, out double lfE4, out double lfE5, out double lfE6, out double lfE7, out double lfTemperature, out int lTimeStamp, out int nEndStops, out int nButtons, out int nErrors, out int nWaiting)
        {
            lfX = lfY = lfZ = lfA = lfB = lfC = lfE1 = lfE2 = lfE3 = lfE4 = lfE5 = lfE6 = lfE7 = lfTemperature = 0.0;
            lTimeStamp = nEndStops = nButtons = nErrors = nWaiting = 0;
            if (!IsOpen(lHandle))
                return ErrorBadHandle;
            m_lTimeStamp++;
            m_lfPosition[0] += m_lfStep;
            lfX = m_lfPosition[0];
            lfY = m_lfPosition[1];
            lfZ = m_lfPosition[2];
            lfA = m_lfPosition[3];
            lfB = m_lfPosition[4];
            lfC = m_lfPosition[5];
            lfTemperature = m_lfTemperature;
            lTimeStamp = m_lTimeStamp;
            nButtons = m_nButtons;
            return ErrorNone;
        }

        public int GetProbeByIndex(int lHandle, int nIndex, out string bstrName, out double lfX, out double lfY, out double lfZ, out double lfDiameter, out double lf2SigmaError, out double lfMaxError, out int lDebounce, out int lAuxiliary, out double lfTemperature, out double lfTempCoeff, out int lCalibrationTimeDate)
        {
            bstrName = null;
            lfX = lfY = lfZ = lfDiameter = lf2SigmaError = lfMaxError = lfTemperature = lfTempCoeff = 0.0;
            lDebounce = lAuxiliary = lCalibrationTimeDate = 0;
            if (!IsOpen(lHandle))
                return ErrorBadHandle;
            if (nIndex < 0 || nIndex >= m_Probes.Length)
                return ErrorBadProbeIndex;
            Probe probe = m_Probes[nIndex];
            bstrName = probe.m_sName;
            lfX = probe.m_lfX;
            lfY = probe.m_lfY;
            lfZ = probe.m_lfZ;
            lfDiameter = probe.m_lfDiameter;
            lfTemperature = m_lfTemperature;
            return ErrorNone;
        }

        /* not used by any caller in the project */
        public int GetErrorStatus(int lHandle) => throw new NotSupportedException();
        public int EnableReferenceDlg(int lHandle, int bEnable) => throw new NotSupportedException();
        public int EnableMouseMove(int lHandle, int bEnable) => throw new NotSupportedException();
        public int EnableErrorDlg(int lHandle, int bEnable) => throw new NotSupportedException();
        public int GetUsbConnectionStatus(int lHandle) => throw new NotSupportedException();
        public int Enumerate(int nIndex, out string bstrName) => throw new NotSupportedException();
        public int SetHandleOfDeviceAboutToBeAdvised(int lHandle) => throw new NotSupportedException();
        public int GetProbeByName(int lHandle, string bstrName, out double lfX, out double lfY, out double lfZ, out double lfDiameter, out double lf2SigmaError, out double lfMaxError, out int lDebounce, out int lAuxiliary, out double lfTemperature, out double lfTempCoeff, out int lCalibrationTimeDate, out int nIndex) => throw new NotSupportedException();
        public int GetMaxProbeIndex(int lHandle) => throw new NotSupportedException();
        public int GetMaxEnumerateIndex() => throw new NotSupportedException();
        public int EnableProbe(int lHandle, int bEnable) => throw new NotSupportedException();
        public int SetUnitScale(int lHandle, double lfUnitScale) => throw new NotSupportedException();
        public int SetAuxiliaryProbe(int lHandle, int nIndex, int bEnable, int lDebounce) => throw new NotSupportedException();
        public int GetUnitScale(int lHandle, out double lfUnitScale) => throw new NotSupportedException();
        public int SetMaxEventUpdatesPerSecond(int lHandle, int lMaxUpdates, out int lPreviousMax) => throw new NotSupportedException();
        public int GetMaxEventUpdatesPerSecond(int lHandle, out int lMaxUpdates) => throw new NotSupportedException();
        public int GetFirmwareVersion(int lHandle, out int nProductId, out int nFirmwareVersion) => throw new NotSupportedException();
        public int GetCalibrationDate(int lHandle, out int lDate) => throw new NotSupportedException();
        public int GetMachineMode(int lHandle, out int nMode) => throw new NotSupportedException();
        public int SetMouseParameters(int lHandle, int lSensitivity, int nFlipAxis, int nBackButtonMode) => throw new NotSupportedException();
        public int GetMouseParameters(int lHandle, out int lSensitivity, out int nFlipAxis, out int nBackButtonMode) => throw new NotSupportedException();
        public int SetMachineMode(int lHandle, int nMode) => throw new NotSupportedException();
        public int SetProbeByIndex(int lHandle, int nIndex, string bstrName, double lfX, double lfY, double lfZ, double lfDiameter, double lf2SigmaError, double lfMaxError, int lDebounce, int lAuxiliary, double lfTemperature, double lfTempCoeff, int lCalibrationTimeDate) => throw new NotSupportedException();
        public int SetCurrentProbeByIndex(int lHandle, int nProbeIndex) => throw new NotSupportedException();
        public int GetCurrentProbeIndex(int lHandle, out int nCurrentProbeIndex) => throw new NotSupportedException();
        public int GetAuxiliaryProbe(int lHandle, int nIndex, out int bEnable, out int lDebounce) => throw new NotSupportedException();
        public int GetNumberOfJoints(int lHandle) => throw new NotSupportedException();
        public int GetBatteryVoltage(int lHandle, out double lfVoltage, out double lfCurrent, out double lfPercentRemaining) => throw new NotSupportedException();
        public int GetRawTemperature(int lHandle, int nIndex, out double lfTemperature) => throw new NotSupportedException();
        public int SetStressStopsEnable(int lHandle, int bEnable) => throw new NotSupportedException();
        public int SetStressStopsMultiplier(int lHandle, double lfMultiplier, int bSaveSetting) => throw new NotSupportedException();
        public int GetStressStopsMultiplier(int lHandle, out double lfMultiplier) => throw new NotSupportedException();
        public int GetStressStopsEnable(int lHandle, out int bEnable) => throw new NotSupportedException();
        public int AreStressStopsAvailable(int lDevice) => throw new NotSupportedException();
        public int GetProbeTemperatureSensorValue(int lHandle, out double lfTemperature) => throw new NotSupportedException();
        public int GetCertificationDate(int lHandle, out int lDate) => throw new NotSupportedException();
        public int GetAccuracySpec(int lHandle, out double pAccuracy) => throw new NotSupportedException();
        public int GetCurrentStatus(int lHandle) => throw new NotSupportedException();
        public int FlashEraseSector(int lHandle, int nSector) => throw new NotSupportedException();
        public int FlashWriteFile(int lHandle, string sFileName, int bBrowse) => throw new NotSupportedException();
        public int StartLoader(int lHandle) => throw new NotSupportedException();
        public int RebootDSP(int lHandle) => throw new NotSupportedException();
        public int ReadDspMemoryBytes(int lHandle, uint[] uBuffer, int lAddress, int lSize) => throw new NotSupportedException();
        public int StartSerind(int lHandle) => throw new NotSupportedException();
        public int GetVendorId(int lHandle, out ushort uId) => throw new NotSupportedException();
        public int GetProductId(int lHandle, out ushort uId) => throw new NotSupportedException();
        public int GetRevisionId(int lHandle, out ushort uRevision) => throw new NotSupportedException();
        public int GetNodeStatus(int lHandle, int nNode, out int lStatus) => throw new NotSupportedException();
        public int ClearNodeStatus(int lHandle, int nNode, out int lStatus) => throw new NotSupportedException();
        public int ReadDspMemorySingleWord(int lHandle, int lAddress, out int lValue) => throw new NotSupportedException();
        public int ReadRawDevice(int lHandle, out PositionPacket3 theRawData) => throw new NotSupportedException();
        public int ResetNodeReference(int lHandle, int nNode) => throw new NotSupportedException();
        public int SetHandleLed(int lHandle, int nSet) => throw new NotSupportedException();
        public int Set485DeviceActive(int lHandle, int lActive) => throw new NotSupportedException();
        public int Get485DeviceActive(int lHandle, out int lActive) => throw new NotSupportedException();
        public int EnableEncoderCountReset(int lHandle, int nNode) => throw new NotSupportedException();
        public int EnableRawEventAngles(int lHandle, int bEnable) => throw new NotSupportedException();
        public int GetEncoderSerialNumber(int lHandle, int nEncoderIndex, out string sSerialNumber) => throw new NotSupportedException();
        public int ComputePositionFromOriginalPacket(int lHandle, int bApplyCorrections, ref PositionPacket3 theInRawData, out PositionPacket3 theOutRawData) => throw new NotSupportedException();
        public int GetTransferCaseStatus(int lHandle, int bForceUpdate, int nIndex, out TransferCaseStatus ptrStatus) => throw new NotSupportedException();
        public void KillServer() => throw new NotSupportedException();
        public void HaveLoaderStay(int lHandle) => throw new NotSupportedException();
        public int DebugFunc(int lDeviceHandle, int nFuncIndex, int nFuncParam) => throw new NotSupportedException();
        public int FindCircle(ref FindCircleArray theData, out double lfP, out double lfA, out double lfCa, out double lfCb, out double lfR, out double lf2Sig) => throw new NotSupportedException();
        public int GetArmCalibration(int lHandle, out double lfCalibrationSigma) => throw new NotSupportedException();
        public void CheckLookUpTable(int lMask) => throw new NotSupportedException();
        public void GetSerialNumbers(out object pSNs) => throw new NotSupportedException();
        public int IsRail(int lHandle) => throw new NotSupportedException();
        public int GetRailInfo(int lHandle, out double dI, out double dJ, out double dK, out double dTapeScale, out double d2Sigma, out double dMaxError, out int StartMark, out int EndMark, out double dTemperature, out int lCalDate) => throw new NotSupportedException();
        public int SetRailInfo(int lHandle, double dI, double dJ, double dK, double dTapeScale, double d2Sigma, double dMaxError, int StartMark, int EndMark, double dTemperature, int lCalDate) => throw new NotSupportedException();
    }
}
