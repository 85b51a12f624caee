using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Reads and writes a data area of the module in rack bid, slot sid through the AS manager:
    /// 0x4254 reads, 0x4253 writes, the same requests the manager sends for the data-exchange
    /// tables; the area code is sent as the request's data area.
    /// </summary>
    internal static class IOModuleDataExtensions
    {
        /// <summary>Reads wordCount words from address on; the bytes come as the module sends them.</summary>
        public static byte[] ReadIOModuleData(this ASCommProcessMgr manager, byte bid, byte sid, PlcAreaCode area, int address, int wordCount)
        {
            var request = new IOModuleDataReadRequest
            {
                BID = bid,
                SID = sid,
                dataArea = (ushort)area,
                beginningAddress = (uint)address,
                wordCount = (ushort)wordCount
            };
            // The reply is a 9-byte head (slave, function, byte length, BID, SID, word count) and the words.
            const int headLength = 9;
            if (!manager.asCommunication.Send4254Func(manager.SlaveID, request.ToByteArray(BitConverter.IsLittleEndian), out var reply) || reply == null || reply.Length < headLength + wordCount * 2)
                throw new InvalidDataException("Reading the module data failed.");
            return reply.Skip(headLength).Take(wordCount * 2).ToArray();
        }

        /// <summary>Writes the bytes (whole words) to the area from address on.</summary>
        public static void WriteIOModuleData(this ASCommProcessMgr manager, byte bid, byte sid, PlcAreaCode area, int address, IList<byte> data)
        {
            var request = new IOModuleDataWriteRequest
            {
                BID = bid,
                SID = sid,
                dataArea = (ushort)area,
                beginningWord = (uint)address,
                noOfWords = (ushort)(data.Count / 2)
            };
            var frame = request.ToByteArray(BitConverter.IsLittleEndian).Concat(data).ToArray();
            if (!manager.asCommunication.Send4253Func(manager.SlaveID, frame, out _))
                throw new InvalidDataException("Writing the module data failed.");
        }
    }
}
