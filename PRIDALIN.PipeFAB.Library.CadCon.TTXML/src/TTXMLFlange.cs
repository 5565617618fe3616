using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace PRIDALIN.PipeFAB.Library.CadCon.TTXML
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlType(TypeName = "Flange")]
    public class TTXMLFlange : TTXMLElement
    {
        /// <summary>
        /// Direction to the connection point of the flange
        /// </summary>
        public TTXMLPoint FlangeConnectionDirection { get; set; }
        /// <summary>
        /// Direction from the connection point of the pipe
        /// </summary>
        public TTXMLPoint PipeConnectionDirection { get; set; }
        /// <summary>
        /// Direction to the hole on the flange
        /// </summary>
        public TTXMLPoint DirectionToHole { get; set; }
    }
}
