/*
 * Checks the Brivonor measurement messages by building each one, sending it through
 * MessageWire.Receive and comparing the same getters on both copies, plus a few checks of single
 * messages. The values mix ordinary numbers with ones whose digits are easy to lose in a text
 * form, such as 0.1 + 0.2, 1e300, 1e-300 and NaN, so rounding on the way shows as a mismatch. The
 * pen test at the end relies on finalization freeing native memory between rounds, so it fails
 * only when that memory is kept.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

namespace DorraBexTests
{
    public unsafe class BrivonorMeasurementTests
    {
        /// <summary>
        /// Sends the message, reads the same getters on it and on the received copy, and disposes
        /// both.
        /// </summary>
        private static void AssertRoundTrip<T>(T sent, Func<T, object[]> read) where T : CMnsMessage
        {
            // The using blocks dispose both messages even when Receive or the assertion throws.
            using (sent)
            using (T received = MessageWire.Receive<T>(sent))
            {
                // xUnit compares the two arrays element by element with each value's Equals. So
                // NaN matches NaN, but a digit lost in transit fails. -0.0 also matches 0.0, so
                // the sign of a zero is not checked.
                Assert.Equal(read(sent), read(received));
            }
        }

        /// <summary>
        /// Only the unit type and the two iDigitalized arguments vary; every other argument is
        /// fixed, ending with 1e300, 0, -0.0 and NaN, so each BIT round trip also carries those
        /// edge values.
        /// </summary>
        private static CBrivonorBITMessage Bit(DorraBex.UnitType type, int iDigitalized1, int iDigitalized2)
        {
            return new CBrivonorBITMessage(3, (int)type, 0, 1, 1, 0, 0, 1, iDigitalized1, iDigitalized2, 7, 8, 1, 0, 1, 0, 2, 1,
                -5, 4, (int)DorraBex.ProbeTipType.PTT_SPHERE_PROBE, 1, 0.1 + 0.2, -1.5, 2.5, 1e300, 0, -0.0, double.NaN);
        }

        /// <summary>
        /// Fills six fields of one orientation; any other field keeps the zero that new gives a
        /// struct, and callers vary only X and T11.
        /// </summary>
        private static CBrivonorOrientation Orientation(double dX, double dT11)
        {
            return new CBrivonorOrientation { m_dX = dX, m_dY = -2.0, m_dZ = 0.125, m_dDiameter = 3.0, m_dT11 = dT11, m_dT24 = -7.5 };
        }

        [Fact]
        public void MeasurementMessagesRoundTrip()
        {
            CBrivonorUnitMeasMessage meas = new CBrivonorUnitMeasMessage(CMnsMessage.JobId.OPCM_CAM_UNIT_COORD);
            // Two LEDs are added, so the getters below read entry 0 and entry 1, which hold
            // different values.
            meas.AddLed(11, 1, 5, 0, 200, 10.5, 20.25, 0.1 + 0.2, -1.0, 1e-300);
            meas.AddLed(12, 2, 6, 1, 180, -3.0, 4.0, 5.0, 6.0, 7.0);
            // UpdateMessage runs after the last AddLed and before the count check and the send;
            // the distance and status messages below keep the same order.
            meas.UpdateMessage();
            Assert.Equal(2, meas.GetNoLeds());
            AssertRoundTrip(meas, m => new object[] { m.GetNoLeds(), m.GetExpoId(), m.GetLedId(1), m.GetCameraId(1), m.GetUnitId(1), m.GetMasterUnit(1),
                m.GetLedIntensity(1), m.GetImageX(0), m.GetImageY(0), m.GetX(0), m.GetY(0), m.GetZ(0), m.GetZ(1) });

            double[] x = { 1.0, 2.0 }, y = { -1.0, 0.1 + 0.2 }, z = { 1e10, 0.0 };
            CBrivonorScanDataMessage scan;
            // The arrays are pinned only while the constructor runs; the setters and the send come
            // after unpinning, so the round trip holds only if the message no longer needs these
            // addresses.
            fixed (double* px = x, py = y, pz = z)
            {
                scan = new CBrivonorScanDataMessage(2, px, py, pz);
            }
            scan.SetScanResolution(0.05);
            scan.SetBeamId(4);
            scan.SetOrientation(1, 2, 3, 4, 5, 6, 7, 8, 9);
            scan.SetPosition(-10, 20, 0.1 + 0.2);
            scan.SetFunctionButton(7);
            AssertRoundTrip(scan, m => new object[] { m.GetN(), m.IsFunctionButtonPressed(), m.GetFunctionButton(), m.GetScanResolution(), m.GetBeamId(),
                m.GetScannerDistance(), m.GetR1(), m.GetR5(), m.GetR9(), m.GetTx(), m.GetTz() });

            CBrivonorPenMessage pen = new CBrivonorPenMessage();
            pen.Begin(CMnsMessage.JobId.MSG_MULTI_UNITS_MEAS);
            CBrivonorOrientation[] tips = { Orientation(3.0, 0), Orientation(-4.0, 0) };
            fixed (CBrivonorOrientation* p = tips)
            {
                // Each orientation is appended as its raw bytes into the native list the pen
                // returns; p + 1 steps one whole struct, to the second tip.
                Native.PushBack(pen.GetUnitOrientations(), p, sizeof(CBrivonorOrientation));
                Native.PushBack(pen.GetUnitOrientations(), p + 1, sizeof(CBrivonorOrientation));
            }
            pen.SetTimestamp(123456);
            pen.SetV(1, 2, 3);
            pen.SetW(-1, -2, 0.1 + 0.2);
            pen.SetExpTime(300);
            pen.SetExpTime2(301);
            pen.SetSigma(0.02);
            pen.SetTag(9);
            AssertRoundTrip(pen, m => new object[] { m.GetSize(), m.GetTipX(), m.GetTipZ(), m.GetTipDist(1), m.GetTipY(MathUtility.CoordinateUnit.METERS, 1),
                m.GetTipVx(), m.GetTipVz(), m.GetTipWz(), m.GetTimestamp(), m.GetExpTime(), m.GetExpTime2(), m.GetSigma(), m.GetTag() });

            AssertRoundTrip(new CBrivonorSixDofTrMessage(1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0), m => new object[] { m.IsIdentityTransform(), m.GetR5(), m.GetTx(), m.GetMode() });
            CBrivonorSixDofTrMessage unit = new CBrivonorSixDofTrMessage();
            unit.Begin(CMnsMessage.JobId.OPCM_UNIT_SIXDOFTR);
            CBrivonorOrientation tip = Orientation(0.1 + 0.2, 0.5);
            // The address of a local struct needs no fixed block, because locals do not move.
            unit.AddUnitOrientation(&tip);
            unit.AddCameraId(2);
            unit.AddExposureTime(450);
            unit.SetMode(3);
            AssertRoundTrip(unit, m => new object[] { m.GetSize(), m.GetR1(), m.GetTy(), m.GetTipVecX(0), m.GetTipDiam(0), m.GetCameraIdSize(), m.GetCameraId(0),
                m.GetExposureTimesSize(), m.GetExposureTime(0), m.GetMode() });

            CBrivonorNomDistMessage nomDist = new CBrivonorNomDistMessage();
            nomDist.AddDistance(1, 2, 100.5, false);
            nomDist.AddDistance(3, 4, 0.1 + 0.2, true);
            nomDist.UpdateMessage();
            // The second distance has the width flag set, so IsWidthMeasurement(1) differs from
            // the first entry.
            AssertRoundTrip(nomDist, m => new object[] { m.GetNoDistances(), m.GetLedId()[1], m.GetLedId(1)[0], m.GetDistance(1), m.IsWidthMeasurement(), m.IsWidthMeasurement(1) });

            CBrivonorUnitStatusMessage status = new CBrivonorUnitStatusMessage();
            status.AddUnit(1, 3.7, 3.3, 0.5, true, false, true, 5, false, 1.5, 1, 2, 3);
            // The second unit differs from the first in nearly every value and flag, so getters at
            // index 0 and 1 read distinct data.
            status.AddUnit(0, 3.9, 3.4, 0.75, false, true, false, 6, true, 2.5, -1, 0.1 + 0.2, 1e5);
            status.UpdateMessage();
            Assert.Equal(2, status.GetNoUnits());
            AssertRoundTrip(status, m => new object[] { m.GetNoUnits(), m.GetUnitId(1), m.GetBatteryVoltageStatus(1), m.GetBatteryVoltage(1), m.GetMinBatteryVoltage(1),
                m.GetLedPower(1), m.IsConnected(0), m.IsActive(1), m.IsLedsOn(0), m.IsRequested(1), m.GetMps(1), m.GetMpsPosition(1) });

            Func<CBrivonorBITMessage, object[]> bit = m => new object[] { m.IsBITMessage(), m.GetUnitId(), m.GetUnitType(), m.IsConnected(), m.HasUnitData(),
                m.IsMenuPen(), m.IsShockwatchBroken(), m.GetShockWatchPort(1), m.GetShockWatchPort(2), m.IsCalibrationTableVersionInconsistent(), m.GetCamera(),
                m.GetProbeId(), m.IsProbeLegal(), m.GetProbeTipType(), m.GetProbeCameraVersion(), m.GetProbeDiameter(), m.GetProbeX(), m.GetProbeZ(), m.GetProbeVz() };
            // Both unit types go through with the same fixed fields: PEN with both iDigitalized
            // values 0, SYSTEM with 250 and 200.
            AssertRoundTrip(Bit(DorraBex.UnitType.PEN, 0, 0), bit);
            AssertRoundTrip(Bit(DorraBex.UnitType.SYSTEM, 250, 200), bit);
            // A default-constructed BIT message is compared through three getters only.
            AssertRoundTrip(new CBrivonorBITMessage(), m => new object[] { m.IsBITMessage(), m.GetUnitId(), m.IsUndefType() });
        }

        [Fact]
        public void ImageMessageRoundTripsWithItsBinaryData()
        {
            // The sizes match the fourth to sixth arguments of AddPGMImage: grey is 3 × 2 × 1 = 6
            // bytes, deep is 2 × 2 × 2 = 8 bytes.
            byte[] grey = { 0, 1, 2, 253, 254, 255 };
            byte[] deep = { 0xFF, 0x00, 0x12, 0x34, 0x00, 0x00, 0xAB, 0xCD };
            CBrivonorImageMessage image = new CBrivonorImageMessage();
            image.BeginPGMImages();
            fixed (byte* pGrey = grey, pDeep = deep)
            {
                image.AddPGMImage(1001, 1, 0, 3, 2, 1, pGrey);
                image.AddPGMImage(1002, 2, 1, 2, 2, 2, pDeep);
            }
            image.EndPGMImages();
            // The whole binary message is compared byte for byte, so the layout of headers and
            // pixels around the two images must also survive the trip.
            Func<CBrivonorImageMessage, object[]> read = m => new object[] { m.GetPGMDataSize(), m.GetBinaryMessageSize(),
                Bytes(m.GetBinaryMessage(), m.GetBinaryMessageSize()), Bytes(m.GetPGMImage(0), grey.Length), Bytes(m.GetPGMImage(1), deep.Length),
                Encoding.ASCII.GetString(Bytes(m.GetPGMImage(1, true, 0), 13)), m.GetPGMImage(2) == null };
            // Read on the sent message before the trip: element 3 is image 0 without header and
            // must be exactly the grey bytes.
            Assert.Equal(grey, read(image)[3]);
            Assert.Equal("P5\n2 2\n65535\n", read(image)[5]);
            AssertRoundTrip(image, read);
        }

        /// <summary>
        /// Copies length bytes from native memory; the pointer carries no length, so the caller
        /// must pass it.
        /// </summary>
        private static byte[] Bytes(byte* p, long length)
        {
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; i++)
            {
                bytes[i] = p[i];
            }
            return bytes;
        }

        [Fact]
        public void ShockwatchOfASystemUnitReadsItsOwnPorts()
        {
            // The two blocks differ only in the second iDigitalized value, 100 against 230, and
            // that alone flips IsShockwatchBroken here.
            using (CBrivonorBITMessage bit = Bit(DorraBex.UnitType.SYSTEM, 250, 100))
            {
                Assert.True(bit.IsShockwatchBroken());
                Assert.Equal(EunitStatus.BRIVONOR_OK, bit.GetShockWatchPort(1));
                Assert.Equal(EunitStatus.BRIVONOR_FAIL, bit.GetShockWatchPort(2));
            }
            using (CBrivonorBITMessage bit = Bit(DorraBex.UnitType.SYSTEM, 250, 230))
            {
                Assert.False(bit.IsShockwatchBroken());
            }
        }

        [Fact]
        public void ScanDataCountsEachPointOnce()
        {
            double[] values = { 1.0, 2.0, 3.0 };
            fixed (double* p = values)
            {
                // The same pointer is passed for x, y and z; GetN must still count 3 points, not
                // 9.
                using (CBrivonorScanDataMessage scan = new CBrivonorScanDataMessage(3, p, p, p))
                {
                    Assert.Equal(3, scan.GetN());
                    // SetScanData replaces the points, so the count drops to 1 instead of growing
                    // to 4.
                    scan.SetScanData(1, p, p, p);
                    Assert.Equal(1, scan.GetN());
                }
            }
        }

        [Fact]
        public void FinalizingPenMessagesFreesTheirOrientations()
        {
            // Each pen holds 64 MB of orientations (a 128 MB block) below 2 GB; without the free on
            // finalizing the arena runs out before the last one.
            for (int i = 0; i < 20; i++)
            {
                // 64 << 20 is 67,108,864 bytes; the pen is never disposed, so only its finalizer
                // can free them.
                NewPenWithOrientations(64 << 20);
                // WaitForPendingFinalizers makes this round's finalizer run before the next round
                // allocates.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// NoInlining keeps the pen local to this call, so once it returns nothing in the test
        /// method can hold it and the collection can finalize it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void NewPenWithOrientations(int size)
        {
            Native.Resize(new CBrivonorPenMessage().GetUnitOrientations(), size);
        }

        [Fact]
        public void UnitMeasResetEmptiesTheIntensities()
        {
            using (CBrivonorUnitMeasMessage meas = new CBrivonorUnitMeasMessage())
            {
                meas.AddLed(1, 0, 0, 0, 10, 0, 0, 0, 0, 0);
                meas.Reset();
                meas.AddLed(2, 0, 0, 0, 30, 0, 0, 0, 0, 0);
                // Reset came between the two AddLed calls, so the LED with intensity 30 is at
                // index 0 and index 1 is past the end, giving -1.
                Assert.Equal(30, meas.GetLedIntensity(0));
                Assert.Equal(-1, meas.GetLedIntensity(1));
            }
        }
    }
}
