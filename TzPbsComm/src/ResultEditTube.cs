/*
 * Replies to a tube edit request. Result and ErrorDescription give the outcome, EditedTube carries
 * the returned spool, and TubeWasEdited is a flag sent alongside it.
 */
using System;
using System.Reflection;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace TzPbsComm
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ResultEditTube : TzPbsMessage
    {
        public const string NAME = "ResultEditTube";
        public const int VERSION = 1;

        public string Name => NAME;

        public int Version => VERSION;

        public TzPbsCommResult Result;

        public string ErrorDescription;

        public TTXMLSpool EditedTube;
        public bool TubeWasEdited;

        public string ResultID;
    }
}
