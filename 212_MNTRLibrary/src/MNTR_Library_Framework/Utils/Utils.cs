/*
 * Sends a command and waits for a reply, retrying up to retryMaxCount times.
 */
using PelreLin.CYVORA.Communication;

namespace MNTR_Library_Framework.Utils
{
    class Utils
    {
        public static Status RetrySendAndRecv(ICommIO commIO, byte[] sendData, int readSize, out byte[] readBuf, int retryMaxCount = 3)
        {
            Status status = Status.Timeout;
            readBuf = null;

            // Both port buffers are flushed after each failed try; with a retryMaxCount of zero or
            // less nothing is sent and Timeout returns with readBuf null.
            for (int counter = 0; counter < retryMaxCount; counter++)
            {
                status = commIO.SendAndRecv(sendData, readSize, out readBuf, 0, 0);
                if (status == Status.Pass)
                    break;

                //每次reetry前先清緩衝區
                commIO.port.DiscardInBuffer();
                commIO.port.DiscardOutBuffer();
            }

            return status;
        }
    }
}
