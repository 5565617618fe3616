/*
 * Base record for each component of a pipe piece; the XmlInclude attributes let a
 * List<TTXMLElement> hold bends, pipes and flanges, which XmlSerializer writes under their own
 * type names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace PRIDALIN.PipeFAB.Library.CadCon.TTXML
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [XmlType(TypeName = "Element")]
    [XmlInclude(typeof(TTXMLBend))]
    [XmlInclude(typeof(TTXMLPipe))]
    [XmlInclude(typeof(TTXMLFlange))]
    public class TTXMLElement
    {
        public TTXMLElement()
        {
            // Starts with an empty end-point list so callers can add to it without a null check.
            EndPoints = new List<TTXMLEndPointPosition>();
        }

        public string Type { get; set; }
        public string Name { get; set; }
        public string OrderNumber { get; set; }
        public int PositionNumber { get; set; }
        public TTXMLEndPointPosition Position { get; set; }
        public List<TTXMLEndPointPosition> EndPoints { get; set; }

        public TTXMLPoint Position1 { get; set; }
        public TTXMLPoint Position2 { get; set; }
    }
}
