/*
 * Holds the port number and BufferSize, the fixed header block and read chunk size.
 */
namespace TzPbsComm
{
    public class TzPbsCommSettings
    {
        public const int TcpIpPort = 5312;
        public const int BufferSize = 1024;
    }
}
