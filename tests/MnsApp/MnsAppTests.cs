/*
 * Tests CMnsApp through MnsTestApp. One app acts as a server with two client units, exchanging
 * messages in both directions and closing one unit. A client is then run with no master, without
 * and with auto-connect, auto-starting a master program, and against unknown or unreadable jobs.
 * Each test waits on the lists that MnsTestApp fills from its handlers.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using Stubs;
using Xunit;
using static MnsAppTests.MnsTestApp;

namespace MnsAppTests
{
    /// <summary>
    /// CMnsApp on loopback: a server app with its client units, and the client's error paths. The
    /// master address each app connects to on creation is set to a port of the test's own.
    /// </summary>
    public unsafe class MnsAppTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own free port.
        /// </summary>
        private readonly int m_iPort = FreePort();

        public MnsAppTests()
        {
            CMnsApp.SetMasterAddress("127.0.0.1", m_iPort);
        }

        public void Dispose()
        {
            CMnsApp.SetMasterAddress("127.0.0.1", 20400);
            // Clears the master path set by AutoStartStartsTheMasterProgramWhenNoneAnswers, so
            // later apps are not given a program to start.
            CMnsApp.SetMasterPath(null);
        }

        private static void Send(CMnsApp app, CMnsMessage.JobId job, string text)
        {
            // SendMaster takes a zero-terminated string, so a terminator is appended before
            // encoding; fixed pins the bytes for the length of the call.
            fixed (byte* p = Encoding.ASCII.GetBytes(text + "\0"))
            {
                app.SendMaster(job, (sbyte*)p);
            }
        }

        [Fact]
        public void ServerAppServesTwoClientUnits()
        {
            using (MnsTestApp server = new MnsTestApp())
            {
                // StartServer is given 0, and the port actually in use is read back with
                // GetSocketPort. That port becomes the master address for the two units created
                // next.
                Assert.True(server.StartServer(0));
                CMnsApp.SetMasterAddress("127.0.0.1", server.GetSocketPort());
                using (MnsTestApp unit1 = new MnsTestApp())
                using (MnsTestApp unit2 = new MnsTestApp())
                {
                    WaitUntil(() => server.m_Units.Count == 2);
                    // The counts depend on the argument. With false, no unit counts until
                    // SetClientUnitIdentifier gives it an identifier; with true, both accepted
                    // sockets count at once.
                    Assert.Equal(0, server.GetNumClientUnitsRegistered(false));
                    Assert.Equal(2, server.GetNumClientUnitsRegistered(true));
                    Assert.True(server.SetClientUnitIdentifier(server.m_Units[0], 11));
                    Assert.True(server.SetClientUnitIdentifier(server.m_Units[1], 12));
                    // 999 is not an accepted socket id, so assigning an identifier to it fails.
                    Assert.False(server.SetClientUnitIdentifier(999, 13));
                    Assert.True(server.IsClientUnitConnected(12));
                    Assert.False(server.IsClientUnitConnected(13));
                    Assert.Equal(2, server.GetNumClientUnitsRegistered(false));

                    /* A unit's job reaches the server, which knows it came from that unit. */
                    Send(unit1, CMnsMessage.JobId.MGR_NONE, "from unit1");
                    WaitUntil(() => server.m_Messages.Count == 1);
                    Assert.Equal("MGR_NONE from unit1", server.m_Messages[0]);
                    // Only unit1 has sent MGR_NONE, so exactly one socket has that job id
                    // registered. That identifies unit1's socket whatever order the server
                    // accepted the two in.
                    int unit1Id = server.m_Units.Find(id => server.IsClientJobIdRegistered((int)CMnsMessage.JobId.MGR_NONE, (uint)id));
                    // Identifiers 11 and 12 were assigned in m_Units order, so unit1's identifier
                    // follows from where its socket stands in that list.
                    int unit1UnitId = unit1Id == server.m_Units[0] ? 11 : 12;
                    Assert.Single(server.m_Units.FindAll(id => server.IsClientJobIdRegistered((int)CMnsMessage.JobId.MGR_NONE, (uint)id)));
                    Assert.Equal(unit1Id, server.GetRegisteredClientUnitSocketId(unit1UnitId));

                    fixed (byte* p = Encoding.ASCII.GetBytes("one"))
                    {
                        // SendClient takes an explicit length of 3, so these bytes need no
                        // terminator.
                        server.SendClient(CMnsMessage.JobId.MGR_NONE, (sbyte*)p, 3u, (uint)unit1Id);
                    }
                    using (CBrivonorTrackingModeMessage tracking = new CBrivonorTrackingModeMessage(true))
                    {
                        server.SendToAllClients(tracking);
                    }
                    WaitUntil(() => unit1.m_Messages.Count == 2 && unit2.m_Messages.Count == 1);
                    Assert.Equal(new[] { "MGR_NONE one", "tracking True" }, unit1.m_Messages);
                    Assert.Equal(new[] { "tracking True" }, unit2.m_Messages);

                    /* Dropping a unit: it sees Closed, the server forgets it and starts no reconnect. */
                    server.CloseClient((uint)unit1Id);
                    // The closed unit reports Closed, and the server keeps one unit and counts one
                    // removed client. 23 - unit1UnitId is the other unit's identifier (11 + 12 =
                    // 23), and that unit is still connected.
                    WaitUntil(() => Count(unit1.m_Statuses, ConnectionStatus.Closed) == 1);
                    Assert.Equal(1, server.GetNumClientUnitsRegistered(true));
                    Assert.Equal(1, server.GetNumRemovedClients());
                    Assert.False(server.IsClientUnitConnected(unit1UnitId));
                    Assert.True(server.IsClientUnitConnected(23 - unit1UnitId));
                    // The server's only status is the Error from its creation, when no master
                    // listened on m_iPort; closing a client adds none.
                    Assert.Equal(new[] { ConnectionStatus.Error }, server.m_Statuses.ToArray());
                }
            }
        }

        [Fact]
        public void NoMasterReportsErrorAndDropsSends()
        {
            using (MnsTestApp app = new MnsTestApp())
            {
                // With nothing listening, creation yields a single Error, and the sends that
                // follow return without delivering any message.
                Assert.Equal(new[] { ConnectionStatus.Error }, app.m_Statuses.ToArray());
                Send(app, CMnsMessage.JobId.MGR_NONE, "lost");
                app.SendMaster(CMnsMessage.JobId.OPCM_MASTER, 2);
                Assert.Empty(app.m_Messages);
            }
        }

        [Fact]
        public void MasterDropWithoutAutoConnectStaysClosedUntilTurnedOn()
        {
            using (MnsTestApp app = new MnsTestApp())
            {
                Assert.Equal(new[] { ConnectionStatus.Error }, app.m_Statuses.ToArray());
                app.SetAutoConnectTimer(50);
                app.AutoConnect(true);
                MasterStub master = new MasterStub(m_iPort);
                WaitUntil(() => Count(app.m_Statuses, ConnectionStatus.Ok) == 1);
                // Auto-connect is turned off before the master goes away, so the drop is reported
                // as Closed and nothing reconnects.
                app.AutoConnect(false);
                master.Dispose();
                WaitUntil(() => Count(app.m_Statuses, ConnectionStatus.Closed) == 1);
                using (master = new MasterStub(m_iPort))
                {
                    // After 200 ms with a master listening again and no reconnect, the Ok count is
                    // still 1; AutoConnect(true) then brings the second.
                    Thread.Sleep(200);
                    Assert.Equal(1, Count(app.m_Statuses, ConnectionStatus.Ok));
                    app.AutoConnect(true);
                    WaitUntil(() => Count(app.m_Statuses, ConnectionStatus.Ok) == 2);
                }
            }
        }

        [Fact]
        public void AutoStartStartsTheMasterProgramWhenNoneAnswers()
        {
            // The assembly containing MasterStub is given as the program to start when no master
            // answers.
            CMnsApp.SetMasterPath(typeof(MasterStub).Assembly.Location);
            using (MnsTestApp app = new MnsTestApp())
            {
                app.SetAutoConnectTimer(50);
                app.AutoStartMaster(true);
                app.AutoConnect(true);
                // CMnsApp keeps the started process id in a private uint field. Reflection reads
                // it so the finally block can kill the process even if the wait timed out; 0 means
                // nothing was started.
                FieldInfo pid = typeof(CMnsApp).GetField("m_iMasterPid", BindingFlags.NonPublic | BindingFlags.Instance);
                try
                {
                    WaitUntil(() => Count(app.m_Statuses, ConnectionStatus.Ok) == 1);
                }
                finally
                {
                    uint iPid = (uint)pid.GetValue(app);
                    if (iPid != 0) Process.GetProcessById((int)iPid).Kill();
                }
            }
        }

        [Fact]
        public void UnknownAndUnreadableJobsAreHandledAndTheConnectionGoesOn()
        {
            using (MasterStub master = new MasterStub(m_iPort))
            using (MnsTestApp app = new MnsTestApp())
            {
                // The stub listened before the app was created, so the first status is Ok.
                Assert.Equal(new[] { ConnectionStatus.Ok }, app.m_Statuses.ToArray());
                Send(app, (CMnsMessage.JobId)999, "abc");
                Send(app, CMnsMessage.JobId.OPC_MNSMSG, "not a master message");
                app.SendMaster(CMnsMessage.JobId.OPCM_MASTER, 4);
                WaitUntil(() => app.m_Messages.Count == 2);
                // Job 999 comes back as an OPC_MNSINFO reply, and the unreadable OPC_MNSMSG text
                // produces no message. The connection still answers the OPCM_MASTER request that
                // follows with mode 4.
                Assert.Equal(new[] { "OPC_MNSINFO 999 999;abc;", "master mode 4 0" }, app.m_Messages);
            }
        }
    }
}
