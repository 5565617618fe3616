/*
 * Checks the camera, exposure, LED, master and object messages and the factory CreateMnsMessage.
 * Each message is sent as CMnsApp would, rebuilt by the factory through Receive, and its getters
 * are compared with what was set. This includes the defaults, such as -1, for anything never set.
 * Native vectors and strings are built with Native helpers, passed to messages as pointers, and
 * freed by the test after the messages that used them are disposed. Later tests cover the class
 * the factory picks for every job id, raw text kept for an unknown job, and memory freed on
 * Dispose.
 */
using System;
using System.Text;
using Xunit;

namespace DorraBexTests
{
    public unsafe class CMnsMessageTests
    {
        /// <summary>
        /// Sends a message as CMnsApp does (its job id and the text up to the first zero byte) and
        /// receives it through CreateMnsMessage; the sent message is disposed.
        /// </summary>
        private static T Receive<T>(CMnsMessage sent) where T : CMnsMessage
        {
            // Only the sent message is disposed here; the caller owns the returned one and
            // disposes it with using.
            using (sent)
            {
                return MessageWire.Receive<T>(sent);
            }
        }

        private static void* Vector<T>(params T[] values) where T : unmanaged
        {
            void* vector = Native.NewVector();
            foreach (T value in values)
            {
                // A foreach variable's address cannot be taken, so each value is copied to a local
                // first. PushBack then appends its sizeof(T) bytes.
                T v = value;
                Native.PushBack(vector, &v, sizeof(T));
            }
            return vector;
        }

        private static void FreeVectors(params IntPtr[] vectors)
        {
            foreach (IntPtr vector in vectors)
            {
                // DestroyVector releases the element storage and Delete the 12-byte vector object,
                // in that order.
                Native.DestroyVector((void*)vector);
                Native.Delete((void*)vector, 12u);
            }
        }

        [Fact]
        public void CameraMessagesRoundTrip()
        {
            // The first argument of the six-argument constructor is the message id; no camera
            // number is given, so 0 comes back.
            using (CMnsCameraMessage param = Receive<CMnsCameraMessage>(new CMnsCameraMessage(7, 120, -3, 2500, 1280, 1024)))
            {
                Assert.Equal(CMnsMessage.JobId.OPC_CAMERAPARAM, param.GetJobId());
                Assert.Equal(new[] { 0, 7, 120, -3, 2500, 1280, 1024 }, new[] { param.GetCameraNo(), param.GetMessageId(), param.GetBrightness(), param.GetGain(), param.GetExposureTime(), param.GetSizeX(), param.GetSizeY() });
            }
            using (CMnsCameraMessage select = Receive<CMnsCameraMessage>(new CMnsCameraMessage(2, 9)))
            {
                Assert.Equal(CMnsMessage.JobId.OPC_CAMERA, select.GetJobId());
                Assert.Equal(2, select.GetCameraNo());
                Assert.Equal(9, select.GetMessageId());
            }
            CMnsCameraModeMessage mode = new CMnsCameraModeMessage(DorraBex.CameraMode.Trio);
            mode.SetExternalSync(true);
            mode.SetCameraFlex(false);
            using (CMnsCameraModeMessage received = Receive<CMnsCameraModeMessage>(mode))
            {
                Assert.Equal(DorraBex.CameraMode.Trio, received.GetCameraMode());
                Assert.True(received.IsExternalSync());
                Assert.False(received.IsCameraFlex());
                // No camera was added, so the count is 0.
                Assert.Equal(0, received.GetCameraCount());
            }
        }

        [Fact]
        public void ExposureMessagesRoundTrip()
        {
            CMnsContinousExposeMessage expose = new CMnsContinousExposeMessage(true);
            expose.SetContinousTagExpose(true);
            using (CMnsContinousExposeMessage received = Receive<CMnsContinousExposeMessage>(expose))
            {
                Assert.True(received.IsContinousExpose());
                Assert.True(received.IsContinousTagExpose());
            }
            CMnsExposureMessage exposure = new CMnsExposureMessage(4);
            exposure.SetMaxAdjustments(int.MinValue);
            using (CMnsExposureMessage received = Receive<CMnsExposureMessage>(exposure))
            {
                Assert.Equal(int.MinValue, received.GetMaxAdjustments());
                // The reset time stamp was never set and comes back as its default, -1.
                Assert.Equal(-1, received.GetResetCameraTimeStamp());
            }
            using (CMnsExposureTimeMessage received = Receive<CMnsExposureTimeMessage>(new CMnsExposureTimeMessage(int.MaxValue)))
            {
                Assert.Equal(int.MaxValue, received.GetExposureTime());
            }
        }

