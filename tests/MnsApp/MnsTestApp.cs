/*
 * Gives the CMnsApp tests a recording app and their shared helpers. The overrides append statuses,
 * described messages and accepted socket ids to locked lists. The static WaitUntil, FreePort and
 * Count let a test wait on those lists, pick a port and count entries while other threads are
 * still writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using libMnsCsMasterConnection;
using Xunit;

namespace MnsAppTests
{
    /// <summary>
    /// An app on CMnsApp that records, as CMasterConnection hands them on, the statuses it gets,
    /// the messages it receives (described, as they are disposed afterwards) and the client units
    /// its server accepts.
    /// </summary>
    public class MnsTestApp : CMnsApp
    {
        public readonly List<ConnectionStatus> m_Statuses = new List<ConnectionStatus>();
        public readonly List<string> m_Messages = new List<string>();
        public readonly List<int> m_Units = new List<int>();

        public override void ConnectionHandler(int socketId, ConnectionStatus s)
        {
            // The base handler runs first so CMnsApp's own handling of the status is kept; only
            // then is the status recorded.
            base.ConnectionHandler(socketId, s);
            lock (m_Statuses) m_Statuses.Add(s);
        }

        public override void ProcessMessage(CMnsMessage message)
        {
            // The message is turned into text at once, because it is disposed after this call
            // returns.
            lock (m_Messages) m_Messages.Add(Describe(message));
        }

        public override void InitHandler(int socketId)
        {
            lock (m_Units) m_Units.Add(socketId);
        }

        public static unsafe string Describe(object message)
        {
            CMnsMessage m = (CMnsMessage)message;
            // The checks run in this order. Tracking and mode messages are shown by their own
            // values, other master messages by job id, GetId value and text, and anything else by
            // job id and text.
            if (m is CBrivonorTrackingModeMessage) return "tracking " + ((CBrivonorTrackingModeMessage)m).IsTrackingModeOn();
            if (m is CBrivonorMasterModeMessage) return "master mode " + ((CBrivonorMasterModeMessage)m).GetMasterMode() + " " + ((CBrivonorMasterModeMessage)m).GetMasterModeIntValue();
            if (m is CMnsMasterMessage) return m.GetJobId() + " " + ((CMnsMasterMessage)m).GetId() + " " + Native.MarshalAsString(m.GetMessageString());
            return m.GetJobId() + " " + Native.MarshalAsString(m.GetMessageString());
        }

        /// <summary>
        /// Polls for up to five seconds.
        /// </summary>
        public static void WaitUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 10 ms; once 5000 ms have passed, the assertion fails the test with
            // "timed out".
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
                Thread.Sleep(10);
            }
        }

        public static int FreePort()
        {
            // Binding port 0 makes the system pick an unused loopback port. The listener is
            // stopped before returning so the caller can bind that port itself.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static int Count<T>(List<T> list, T item)
        {
            // Takes the same lock the handlers use, and compares with Equals so enum statuses and
            // other values match by value.
            lock (list) return list.FindAll(i => Equals(i, item)).Count;
        }
    }
}
