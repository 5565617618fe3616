using Xunit;

namespace DorraBexTests
{
    internal static unsafe class MessageWire
    {
        /// <summary>
        /// Receives a message as CMnsApp hands it on: its job id and its text up to the first zero
        /// byte, through CreateMnsMessage, under the same job id. The sent message is the caller's.
        /// </summary>
        public static T Receive<T>(CMnsMessage sent) where T : CMnsMessage
        {
            byte* text = Native.StringData(sent.GetMessageString());
            int length = 0;
            while (text[length] != 0)
            {
                length++;
            }
            CMnsMessage received = CMnsMessage.CreateMnsMessage(sent.GetJobId(), text, length);
            Assert.Equal(sent.GetJobId(), received.GetJobId());
            return Assert.IsType<T>(received);
        }
    }
}
