/*
 * Has no payload besides RequestID, which gets a fresh random GUID string for each new instance
 * unless it is overwritten.
 */
using System;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;

namespace TzPbsComm
{
    public class RequestUIControl : TzPbsMessage
    {
        public const string NAME = "RequestUIControl";
        public const int VERSION = 1;

        public string Name => NAME;

        public int Version => VERSION;

        public string RequestID = Guid.NewGuid().ToString();
    }
}
