using System;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;

namespace TzPbsComm
{
    public class ResultMeasureTuboscan : TzPbsMessage
    {
        public const string NAME = "ResultMeasureTuboscan";
        public const int VERSION = 1;

        public string Name => NAME;

        public int Version => VERSION;

        /// <summary>
        /// La maquina medirá el tubo y retornará la información del 
        /// tubo medido en MeasuredTube
        /// </summary>

        public TzPbsCommResult Result;

        public string ErrorDescription;

        /// <summary>
        /// Result defaults to OK (0) while MeasuredTube defaults to null. An unset message
        /// therefore reads as OK with no tube.
        /// </summary>
        public TTXMLSpool MeasuredTube;

        public string ResultID;
    }
}
