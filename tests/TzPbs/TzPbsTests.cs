/*
 * Tests the TzPbs message protocol at three levels: object round trips through XML and JSON,
 * framed messages over a loopback TCP pair, and a TubeMachineServer answering a file read request.
 * Sending goes through TzPbs.Send, which writes a header block followed by the body. Receive then
 * reads that header, checks the command name, version and format against the message type, and
 * deserializes exactly Content-length bytes. The serializer methods are generic, so tests reach
 * them by reflection with the message's runtime type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;
using Stubs;
using TzPbsComm;
using Xunit;

public class TzPbsTests
{
    /// <summary>
    /// Each of the nine messages is yielded once per format, so the round-trip theory runs eighteen
    /// cases.
    /// </summary>
    public static IEnumerable<object[]> Messages()
    {
        TzPbsMessage[] messages =
        {
            new EmptyMessage { Result = TzPbsCommResult.UserDidNotClearWorkspace, ErrorDescription = "clear it", ResultID = "r0" },
            new RequestEditTube { Pipe = SpoolXmlTests.Sample(), PipeName = "Line 7" },
            new RequestMeasureTuboscan { GripperPosition = SpoolXmlTests.P(1, 2, 3), GripperDirection = SpoolXmlTests.P(0, 0, 1), PipeDirection = SpoolXmlTests.P(1, 0, 0), Radius = 152.4,
                Diameter = 60.3, ForceNumBendsOnTube = true, MeasureRadii = true, NumBends = 2, RequestID = "q2", TimeoutInSeconds = 30,
                DBBToleranceSideA = 2.7, DBBToleranceSideB = 1.1, SheathTolerance = 0.5, Lra = new List<TTXMLEndPointPosition> { SpoolXmlTests.P(10, 20, 30) } },
            new RequestReadTubeFile { FilePath = "/data/sp7.xml", RequestID = "q3" },
            new RequestUIControl(),
            new ResultEditTube { Result = TzPbsCommResult.OK, EditedTube = SpoolXmlTests.Sample(), TubeWasEdited = true, ResultID = "r1" },
            new ResultMeasureTuboscan { Result = TzPbsCommResult.ErrorTuboscanSetupInTezetIncorrect, ErrorDescription = "setup", MeasuredTube = SpoolXmlTests.Sample(), ResultID = "r2" },
            new ResultReadTubeFile { Result = TzPbsCommResult.OK, Tube = SpoolXmlTests.Sample(), ResultID = "r3" },
            new ResultTZScene { Result = TzPbsCommResult.OK, ResultID = "r4",
                Tubes = new List<TZSTube> { new TZSTube { Diameter = 60.3, Radius = 152.4, Xyz = new List<TZSVec> { new TZSVec { X = 1, Y = 2, Z = 3 } } } },
                Flanges = new List<TZSFlange> { new TZSFlange { Origing = new TZSVec { Z = 4 }, Normal = new TZSVec { X = 1 }, Thickness = 20, Radius = 80 } } },
        };
        foreach (TzPbsMessage message in messages)
        {
            yield return new object[] { message, "xml" };
            yield return new object[] { message, "json" };
        }
    }

    /// <summary>
    /// Looks up a public static method on TzPbs by name, closes its generic parameter over the
    /// given type, and invokes it with a null target. This lets a test choose T from a runtime
    /// Type.
    /// </summary>
    static object Call(string name, Type type, params object[] args)
    {
        return typeof(TzPbs).GetMethod(name).MakeGenericMethod(type).Invoke(null, args);
    }

    static object Deserialize(MemoryStream body, string type, Type messageType)
    {
        // Any format other than "xml" is treated as JSON.
        return Call(type == "xml" ? "DeserializeXML" : "DeserializeJson", messageType, body);
    }

    [Theory]
    [MemberData(nameof(Messages))]
    public void EveryMessageRoundTripsThroughSerializeAndDeserialize(TzPbsMessage message, string type)
    {
        // Uses message.GetType() rather than TzPbsMessage, so the generic serializer sees the
        // concrete class and writes its own fields.
        MemoryStream body = (MemoryStream)Call(type == "xml" ? "SerializeXML" : "SerializeJson", message.GetType(), message);
        SpoolXmlTests.Same(message, Deserialize(body, type, message.GetType()));
    }

    /* A connected pair on 127.0.0.1: the sender and the receiving side */
    static void Connected(Action<TcpClient, TcpClient> use)
    {
        // Port 0 lets the system choose a free port, and the chosen port is read back from
        // LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            // The client connect completes against the listening socket's backlog, so calling
            // AcceptTcpClient afterwards on the same thread does not block forever.
            using (TcpClient sender = new TcpClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port))
            using (TcpClient receiver = listener.AcceptTcpClient())
            {
                use(sender, receiver);
            }
        }
        finally
        {
            // Stopping in finally releases the listener even when an assertion inside use throws.
            listener.Stop();
        }
    }

    static object Receive(TcpClient receiver, Type messageType, string expectedType)
    {
        Assert.True(TubeMachineServer.WaitForData(receiver, () => false));
        TzPbs.ReadHeader(receiver.GetStream(), out int contentLength, out string command, out int version, out string type);
        // The expected command and version come from the message type's static NAME and VERSION
        // fields, so each message type carries its own header identity.
        Assert.Equal(messageType.GetField("NAME").GetValue(null), command);
        Assert.Equal(messageType.GetField("VERSION").GetValue(null), version);
        Assert.Equal(expectedType, type);
        // Only contentLength bytes are taken for the body, which keeps any following message
        // intact on the stream.
        return Deserialize(TzPbs.ReadBody(contentLength, receiver.GetStream()), type, messageType);
    }

    [Fact]
    public void SentMessagesAreReadBackInTheTypeTheSenderUsed()
    {
        Connected((sender, receiver) =>
        {
            RequestEditTube edit = new RequestEditTube { Pipe = SpoolXmlTests.Sample(), PipeName = "Line 7" };
            ResultReadTubeFile read = new ResultReadTubeFile { Tube = SpoolXmlTests.Sample(), ResultID = "r3" };
            // Both messages are written before either is read, so the receiver must split them by
            // Content-length. They also use different formats on the same connection.
            TzPbs.Send<RequestEditTube>(sender, edit, "json");
            TzPbs.Send<ResultReadTubeFile>(sender, read, "xml");

            SpoolXmlTests.Same(edit, Receive(receiver, typeof(RequestEditTube), "json"));
            SpoolXmlTests.Same(read, Receive(receiver, typeof(ResultReadTubeFile), "xml"));
        });
    }

    /// <summary>
    /// Builds a raw frame by hand: the header text is padded with zero bytes to a fixed block of
    /// BufferSize bytes, then the body follows. A header longer than BufferSize would make GetBytes
    /// throw.
    /// </summary>
    static void WriteHeader(TcpClient sender, string header, byte[] body)
    {
        byte[] buffer = new byte[TzPbsCommSettings.BufferSize];
        Encoding.ASCII.GetBytes(header, 0, header.Length, buffer, 0);
        sender.GetStream().Write(buffer, 0, buffer.Length);
        sender.GetStream().Write(body, 0, body.Length);
    }

    [Fact]
    public void HeaderWithoutTypeIsReadAsXmlAndWithoutMessageThrows()
    {
        Connected((sender, receiver) =>
        {
            byte[] body = TzPbs.SerializeXML(new RequestReadTubeFile { FilePath = "a.xml", RequestID = "q" }).ToArray();
            // This header has no Type line, and Receive expects "xml", so a missing type must
            // default to XML.
            WriteHeader(sender, "Content-length: " + body.Length + "\r\nMessage: RequestReadTubeFile\r\nVersion: 1\r\n", body);
            Assert.Equal("a.xml", ((RequestReadTubeFile)Receive(receiver, typeof(RequestReadTubeFile), "xml")).FilePath);

            // Here the Message line is missing, and reading the header must fail with
            // KeyNotFoundException.
            WriteHeader(sender, "Content-length: " + body.Length + "\r\nVersion: 1\r\nType: xml\r\n", body);
            Assert.True(TubeMachineServer.WaitForData(receiver, () => false));
            Assert.Throws<KeyNotFoundException>(() => TzPbs.ReadHeader(receiver.GetStream(), out int length, out string command, out int version, out string type));
        });
    }

    [Fact]
    public void HeaderArrivingInTwoSegmentsIsReadWhole()
    {
        Connected((sender, receiver) =>
        {
            byte[] body = TzPbs.SerializeXML(new RequestReadTubeFile { FilePath = "a.xml", RequestID = "q" }).ToArray();
            string header = "Content-length: " + body.Length + "\r\nMessage: RequestReadTubeFile\r\nVersion: 1\r\n";
            byte[] buffer = new byte[TzPbsCommSettings.BufferSize];
            Encoding.ASCII.GetBytes(header, 0, header.Length, buffer, 0);
            // Only the first 20 bytes of the header block are sent at first, so one read sees part
            // of the header.
            sender.GetStream().Write(buffer, 0, 20);
            // The rest of the block and the body arrive about 200 ms later from another thread, so
            // ReadHeader has to keep reading until the whole block is in.
            Thread rest = new Thread(() => { Thread.Sleep(200); sender.GetStream().Write(buffer, 20, buffer.Length - 20); sender.GetStream().Write(body, 0, body.Length); });
            rest.Start();
            Assert.Equal("a.xml", ((RequestReadTubeFile)Receive(receiver, typeof(RequestReadTubeFile), "xml")).FilePath);
            // Joining keeps the writer from touching the stream after the sockets are disposed.
            rest.Join();
        });
    }

    [Fact]
    public void SendErrorsGoToTheirHandlersOrAreThrown()
    {
        Connected((sender, receiver) =>
        {
            Exception serializationError = null;
            // The declared type does not match the object, which causes an InvalidCastException.
            // With a serialization handler as the fourth argument, it goes to that handler;
            // without one, it is thrown.
            TzPbs.Send<ResultReadTubeFile>(sender, new RequestReadTubeFile(), "json", e => serializationError = e);
            Assert.IsType<InvalidCastException>(serializationError);
            Assert.Throws<InvalidCastException>(() => TzPbs.Send<ResultReadTubeFile>(sender, new RequestReadTubeFile(), "json"));

            // After the sender is closed, writing fails. The fifth-argument handler receives that
            // error, and with no handler some exception escapes.
            sender.Close();
            Exception sendError = null;
            TzPbs.Send<RequestReadTubeFile>(sender, new RequestReadTubeFile(), "xml", null, e => sendError = e);
            Assert.NotNull(sendError);
            Assert.ThrowsAny<Exception>(() => TzPbs.Send<RequestReadTubeFile>(sender, new RequestReadTubeFile(), "xml"));
        });
    }

    [Fact]
    public void MachineAnswersReadTubeFileWithTheSpoolOrErrorReadingTTXML()
    {
        // Three paths are tried: a valid spool file, truncated XML, and a file that does not
        // exist. Only the first may yield OK.
        string good = Path.GetTempFileName(), bad = Path.GetTempFileName();
        using (FileStream file = File.Create(good))
        {
            new XmlSerializer(typeof(TTXMLSpool)).Serialize(file, SpoolXmlTests.Sample());
        }
        File.WriteAllText(bad, "<TTXMLSpool><PiecesOfPipes>");
        TubeMachineServer machine = new TubeMachineServer();
        machine.Start(0);
        try
        {
            using (TcpClient client = new TcpClient("127.0.0.1", machine.Port))
            {
                foreach (string path in new[] { good, bad, good + ".missing" })
                {
                    // The RequestID is set to the path, and the assertion below requires it echoed
                    // as ResultID, tying each answer to its request.
                    TzPbs.Send<RequestReadTubeFile>(client, new RequestReadTubeFile { FilePath = path, RequestID = path }, "json");
                    ResultReadTubeFile result = (ResultReadTubeFile)Receive(client, typeof(ResultReadTubeFile), "json");
                    Assert.Equal(path, result.ResultID);
                    if (path == good)
                    {
                        Assert.Equal(TzPbsCommResult.OK, result.Result);
                        SpoolXmlTests.Same(SpoolXmlTests.Sample(), result.Tube);
                    }
                    else
                    {
                        Assert.Equal(TzPbsCommResult.ErrorReadingTTXML, result.Result);
                        Assert.False(string.IsNullOrEmpty(result.ErrorDescription));
                    }
                }
            }
        }
        finally
        {
            // The server is stopped and both temporary files are deleted even when an assertion
            // fails.
            machine.Stop();
            File.Delete(good);
            File.Delete(bad);
        }
    }
}
