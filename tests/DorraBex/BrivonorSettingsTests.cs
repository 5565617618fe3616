/*
 * Checks the Brivonor setting messages: each is built, sent through MessageWire.Receive and
 * checked on the received copy. Single-value settings use their constructors and setters. The
 * selectable-units message has its private lists written through reflection and native helpers,
 * then its private storeMessage is called before the send. Native vectors are handled as 12-byte
 * objects whose first two 32-bit words are the start and end addresses of their elements.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using Xunit;
using JobId = CMnsMessage.JobId;

namespace DorraBexTests
{
    public unsafe class BrivonorSettingsTests
    {
        /// <summary>
        /// Receives the sent message as CMnsApp hands it on (its job id and its text up to the first
        /// zero byte), checks the received one and disposes both.
        /// </summary>
        private static void Receive<T>(CMnsMessage sent, Action<T> check) where T : CMnsMessage
        {
            // The using blocks dispose both messages even when the check throws.
            using (sent)
            using (T received = MessageWire.Receive<T>(sent))
            {
                check(received);
            }
        }

        private static int[] Ints(void* vector)
        {
            byte[] bytes = Native.VectorBytes(vector);
            // Four bytes per int, so a 12-byte vector gives three values.
            int[] values = new int[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, values, 0, bytes.Length);
            return values;
        }

        /// <summary>
        /// A native list field of the message; read through IL because Mono's FieldInfo.GetValue
        /// gives pointer fields as null.
        /// </summary>
        private static void* Field(object message, string name)
        {
            // The last argument lets the emitted method skip visibility checks, so it can load a
            // private field. The field's pointer value is returned as an IntPtr.
            DynamicMethod read = new DynamicMethod("", typeof(IntPtr), new[] { typeof(object) }, typeof(BrivonorSettingsTests), true);
            ILGenerator il = read.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            // GetField looks on the runtime type and, with NonPublic, does not return private
            // fields of base classes, so name must be declared on that type itself.
            il.Emit(OpCodes.Ldfld, message.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance));
            il.Emit(OpCodes.Ret);
            return (void*)(IntPtr)read.Invoke(null, new[] { message });
        }

        [Fact]
        public void SingleValueSettingsRoundTrip()
        {
            // SetMasterMode(4) replaces the constructor's 3 while -7 stays, so 4 and -7 are
            // expected back.
            CBrivonorMasterModeMessage master = new CBrivonorMasterModeMessage(3, -7);
            master.SetMasterMode(4);
            Receive<CBrivonorMasterModeMessage>(master, m => Assert.Equal(new[] { 4, -7 }, new[] { m.GetMasterMode(), m.GetMasterModeIntValue() }));
            Receive<CBrivonorCameraIDMessage>(new CBrivonorCameraIDMessage(2, 41), m => Assert.Equal(new[] { 2, 41 }, new[] { m.GetCamera(), m.GetCameraID() }));
            CBrivonorIndependentCameraExposeMessage expose = new CBrivonorIndependentCameraExposeMessage(false);
            expose.SetIndependentCameraExpose(true);
            Receive<CBrivonorIndependentCameraExposeMessage>(expose, m => Assert.True(m.IsIndependentCameraExpose()));
            Receive<CBrivonorRequestMessage>(new CBrivonorRequestMessage(JobId.MGR_TRACKING_MODE), m => Assert.Equal(JobId.MGR_TRACKING_MODE, m.GetRequestJobId()));
            Receive<CBrivonorPenDiamMessage>(new CBrivonorPenDiamMessage(0.1 + 0.2), m => Assert.Equal(0.1 + 0.2, m.GetPenDiam()));
            Receive<CBrivonorPenSelectMessage>(new CBrivonorPenSelectMessage(7), m => Assert.Equal(7, m.GetSelectButtonValue()));
            CBrivonorRightLeftHandedMessage hand = new CBrivonorRightLeftHandedMessage();
            hand.SetRightLeftHandedMode(false);
            Receive<CBrivonorRightLeftHandedMessage>(hand, m => Assert.False(m.IsRightHandedMode()));
            CBrivonorSignalLedMessage signal = new CBrivonorSignalLedMessage();
            signal.SetRightLeftHandedMode(-2);
            Receive<CBrivonorSignalLedMessage>(signal, m => Assert.Equal(-2, m.IsSignalLed()));
            // 0xFFFFFFF0 is above int.MaxValue, so the bits must travel as an unsigned value; the
            // job id check fixes MGR_NOTIFICATIONS as the job this constructor uses.
            Receive<CBrivonorNotificationBitsMessage>(new CBrivonorNotificationBitsMessage(0xFFFFFFF0u), m =>
            {
                Assert.Equal(JobId.MGR_NOTIFICATIONS, m.GetJobId());
                Assert.Equal(0xFFFFFFF0u, m.GetNotificationBits());
            });
            Receive<CBrivonorUnitButtonMessage>(new CBrivonorUnitButtonMessage(3, 1001), m => Assert.Equal(new[] { 3, 1001 }, new[] { m.GetUnitButtonPressed(), m.GetUnitId() }));
            CBrivonorTrackingModeMessage tracking = new CBrivonorTrackingModeMessage();
            tracking.SetTrackingMode(true);
            Receive<CBrivonorTrackingModeMessage>(tracking, m => Assert.True(m.IsTrackingModeOn()));
            // long.MinValue + 1 checks a value near the bottom of the 64-bit range, sign included.
            Receive<CBrivonorStartTimeMessage>(new CBrivonorStartTimeMessage(long.MinValue + 1, JobId.OPCM_START_TIME_TXT), m => Assert.Equal(long.MinValue + 1, m.GetStartTime()));
            CBrivonorSelectActiveUnitMessage unit = new CBrivonorSelectActiveUnitMessage(JobId.OPCM_TIPCHD, 5);
            unit.SetDiameter(1.5e-3);
            unit.SetProbeType(DorraBex.ProbeTipType.PTT_SPHERE_PROBE);
            Receive<CBrivonorSelectActiveUnitMessage>(unit, m =>
            {
                Assert.Equal(5, m.GetSelectedUnit());
                Assert.Equal(1.5e-3, m.GetDiameter());
                Assert.Equal(DorraBex.ProbeTipType.PTT_SPHERE_PROBE, m.GetProbeType());
            });
        }

        /// <summary>
        /// The selectable units have no builder here: the master fills their lists natively, as this
        /// test does, and stores them.
        /// </summary>
        [Fact]
        public void UnitListsRoundTrip()
        {
            // The constructor's 4, 2 and 9 make the first unit with its probe and reference unit.
            // AppendUnit(6, 3) adds a second unit with probe 3. AppendUnit(8) gets probe 1 and
            // reference -1, as the expected lists show.
            CBrivonorSelectActiveUnitsMessage units = new CBrivonorSelectActiveUnitsMessage(4, 2, 9);
            units.AppendUnit(6, 3);
            units.AppendUnit(8);
            Receive<CBrivonorSelectActiveUnitsMessage>(units, m =>
            {
                Assert.Equal(3u, m.GetNumberOfUnits());
                Assert.Equal(new[] { 4, 6, 8 }, Ints(m.GetUnitIds()));
                Assert.Equal(new[] { 2, 3, 1 }, Ints(m.GetProbeIds()));
                Assert.Equal(new[] { 9, -1, -1 }, Ints(m.GetRefUnitIds()));
            });

            CBrivonorSelectableUnitsMessage selectable = new CBrivonorSelectableUnitsMessage(JobId.MGR_SELECTABLE_PENS);
            // Three pens with three, one and no probes, so the empty third pen is read too.
            foreach (int[] probes in new[] { new[] { 21, 5, 6 }, new[] { 22 }, new int[0] })
            {
                void* pen = Native.NewVector();
                fixed (int* p = probes)
                {
                    Native.AssignBytes(pen, (byte*)p, probes.Length * 4);
                }
                // PushBack copies the 12 vector bytes into the outer list, whose entry then points
                // at the same storage. So Delete frees only the temporary vector object and not
                // the probes.
                Native.PushBack(Field(selectable, "m_iPenProbeList"), pen, 12);
                Native.Delete(pen, 12u);
            }
            void* types = Field(selectable, "m_sProductTypeList");
            foreach (string type in new[] { "PX-3", "Probe pen; long type name" })
            {
                // The difference of the first two ints is the list's byte size, so adding 24 grows
                // it by one 24-byte string. That string sits 24 bytes below the end, which is read
                // again after Resize, since growing may move the storage.
                Native.Resize(types, ((int*)types)[1] - ((int*)types)[0] + 24);
                // type.Length counts chars; both names are ASCII, so it equals the UTF-8 byte
                // count. The second name holds the ';' that separates fields in the text.
                fixed (byte* p = System.Text.Encoding.UTF8.GetBytes(type))
                {
                    Native.AssignString((byte*)((int*)types)[1] - 24, p, type.Length);
                }
            }
            foreach (string list in new[] { "m_iWiFiList", "m_iFlexiblePenList", "m_iUnitTypeList" })
            {
                // Each list gets 1, 0 and its own name's length (11, 18 and 15), so a list stored
                // in another's place reads back different values.
                int[] values = { 1, 0, list.Length };
                fixed (int* p = values)
                {
                    Native.AssignBytes(Field(selectable, list), (byte*)p, 12);
                }
            }
            // storeMessage is private on CMnsMessage and runs only after every list is filled,
            // since the send carries the message text.
            typeof(CMnsMessage).GetMethod("storeMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(selectable, null);
            Receive<CBrivonorSelectableUnitsMessage>(selectable, m =>
            {
                Assert.Equal(3, m.GetNumPens());
                // GetPen(0) is the first probe of pen 0 and GetUnit(1) the first of pen 1; the
                // empty third pen gives -1.
                Assert.Equal(new[] { 21, 22, -1 }, new[] { m.GetPen(0), m.GetUnit(1), m.GetPen(2) });
                Assert.Equal("PX-3", new string(m.GetProductTypeStr(0)));
                Assert.Equal("Probe pen; long type name", new string(m.GetProductTypeStr(1)));
                // On the received copy the two private list fields hold the same address.
                Assert.True(Field(m, "m_iPenProbeList") == Field(m, "m_iPenProbeListTmp"));
                foreach (string list in new[] { "m_iWiFiList", "m_iFlexiblePenList", "m_iUnitTypeList" })
                {
                    Assert.Equal(new[] { 1, 0, list.Length }, Ints(Field(m, list)));
                }
            });
        }
    }
}
