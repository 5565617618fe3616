/*
 * Groups the elements of one piece of pipe with its name, ID and outer diameter for XML
 * serialization.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace PRIDALIN.PipeFAB.Library.CadCon.TTXML
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlType(TypeName = "PieceOfPipe")]
    public class TTXMLPiecesOfPipe
    {
        private List<TTXMLElement> elements = new List<TTXMLElement>();
        public string Name { get; set; }
        public string PieceOfPipeID { get; set; }
        public double PipeOuterDiameter { get; set; }
        /// <summary>
        /// Get-only, but XmlSerializer can still fill it on reading by adding to the list created
        /// at construction.
        /// </summary>
        public List<TTXMLElement> Elements { get { return elements; } }
    }
}
