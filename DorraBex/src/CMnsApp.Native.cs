using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using libMNSWin32;

/// <summary>
/// A socket's native block, from Native's arena: its id at +0 (the key of its TCP socket in
/// CMnsTcpSocket's table), its port at +4, its name ("host:port") at +8 and its host at +0x20,
/// both 24-byte strings. CMnsApp writes the raw flags at +0x64 and +0x95 and the FormatBF flag at
/// +0x94.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 0x98)]
public struct CMnsSocket
{
    [FieldOffset(0)] internal uint m_iId;
    [FieldOffset(4)] internal uint m_iPort;
    [FieldOffset(8)] internal std.basic_string m_sName;
    [FieldOffset(0x20)] internal std.basic_string m_sHost;
}

/// <summary>
/// The native half of CMnsApp: the connection to the master (a client socket to m_hostName:m_port,
/// retried by the connection timer), the server for client units, and the natives both call.
/// Frames on the wire are the job id, the text length (two 32-bit little-endian ints) and the text.
/// </summary>
public partial class CMnsApp
{
    /* The master's address for the apps created from now on; this machine by default. */
    private static string m_sMasterHostName = "127.0.0.1";
    private static int m_iMasterPort = 20400;
    /* The master program that auto-start runs; none by default. */
    private static string m_sMasterProgram;

    /* Timer ids and their timers, as SetTimer(NULL, 0, ...) hands them out. */
    private static readonly Dictionary<uint, Timer> m_Timers = new Dictionary<uint, Timer>();
    private static uint m_iLastTimer;

    /* Guards m_pClientSocket, the connection attempts and the connection timer. */
    private readonly object m_ConnectionLock = new object();

    /// <summary>
    /// Creates the delegates the sockets call back, and starts connecting to the master at the
    /// address SetMasterAddress last gave: a first attempt now, then, on Closed or Error, the
    /// connection timer retries every m_uElapse ms while auto-connect is on.
    /// </summary>
    public unsafe CMnsApp()
    {
        m_DelegateCH = new Delegate_ConnectionHandler(ConnectionHandler);
        m_DelegatePM = new Delegate_ProcessMessageString(ProcessMessageString);
        m_pConnectionInstanceApp = this;
        m_hostName = NewCString(m_sMasterHostName);
        m_port = m_iMasterPort;
        if (m_sMasterProgram != null) m_sMasterPath = NewCString(m_sMasterProgram);
        m_uElapse = 1000;
        m_pClientSocket = CMnsTcpSocket.Create(m_DelegateCH, m_DelegatePM, null).m_pBlock;
        lock (m_ConnectionLock)
        {
            ConnectMaster();
        }
    }

    /// <summary>
    /// Sets the master's host and port that the apps created afterwards connect to.
    /// </summary>
    public static void SetMasterAddress(string hostName, int port)
    {
        m_sMasterHostName = hostName;
        m_iMasterPort = port;
    }

    /// <summary>
    /// Sets the master program that the apps created afterwards start when auto-start is on and
    /// the master does not answer; null starts none.
    /// </summary>
    public static void SetMasterPath(string path)
    {
        m_sMasterProgram = path;
    }

    /// <summary>
    /// Serves client units on port of this app's host (port 0 takes a free one, see
    /// GetSocketPort). Accepted units are announced through InitHandler with their socket id.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool StartServer(int port)
    {
        if (m_pServerSocket != null) return false;
        CMnsTcpSocket server = CMnsTcpSocket.Create(m_DelegateCH, m_DelegatePM, InitHandler);
        if (!server.Listen(new string(m_hostName), port))
        {
            server.Delete();
            return false;
        }
        m_pServerSocket = server.m_pBlock;
        return true;
    }

    /// <summary>
    /// The integer is sent as its decimal text.
    /// </summary>
    public unsafe void SendMaster(CMnsMessage.JobId iJob, int i)
    {
        fixed (byte* pc = Encoding.ASCII.GetBytes(i.ToString(CultureInfo.InvariantCulture) + "\0"))
        {
            SendMaster(iJob, (sbyte*)pc);
        }
    }

