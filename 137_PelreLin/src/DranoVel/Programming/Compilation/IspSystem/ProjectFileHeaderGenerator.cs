/*
 * Builds the byte images used to save a project and to send it to a device. GetProjectFileHeader
 * fills a HeaderLength-byte header at the offsets from ProjectFileHeaderLocation, in this order:
 * version, device serial, software marker, transformed security strings, executable checksums, and
 * the size and start position of the project body. When executable code exists and saving is
 * requested, the header is followed by that code XOR-encoded. GetProjectSaveData appends the raw
 * project bytes after that. GetProjectCommData prefixes the save data with a 32-byte communication
 * header holding its size, the current time and a checksum. The compile manager supplies both the
 * executable code and the initial-value bytes.
 */
using System;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Programming.Compilation.IspSystem;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    public class ProjectFileHeaderGenerator
    {
        #region fields

        /// <summary>
        /// Only AddExeCodeCheckSumInfo reads this field. Inside GetProjectFileHeader, the byte[]
        /// parameter named project hides it.
        /// </summary>
        private ProgrammingProject project;
        private DeviceInfoObject deviceObject = null;
        private ICompilationManager compileFunction = null;
        private PlcSecurityData securityFunction = null;

        #endregion

        #region con/destructor
        public ProjectFileHeaderGenerator(ProgrammingProject project, DeviceInfoObject deviceObject, 
            PlcSecurityData securityFunction, ICompilationManager compileFunction)
        {
            this.project = project;
            this.deviceObject = deviceObject;
            this.securityFunction = securityFunction;
            this.compileFunction = compileFunction;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Returns the header alone, or the header followed by the encoded executable code when
        /// bSaveExe is true and code exists. Integer fields are written with BitConverter in
        /// machine byte order, unlike the communication header, which reverses them to big-endian.
        /// </summary>
        public byte[] GetProjectFileHeader(byte[] project, bool bSaveExe)
        {

            // Read once so the null check below and the code that is appended refer to the same
            // array.
            byte[] exeCode = compileFunction.ExecutionCode;
            byte[] headerHit = new byte[ProjectFileHeaderLocation.HeaderLength];
            AddVersionInfo(headerHit);
            AddDeviceSerial(headerHit);
            MarkAsDesignerProject(headerHit);
            AddSecurityInfo(headerHit);
            AddExeCodeCheckSumInfo(headerHit);
            // Stores the length of the project body that the caller will place after the returned
            // bytes. Here project is the byte[] parameter, not the field.
            Array.Copy(BitConverter.GetBytes(project.Length), 0, headerHit, ProjectFileHeaderLocation.ProjectSize, 4);

            if (exeCode != null)
            {
                byte[] projectStartPos = null;
                if (bSaveExe)
                {
                    // With executable code of 1000 bytes saved, the body starts at 164 + 1000 =
                    // 1164. This matches the length of the array that AppendExeCutionCode returns.
                    projectStartPos = BitConverter.GetBytes(ProjectFileHeaderLocation.HeaderLength + exeCode.Length);
                }
                else
                {
                    projectStartPos = BitConverter.GetBytes(ProjectFileHeaderLocation.HeaderLength);
                }
                Array.Copy(projectStartPos, 0, headerHit, ProjectFileHeaderLocation.ProjectStartPos, 4);
                // AppendExeCutionCode also writes ExeCodeSize and ExeSimpleCheckSum. Those two
                // fields are filled only on this path; in the null branch below they stay zero.
                return AppendExeCutionCode(headerHit, exeCode, bSaveExe);
            }
            else
            {
                // Without executable code, the body always starts right after the header.
                Array.Copy(BitConverter.GetBytes(ProjectFileHeaderLocation.HeaderLength), 0, headerHit, ProjectFileHeaderLocation.ProjectStartPos, 4);
                return headerHit;
            }
        }

        /// <summary>
        /// Save data is built with bSaveExe false, so the executable code is never included. For a
        /// 500-byte project the save data is 164 + 500 = 664 bytes and the result is 32 + 664 = 696
        /// bytes.
        /// </summary>
        public byte[] GetProjectCommData(byte[] projectData)
        {
            byte[] projectSaveData = GetProjectSaveData(projectData, false);

            // The communication header's size and checksum cover the whole save data, header
            // included, not only the project bytes.
            byte[] commHeader = GetProjectCommHeader(projectSaveData);

            byte[] projectCommData = new byte[commHeader.Length + projectSaveData.Length];

            System.Buffer.BlockCopy(commHeader, 0, projectCommData, 0, commHeader.Length);

            System.Buffer.BlockCopy(projectSaveData, 0, projectCommData, commHeader.Length, projectSaveData.Length);

            return projectCommData;
        }

        /// <summary>
        /// Concatenates the header from GetProjectFileHeader, which may already carry the
        /// executable code, and the raw project bytes.
        /// </summary>
        public byte[] GetProjectSaveData(byte[] projectData, bool bSaveExe = false)
        {
            byte[] projectFileHeader = GetProjectFileHeader(projectData, bSaveExe);

            byte[] projectSaveData = new byte[projectFileHeader.Length + projectData.Length];
            System.Buffer.BlockCopy(projectFileHeader, 0, projectSaveData, 0, projectFileHeader.Length);
            System.Buffer.BlockCopy(projectData, 0, projectSaveData, projectFileHeader.Length, projectData.Length);

            return projectSaveData;
        }
        /// <summary>
        /// Makes a same-length copy that keeps only the version, serial, software marker, project
        /// size and start position, executable size and simple checksum, and the body after
        /// HeaderLength. All other header bytes come back as zero, including security data, task
        /// info, the new and old checksums and the initial-value CRC. Input shorter than
        /// HeaderLength makes the last copy's count negative, and Array.Copy throws.
        /// </summary>
        public byte[] GetHMISaveData(byte[] projectData)
        {
            byte[] projectFileHeader = new byte[projectData.Length];

            Array.Copy(projectData, ProjectFileHeaderLocation.Version, projectFileHeader, ProjectFileHeaderLocation.Version, 4);
            Array.Copy(projectData, ProjectFileHeaderLocation.DeviceSerialNumber, projectFileHeader, ProjectFileHeaderLocation.DeviceSerialNumber, 4);
            Array.Copy(projectData, ProjectFileHeaderLocation.Software, projectFileHeader, ProjectFileHeaderLocation.Software, 1);
            Array.Copy(projectData, ProjectFileHeaderLocation.ProjectSize, projectFileHeader, ProjectFileHeaderLocation.ProjectSize, 4);
            Array.Copy(projectData, ProjectFileHeaderLocation.ProjectStartPos, projectFileHeader, ProjectFileHeaderLocation.ProjectStartPos, 4);

            Array.Copy(projectData, ProjectFileHeaderLocation.ExeCodeSize, projectFileHeader, ProjectFileHeaderLocation.ExeCodeSize, 4);
            Array.Copy(projectData, ProjectFileHeaderLocation.ExeSimpleCheckSum, projectFileHeader, ProjectFileHeaderLocation.ExeSimpleCheckSum, 4);
            Array.Copy(projectData, ProjectFileHeaderLocation.HeaderLength, projectFileHeader, ProjectFileHeaderLocation.HeaderLength, projectData.Length - ProjectFileHeaderLocation.HeaderLength);

            return projectFileHeader;
        }

        public byte[] GetProjectCommHeader(byte[] project)
        {
            //[4 bytes] File Size
            //[8 bytes] Date / Time
            //[2 bytes] Check sum

            byte[] commHeader = new byte[32];
            // The size is written big-endian. On a little-endian machine the bytes from
            // BitConverter are reversed first.
            byte[] fileSize = BitConverter.GetBytes(project.Length);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(fileSize);
            }

            Array.Copy(fileSize, 0, commHeader, 0, 4);
            // Bytes 4–11 receive the 8-byte time stamp from GetDateTime. Bytes 14–31 are never
            // written and stay zero.
            Array.Copy(GetDateTime(), 0, commHeader, 4, 8);

            // Only the first two bytes of the big-endian 4-byte checksum are copied into bytes
            // 12–13.
            Array.Copy(GetOldCheckSum(project, project.Length), 0, commHeader, 12, 2);

            return commHeader;
        }


        #endregion

        #region private methods

        /// <summary>
        /// XORs every byte with key[0] only, handling two bytes per iteration. The same key turns
        /// the encoded bytes back into the original. In AppendExeCutionCode the key is the checksum
        /// written in machine order, so on a little-endian machine key[0] is the checksum's lowest
        /// byte.
        /// </summary>
        public static void XorWithKey(byte[] source, byte[] dest, byte[] key, int length)
        {
            int j = (int)length;
            for (int i = 0; i < j; i = i + 2) // Be care byte count is not even
            {
                dest[i] = (byte)(source[i] ^ key[0]);
                dest[i + 1] = (byte)(source[i + 1] ^ key[0]);
            }
        }

        /// <summary>
        /// Changes the bytes in place: each byte b at index i becomes the low byte of ~b + i + 1.
        /// On a little-endian machine, 0x41 at index 0 gives ~0x41 = -66, then -65, which as Int16
        /// is 0xFFBF, so 0xBF is stored. Decrypt undoes this step.
        /// </summary>
        public static void Encrypt(byte[] content)
        {
            int contentLen = content.Length;
            for (int i = 0; i < contentLen; i++)
            {
                int tmp = ~content[i] + (i + 1);
                byte[] tmparry = BitConverter.GetBytes((Int16)tmp);
                int arrayLen = tmparry.Length;
                content[i] = tmparry[0];

            }
        }

        /// <summary>
        /// Inverse of Encrypt: each byte c at index i becomes ~(c - (i + 1)) truncated to a byte.
        /// Continuing the Encrypt example, 0xBF at index 0 gives 190, whose complement truncated to
        /// a byte is 0x41 again.
        /// </summary>
        public static void Decrypt(byte[] content)
        {
            int contentLen = content.Length;
            for (int i = 0; i < contentLen; i++)
            {
                byte tmp = (byte)~(content[i] - (i + 1));
                byte[] tmparry = BitConverter.GetBytes(tmp);
                int arrayLen = tmparry.Length;
                content[i] = tmparry[0];
            }
        }

        /// <summary>
        /// Returns 8 bytes taken from the local clock: second, minute, hour, day of month, month,
        /// day of week (DayOfWeek, Sunday = 0), then the year in 2 bytes. Note that month comes
        /// before day of week.
        /// </summary>
        private byte[] GetDateTime()
        {
            byte[] dateTime = new byte[4 + 2 + 2];
            DateTime dt = DateTime.Now;

            int sec = dt.Second;
            int min = dt.Minute;
            int hour = dt.Hour;
            int day = dt.Day;
            int dayOfWeek = Convert.ToInt32(dt.DayOfWeek);
            int month = dt.Month;
            int year = dt.Year;

            // Each single-byte field takes byte 0 of BitConverter's 4-byte int. That is the low
            // byte on a little-endian machine, and the value fits since each is below 256.
            Array.Copy((BitConverter.GetBytes(sec)), 0, dateTime, 0, 1);
            Array.Copy((BitConverter.GetBytes(min)), 0, dateTime, 1, 1);
            Array.Copy((BitConverter.GetBytes(hour)), 0, dateTime, 2, 1);
            Array.Copy((BitConverter.GetBytes(day)), 0, dateTime, 3, 1);
            Array.Copy((BitConverter.GetBytes(month)), 0, dateTime, 4, 1);
            Array.Copy((BitConverter.GetBytes(dayOfWeek)), 0, dateTime, 5, 1);

            byte[] yearBytes = BitConverter.GetBytes(year);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(yearBytes);
            }
            // After reversal the int's bytes are [0, 0, high, low], so copying from index 2 stores
            // the year high byte first.
            Array.Copy(yearBytes, 2, dateTime, 6, 2);

            return dateTime;
        }

        /// <summary>
        /// Returns the 4-byte result of CommProcessUtilies.NewCheckSum in big-endian order,
        /// reversing BitConverter's bytes on little-endian machines.
        /// </summary>
        private byte[] GetNewCheckSum(byte[] sourceCode, int sourceCodeCount)
        {
            uint iResult = CommProcessUtilies.NewCheckSum(ref sourceCode, sourceCodeCount, 4, true);
            byte[] Result = BitConverter.GetBytes(iResult);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(Result);
            }
            return Result;
        }

        /// <summary>
        /// Same as GetNewCheckSum but with CommProcessUtilies.OldCheckSum. The caller keeps only
        /// the first 2 of the 4 big-endian bytes.
        /// </summary>
        private byte[] GetOldCheckSum(byte[] sourceCode, int sourceCodeCount)
        {
            uint iResult = CommProcessUtilies.OldCheckSum(ref sourceCode, sourceCodeCount);
            byte[] Result = BitConverter.GetBytes(iResult);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(Result);
            }
            return Result;
        }

        /// <summary>
        /// A null or empty serial leaves the 4 serial bytes zero.
        /// </summary>
        private void AddDeviceSerial(byte[] header)
        {
            string serialNumber = deviceObject.SerialNumber;
            if (!string.IsNullOrEmpty(serialNumber))
            {
                // Removes the first two characters whenever "0x" appears anywhere in the text.
                if (serialNumber.Contains("0x"))
                {
                    serialNumber = serialNumber.Substring(2, serialNumber.Length - 2);
                }
                // Convert.ToInt32(string) parses base 10, so "0x1234" is stored as the integer
                // 1234. Text that is not a decimal integer throws FormatException.
                Array.Copy(BitConverter.GetBytes(Convert.ToInt32(serialNumber)), 0, header, ProjectFileHeaderLocation.DeviceSerialNumber, 4);
            }
        }

        private void MarkAsDesignerProject(byte[] header)
        {
            header[ProjectFileHeaderLocation.Software] = 0x01;
        }

        /// <summary>
        /// Builds an ExecutionCodeHeader from the field project's TaskManager, the device and the
        /// compiled code, then copies 4 bytes of new checksum, 4 bytes of task info and 2 bytes of
        /// old checksum into the header.
        /// </summary>
        private void AddExeCodeCheckSumInfo(byte[] header)
        {
            ExecutionCodeHeader executionCodeHeader = new ExecutionCodeHeader(project.TaskManager,
                deviceObject, compileFunction.ExecutionCode);
            Array.Copy(executionCodeHeader.GetNewCheckSumWithLittleEndian(), 0, header, ProjectFileHeaderLocation.ExeNewCheckSum, 4);
            Array.Copy(executionCodeHeader.GenerateTaskInfo(), 0, header, ProjectFileHeaderLocation.TaskInfo, 4);
            Array.Copy(executionCodeHeader.GetOldCheckSumWithLittleEndian(), 0, header, ProjectFileHeaderLocation.ExeOldCheckSum, 2);
        }

        /// <summary>
        /// Each of the three strings is stored the same way: its length as 1 byte, then its
        /// Encoding.Default bytes passed through Encrypt. The number of bytes copied is the
        /// string's character count. A section whose flag is false leaves its bytes zero.
        /// </summary>
        private void AddSecurityInfo(byte[] header)
        {
            if (securityFunction.HasProjectPassword)
            {
                // The retry count is written only when a count limit is set on top of a project
                // password; byte 0 of the count's BitConverter bytes is kept.
                if (securityFunction.HasProjectCountLimit)
                {
                    Array.Copy(BitConverter.GetBytes(securityFunction.ProjectPasswordcount), 0, header, ProjectFileHeaderLocation.PlcPasswordRetryCount, 1);
                }
                // Only byte 0 of the 4-byte length is kept, so on a little-endian machine the
                // stored length is the length mod 256.
                Array.Copy(BitConverter.GetBytes(securityFunction.ProjectPassword.Length), 0, header, ProjectFileHeaderLocation.PlcPasswordLength, 1);
                byte[] projectPasswordByteArray = System.Text.Encoding.Default.GetBytes(securityFunction.ProjectPassword);
                Encrypt(projectPasswordByteArray);
                Array.Copy(projectPasswordByteArray, 0, header, ProjectFileHeaderLocation.PlcPassword, securityFunction.ProjectPassword.Length);
            }

            if (securityFunction.HasProgramId)
            {
                Array.Copy(BitConverter.GetBytes(securityFunction.ProgramId.Length), 0, header, ProjectFileHeaderLocation.PlcIdLength, 1);
                byte[] projectIdByteArray = System.Text.Encoding.Default.GetBytes(securityFunction.ProgramId);
                Encrypt(projectIdByteArray);
                Array.Copy(projectIdByteArray, 0, header, ProjectFileHeaderLocation.PlcId, securityFunction.ProgramId.Length);
            }

            if (securityFunction.HasSubRoutine)
            {
                Array.Copy(BitConverter.GetBytes(securityFunction.SubRoutinePassword.Length), 0, header, ProjectFileHeaderLocation.SubProgramPasswordLength, 1);
                byte[] subProgramPasswordByteArray = System.Text.Encoding.Default.GetBytes(securityFunction.SubRoutinePassword);
                Encrypt(subProgramPasswordByteArray);
                Array.Copy(subProgramPasswordByteArray, 0, header, ProjectFileHeaderLocation.SubProgramPassword, securityFunction.SubRoutinePassword.Length);
            }
        }

        /// <summary>
        /// The simple checksum is written whether or not the code is saved. Only when saving does
        /// ExeCodeSize hold the real length and the XOR-encoded code follow the header.
        /// </summary>
        private byte[] AppendExeCutionCode(byte[] header, byte[] exeCode, bool bSaveExe)
        {
            byte[] executionCodeSize = null;
            byte[] simpleChecksum = null;

            if (bSaveExe)
            {
                executionCodeSize = BitConverter.GetBytes(exeCode.Length);
            }
            else
            {
                // A zero size tells a reader that no executable code follows the header, matching
                // the start position of HeaderLength set by the caller.
                executionCodeSize = BitConverter.GetBytes(0);
            }

            Array.Copy(executionCodeSize, 0, header, ProjectFileHeaderLocation.ExeCodeSize, 4);

            // Machine-order bytes, so on a little-endian machine simpleChecksum[0], the XOR key
            // below, is the checksum's lowest byte.
            simpleChecksum = BitConverter.GetBytes(SimpleCheckSum(exeCode));
            Array.Copy(simpleChecksum, 0, header, ProjectFileHeaderLocation.ExeSimpleCheckSum, 4);

            byte[] exeCodeEncoded;
            byte[] newHeader;

            if (bSaveExe)
            {
                // Encode exe code before save to file
                exeCodeEncoded = new byte[exeCode.Length];
                // The whole code array is encoded with one key byte. Applying XorWithKey again
                // with the same checksum bytes restores it.
                XorWithKey(exeCode, exeCodeEncoded, simpleChecksum, exeCode.Length);

                newHeader = new byte[ProjectFileHeaderLocation.HeaderLength + exeCode.Length];
                System.Buffer.BlockCopy(header, 0, newHeader, 0, ProjectFileHeaderLocation.HeaderLength);
                System.Buffer.BlockCopy(exeCodeEncoded, 0, newHeader, ProjectFileHeaderLocation.HeaderLength, exeCode.Length);
            }
            else
            {
                // Returns a new HeaderLength-byte copy rather than the array that was passed in.
                newHeader = new byte[ProjectFileHeaderLocation.HeaderLength];
                System.Buffer.BlockCopy(header, 0, newHeader, 0, ProjectFileHeaderLocation.HeaderLength);
            }

            return newHeader;
        }

        /// <summary>
        /// Writes the constant 1003 as 4 bytes in machine byte order.
        /// </summary>
        private void AddVersionInfo(byte[] header)
        {
            Array.Copy(BitConverter.GetBytes(1003), 0, header, ProjectFileHeaderLocation.Version, 4);
        }

        /// <summary>
        /// Copies 2 bytes from offset 30 of the compile manager's initial-value array into
        /// InitialValueCRC of an already built project array. Nothing happens unless a compile has
        /// finished and that array exists. GetProjectFileHeader does not call this.
        /// </summary>
        public void AddInitialValCRC(byte[] projectByteArray)
        {
            if (compileFunction.InitialValueByteArray != null && compileFunction.IsCompiled)
            { 
                Buffer.BlockCopy(compileFunction.InitialValueByteArray, 30, projectByteArray, 
                    ProjectFileHeaderLocation.InitialValueCRC, 2);
            }
        }

        /// <summary>
        /// Sums the bytes as signed values modulo 2^32 in the default unchecked context. Adding
        /// 0xFFFFFF00 to a byte of 128 or more sign-extends it. For {0x01, 0xFF}: 1 + 0xFFFFFFFF
        /// wraps to 0, the same as 1 + (-1).
        /// </summary>
        private UInt32 SimpleCheckSum(byte[] exeCode)
        {
            UInt32 result = 0;
            for (int i = 0; i < exeCode.Length; i++)
            {
                if (exeCode[i] >= 128)
                {
                    result += 0xFFFFFF00;
                }
                result += exeCode[i];
            }
            return result;
        }

        #endregion
    }
}
