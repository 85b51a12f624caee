using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;

namespace PelreLin.Plc.DVP.Motion.ECam.Model.FileManager
{
    /// <summary>
    /// Values rise through each header layout; for example, SymbolName at 4 and SourceCodeLength at
    /// 36 are 32 apart.
    /// </summary>
    enum ECamDataCommHeaderDVP
    {
        DataLength = 0,
        SymbolName = 4,
        SourceCodeLength = 36,
        SourceCodeBegin = 40,
        SourceCodeZipMethod = 1064,
        Reserve = 1065,
        HeaderCheckSum = 1084,
        RawDataCheckSum = 1088,
        RawDataBegin = 1092,
    }

    enum ECamTableDataCommHeaderDVP
    {
        TableHeaderLength = 0,
        ECamCount = 2,
        ItemLength = 4,
        HeaderCheckSum = 6,
        TableInfoCheckSum = 10,
        TableBegin = 14,
    }

    enum ECamTableItemDVP
    {
        ID = 0,
        HeaderCheckSum = 2,
        RawDataCheckSum = 6,
        Identifier = 10,
        ItemEnd = 42
    }

    class FileWriterDVP : FileWriter
    {
        /// <summary>
        /// Filled by CreateDutData and read by CreateDutTableData, which links the order of the two
        /// calls.
        /// </summary>
        List<ECamDataBuffer> ecamDataBuffer = new List<ECamDataBuffer>();

        internal FileWriterDVP(ECamManagerDVP manager)
            : base(manager)
        {
        }

        protected override List<byte> CreateDutData()
        {
            // Cleared on each call so a repeated write does not carry over buffers from an earlier
            // one.
            ecamDataBuffer.Clear();
            List<byte> ecamBytes = new List<byte>();

            foreach (var ecamData in _Manager.GetECamDatas())
            {
                var converter = new ECamDataDVPCommEncoder(ecamData as ECamDataDVP);
                ECamDataBuffer ecamBuffer = converter.CreateCommunicationDataFromObject();
                ecamDataBuffer.Add(ecamBuffer);//用來製作Decode Table用

                // Each cam record is two type bytes, the checksum, the 4-byte int length and then
                // the raw buffer; a 100-byte buffer with a 2-byte checksum makes a 108-byte
                // record.
                byte[] _ptr = new byte[] { ecamBuffer.ProgramType[0], ecamBuffer.ProgramType[1] };
                var _Contents = _ptr.ToArray();
                ecamBytes.AddRange(_Contents);

                var ecamCheckSum = ecamBuffer.CommBuffer.To2ByteUShort();
                // The checksum and length bytes are reversed from BitConverter's output, which is
                // low byte first on a little-endian host.
                ecamBytes.AddRange(BitConverter.GetBytes(ecamCheckSum).Reverse());

                var ecamRawByteLength = ecamBuffer.CommBuffer.Length;
                ecamBytes.AddRange(BitConverter.GetBytes(ecamRawByteLength).Reverse());

                ecamBytes.AddRange(ecamBuffer.CommBuffer);
            }
            return ecamBytes;
        }

        protected override List<byte> CreateDutTableData()
        {
            List<byte> tableBytes = new List<byte>();

            // Relies on ecamDataBuffer from the last CreateDutData call; called first, it builds
            // the table from an empty list.
            ECamTableBuffer ecamTableBuffer = ECamDVPTableEncoder.CreateTableBuffer(ecamDataBuffer);

            // The fixed bytes 0x03 0xFF take the place of a cam's program type; the rest follows
            // the same layout as a cam record.
            byte[] _ptr = new byte[] { 0x03, 0xFF };
            var _Contents = _ptr.ToArray();
            tableBytes.AddRange(_Contents);

            var tableCheckSum = ecamTableBuffer.CommBuffer.To2ByteUShort();
            tableBytes.AddRange(BitConverter.GetBytes(tableCheckSum).Reverse());

            var tableRawByteLength = ecamTableBuffer.CommBuffer.Length;
            tableBytes.AddRange(BitConverter.GetBytes(tableRawByteLength).Reverse());

            tableBytes.AddRange(ecamTableBuffer.CommBuffer);

            return tableBytes;
        }
    }
}
