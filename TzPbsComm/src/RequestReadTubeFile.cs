/*
 * Requests reading the tube file at FilePath, tagged with a caller-chosen RequestID string.
 */
using System;

namespace TzPbsComm
{
    public class RequestReadTubeFile : TzPbsMessage
    {
        public const string NAME = "RequestReadTubeFile";
        public const int VERSION = 1;

        public string Name => NAME;

        public int Version => VERSION;

        public string FilePath;

        public string RequestID;

    }
}
