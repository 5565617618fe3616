/*
 * Describes a pipe element for XML serialization, adding only an outer diameter to the shared
 * element fields.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace PRIDALIN.PipeFAB.Library.CadCon.TTXML
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlType(TypeName = "Pipe")]
    public class TTXMLPipe : TTXMLElement
    {
        public double OuterDiameter { get; set; }
    }
}
