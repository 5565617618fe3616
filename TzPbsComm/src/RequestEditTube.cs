/*
 * Asks the peer to edit a tube, passing the spool as Pipe together with PipeName. Send puts NAME
 * and VERSION into the frame header rather than the body.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;
using System.Xml.Serialization;

namespace TzPbsComm
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class RequestEditTube : TzPbsMessage
    {
        public const string NAME = "RequestEditTube";
        public const int VERSION = 1;

        public string Name => NAME;

        public int Version => VERSION;

        public TTXMLSpool Pipe;

        public string PipeName;

        /// <summary>
        /// Returns a fixed text block that gives the message name and version. Pipe and PipeName
        /// are not included.
        /// </summary>
        public override string ToString()
        {
            string res = "";
            res += ("------------------------------");
            res += ("Scannerequest\n");
            res += ("VERSION = " + VERSION.ToString() + "\n");
            res += ("NAME = RequestEditTube\n");
            res += ("VERSION = " + VERSION.ToString() + "\n");
            res += ("------------------------------");

            return res;
        }
    }
}