        [Fact]
        public void LedAndImageMeasMessagesRoundTrip()
        {
            void* ids = Vector(11, 12, 13);
            void* units = Vector(5, 5, 6);
            // x and z hold edge values; no assertion below reads coordinates, so they only have to
            // pass through sending and receiving.
            void* x = Vector(0.1 + 0.2, -1e-300, double.MaxValue);
            void* y = Vector(1.0, 2.0, 3.0);
            void* z = Vector(double.NaN, double.NegativeInfinity, 0);
            // The vectors go in as pointers and are freed only at the end of the test, after
            // Receive has disposed both messages built from them.
            CMnsLEDMessage led = new CMnsLEDMessage((std.vector<int>*)ids, (std.vector<double>*)x, (std.vector<double>*)y, (std.vector<double>*)z, (std.vector<int>*)units);
            led.SetTimeStamp(long.MaxValue);
            led.SetTimeStamp2(-5L);
            led.SetExpTime(300);
            led.SetExpTime2(301);
            led.SetSigma(0.1 + 0.2);
            using (CMnsLEDMessage received = Receive<CMnsLEDMessage>(led))
            {
                Assert.Equal(CMnsMessage.JobId.OPCM_CALIB_UNIT, received.GetJobId());
                Assert.Equal(3, received.GetNoLeds());
                // Three LEDs were given, so index 3 is past the end and gives -1.
                Assert.Equal(new[] { 5, 5, 6, -1 }, new[] { received.GetUnitId(0), received.GetUnitId(1), received.GetUnitId(2), received.GetUnitId(3) });
                Assert.Equal(long.MaxValue, received.GetTimeStamp());
                Assert.Equal(-5L, received.GetTimeStamp2());
                Assert.Equal(300, received.GetExpTime());
                Assert.Equal(301, received.GetExpTime2());
                Assert.Equal(0.1 + 0.2, received.GetSigma());
                Assert.Equal(-1, received.GetMode());
            }
            using (CMnsLEDMessage received = Receive<CMnsLEDMessage>(new CMnsLEDMessage(CMnsMessage.JobId.OPCR_MULTILED2D, 3, 2)))
            {
                Assert.Equal(CMnsMessage.JobId.OPCR_MULTILED2D, received.GetJobId());
                Assert.Equal(3, received.GetMode());
                Assert.Equal(0, received.GetNoLeds());
            }
            // The same vectors are reused, cast to the IntVector and DoubleVector types this
            // constructor takes; z is not passed.
            CMnsImageMeasMessage image = new CMnsImageMeasMessage((std.IntVector*)ids, (std.IntVector*)units, (std.DoubleVector*)x, (std.DoubleVector*)y);
            using (CMnsImageMeasMessage received = Receive<CMnsImageMeasMessage>(image))
            {
                Assert.Equal(3, received.GetNoLeds());
            }
            FreeVectors((IntPtr)ids, (IntPtr)units, (IntPtr)x, (IntPtr)y, (IntPtr)z);
        }

        [Fact]
        public void MultiUnitLedMessageIsReadByUnitIndexAndId()
        {
            // Only record 1 is filled; record 0 stays all zero, so unit id 7 is found only at
            // index 1.
            CMnsLedData unit = default(CMnsLedData);
            unit.m_iUnitId = 7;
            unit.m_dSigma = 0.25;
            unit.m_iNumLeds = 2;
            unit.m_dX[1] = 3.5;
            unit.m_dZ[1] = -2.0;
            unit.m_iLedId[1] = 44;
            byte[] units = new byte[2 * sizeof(CMnsLedData)];
            fixed (byte* p = units)
            {
                ((CMnsLedData*)p)[1] = unit;
            }
            // The master's text: mode, cameras, seven empty vectors, time stamps, exposure times,
            // sigma, then the unit records.
            byte[] text = Encoding.ASCII.GetBytes("-1;0;;;;;;;;0;0;0;0;0;" + Convert.ToBase64String(units) + ";");
            fixed (byte* p = text)
            {
                using (CMnsLEDMessage message = Assert.IsType<CMnsLEDMessage>(CMnsMessage.CreateMnsMessage(CMnsMessage.JobId.MSG_MULTI_UNITS_LED_MEAS, p, text.Length)))
                {
                    Assert.Equal(2, message.GetNumUnits());
                    Assert.Equal(3.5, message.GetLedX(1, 1));
                    Assert.Equal(44, message.GetLedId(1, 1));
                    // Unit 1 has two LEDs, so LED index 2 is past them and gives -1; unit id 8 is
                    // in no record, so lookup by id also gives -1.
                    Assert.Equal(-1, message.GetLedId(1, 2));
                    Assert.Equal(0.25, message.GetSigmaFromUnitId(7));
                    Assert.Equal(-2.0, message.GetLedZFromUnitId(7, 1));
                    Assert.Equal(-1, message.GetNumLedsFromUnitId(8));
                }
            }
        }

