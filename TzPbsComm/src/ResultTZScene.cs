/*
 * Replies with the scene as a list of point-path tubes and a list of flanges, along with the usual
 * result code, error text and ResultID.
 */
using System;
using System.Collections.Generic;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;

namespace TzPbsComm
{
    public class ResultTZScene : TzPbsMessage
    {
        public const string NAME = "ResultTZScene";
        public const int VERSION = 1;

        public string Name => NAME;

        public int Version => VERSION;

        public TzPbsCommResult Result;

        public string ErrorDescription;

        public string ResultID;

        public List<TZSTube> Tubes;

        public List<TZSFlange> Flanges;
    }
}
