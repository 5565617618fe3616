/*
 * Describes a bend element for XML serialization, adding two radii to the shared element fields.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace PRIDALIN.PipeFAB.Library.CadCon.TTXML
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlType(TypeName = "Bend")]
    public class TTXMLBend : TTXMLElement
    {
        public double Radius1 { get; set; }
        public double Radius2 { get; set; }
    }
}
