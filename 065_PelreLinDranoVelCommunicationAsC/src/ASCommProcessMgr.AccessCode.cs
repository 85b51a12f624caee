using System;
using System.IO;
using System.Linq;

using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    /// Synchronous parameter writes under a write access code, for single settings written outside the parameter
    /// download (123's AS download sets parameter 8 before the eCam download): the same 4228 / 4222 requests as
    /// the GetPLCAccessCode, WriteParameter and WriteParameterFinish steps. A refused request throws
    /// InvalidDataException; the caller gives the code back with ReleaseAccessCode.
    /// </summary>
    public partial class ASCommProcessMgr
    {
        public byte[] GetAccessCode()
        {
            bool endian = BitConverter.IsLittleEndian;
            byte[] reply;
            if (!asCommunication.Send4228Func(SlaveID, CommProcessUtilies.ToByteArray(new GetPLCAccessCodeRequest { actType = 0 }, endian), out reply) || reply == null)
            {
                throw new InvalidDataException("0200.0007");
            }
            return CommProcessUtilies.ToStructure<GetPLCAccessCodeResponse>(reply, endian).accessCode;
        }

        /// <summary>Writes the words of data from beginningWord on in the area (-1 = 0xFFFF, the CPU parameters).</summary>
        public ASCommProcessMgr WriteParameter(byte[] accessCode, int parameterAreaCode, int beginningWord, byte[] data)
        {
            ParameterWriteRequest request = new ParameterWriteRequest
            {
                accessCode = accessCode,
                parameterAreaCode = unchecked((ushort)parameterAreaCode),
                beginningWord = (uint)beginningWord,
                noOfWords = (ushort)(data.Length / 2)
            };
            byte[] reply;
            if (!asCommunication.Send4222Func(SlaveID, CommProcessUtilies.ToByteArray(request, BitConverter.IsLittleEndian).Concat(data).ToArray(), out reply))
            {
                throw new InvalidDataException("0200.0007");
            }
            return this;
        }

        /// <summary>Ends the writes (area 0x03), after which the controller takes the written parameters.</summary>
        public ASCommProcessMgr WriteParameterFinish(byte[] accessCode)
        {
            ParameterWriteFinishRequest request = new ParameterWriteFinishRequest { accessCode = accessCode, parameterAreaCode = 0x03 };
            byte[] reply;
            if (!asCommunication.Send4222Func(SlaveID, CommProcessUtilies.ToByteArray(request, BitConverter.IsLittleEndian), out reply))
            {
                throw new InvalidDataException("0200.0007");
            }
            return this;
        }

        /// <summary>Gives the code back (action 1), as the download does with its download code.</summary>
        public void ReleaseAccessCode(byte[] accessCode)
        {
            byte[] reply;
            asCommunication.Send4228Func(SlaveID, new byte[] { 0, 1, accessCode[0], accessCode[1] }, out reply);
        }
    }
}
