/* Opens the arm through IFAROConnectPoint3 (here the stand-in arm, as Mono has no COM), reads its
 * serial number, two positions and a probe, and closes it. */
using System;
using ArmStub;
using MiroRio;

namespace ArmExample
{
    public static class Program
    {
        public static int Main()
        {
            IFAROConnectPoint3 arm = new SimulatedArm("ARM-0001");
            int nDevices;
            arm.GetNumberOfDevices(out nDevices);
            // Open returns a handle above 0 on success and a negative error code otherwise, so the
            // handle's sign is checked as well as the device count.
            int lHandle = arm.OpenFirstDetected();
            if (nDevices < 1 || lHandle <= 0)
            {
                // When opening failed, the printed value is the error code, for example -1 for no
                // device.
                Console.WriteLine("no arm: " + lHandle);
                return 1;
            }
            string sSerialNumber;
            arm.GetSerialNumber(lHandle, out sSerialNumber);
            Console.WriteLine("arm " + sSerialNumber + " (" + nDevices + " device), handle " + lHandle);
            for (int i = 0; i < 2; i++)
            {
                double lfX, lfY, lfZ, lfA, lfB, lfC, lfE1, lfE2, lfE3, lfE4, lfE5, lfE6, lfE7, lfTemperature;
                int lTimeStamp, nEndStops, nButtons, nErrors, nWaiting;
                arm.ReadDevice(lHandle, out lfX, out lfY, out lfZ, out lfA, out lfB, out lfC, out lfE1, out lfE2, out lfE3, out lfE4, out lfE5, out lfE6, out lfE7, out lfTemperature, out lTimeStamp, out nEndStops, out nButtons, out nErrors, out nWaiting);
                Console.WriteLine("position {0}: X {1} Y {2} Z {3}  A {4} B {5} C {6}  buttons {7}", lTimeStamp, lfX, lfY, lfZ, lfA, lfB, lfC, nButtons);
            }
            string bstrName;
            double lfProbeX, lfProbeY, lfProbeZ, lfDiameter, lf2SigmaError, lfMaxError, lfProbeTemperature, lfTempCoeff;
            int lDebounce, lAuxiliary, lCalibrationTimeDate;
            arm.GetProbeByIndex(lHandle, 0, out bstrName, out lfProbeX, out lfProbeY, out lfProbeZ, out lfDiameter, out lf2SigmaError, out lfMaxError, out lDebounce, out lAuxiliary, out lfProbeTemperature, out lfTempCoeff, out lCalibrationTimeDate);
            Console.WriteLine("probe 0: {0}, offset {1} {2} {3}, diameter {4}", bstrName, lfProbeX, lfProbeY, lfProbeZ, lfDiameter);
            // Close gives 0 for the open handle and -2 for any other handle.
            Console.WriteLine("close: " + arm.Close(lHandle));
            return 0;
        }
    }
}
