/*
 * Builds a 64-byte header describing a compiled execution image. Bytes 0–3 hold a bitmask of
 * active event tasks, bytes 4–7 the code length, bytes 8–15 the current local time, bytes 16–17
 * the old checksum and bytes 28–31 the new checksum; the remaining bytes stay zero. Multi-byte
 * fields other than the task mask are converted to big-endian when the machine is little-endian.
 * Both checksum methods replace a null code array with an empty one, and later calls see that
 * empty array.
 */
namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    using PelreLin.DranoVel.Communication.CommProcessUtility;
    using PelreLin.DranoVel.Programming.Project.Instance;
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using System;
    using System.Linq;

    /// <summary>
    /// ExecutionCodeHeader
    /// </summary>
    public class ExecutionCodeHeader
    {
        /// <summary>
        /// The execution code
        /// </summary>
        private byte[] executionCode;

        /// <summary>
        /// The task manager
        /// </summary>
        private TaskManager taskManager;

        /// <summary>
        /// Supplies the bytes-per-step value that the new checksum needs.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;

        /// <summary>
        /// The communication process utilies
        /// </summary>

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionCodeHeader" /> class.
        /// </summary>
        /// <param name="taskManager">The task manager.</param>
        /// <param name="executionCode">The execution code.</param>
        public ExecutionCodeHeader(TaskManager taskManager, DeviceInfoObject deviceInfoObject, byte[] executionCode)
        {
            this.taskManager = taskManager;
            this.executionCode = executionCode;
            this.deviceInfoObject = deviceInfoObject;
        }

        /// <summary>
        /// Gets the header content.
        /// </summary>
        /// <returns></returns>
        public byte[] GetHeaderContent()
        {
            byte[] headerData = new byte[64];
            for (int i = 0; i < headerData.Length; i++)
            {
                headerData[i] = 0;
            }

            // The task mask comes from BitConverter in the machine's byte order and is not
            // reversed like the other fields.
            byte[] bTaskInfo = this.GenerateTaskInfo();
            headerData[0] = bTaskInfo[0];
            headerData[1] = bTaskInfo[1];
            headerData[2] = bTaskInfo[2];
            headerData[3] = bTaskInfo[3];

            byte[] codeLength = this.GetExecutionCodeLength();
            headerData[4] = codeLength[0];
            headerData[5] = codeLength[1];
            headerData[6] = codeLength[2];
            headerData[7] = codeLength[3];

            byte[] bDateTime = this.GetDateTime();
            headerData[8] = bDateTime[0];
            headerData[9] = bDateTime[1];
            headerData[10] = bDateTime[2];
            headerData[11] = bDateTime[3];
            headerData[12] = bDateTime[4];
            headerData[13] = bDateTime[5];
            headerData[14] = bDateTime[6];
            headerData[15] = bDateTime[7];
            
            // Only the first two bytes of the big-endian old checksum are kept.
            byte[] checkSum = this.GetOldCheckSumWithBigEndian();
            headerData[16] = checkSum[0];
            headerData[17] = checkSum[1];
            
            byte[] checkSumByte = this.GetNewCheckSumWithBigEndian();
            headerData[28] = checkSumByte[0];
            headerData[29] = checkSumByte[1];
            headerData[30] = checkSumByte[2];
            headerData[31] = checkSumByte[3];

            return headerData;
        }

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <returns></returns>
        private byte[] GetDateTime()
        {
            byte[] bDateTime = new byte[8];
            DateTime date = DateTime.Now;
            int sec = date.Second;
            int min = date.Minute;
            int hour = date.Hour;
            int day = date.Day;
            // DayOfWeek counts from Sunday as 0, so the weekday byte ranges from 0 to 6.
            int week = Convert.ToInt32(date.DayOfWeek);
            int mon = date.Month;
            int nYear = date.Year;

            // Each of these values fits in one byte, so only the low byte of the little-endian int
            // is used; seconds 45 gives 0x2D.
            bDateTime[0] = BitConverter.GetBytes(sec)[0];
            bDateTime[1] = BitConverter.GetBytes(min)[0];
            bDateTime[2] = BitConverter.GetBytes(hour)[0];
            bDateTime[3] = BitConverter.GetBytes(day)[0];
            bDateTime[4] = BitConverter.GetBytes(mon)[0];
            bDateTime[5] = BitConverter.GetBytes(week)[0];

            byte[] year = BitConverter.GetBytes(nYear);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(year);
            }

            // Bytes 6 and 7 take the low two bytes of the big-endian year.
            bDateTime[6] = year[2];
            bDateTime[7] = year[3];
            return bDateTime;
        }

        /// <summary>
        /// Gets the length of the execution code.
        /// </summary>
        /// <returns></returns>
        private byte[] GetExecutionCodeLength()
        {
            int codeLength = 0;
            if (this.executionCode != null)
            {
                codeLength = this.executionCode.Length;
            }

            // A null code array gives a length of 0. For example, 300 bytes of code give 00 00 01
            // 2C.
            byte[] codeByte = BitConverter.GetBytes(codeLength);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(codeByte);
            }

            return codeByte;
        }

        /// <summary>
        /// Gets the old CheckSum with big endian.
        /// </summary>
        /// <returns></returns>
        public byte[] GetOldCheckSumWithBigEndian()
        {
            byte[] csByte = this.GetOldCheckSumWithLittleEndian();

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(csByte);
            }

            return csByte;
        }

        /// <summary>
        /// Gets the old CheckSum with little endian.
        /// </summary>
        /// <returns></returns>
        public byte[] GetOldCheckSumWithLittleEndian()
        {
            int executionCodeLength = 0;
            if (this.executionCode != null)
            {
                executionCodeLength = this.executionCode.Length;
            }
            else
            {
                // Stores an empty array in the field so the checksum routine, which takes it by
                // ref, never receives null.
                this.executionCode = new byte[0];
            }

            return BitConverter.GetBytes(CommProcessUtilies.OldCheckSum(ref this.executionCode, executionCodeLength));
        }

        /// <summary>
        /// Gets the new CheckSum with little endian.
        /// </summary>
        /// <returns></returns>
        public byte[] GetNewCheckSumWithLittleEndian()
        {
            int executionCodeLength = 0;
            if (this.executionCode != null)
            {
                executionCodeLength = this.executionCode.Length;
            }
            else
            {
                this.executionCode = new byte[0];
            }

            // Needs deviceInfoObject to be set, because its bytes-per-step value is passed to the
            // checksum.
            return BitConverter.GetBytes(CommProcessUtilies.NewCheckSum(ref this.executionCode, executionCodeLength, this.deviceInfoObject.HowManyByteOneStep, true));
        }

        /// <summary>
        /// Gets the new CheckSum with big endian.
        /// </summary>
        /// <returns></returns>
        public byte[] GetNewCheckSumWithBigEndian()
        {
            var bArray = this.GetNewCheckSumWithLittleEndian();
            if (BitConverter.IsLittleEndian)
            {
                System.Array.Reverse(bArray);
            }

            return bArray;
        }

        /// <summary>
        /// Generates the task information.
        /// </summary>
        /// <returns></returns>
        public byte[] GenerateTaskInfo()
        {
            uint initTask = 0;
            // Bit positions follow each task's index among event-type tasks only, in TaskList
            // order; other task types take no bit.
            var enableTaskList = this.taskManager.TaskList.Where(t => t.Type == TaskMode.Event).ToList();
            for (int index = 0; index < enableTaskList.Count; ++index)
            {
                var task = enableTaskList[index];
                // For example, with event tasks A (active, has an instance), B (inactive) and C
                // (active, has an instance), the mask is 1 + 4 = 5.
                if (task.Active == true && task.AtLeastOnePOUInstanceInTask())
                {
                    initTask += Convert.ToUInt32(Math.Pow(2, index));
                }
            }

            return BitConverter.GetBytes(initTask);
        }
    }
}
