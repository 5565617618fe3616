using System.Runtime.InteropServices;

namespace MiroRio
{
    /// <summary>
    /// The coclass interface of the device server: the same interface GUID as IFAROConnectPoint3,
    /// so casting the server object to either finds the same vtable. CoClass lets a caller write
    /// "new VELNONORConnectPoint3()" and get the class that wraps the server.
    /// </summary>
    [Guid("B2CE13D2-2A3B-45EC-916C-532E9ED9DC5D")]
    [CoClass(typeof(VELNONORConnectPoint3Class))]
    [ComImport]
    public interface VELNONORConnectPoint3 : IFAROConnectPoint3, _IFAROConnectPointEvents3_Event
    {
    }

    /// <summary>
    /// The events interface the class declares for its source interface. The class declares no
    /// events, so there is nothing to attach here.
    /// </summary>
    public interface _IFAROConnectPointEvents3_Event
    {
    }
}
