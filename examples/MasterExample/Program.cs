using System;
using System.Threading;
using libMnsCsMasterConnection;
using Stubs;

/* Starts the master stand-in in this process, connects to it through CMasterConnection, requests
   the master mode, changes it, requests it again and disconnects, printing what comes back. */
public static class Program
{
    /// <summary>
    /// Print sets this event and Send waits on it. Because it is auto-reset, an answer that arrives
    /// before Send starts waiting stays signalled and is not lost. Each Set releases one wait, and
    /// any incoming message counts as the answer.
    /// </summary>
    private static readonly AutoResetEvent m_Answer = new AutoResetEvent(false);

    public static int Main(string[] args)
    {
        // int.Parse throws when the first argument is not a number.
        int port = args.Length > 0 ? int.Parse(args[0]) : 20400;
        using (MasterStub master = new MasterStub(port))
        {
            CMnsApp.SetMasterAddress("127.0.0.1", port);
            CMasterConnection connection = CMasterConnection.Instance;
            connection.MnsConnectionHandler += (idx, status) => Console.WriteLine("status: " + (ConnectionStatus)status);
            connection.MnsMessageHandler += Print;
            connection.AutoConnectToMaster(true);

            // The || chain short-circuits, so the first send that times out stops the sequence.
            if (!Send(connection, "request master mode", new CBrivonorRequestMessage(CMnsMessage.JobId.OPCM_MASTER))
                || !Send(connection, "set master mode 2, value 5", new CBrivonorMasterModeMessage(2, 5))
                || !Send(connection, "request master mode", new CBrivonorRequestMessage(CMnsMessage.JobId.OPCM_MASTER)))
            {
                Console.WriteLine("no answer from the master");
                return 1;
            }
            connection.DisConnectMaster();
            connection.DestroyMnsClientApp();
        }
        return 0;
    }

    /// <summary>
    /// Runs for every message the connection delivers. Any message that is not a master-mode
    /// message is cast to CMnsMessage, so its job id can be printed.
    /// </summary>
    private static void Print(object message)
    {
        CBrivonorMasterModeMessage mode = message as CBrivonorMasterModeMessage;
        if (mode != null)
        {
            Console.WriteLine("master mode " + mode.GetMasterMode() + ", value " + mode.GetMasterModeIntValue());
        }
        else
        {
            Console.WriteLine("message " + ((CMnsMessage)message).GetJobId());
        }
        m_Answer.Set();
    }

    /* Sends the message and waits for the master's answer. */
    private static bool Send(CMasterConnection connection, string what, CMnsMessage message)
    {
        Console.WriteLine(what);
        // The message is disposed as soon as SendToMaster returns, before the answer is awaited.
        using (message)
        {
            connection.SendToMaster(message);
        }
        // This gives false if no answer comes within 3000 ms.
        return m_Answer.WaitOne(3000);
    }
}
