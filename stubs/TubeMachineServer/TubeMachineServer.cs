// Stand-in for the tube-measuring machine's server (a device, not rebuilt). It listens on 127.0.0.1,
// reads each request with TzPbs.ReadHeader/ReadBody and answers, in the request's type (xml or json),
// with the result message computed from the request.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;
using TzPbsComm;

namespace Stubs
{
    /// <summary>
    /// Serves one TCP client at a time on the loopback address from a background thread. Serve
    /// polls for a pending connection, then reads the header and body of each request in turn. It
    /// answers by command name, in the format the header gives. A read-tube request loads the named
    /// file as a TTXMLSpool, and an edit is echoed back. A scan measurement always gets a
    /// scanner-not-connected error, a UI control an empty reply, and any other command an error.
    /// </summary>
    public class TubeMachineServer
    {
        private TcpListener m_listener;
        private Thread m_thread;
        private volatile bool m_stop;

        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        public static void Main(string[] args)
        {
            TubeMachineServer server = new TubeMachineServer();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : TzPbsCommSettings.TcpIpPort);
            Console.WriteLine("Tube machine stand-in on 127.0.0.1:" + server.Port + ", Enter stops it");
            Console.ReadLine();
            server.Stop();
        }

        /* Port 0 takes a free port (see Port) */
        public void Start(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true };
            m_thread.Start();
        }

        public void Stop()
        {
            m_stop = true;
            m_thread.Join();
            m_listener.Stop();
        }

        /* Reads the message body in the type named by the header */
        public static T Read<T>(MemoryStream body, string type)
        {
            return type == "json" ? TzPbs.DeserializeJson<T>(body) : TzPbs.DeserializeXML<T>(body);
        }

        /* Waits until data arrives; false when the peer closed or the server stops */
        public static bool WaitForData(TcpClient client, Func<bool> stop)
        {
            while (!client.GetStream().DataAvailable)
            {
                if (stop() || client.Client.Poll(10000, SelectMode.SelectRead) && !client.GetStream().DataAvailable)
                {
                    return false;
                }
            }
            return true;
        }

        private void Serve()
        {
            while (!m_stop)
            {
                if (!m_listener.Pending())
                {
                    Thread.Sleep(10);
                    continue;
                }
                using (TcpClient client = m_listener.AcceptTcpClient())
                {
                    try
                    {
                        while (WaitForData(client, () => m_stop))
                        {
                            TzPbs.ReadHeader(client.GetStream(), out int contentLength, out string command, out int version, out string type);
                            Answer(client, command, TzPbs.ReadBody(contentLength, client.GetStream()), type);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Tube machine stand-in dropped a client: " + e.Message);
                    }
                }
            }
        }

        private static void Answer(TcpClient client, string command, MemoryStream body, string type)
        {
            switch (command)
            {
                case RequestReadTubeFile.NAME:
                    RequestReadTubeFile read = Read<RequestReadTubeFile>(body, type);
                    ResultReadTubeFile readResult = new ResultReadTubeFile { ResultID = read.RequestID };
                    try
                    {
                        using (FileStream file = File.OpenRead(read.FilePath))
                        {
                            readResult.Tube = (TTXMLSpool)new XmlSerializer(typeof(TTXMLSpool)).Deserialize(file);
                        }
                    }
                    catch (Exception e)
                    {
                        readResult.Result = TzPbsCommResult.ErrorReadingTTXML;
                        readResult.ErrorDescription = e.Message;
                    }
                    TzPbs.Send<ResultReadTubeFile>(client, readResult, type);
                    break;
                case RequestEditTube.NAME:
                    RequestEditTube edit = Read<RequestEditTube>(body, type);
                    TzPbs.Send<ResultEditTube>(client, new ResultEditTube { EditedTube = edit.Pipe }, type);
                    break;
                case RequestMeasureTuboscan.NAME:
                    RequestMeasureTuboscan measure = Read<RequestMeasureTuboscan>(body, type);
                    TzPbs.Send<ResultMeasureTuboscan>(client, new ResultMeasureTuboscan { Result = TzPbsCommResult.ErrorScannerNotConnected,
                        ErrorDescription = "The stand-in has no scanner", ResultID = measure.RequestID }, type);
                    break;
                case RequestUIControl.NAME:
                    TzPbs.Send<EmptyMessage>(client, new EmptyMessage { ResultID = Read<RequestUIControl>(body, type).RequestID }, type);
                    break;
                default:
                    TzPbs.Send<EmptyMessage>(client, new EmptyMessage { Result = TzPbsCommResult.Error, ErrorDescription = "Unknown message " + command }, type);
                    break;
            }
        }
    }
}
