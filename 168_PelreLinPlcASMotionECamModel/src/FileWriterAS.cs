/*
 * Builds the AS cam records of a project file. CreateDutData encodes every cam, emits each as a
 * record and keeps the encoded buffers. CreateDutTableData then builds a table record from those
 * kept buffers, so it must run after CreateDutData. Each record is a 2-byte type, the reversed
 * checksum bytes and a 4-byte big-endian length, followed by the content.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using PelreLin.Component.Motion.ECam.Model.FileManager;
using PelreLin.Plc.AS.Motion.ECam.Model.FileManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.Plc.AS.Motion.ECam.Model
{
    internal class FileWriterAS : FileWriter
    {
        #region Fileds
        /// <summary>
        /// Holds the encoded cam buffers from the last CreateDutData call for CreateDutTableData to
        /// read; it is cleared at the start of each CreateDutData so cams from an earlier call do
        /// not reach the table.
        /// </summary>
        private List<ECamDataBuffer> ecamDataBuffer = new List<ECamDataBuffer>();
        #endregion

        #region Constructors
        public FileWriterAS(ECamManagerAS manager) : base(manager)
        {
        }
        #endregion

        #region Overridden protected virtual method
        protected override List<byte> CreateDutData()
        {
            this.ecamDataBuffer.Clear();

            var output = new List<byte>();
            foreach (var ecam in _Manager.GetECamDatas())
            {
                var converter = new ECamDataASCommEncoder(ecam as ECamDataAS);
                var buffer = converter.CreateCommunicationDataFromObject();
                this.ecamDataBuffer.Add(buffer);

                // Data_Type
                var dataType = new byte[2];
                // The record type is copied from the first two bytes of the buffer's ProgramType.
                dataType[0] = buffer.ProgramType[0];
                dataType[1] = buffer.ProgramType[1];

                output.AddRange(dataType.ToArray());

                // content data check sum
                var dataCheckSum = CheckSum.To2ByteUShort(buffer.CommBuffer);
                var dataCheckSumBytes = BitConverter.GetBytes(dataCheckSum);
                output.AddRange(dataCheckSumBytes.Reverse());

                // content data length
                var length = buffer.CommBuffer.Length;
                // The length counts only the content; a 66-byte cam buffer, for example, gives the
                // bytes 00 00 00 42.
                var lenBytes = BitConverter.GetBytes(length);
                output.AddRange(lenBytes.Reverse());

                // add content data
                output.AddRange(buffer.CommBuffer);
            }

            return output;
        }

        protected override List<byte> CreateDutTableData()
        {
            var output = new List<byte>();

            // The table is built from the buffers kept by CreateDutData, so it sees no cams if
            // CreateDutData has not run.
            var camDataTable = ECamASTableEncoder.CreateTableBuffer(this.ecamDataBuffer);

            // Data_Type
            var dataType = new byte[] { 0x03, 0xFF };
            output.AddRange(dataType.ToArray());

            // content data check sum
            var dataCheckSum = CheckSum.To2ByteUShort(camDataTable.CommBuffer);
            var dataCheckSumBytes = BitConverter.GetBytes(dataCheckSum);
            output.AddRange(dataCheckSumBytes.Reverse());

            // content data length
            var length = camDataTable.CommBuffer.Length;
            var lenBytes = BitConverter.GetBytes(length);
            output.AddRange(lenBytes.Reverse());

            // add content data
            output.AddRange(camDataTable.CommBuffer);


            return output;
        }
        #endregion
    }
}
