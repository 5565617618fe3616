/*
 * Wraps two unmanaged socket pointers, a server socket and a client socket, and exposes
 * registration queries, sending, format flags and reconnect-timer control over them. Query and
 * lookup methods go through GetSocket, which prefers the server socket and falls back to the
 * client socket. When neither socket exists, these methods return a neutral value: false, 0 or
 * null. Messages to clients go only through the server socket, while SendMaster and its SendServer
 * aliases go only through the client socket. Incoming data enters through ProcessMessageString,
 * which builds a CMnsMessage and hands it to the overridable ProcessMessage. Connection status
 * changes drive the reconnect timer through ConnectionHandler.
 */
using System;
using System.Runtime.InteropServices;

public partial class CMnsApp : IDisposable
{
    /// <summary>
    /// GetSocket prefers this over the client socket, and it is the only socket used by the
    /// SendClient overloads and SendToAllClients.
    /// </summary>
    private unsafe CMnsSocket* m_pServerSocket;

    /// <summary>
    /// Used by the SendMaster overloads and SetFormatBF; GetSocket falls back to it only when no
    /// server socket is set.
    /// </summary>
    private unsafe CMnsSocket* m_pClientSocket;

    private bool m_bProcessMessageCallback;
    private uint m_iMasterPid;
    private uint m_iViewerPid;

    /// <summary>
    /// StopViewer passes this process handle to _TerminateProcess and then clears it.
    /// </summary>
    private unsafe void* m_iViewerHandle;

    private bool m_bUseConnectionTimer;
    /// <summary>
    /// Timer interval stored by SetAutoConnectTimer.
    /// </summary>
    private uint m_uElapse;
    /// <summary>
    /// Timer id passed to _KillTimer; it is reset to zero only when that call reports success.
    /// </summary>
    private uint m_iConnectionTimer;
    private bool m_bAutoStartMaster;

    private unsafe sbyte* m_sMasterPath;

    /// <summary>
    /// Shared across all instances and returned by ConnectionInstanceApp; null until assigned.
    /// </summary>
    private static CMnsApp m_pConnectionInstanceApp = null;
    private int m_iAutoConnectCount;
    private bool m_bUseAFX_MANAGE_STATE;
    private Delegate_ConnectionHandler m_DelegateCH;
    private Delegate_ProcessMessageString m_DelegatePM;

    private unsafe sbyte* m_clientName;

    private unsafe sbyte* m_hostName;

    private int m_port;
    private bool m_bStopProcessMessageThread;

