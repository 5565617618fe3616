/*
 * Wraps the CMnsApp base as one shared instance that forwards send, connect and close calls to
 * base members and turns its two overridden callbacks into events. Connection changes reach
 * MnsConnectionHandler after the base handler runs, with the status as an int. Exceptions in
 * either callback, subscribers included, are written to the console and not passed on.
 */
using System;
using System.Text;
using libMNSWin32;

namespace libMnsCsMasterConnection
{
    public delegate void ConnectionHandler(int idx, int status);

    public delegate void MessageHandler(Object pMnsMessage);

    public sealed class CMasterConnection : CMnsApp
    {
        /// <summary>
        /// With its default mode, Lazy builds the instance once, on the first read of Instance,
        /// even if threads race for it.
        /// </summary>
        private static readonly Lazy<CMasterConnection> LazyInstance =
            new Lazy<CMasterConnection>(() => new CMasterConnection());

        public static CMasterConnection Instance => LazyInstance.Value;

        public event MessageHandler MnsMessageHandler;
        public event ConnectionHandler MnsConnectionHandler;

        /// <summary>
        /// Being private, this constructor leaves Instance as the only way to get the object.
        /// </summary>
        private CMasterConnection()
        {
        }

        public void DisConnectMaster()
        {
            CloseMnsApp();
        }

        public void AutoConnectToMaster(bool b)
        {
            AutoConnect(b);
        }

        public void SendToMaster(CMnsMessage.JobId jobId)
        {
            SendMaster(jobId);
        }

        public void SendToMaster(CMnsMessage.JobId jobId, int i)
        {
            SendMaster(jobId, i);
        }

        public unsafe void SendToMaster(CMnsMessage.JobId jobId, string sMessage)
        {
            // ASCIIEncoding turns each non-ASCII character into '?'. The text gets the terminating
            // zero SendMaster scans for; a null sMessage is sent as an empty text.
            var ascii = new ASCIIEncoding();
            fixed (byte* b = ascii.GetBytes(sMessage + "\0"))
            {
                SendMaster(jobId, (sbyte*) b);
            }
        }

        public void SendToMaster(CMnsMessage msg)
        {
            SendMaster(msg);
        }

        public override void ConnectionHandler(int idx, ConnectionStatus s)
        {
            try
            {
                // The base handler runs first, so if it throws, subscribers are not told of the
                // change.
                base.ConnectionHandler(idx, s);
                MnsConnectionHandler?.Invoke(idx, (int) s);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public override void ProcessMessage(CMnsMessage pMnsMessage)
        {
            try
            {
                // If one subscriber throws, later subscribers to this event are not called.
                MnsMessageHandler?.Invoke(pMnsMessage);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
