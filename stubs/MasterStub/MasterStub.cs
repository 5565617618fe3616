// Stand-in for the measurement master (the program that commands the cameras and pens, not rebuilt).
// It serves client apps with CMnsApp's own server side on 127.0.0.1, port from its argument, default
// 20400, and answers from the values it keeps: a setting message (master mode, tracking mode, any
// typed message with data) replaces the value of its job and is sent back as confirmation; a request
// message, or a typed job sent without data, gets the message of that job with its current values;
// a job no message class handles (a text job) is echoed as a CMnsMasterMessage info whose id is the
// job and whose text is the text received.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class MasterStub : CMnsApp
    {
        private readonly Dictionary<CMnsMessage.JobId, byte[]> m_Values = new Dictionary<CMnsMessage.JobId, byte[]>();

        public static void Main(string[] args)
        {
            using (MasterStub master = new MasterStub(args.Length > 0 ? int.Parse(args[0]) : 20400))
            {
                Console.WriteLine("Master stand-in on 127.0.0.1:" + master.GetSocketPort() + ", Enter stops it");
                /* With no console input it serves until it is stopped. */
                if (Console.ReadLine() == null) Thread.Sleep(Timeout.Infinite);
            }
        }

        /* Port 0 takes a free port (see GetSocketPort) */
        public MasterStub(int port)
        {
            if (!StartServer(port)) throw new InvalidOperationException("The master stand-in cannot serve on port " + port);
        }

        public override unsafe void ProcessMessage(CMnsMessage message)
        {
            CMnsMessage.JobId job = message.GetJobId();
            byte* text = Native.StringData(message.GetMessageString());
            int length = Native.StringLength(message.GetMessageString());
            if (message is CBrivonorRequestMessage)
            {
                Answer(((CBrivonorRequestMessage)message).GetRequestJobId(), message.GetSocketId());
            }
            else if (message is CBrivonorUnknownMessage)
            {
                using (InfoMessage info = new InfoMessage(job, Native.MarshalAsString(message.GetMessageString())))
                {
                    info.SetSocketId(message.GetSocketId());
                    SendClient(info);
                }
            }
            else if (length == 0)
            {
                Answer(job, message.GetSocketId());
            }
            else
            {
                byte[] value = new byte[length];
                for (int i = 0; i < length; i++) value[i] = text[i];
                lock (m_Values)
                {
                    m_Values[job] = value;
                }
                SendClient(message);
            }
        }

        /// <summary>
        /// Sends the message of the job with the values last set (none set: the message's own
        /// defaults).
        /// </summary>
        private unsafe void Answer(CMnsMessage.JobId job, uint socketId)
        {
            byte[] value;
            lock (m_Values)
            {
                if (!m_Values.TryGetValue(job, out value)) value = new byte[0];
            }
            fixed (byte* p = value)
            {
                using (CMnsMessage answer = CMnsMessage.CreateMnsMessage(job, p, value.Length))
                {
                    answer.SetSocketId(socketId);
                    SendClient(answer);
                }
            }
        }

        /// <summary>
        /// The info message echoing a text job: id and text as CMnsMasterMessage stores them.
        /// </summary>
        private class InfoMessage : CMnsMasterMessage
        {
            public InfoMessage(CMnsMessage.JobId job, string text)
            {
                setJobId(JobId.OPC_MNSINFO);
                BeginStore();
                Store((long)job);
                Store(text);
                EndStore();
            }
        }
    }
}
