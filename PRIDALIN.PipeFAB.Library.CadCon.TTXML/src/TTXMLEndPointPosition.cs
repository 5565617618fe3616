using System.Reflection;

namespace PRIDALIN.PipeFAB.Library.CadCon.TTXML
{
    /// <summary>
    /// Position of an element's end point (or a direction): an X/Y/Z point.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TTXMLEndPointPosition : TTXMLPoint
    {
    }
}