    /// <summary>
    /// Closes the master connection and the server with its client units. The client socket is
    /// dropped before the Closed status goes out, so the connection timer does not start again:
    /// the app stays closed.
    /// </summary>
    public unsafe void CloseMnsApp()
    {
        CMnsSocket* pClient;
        lock (m_ConnectionLock)
        {
            pClient = m_pClientSocket;
            m_pClientSocket = null;
            KillConnectionTimer();
        }
        if (pClient != null)
        {
            CMnsTcpSocket client = CMnsTcpSocket.Find(pClient);
            bool bConnected = client.IsConnected();
            client.Delete();
            if (bConnected) m_DelegateCH((int)pClient->m_iId, ConnectionStatus.Closed);
        }
        CMnsSocket* pServer = m_pServerSocket;
        m_pServerSocket = null;
        if (pServer != null) CMnsTcpSocket.Find(pServer).Delete();
    }

    private unsafe void Cleanup()
    {
        CloseMnsApp();
        Native.DeleteArray(m_hostName);
        m_hostName = null;
        Native.DeleteArray(m_sMasterPath);
        m_sMasterPath = null;
        Interlocked.CompareExchange(ref m_pConnectionInstanceApp, null, this);
    }

    /// <summary>
    /// One attempt to connect the client socket to the master; the status it ends in goes to
    /// ConnectionHandler. A failed attempt with auto-start on starts the master, once. Runs under
    /// m_ConnectionLock.
    /// </summary>
    private unsafe void ConnectMaster()
    {
        CMnsTcpSocket client = CMnsTcpSocket.Find(m_pClientSocket);
        if (client == null || client.IsConnected()) return;
        bool bOk = client.Connect(new string(m_hostName), m_port);
        if (!bOk && m_bAutoStartMaster && m_sMasterPath != null && m_iMasterPid == 0) StartMaster();
        m_DelegateCH((int)m_pClientSocket->m_iId, bOk ? ConnectionStatus.Ok : ConnectionStatus.Error);
    }

