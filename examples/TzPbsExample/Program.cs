using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using PRIDALIN.PipeFAB.Library.CadCon.TTXML;
using Stubs;
using TzPbsComm;

namespace TzPbsExample
{
    /* Asks the tube-measuring machine (its stand-in, started here) to read a spool file and prints the spool.
       Usage: TzPbsExample.exe [spool file] (default: spool.xml beside the program) */
    public class Program
    {
        public static void Main(string[] args)
        {
            // GetFullPath resolves a relative argument against the current directory, so the
            // request always carries an absolute path.
            string filePath = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "spool.xml"));
            TubeMachineServer machine = new TubeMachineServer();
            machine.Start(TzPbsCommSettings.TcpIpPort);
            using (TcpClient client = new TcpClient("127.0.0.1", TzPbsCommSettings.TcpIpPort))
            {
                TzPbs.Send<RequestReadTubeFile>(client, new RequestReadTubeFile { FilePath = filePath, RequestID = "1" }, "xml");
                TubeMachineServer.WaitForData(client, () => false);
                // The header must be read before the body because contentLength tells ReadBody how
                // many bytes to take, and the type string is passed on to Read.
                TzPbs.ReadHeader(client.GetStream(), out int contentLength, out string command, out int version, out string type);
                ResultReadTubeFile result = TubeMachineServer.Read<ResultReadTubeFile>(TzPbs.ReadBody(contentLength, client.GetStream()), type);
                Console.WriteLine(command + " (" + type + "): " + result.Result + " " + result.ErrorDescription);
                // When the result has no spool, only the result line and error description are
                // printed.
                if (result.Tube != null)
                {
                    Print(result.Tube);
                }
            }
            // This runs after the using block has closed the client connection.
            machine.Stop();
        }

        private static void Print(TTXMLSpool spool)
        {
            Console.WriteLine("Spool " + spool.SpoolId + " \"" + spool.Name + "\"");
            foreach (TTXMLPiecesOfPipe piece in spool.PiecesOfPipes)
            {
                Console.WriteLine("  Piece " + piece.PieceOfPipeID + " \"" + piece.Name + "\", outer diameter " + piece.PipeOuterDiameter);
                foreach (TTXMLElement element in piece.Elements)
                {
                    // Substring(5) drops the first five characters of the element's type name,
                    // which is the length of the prefix TTXML. A type name shorter than five
                    // characters would throw here.
                    Console.WriteLine("    " + element.GetType().Name.Substring(5) + " " + element.PositionNumber + " \"" + element.Name + "\" end points "
                        + string.Join(" ", element.EndPoints.Select(p => "(" + p.X + ", " + p.Y + ", " + p.Z + ")")));
                }
            }
        }
    }
}
