using System;

/* Smallest declarations that let the part build; the CMnsApp developer (issue 7) owns this file
   and replaces them with the real connection. */
public struct CMnsSocket
{
}

public partial class CMnsApp
{
    private static unsafe bool _IsClientJobIdRegistered(CMnsSocket* socket, int iJob, uint iSocketId) { throw new NotImplementedException(); }
    private static unsafe bool _IsClientUnitConnected(CMnsSocket* socket, int iUnitId) { throw new NotImplementedException(); }
    private static unsafe int _GetNumClientUnitsRegistered(CMnsSocket* socket, bool allSockets) { throw new NotImplementedException(); }
    private static unsafe int _GetNumRemovedClients(CMnsSocket* socket) { throw new NotImplementedException(); }
    private static unsafe int _GetRegisteredClientUnitSocketId(CMnsSocket* socket, int iUnitId) { throw new NotImplementedException(); }
    private static unsafe void _RemoveStaleSockets(CMnsSocket* socket, int iSocketId, int iUnitId) { throw new NotImplementedException(); }
    private static unsafe CMnsSocket* _GetSocketFromSocketId(CMnsSocket* socket, int iSocketId) { throw new NotImplementedException(); }
    private static unsafe CMnsSocket* _GetSocketI(CMnsSocket* socket, int i) { throw new NotImplementedException(); }
    private static unsafe CMnsSocket* _GetRemovedSocketI(CMnsSocket* socket, int i) { throw new NotImplementedException(); }
    private static unsafe void _SetClientUnitType(CMnsSocket* socket, int iUnitType) { throw new NotImplementedException(); }
    private static unsafe void _SetClientUnitIdentifier(CMnsSocket* socket, int iUnitId) { throw new NotImplementedException(); }
    private static unsafe sbyte* _GetHostName(CMnsSocket* socket) { throw new NotImplementedException(); }
    private static unsafe uint _GetSocketPort(CMnsSocket* socket) { throw new NotImplementedException(); }
    private static unsafe void _SendClient(CMnsSocket* socket, CMnsMessage.JobId iJob, sbyte* pc, uint iLen, uint socketId) { throw new NotImplementedException(); }
    private static unsafe void _SendMaster(CMnsSocket* socket, CMnsMessage.JobId iJob, sbyte* pc, uint iLen) { throw new NotImplementedException(); }
    private static unsafe void _CloseClient(CMnsSocket* socket, uint socketId) { throw new NotImplementedException(); }
    private static unsafe int _TerminateProcess(void* process, uint exitCode) { throw new NotImplementedException(); }
    private static int _KillTimer(int hWnd, uint timer) { throw new NotImplementedException(); }
    private bool StartConnectionTimer() { throw new NotImplementedException(); }
    private void Cleanup() { throw new NotImplementedException(); }
}