        [Fact]
        public void MasterAndCsObjectMessagesRoundTrip()
        {
            CMnsMasterMessage master = new CMnsMasterMessage();
            master.SetId(-42);
            using (CMnsMasterMessage received = Receive<CMnsMasterMessage>(master))
            {
                Assert.True(CMnsMasterMessage.CanHandle(received.GetJobId()));
                Assert.Equal(-42, received.GetId());
            }
            // The XML holds ';', '\\' and ö and ß, which take two UTF-8 bytes each, so
            // bytes.Length is xml.Length + 2. That is why GetXmlMaster is read for bytes.Length
            // bytes.
            string xml = "<System name=\"a;b\\c\">Größe; long enough for a separate buffer</System>";
            std.basic_string* text = Native.NewString();
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            fixed (byte* p = bytes)
            {
                Native.AssignString(text, p, bytes.Length);
            }
            CMnsCsObjectMessage sent = new CMnsCsObjectMessage(text);
            sent.setJobId(CMnsMessage.JobId.OBJ_CSYSTEM);
            using (CMnsCsObjectMessage received = Receive<CMnsCsObjectMessage>(sent))
            {
                Assert.Equal(xml, received.GetXmlString());
                Assert.Equal(xml, new string(received.GetXmlMaster(), 0, bytes.Length, Encoding.UTF8));
            }
            // The native string is freed only after the received message is disposed:
            // DestroyString releases its buffer, and Delete frees the 24-byte object.
            Native.DestroyString(text);
            Native.Delete(text, 24u);
        }

        [Fact]
        public void EveryJobIdIsReceivedByAClassThatHandlesIt()
        {
            foreach (CMnsMessage.JobId jobId in Enum.GetValues(typeof(CMnsMessage.JobId)))
            {
                // Null text with length 0 builds each message with its defaults. It must keep the
                // job id, and the static CanHandle of its class must accept it.
                using (CMnsMessage message = CMnsMessage.CreateMnsMessage(jobId, null, 0))
                {
                    Assert.Equal(jobId, message.GetJobId());
                    // CanHandle is a public static method looked up on the runtime class, so
                    // Invoke takes null as target; the failure text names class and job.
                    bool handles = (bool)message.GetType().GetMethod("CanHandle").Invoke(null, new object[] { jobId });
                    Assert.True(handles, message.GetType().Name + " " + jobId);
                }
            }
            // Constructors that set no job id send under one their class handles.
            using (CBrivonorPenDiamMessage penDiam = new CBrivonorPenDiamMessage(2.5))
            {
                Assert.Equal(CMnsMessage.JobId.OPCM_DIACHD, penDiam.GetJobId());
            }
            using (CMnsCameraMessage camera = new CMnsCameraMessage())
            {
                Assert.True(CMnsCameraMessage.CanHandle(camera.GetJobId()));
            }
        }

        [Fact]
        public void UnknownJobIdKeepsRawTextAndNullTextKeepsDefaults()
        {
            byte[] raw = Encoding.ASCII.GetBytes("raw;text\\ that no class scans");
            fixed (byte* p = raw)
            {
                // MGR_NONE gives a CBrivonorUnknownMessage whose text is kept byte for byte, ';'
                // and '\\' included.
                using (CMnsMessage message = CMnsMessage.CreateMnsMessage(CMnsMessage.JobId.MGR_NONE, p, raw.Length))
                {
                    Assert.IsType<CBrivonorUnknownMessage>(message);
                    Assert.Equal("raw;text\\ that no class scans", Native.MarshalAsString(message.GetMessageString()));
                }
            }
            using (CMnsMessage message = CMnsMessage.CreateMnsMessage(CMnsMessage.JobId.OPCR_EXPOSURE, null, 0))
            {
                CMnsExposureMessage exposure = Assert.IsType<CMnsExposureMessage>(message);
                // With null text the exposure message keeps its default -1 and its message string
                // is empty.
                Assert.Equal(-1, exposure.GetMaxAdjustments());
                Assert.Equal("", Native.MarshalAsString(message.GetMessageString()));
            }
        }

        [Fact]
        public void DisposingMessagesFreesTheirNativeMemory()
        {
            // Each message holds about 110 MB of native memory (vector copies and their text) below
            // 2 GB; without the frees the arena runs out before the last one.
            void* ids = Native.NewVector();
            void* x = Native.NewVector();
            // 4 << 20 bytes of ints and 8 << 20 bytes of doubles each hold 1 << 20 values
            // (1,048,576), the LED count asserted below.
            Native.Resize(ids, 4 << 20);
            Native.Resize(x, 8 << 20);
            for (int i = 0; i < 25; i++)
            {
                // One vector serves as both ids and units, the other as both x and y.
                CMnsImageMeasMessage message = new CMnsImageMeasMessage((std.IntVector*)ids, (std.IntVector*)ids, (std.DoubleVector*)x, (std.DoubleVector*)x);
                Assert.Equal(1 << 20, message.GetNoLeds());
                // Dispose, not a finalizer, must free the memory, since nothing here runs a
                // garbage collection between rounds.
                message.Dispose();
            }
            // The source vectors are freed once, after all 25 messages are disposed.
            FreeVectors((IntPtr)ids, (IntPtr)x);
        }
    }
}
