/*
 * Message for the four job ids OPC_MNSERR, OPC_MNSTRACE, OPC_MNSINFO and OPC_MNSMSG, holding an
 * integer id and a native string. SetId calls storeMessage after each change, and Dispose releases
 * native data before base disposal.
 */
using std;
using System.Runtime.ExceptionServices;

public partial class CMnsMasterMessage : CMnsMessage
{
    private int m_iId;

    private unsafe std.basic_string* m_sMessage;

    private unsafe std.basic_string* m_sMessageTmp;

    public int GetId()
    {
        return m_iId;
    }

    public void SetId(int iId)
    {
        m_iId = iId;
        storeMessage();
    }

    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        switch (jobId)
        {
            case CMnsMessage.JobId.OPC_MNSERR:
            case CMnsMessage.JobId.OPC_MNSTRACE:
            case CMnsMessage.JobId.OPC_MNSINFO:
            case CMnsMessage.JobId.OPC_MNSMSG:
                return true;
            default:
                return false;
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        // Base disposal runs even if releasing native data throws; the false path calls only the
        // base.
        if (disposing)
        {
            try
            {
                ReleaseNativeData();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
