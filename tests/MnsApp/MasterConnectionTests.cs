/*
 * Drives the CMasterConnection singleton through a whole life against MasterStub on a free
 * loopback port. Auto-connect is turned on before any master listens. Four messages are exchanged,
 * the master drops and comes back, and the connection reconnects before an explicit disconnect.
 * Status changes and received messages arrive through the two handlers and are collected into
 * lists that the test polls with WaitUntil. The finally block tears the connection down and puts
 * back the address the other tests also restore.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using libMnsCsMasterConnection;
using Stubs;
using Xunit;
using static MnsAppTests.MnsTestApp;

namespace MnsAppTests
{
    /// <summary>
    /// The only user of the process-wide CMasterConnection.Instance: it is created once, so its
    /// jobs run in one test, in the order a program meets them, against the master stand-in on a
    /// port of this test's own.
    /// </summary>
    public class MasterConnectionTests
    {
        [Fact]
        public void ConnectsExchangesReconnectsAndDisconnects()
        {
            int port = FreePort();
            List<ConnectionStatus> statuses = new List<ConnectionStatus>();
            List<string> messages = new List<string>();
            CMnsApp.SetMasterAddress("127.0.0.1", port);
            CMasterConnection connection = CMasterConnection.Instance;
            try
            {
                // The handlers run on the connection's threads, so both lists are filled under a
                // lock, the same one Count takes when polling.
                connection.MnsConnectionHandler += (idx, s) => { lock (statuses) statuses.Add((ConnectionStatus)s); };
                connection.MnsMessageHandler += m => { lock (messages) messages.Add(Describe(m)); };
                // A short timer keeps the auto-connect retries well inside WaitUntil's five-second
                // limit.
                connection.SetAutoConnectTimer(50);
                connection.AutoConnectToMaster(true);

                /* Started before the master: connects when it comes up. */
                using (MasterStub master = new MasterStub(port))
                {
                    // No master listened when auto-connect was turned on, so this first Ok can
                    // only come from a retry after the stub starts.
                    WaitUntil(() => Count(statuses, ConnectionStatus.Ok) == 1);
                    connection.SendToMaster(CMnsMessage.JobId.MGR_TRACKING_MODE, 1);
                    using (CBrivonorMasterModeMessage mode = new CBrivonorMasterModeMessage(3, 7))
                    {
                        connection.SendToMaster(mode);
                    }
                    connection.SendToMaster(CMnsMessage.JobId.OPCM_MASTER);
                    connection.SendToMaster(CMnsMessage.JobId.MGR_NONE, "hello");
                    WaitUntil(() => messages.Count == 4);
                    // The replies must arrive in send order. The tracking flag 1 reads back as
                    // True, and both the mode message and the bare OPCM_MASTER request return mode
                    // 3 7. The MGR_NONE text comes back inside an OPC_MNSINFO master message.
                    Assert.Equal(new[] { "tracking True", "master mode 3 7", "master mode 3 7", "OPC_MNSINFO 0 0;hello;" }, messages);
                }
                // Disposing the stub drops the link, which yields a second status that is anything
                // but Ok.
                WaitUntil(() => statuses.Count == 2);
                Assert.NotEqual(ConnectionStatus.Ok, statuses[1]);

                /* The master comes back: auto-connect reconnects; a disconnect stays closed. */
                using (MasterStub master = new MasterStub(port))
                {
                    // The still-running auto-connect finds the new stub on the same port, giving
                    // the second Ok.
                    WaitUntil(() => Count(statuses, ConnectionStatus.Ok) == 2);
                    using (CBrivonorRequestMessage request = new CBrivonorRequestMessage(CMnsMessage.JobId.MGR_TRACKING_MODE))
                    {
                        connection.SendToMaster(request);
                    }
                    WaitUntil(() => messages.Count == 5);
                    // The request is answered by the new stub, which reports tracking off.
                    Assert.Equal("tracking False", messages[4]);

                    connection.DisConnectMaster();
                    // DisConnectMaster has reported Closed by the time it returns, since this is
                    // checked without waiting.
                    Assert.Equal(ConnectionStatus.Closed, statuses[statuses.Count - 1]);
                    int count = statuses.Count;
                    connection.SendToMaster(CMnsMessage.JobId.OPCM_MASTER);
                    // After the disconnect, a send neither reconnects nor gets an answer within
                    // 300 ms, even though IsAutoConnect still reports true.
                    Thread.Sleep(300);
                    Assert.Equal(count, statuses.Count);
                    Assert.Equal(5, messages.Count);
                    Assert.True(connection.IsAutoConnect());
                }
            }
            finally
            {
                // This runs even when an assertion fails, so the singleton is torn down and the
                // address reset for the other tests.
                connection.DestroyMnsClientApp();
                CMnsApp.SetMasterAddress("127.0.0.1", 20400);
            }
        }
    }
}
