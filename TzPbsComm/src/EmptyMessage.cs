/*
 * Carries no payload, only a result code, error text and a result ID, to report a bare outcome.
 */
using System;

namespace TzPbsComm
{
    public class EmptyMessage : TzPbsMessage
    {
        public const string NAME = "EmptyMessage";
        public const int VERSION = 1;

        public string Name => NAME;

        public int Version => VERSION;

        public TzPbsCommResult Result;

        public string ErrorDescription;

        public string ResultID;
    }
}
