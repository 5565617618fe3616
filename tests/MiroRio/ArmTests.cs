/*
 * Exercises SimulatedArm through the IFAROConnectPoint3 interface. It counts and opens a device,
 * reads its serial number, reads the position twice and reads a probe. It then checks the error
 * codes returned for an unknown serial number and for a handle used after Close. Each call except
 * Open and OpenFirstDetected returns an int status, 0 on success, with its results in out
 * parameters.
 */
using ArmStub;
using MiroRio;
using Xunit;

namespace MiroRioTests
{
    public class ArmTests
    {
        /// <summary>
        /// ReadDevice fills nineteen out values. This helper keeps only X and the time stamp the
        /// tests compare, and returns the status code unchanged.
        /// </summary>
        private static int Read(IFAROConnectPoint3 arm, int lHandle, out double lfX, out int lTimeStamp)
        {
            double lfY, lfZ, lfA, lfB, lfC, lfE1, lfE2, lfE3, lfE4, lfE5, lfE6, lfE7, lfTemperature;
            int nEndStops, nButtons, nErrors, nWaiting;
            return arm.ReadDevice(lHandle, out lfX, out lfY, out lfZ, out lfA, out lfB, out lfC, out lfE1, out lfE2, out lfE3, out lfE4, out lfE5, out lfE6, out lfE7, out lfTemperature, out lTimeStamp, out nEndStops, out nButtons, out nErrors, out nWaiting);
        }

        [Fact]
        public void OpenReadSerialPositionsProbeAndClose()
        {
            // The serial number given to the constructor is the one the arm reports, and the one
            // Open is matched against.
            IFAROConnectPoint3 arm = new SimulatedArm("ARM-0001");
            int nDevices;
            Assert.Equal(0, arm.GetNumberOfDevices(out nDevices));
            Assert.Equal(1, nDevices);
            // OpenFirstDetected returns the handle itself rather than a status, so a positive
            // value means success.
            int lHandle = arm.OpenFirstDetected();
            Assert.True(lHandle > 0);
            string sSerialNumber;
            Assert.Equal(0, arm.GetSerialNumber(lHandle, out sSerialNumber));
            Assert.Equal("ARM-0001", sSerialNumber);

            double lfX1, lfX2;
            int lTimeStamp1, lTimeStamp2;
            Assert.Equal(0, Read(arm, lHandle, out lfX1, out lTimeStamp1));
            Assert.Equal(0, Read(arm, lHandle, out lfX2, out lTimeStamp2));
            // The later read carries a strictly larger time stamp and a different X, so the
            // simulated position changes between reads.
            Assert.True(lTimeStamp2 > lTimeStamp1);
            Assert.NotEqual(lfX1, lfX2);

            string bstrName;
            double lfX, lfY, lfZ, lfDiameter, lf2SigmaError, lfMaxError, lfTemperature, lfTempCoeff;
            int lDebounce, lAuxiliary, lCalibrationTimeDate;
            // Probe index 1 holds the 6 mm ball; only its name and diameter are checked.
            Assert.Equal(0, arm.GetProbeByIndex(lHandle, 1, out bstrName, out lfX, out lfY, out lfZ, out lfDiameter, out lf2SigmaError, out lfMaxError, out lDebounce, out lAuxiliary, out lfTemperature, out lfTempCoeff, out lCalibrationTimeDate));
            Assert.Equal("Ball 6mm", bstrName);
            Assert.Equal(6.0, lfDiameter);
            Assert.Equal(0, arm.Close(lHandle));
        }

        [Fact]
        public void WrongSerialNumberAndClosedHandleGiveErrorCodes()
        {
            IFAROConnectPoint3 arm = new SimulatedArm("ARM-0001");
            // Open with an unknown serial number returns the error code in place of a handle.
            Assert.Equal(SimulatedArm.ErrorNoDevice, arm.Open("ARM-9999"));
            int lHandle = arm.Open("ARM-0001");
            Assert.True(lHandle > 0);
            Assert.Equal(0, arm.Close(lHandle));

            double lfX;
            int lTimeStamp;
            string sSerialNumber;
            // Once closed, the handle is rejected by every call that takes it, including a second
            // Close.
            Assert.Equal(SimulatedArm.ErrorBadHandle, Read(arm, lHandle, out lfX, out lTimeStamp));
            Assert.Equal(SimulatedArm.ErrorBadHandle, arm.GetSerialNumber(lHandle, out sSerialNumber));
            Assert.Equal(SimulatedArm.ErrorBadHandle, arm.Close(lHandle));
        }
    }
}
