/*
 * Builds a sample TTXMLSpool with one piece holding a pipe, a bend and a flange, writes it to XML
 * with XmlSerializer and reads it back. The two object graphs are then compared through Json.NET
 * with type names, which covers both the values and the runtime type of each element in the mixed
 * Elements list.
 */
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;
using Xunit;

public class SpoolXmlTests
{
    /// <summary>
    /// Shorthand for an end point, used alike for positions, end points and directions.
    /// </summary>
    public static TTXMLEndPointPosition P(double x, double y, double z) { return new TTXMLEndPointPosition { X = x, Y = y, Z = z }; }

    /* A spool with one piece holding a pipe, a bend and a flange */
    public static TTXMLSpool Sample()
    {
        // Each field gets its own value, including fractional and negative coordinates such as
        // 800.5 and -1.25. A value lost or changed in the XML text therefore shows up in the
        // comparison.
        TTXMLSpool spool = new TTXMLSpool { SpoolId = "SP-7", Version = "2", CreatedBy = "cad", CreateDate = "2026-12-13", Name = "Line 7", FileName = "sp7.xml" };
        TTXMLPiecesOfPipe piece = new TTXMLPiecesOfPipe { Name = "Piece 1", PieceOfPipeID = "P1", PipeOuterDiameter = 60.3 };
        piece.Elements.Add(new TTXMLPipe { Type = "Pipe", Name = "Straight", PositionNumber = 1, OuterDiameter = 60.3, Position = P(0, 0, 0),
            EndPoints = { P(0, 0, 0), P(800.5, 0, 0) }, Position1 = P(0, 0, 0), Position2 = P(800.5, 0, 0) });
        piece.Elements.Add(new TTXMLBend { Type = "Bend", Name = "Bend 90", OrderNumber = "B-1", PositionNumber = 2, Radius1 = 152.4, Radius2 = 150.1,
            Position = P(800.5, 0, 0), EndPoints = { P(800.5, 0, 0), P(952.9, 152.4, -1.25) } });
        piece.Elements.Add(new TTXMLFlange { Type = "Flange", Name = "Weld neck", PositionNumber = 3, Position = P(952.9, 152.4, -1.25),
            FlangeConnectionDirection = P(0, 1, 0), PipeConnectionDirection = P(0, -1, 0), DirectionToHole = P(0.7071, 0, 0.7071) });
        spool.PiecesOfPipes.Add(piece);
        return spool;
    }

    /* Every public value and the runtime type of every object */
    public static void Same(object expected, object actual)
    {
        // TypeNameHandling.All writes a type name for every object, so two graphs with equal
        // values but a different element type give different strings.
        JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
        Assert.Equal(JsonConvert.SerializeObject(expected, settings), JsonConvert.SerializeObject(actual, settings));
    }

    [Fact]
    public void SpoolWrittenAndReadBackWithXmlSerializerKeepsValuesAndElementTypes()
    {
        TTXMLSpool spool = Sample();
        XmlSerializer serializer = new XmlSerializer(typeof(TTXMLSpool));
        StringWriter xml = new StringWriter();
        serializer.Serialize(xml, spool);
        // The XML is held as a string and read back with the same serializer, so only what the
        // serializer wrote survives.
        TTXMLSpool read = (TTXMLSpool)serializer.Deserialize(new StringReader(xml.ToString()));

        // Checked first because it gives a clearer failure than the JSON comparison when an
        // element comes back as another type.
        Assert.IsType<TTXMLFlange>(read.PiecesOfPipes[0].Elements[2]);
        Same(spool, read);
    }
}
