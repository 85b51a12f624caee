/*
 * Turns the manager's cams into PLC transfer packets. Every packet has the same layout: two
 * function-code bytes, a big-endian checksum of the body, a big-endian 4-byte body length, then
 * the body. CreateDutData emits one such packet per cam, with the cam's encoded data as the body.
 * CreateDutTableData emits a single packet whose body is the cam table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Plc.WJ.Motion.ECam.Model
{
    /// <summary>
    /// 凸輪表檔案轉出轉換器
    /// </summary>
    class FileWriterWJ : FileWriter
    {
        public FileWriterWJ(ECamManagerWJ manager) : base(manager)
        {
        }

        /// <summary>
        /// Packets are appended back to back in the order GetECamDatas yields the cams, so an empty
        /// cam list gives an empty result.
        /// </summary>
        protected override List<byte> CreateDutData()
        {
            List<byte> bytes = new List<byte>();

            foreach (IECamData cam in _Manager.GetECamDatas())
            {
                ECamDataWJCommEncoder pEncoder = new ECamDataWJCommEncoder(cam as ECamDataWJ);
                byte[] raw_data = pEncoder.CreateCommunicationDataFromObject();

                //建立傳輸資料的header
                byte[] fun_type = { 0x03, 0x00 };
                // TryParse leaves 0 when the id is outside 0 to 255, so id 5 gives 03 05 but id
                // 300 gives 03 00.
                byte.TryParse(cam.Id.Value.ToString(), out fun_type[1]);

                bytes.AddRange(fun_type.ToArray());
                //將資料做CheckSum
                ushort crc_sum = CheckSum.To2ByteUShort(raw_data);
                // On a little-endian machine, reversing the BitConverter bytes puts the checksum
                // in big-endian order.
                bytes.AddRange(BitConverter.GetBytes(crc_sum).Reverse());

                int bufferLength = raw_data.Length;
                // A 4200-byte body, for example, is written as 00 00 10 68.
                bytes.AddRange(BitConverter.GetBytes(bufferLength).Reverse());
                bytes.AddRange(raw_data);
            }

            return bytes;
        }

        protected override List<byte> CreateDutTableData()
        {
            List<byte> bytes = new List<byte>();
            IEnumerable<IECamData> cams = _Manager.GetECamDatas();

            //1.) 每ㄧ檔案座標點陣數量及Checksum分配
            byte[] tableData = new byte[8 + (cams.Count() * 44)];
            byte[] data = null;
            int offset = 8;

            //2.) 依序轉換每ㄧ座標點陣值為PLC端格式
            foreach (IECamData item in cams)
            {
                ECamDataWJ cam = item as ECamDataWJ;

                //3.) 要填入的值
                data = BitConverter.GetBytes((ushort)cam.Id.Value).Reverse().ToArray(); //Cam ID
                Buffer.BlockCopy(data, 0, tableData, offset, data.Length);

                data = BitConverter.GetBytes((ushort)0).Reverse().ToArray(); //16bit DataChangeFlag, Zero=NoChange, One=HasChange
                Buffer.BlockCopy(data, 0, tableData, offset + 2, data.Length);

                data = BitConverter.GetBytes(cam.HeaderCheckSum).Reverse().ToArray(); //HeaderCheckSum
                Buffer.BlockCopy(data, 0, tableData, offset + 4, data.Length);

                data = BitConverter.GetBytes(cam.RawDataCheck).Reverse().ToArray(); //RawDataCheckSum
                Buffer.BlockCopy(data, 0, tableData, offset + 8, data.Length);

                // The name bytes use the system default code page and are cut to the 32 bytes
                // left in the slot.
                data = Encoding.Default.GetBytes(cam.IdentifierName.RString); //Cam Name
                // A 40-byte name keeps only its first 32 bytes. A 10-byte name leaves the
                // remaining 22 bytes of the slot zero.
                Buffer.BlockCopy(data, 0, tableData, offset + 12, Math.Min(data.Length, 44 - 12));

                offset += 44;
            }

            //4.) 建立ㄧ封包與只有ECamTable資料的片段
            byte[] fun_type = { 0x03, 0xFF }; 
            // 0xFF takes the place of the cam id that per-cam packets carry in this byte.
            bytes.AddRange(fun_type.ToArray());

            //將資料做CheckSum
            ushort crc_sum = CheckSum.To2ByteUShort(tableData);
            bytes.AddRange(BitConverter.GetBytes(crc_sum).Reverse());

            // With no cams the body is just the 8 zero header bytes, so the length written is 8.
            int bufferLength = tableData.Length; 
            bytes.AddRange(BitConverter.GetBytes(bufferLength).Reverse());
            bytes.AddRange(tableData);

            return bytes;
        }
    }
}
