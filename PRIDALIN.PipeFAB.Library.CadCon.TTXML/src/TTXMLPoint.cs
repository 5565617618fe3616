/*
 * Plain three-coordinate value, used for element positions and, in flanges, for direction vectors.
 */
using System.Reflection;

namespace PRIDALIN.PipeFAB.Library.CadCon.TTXML
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TTXMLPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