    /// <summary>
    /// Alias for Dispose, so it runs Cleanup and suppresses finalization.
    /// </summary>
    public void DestroyMnsClientApp()
    {
        Dispose();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsClientJobIdRegistered(int iJob, uint iSocketId)
    {
        if (this.GetSocket() != null) return _IsClientJobIdRegistered(this.GetSocket(), iJob, iSocketId);
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsClientUnitConnected(int iUnitId)
    {
        if (this.GetSocket() != null) return _IsClientUnitConnected(this.GetSocket(), iUnitId);
        return false;
    }

    public unsafe int GetNumClientUnitsRegistered([MarshalAs(UnmanagedType.U1)] bool allSockets)
    {
        if (this.GetSocket() != null) return _GetNumClientUnitsRegistered(this.GetSocket(), allSockets);
        return 0;
    }

    public unsafe int GetNumRemovedClients()
    {
        if (this.GetSocket() != null) return _GetNumRemovedClients(this.GetSocket());
        return 0;
    }

    public unsafe int GetRegisteredClientUnitSocketId(int iUnitId)
    {
        if (this.GetSocket() != null) return _GetRegisteredClientUnitSocketId(this.GetSocket(), iUnitId);
        return 0;
    }

    public unsafe void RemoveStaleSockets(int iSocketId, int iUnitId)
    {
        if (this.GetSocket() != null) _RemoveStaleSockets(this.GetSocket(), iSocketId, iUnitId);
    }

    public unsafe CMnsSocket* GetSocketFromSocketId(int iSocketId)
    {
        if (this.GetSocket() != null) return _GetSocketFromSocketId(this.GetSocket(), iSocketId);
        return null;
    }

    public unsafe CMnsSocket* GetSocketI(int i)
    {
        if (this.GetSocket() != null) return _GetSocketI(this.GetSocket(), i);
        return null;
    }

    public unsafe CMnsSocket* GetRemovedSocketI(int i)
    {
        if (this.GetSocket() != null) return _GetRemovedSocketI(this.GetSocket(), i);
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool SetClientUnitType(int iSocketId, int iUnitType)
    {
        // Succeeds only when a socket exists and the id resolves to one; an unknown id makes the
        // lookup return null, and the method returns false without changing anything.
        if (this.GetSocket() != null)
        {
            CMnsSocket* socket = _GetSocketFromSocketId(this.GetSocket(), iSocketId);
            if (socket != null)
            {
                _SetClientUnitType(socket, iUnitType);
                return true;
            }
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool SetClientUnitIdentifier(int iSocketId, int iUnitId)
    {
        if (this.GetSocket() != null)
        {
            CMnsSocket* socket = _GetSocketFromSocketId(this.GetSocket(), iSocketId);
            if (socket != null)
            {
                _SetClientUnitIdentifier(socket, iUnitId);
                return true;
            }
        }
        return false;
    }

    public unsafe CMnsSocket* GetSocket()
    {
        // Server first: when both sockets are set, queries never see the client socket.
        CMnsSocket* socket = this.m_pServerSocket;
        if (socket != null) return socket;

        return this.m_pClientSocket;
    }

    public unsafe sbyte* GetSocketName()
    {
        if (this.GetSocket() != null)
        {
            // The name is read straight from the socket's memory, from a string object embedded 8
            // bytes in; no native call is made.
            NativeString* servername = (NativeString*)(((byte*)this.GetSocket()) + 8);
            sbyte* hsName = ((sbyte*)servername);

            // If the int 20 bytes into that string object is 16 or more, its first 4 bytes are
            // taken as a pointer to the text; otherwise the text sits inline at the string's
            // start.
            if (16u <= (uint)*(int*)((byte*)servername + 20))
            {
                hsName = (sbyte*)*(int*)servername;
            }
            return hsName;
        }
        return null;
    }

    public unsafe sbyte* GetHostName()
    {
        if (this.GetSocket() != null) return _GetHostName(this.GetSocket());
        return null;
    }

    public unsafe int GetSocketPort()
    {
        if (this.GetSocket() != null) return (int)_GetSocketPort(this.GetSocket());
        return 0;
    }

    /// <summary>
    /// Sends the message only to the client named by its socket id, through SendClient.
    /// </summary>
    public void NotifyObservers(CMnsMessage message)
    {
        SendClient(message);
    }

    public unsafe void SendClient(CMnsMessage.JobId iJob, sbyte* pc, uint iLen)
    {
        CMnsSocket* socket = this.m_pServerSocket;
        // Passes socket id 0 when no target is given.
        if (socket != null) _SendClient(socket, iJob, pc, iLen, 0);
    }

    public unsafe void SendClient(CMnsMessage.JobId iJob, sbyte* pc, uint iLen, uint socketId)
    {
        CMnsSocket* socket = this.m_pServerSocket;
        if (socket != null) _SendClient(socket, iJob, pc, iLen, socketId);
    }

    public unsafe void SendClient(CMnsMessage message)
    {
        sbyte* yPointer;
        NativeString* messageString = message.GetMessageString();
        yPointer = (sbyte*)messageString;
        // Same inline-or-pointer rule as GetSocketName: a value of 16 or more at byte 20 means the
        // text lies behind a pointer stored at the start.
        if (0x10 <= (uint)*(int*)((byte*)messageString + 20))
        {
            yPointer = (sbyte*)*(int*)messageString;
        }
        sbyte* cPointer = yPointer;
        // Counts bytes up to the terminating zero; for abc the pointer advances three times,
        // giving msgLen 3, and an empty string skips the loop and sends length 0.
        if (*yPointer != 0)
        {
            do
            {
                yPointer++;
            }
            while (*yPointer != 0);
        }
        int msgLen = (int)(yPointer - cPointer);
        uint socketId = message.GetSocketId();
        CMnsMessage.JobId jobId = message.GetJobId();
        CMnsSocket* socket = this.m_pServerSocket;
        // With no server socket nothing is sent and no error is raised.
        if (socket != null) _SendClient(socket, jobId, cPointer, (uint)msgLen, socketId);
    }

    public unsafe void SendToAllClients(CMnsMessage message)
    {
        sbyte* yPointer;
        NativeString* messageString = message.GetMessageString();
        yPointer = (sbyte*)messageString;
        if (0x10 <= (uint)*(int*)((byte*)messageString + 20))
        {
            yPointer = (sbyte*)*(int*)messageString;
        }
        sbyte* cPointer = yPointer;
        if (*yPointer != 0)
        {
            do
            {
                yPointer++;
            }
            while (*yPointer != 0);
        }
        int msgLen = (int)(yPointer - cPointer);
        CMnsMessage.JobId jobId = message.GetJobId();
        CMnsSocket* socket = this.m_pServerSocket;
        // Ignores the message's own socket id and passes 0, the same value the three-argument
        // SendClient overload uses.
        if (socket != null) _SendClient(socket, jobId, cPointer, (uint)msgLen, 0);
    }

    /// <summary>
    /// The SendServer overloads only forward to SendMaster, so they too use the client socket.
    /// </summary>
    public unsafe void SendServer(CMnsMessage.JobId iJob, sbyte* pc)
    {
        SendMaster(iJob, pc);
    }

    public void SendServer(CMnsMessage message)
    {
        SendMaster(message);
    }

    public unsafe void SendMaster(CMnsMessage.JobId iJob)
    {
        // The two-argument overload repeats this client-socket check.
        if (this.m_pClientSocket != null) this.SendMaster(iJob, null);
    }

    public unsafe void SendMaster(CMnsMessage.JobId iJob, sbyte* pc)
    {
        sbyte* end;
        CMnsSocket* socket = this.m_pClientSocket;
        if (socket != null)
        {
            // A null text sends the job with a null buffer and length 0.
            if (pc == null)
            {
                _SendMaster(socket, iJob, null, 0);
            }
            else
            {
                end = pc;
                // The length counts bytes before the first zero; the zero itself is not included.
                if (*pc != 0)
                {
                    do
                    {
                        end++;
                    }
                    while (*end != 0);
                }
                int msgLen = (int)(end - pc);
                _SendMaster(socket, iJob, pc, (uint)msgLen);
            }
        }
    }

    public unsafe void SendMaster(CMnsMessage message)
    {
        NativeString* messageString = message.GetMessageString();
        // The text pointer is never null here, so an empty message string goes out with length 0
        // and a non-null pointer rather than through the null branch.
        sbyte* ch = (sbyte*)messageString;
        if (0x10 <= (uint)*(int*)((byte*)messageString + 20))
        {
            ch = (sbyte*)*(int*)messageString;
        }
        CMnsMessage.JobId jobId = message.GetJobId();
        this.SendMaster(jobId, ch);
    }

    public unsafe void SetFormatBF([MarshalAs(UnmanagedType.U1)] bool bFormatBF)
    {
        CMnsSocket* socket = this.m_pClientSocket;
        // Affects only the client socket; the server socket is left unchanged.
        if (socket != null) *(bool*)((byte*)socket + 0x94) = bFormatBF;
    }

    public unsafe void SetFormatRaw([MarshalAs(UnmanagedType.U1)] bool b)
    {
        CMnsSocket* socket;
        CMnsSocket* pSocket;

        socket = this.m_pClientSocket;
        if (socket != null)
        {
            // The same value is written at two byte offsets on each socket that exists, so when
            // both sockets are set both are updated.
            pSocket = socket;
            *(bool*)((byte*)pSocket + 0x95) = b;
            *(bool*)((byte*)pSocket + 0x64) = b;
        }

        pSocket = this.m_pServerSocket;
        if (pSocket != null)
        {
            socket = pSocket;
            *(bool*)((byte*)socket + 0x95) = b;
            *(bool*)((byte*)socket + 0x64) = b;
        }
    }

    public unsafe void CloseClient(uint ClientSocketId)
    {
        _CloseClient(this.m_pServerSocket, ClientSocketId);
    }

    /// <summary>
    /// Ok stops the reconnect timer, while Closed and Error both start it; any other status leaves
    /// the timer alone. An override that skips the base call loses this behaviour.
    /// </summary>
    public virtual void ConnectionHandler(int socketId, ConnectionStatus s)
    {
        if (s == ConnectionStatus.Ok)
            this.KillConnectionTimer();
        else if (s == ConnectionStatus.Closed)
            this.StartConnectionTimer();
        else if (s == ConnectionStatus.Error)
            this.StartConnectionTimer();
    }

    public virtual void InitHandler(int socketId) { }

    public virtual void ProcessMessage(CMnsMessage pMnsMessage) { }

    /// <summary>
    /// Builds a message from the raw bytes, tags it with the sending socket id and dispatches it to
    /// ProcessMessage.
    /// </summary>
    public unsafe void ProcessMessageString(int jobId, byte* msg, int msgLength, uint socketId)
    {
        CMnsMessage pMnsMessage = CMnsMessage.CreateMnsMessage((CMnsMessage.JobId)jobId, msg, msgLength);
        // If the message cannot be created, the data is dropped without notice.
        if (pMnsMessage != null)
        {
            pMnsMessage.SetSocketId(socketId);
            this.ProcessMessage(pMnsMessage);
            // The message is disposed as soon as ProcessMessage returns, so an override must not
            // keep it for later use.
            pMnsMessage.Dispose();
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool StopViewer()
    {
        bool bRet = false;
        void* viewerHandle = m_iViewerHandle;
        if (viewerHandle != null)
        {
            // Passes exit code 0; the result is true only when the native call returns nonzero.
            bRet = (_TerminateProcess(viewerHandle, 0) != 0);
            // Cleared even when termination fails, so a second call returns false without
            // retrying.
            this.m_iViewerHandle = null;
        }
        return bRet;
    }

    public static CMnsApp ConnectionInstanceApp()
    {
        return m_pConnectionInstanceApp;
    }

    public void AutoConnect([MarshalAs(UnmanagedType.U1)] bool v)
    {
        // Only stores the flag returned by IsAutoConnect; no timer is started or stopped here.
        this.m_bUseConnectionTimer = v;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsAutoConnect()
    {
        return this.m_bUseConnectionTimer;
    }

    public void SetAutoConnectTimer(uint t)
    {
        this.m_uElapse = t;
    }

    public void AutoStartMaster([MarshalAs(UnmanagedType.U1)] bool v)
    {
        this.m_bAutoStartMaster = v;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsAutoStartMaster()
    {
        return this.m_bAutoStartMaster;
    }

    public void UseAFX_MANAGE_STATE([MarshalAs(UnmanagedType.U1)] bool v)
    {
        this.m_bUseAFX_MANAGE_STATE = v;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsUseAFX_MANAGE_STATE()
    {
        return this.m_bUseAFX_MANAGE_STATE;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    private unsafe bool KillConnectionTimer()
    {
        // The count is cleared before the kill attempt. It is reset even when _KillTimer fails, in
        // which case the stored timer id is kept.
        this.m_iAutoConnectCount = 0;
        if (_KillTimer(0, this.m_iConnectionTimer) != 0)
        {
            this.m_iConnectionTimer = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// With disposing false nothing is released; Cleanup runs only on the explicit Dispose path.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Cleanup();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