    /// <summary>
    /// Runs the master program with the master's port as its argument and keeps its process id. A
    /// program that cannot be run leaves the id 0, so the next failed attempt tries again.
    /// </summary>
    private unsafe void StartMaster()
    {
        ProcessStartInfo info = new ProcessStartInfo(new string(m_sMasterPath), m_port.ToString(CultureInfo.InvariantCulture));
        info.UseShellExecute = false;
        try
        {
            using (Process master = Process.Start(info)) m_iMasterPid = (uint)master.Id;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Starts the connection timer unless it runs, the master is connected or the app is closed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    private unsafe bool StartConnectionTimer()
    {
        lock (m_ConnectionLock)
        {
            CMnsTcpSocket client = CMnsTcpSocket.Find(m_pClientSocket);
            if (m_iConnectionTimer != 0 || client == null || client.IsConnected()) return false;
            lock (m_Timers)
            {
                m_iConnectionTimer = ++m_iLastTimer;
                m_Timers[m_iConnectionTimer] = new Timer(ConnectionTimerProc, this, m_uElapse, Timeout.Infinite);
            }
            return true;
        }
    }

    /// <summary>
    /// The connection timer's tick: an attempt while auto-connect is on, then the next tick after
    /// m_uElapse ms unless the attempt's Ok (or CloseMnsApp) killed the timer.
    /// </summary>
    private static void ConnectionTimerProc(object state)
    {
        CMnsApp app = (CMnsApp)state;
        lock (app.m_ConnectionLock)
        {
            if (app.m_bUseConnectionTimer)
            {
                app.m_iAutoConnectCount++;
                app.ConnectMaster();
            }
            lock (m_Timers)
            {
                Timer timer;
                if (m_Timers.TryGetValue(app.m_iConnectionTimer, out timer)) timer.Change(app.m_uElapse, Timeout.Infinite);
            }
        }
    }

    /// <summary>
    /// KillTimer(NULL, id): nonzero when the timer existed.
    /// </summary>
    private static int _KillTimer(int hWnd, uint timer)
    {
        lock (m_Timers)
        {
            Timer t;
            if (!m_Timers.TryGetValue(timer, out t)) return 0;
            m_Timers.Remove(timer);
            t.Dispose();
            return 1;
        }
    }

    /// <summary>
    /// The handle is the process id here.
    /// </summary>
    private static unsafe int _TerminateProcess(void* process, uint exitCode)
    {
        try
        {
            Process.GetProcessById((int)process).Kill();
            return 1;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    private static unsafe sbyte* NewCString(string s)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(s);
        byte* pc = (byte*)Native.New((uint)bytes.Length + 1);
        Marshal.Copy(bytes, 0, (IntPtr)pc, bytes.Length);
        pc[bytes.Length] = 0;
        return (sbyte*)pc;
    }

    #region Natives over the socket table
    private static unsafe bool _IsClientJobIdRegistered(CMnsSocket* socket, int iJob, uint iSocketId)
    {
        CMnsTcpSocket client = CMnsTcpSocket.Find(socket).FindClient(iSocketId);
        return client != null && client.HasSentJob(iJob);
    }

    private static unsafe bool _IsClientUnitConnected(CMnsSocket* socket, int iUnitId)
    {
        return CMnsTcpSocket.Find(socket).FindUnit(iUnitId) != null;
    }

    private static unsafe int _GetNumClientUnitsRegistered(CMnsSocket* socket, bool allSockets)
    {
        return CMnsTcpSocket.Find(socket).CountClients(allSockets);
    }

    private static unsafe int _GetNumRemovedClients(CMnsSocket* socket)
    {
        return CMnsTcpSocket.Find(socket).CountRemoved();
    }

    private static unsafe int _GetRegisteredClientUnitSocketId(CMnsSocket* socket, int iUnitId)
    {
        CMnsTcpSocket client = CMnsTcpSocket.Find(socket).FindUnit(iUnitId);
        return client == null ? 0 : (int)client.m_iId;
    }

    private static unsafe void _RemoveStaleSockets(CMnsSocket* socket, int iSocketId, int iUnitId)
    {
        CMnsTcpSocket.Find(socket).RemoveStale((uint)iSocketId, iUnitId);
    }

    private static unsafe CMnsSocket* _GetSocketFromSocketId(CMnsSocket* socket, int iSocketId)
    {
        return CMnsTcpSocket.BlockOf(CMnsTcpSocket.Find(socket).FindClient((uint)iSocketId));
    }

    private static unsafe CMnsSocket* _GetSocketI(CMnsSocket* socket, int i)
    {
        return CMnsTcpSocket.BlockOf(CMnsTcpSocket.Find(socket).GetClient(i, false));
    }

    private static unsafe CMnsSocket* _GetRemovedSocketI(CMnsSocket* socket, int i)
    {
        return CMnsTcpSocket.BlockOf(CMnsTcpSocket.Find(socket).GetClient(i, true));
    }

    private static unsafe void _SetClientUnitType(CMnsSocket* socket, int iUnitType)
    {
        CMnsTcpSocket.Find(socket).m_iUnitType = iUnitType;
    }

    private static unsafe void _SetClientUnitIdentifier(CMnsSocket* socket, int iUnitId)
    {
        CMnsTcpSocket.Find(socket).m_iUnitId = iUnitId;
    }

    private static unsafe sbyte* _GetHostName(CMnsSocket* socket)
    {
        return (sbyte*)Native.StringData(&socket->m_sHost);
    }

    private static unsafe uint _GetSocketPort(CMnsSocket* socket)
    {
        return socket->m_iPort;
    }

    /* Socket id 0 sends to every client unit. A socket closed meanwhile sends nothing. */
    private static unsafe void _SendClient(CMnsSocket* socket, CMnsMessage.JobId iJob, sbyte* pc, uint iLen, uint socketId)
    {
        CMnsTcpSocket.Find(socket)?.SendToClients(iJob, (byte*)pc, iLen, socketId);
    }

    private static unsafe void _SendMaster(CMnsSocket* socket, CMnsMessage.JobId iJob, sbyte* pc, uint iLen)
    {
        CMnsTcpSocket.Find(socket)?.Send(iJob, (byte*)pc, iLen);
    }

    /* No server (a null socket) has no client to close. */
    private static unsafe void _CloseClient(CMnsSocket* socket, uint socketId)
    {
        CMnsTcpSocket client = CMnsTcpSocket.Find(socket)?.FindClient(socketId);
        if (client != null) client.Close();
    }
    #endregion
}
