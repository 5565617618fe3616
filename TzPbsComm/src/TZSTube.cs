/*
 * Gives a tube as a list of Xyz points, plus Diameter and Radius values.
 */
using System.Collections.Generic;
using System.Security.Policy;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;

namespace TzPbsComm
{
    public class TZSTube
    {
        public List<TZSVec> Xyz;
        public double Diameter;
        public double Radius;
    }
}
