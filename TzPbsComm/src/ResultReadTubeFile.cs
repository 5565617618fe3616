/*
 * Replies to a tube file read with a result code, error text, the spool read as Tube, and
 * ResultID.
 */
using System;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;

namespace TzPbsComm
{
    public class ResultReadTubeFile : TzPbsMessage
    {
        public const string NAME = "ResultReadTubeFile";
        public const int VERSION = 1;

        public string Name => NAME;

        public int Version => VERSION;

        public TzPbsCommResult Result;

        public string ErrorDescription;

        public TTXMLSpool Tube;

        public string ResultID;
    }
}
