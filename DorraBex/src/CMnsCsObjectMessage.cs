public class CMnsCsObjectMessage : CMnsMessage
{
    /// <summary>
    /// The XML text is set directly with setMessage. This class has empty storeMessage and
    /// scanMessage, so the text is the whole message content.
    /// </summary>
    public unsafe CMnsCsObjectMessage(std.basic_string* xmlString) : base(CMnsMessage.Type.CsObject)
    {
        bool flag = false;
        try
        {
            this.setMessage(xmlString);
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    public CMnsCsObjectMessage() : base(CMnsMessage.Type.CsObject)
    {
    }

    public static bool CanHandle(CMnsMessage.JobId jobId)
    {
        if (jobId == CMnsMessage.JobId.OBJ_CCENTROID)
        {
            return true;
        }
        if (jobId == CMnsMessage.JobId.OBJ_CSYSTEM)
        {
            return true;
        }
        if (jobId == CMnsMessage.JobId.OBJ_CWIFIUNITSTATUS)
        {
            return true;
        }
        if (jobId == CMnsMessage.JobId.OBJ_CCAMERACONFIG)
        {
            return true;
        }
        if (jobId == CMnsMessage.JobId.OBJ_MEASUREMENT)
        {
            return true;
        }
        return jobId == CMnsMessage.JobId.OBJ_CSTABILITYCONTROL;
    }

    public unsafe string GetXmlString()
    {
        return Native.MarshalAsString(this.GetMessageString());
    }

    public unsafe sbyte* GetXmlMaster()
    {
        std.basic_string* xml = this.GetMessageString();
        sbyte* result = (sbyte*)xml;
        // The wide string is read by its native layout: when the value at byte offset 20 is 16 or
        // more, the text lives in a separate heap buffer whose pointer is the first field.
        // Otherwise the characters are stored inline at the start of the object. The result points
        // at the characters, not at a copy, so it is valid only while this message and its string
        // are unchanged.
        if (*(uint*)((byte*)xml + 20) >= 16u)
        {
            result = *(sbyte**)xml;
        }
        return result;
    }

    protected override void scanMessage()
    {
    }

    protected override void storeMessage()
    {
    }
}
