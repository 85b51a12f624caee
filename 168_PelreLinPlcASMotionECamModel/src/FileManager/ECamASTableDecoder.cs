/*
 * Parses a cam table buffer into one entry per cam, each holding its id, raw data checksum and
 * name.
 */
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using System.Linq;
using System.Collections.Generic;

namespace PelreLin.Plc.AS.Motion.ECam.Model.FileManager
{
    internal static class ECamASTableDecoder
    {
        internal static List<ECamVarTableAS> RestoreTableBuffer(byte[] tableBuffer)
        {
            // Null input gives null, not an empty list.
            if (tableBuffer == null)
            {
                return null;
            }

            //  01 Information Table
            var arrData = new byte[2];
            var arrChkSum = new byte[4];
            var outData = new List<ECamVarTableAS>();

            //  02 Check ECam Count

            var startpos = 2;
            // The cam count is a big-endian ushort at bytes 2 and 3.
            System.Buffer.BlockCopy(tableBuffer, startpos, arrData, 0, 2);
            var uiECamDataCnt = System.BitConverter.ToUInt16(arrData.Reverse().ToArray(), 0);

            //  03 Read DutInfo

            startpos = 14;
            // Entries start at byte 14 and are 38 bytes each (2 for the id, 4 for the checksum, 32
            // for the name), so entry i begins at 14 + 38 * i; the second entry, for example,
            // starts at 52. A buffer shorter than the count implies makes BlockCopy throw.
            var movepos = 38;

            for (var i = 0; i < uiECamDataCnt; i++)
            {
                //  01 Read ECamInfo
                ECamVarTableAS tempECamInfo = new ECamVarTableAS();

                var index = startpos;
                System.Buffer.BlockCopy(tableBuffer, index, arrData, 0, 2);
                tempECamInfo.ECamId = System.BitConverter.ToUInt16(arrData.Reverse().ToArray(), 0);

                index = startpos + 2;
                System.Buffer.BlockCopy(tableBuffer, index, arrChkSum, 0, 4);
                tempECamInfo.RawDataCheckSum = System.BitConverter.ToUInt32(arrChkSum.Reverse().ToArray(), 0);
                
                var arr = new byte[32];
                index = startpos + 6;
                System.Buffer.BlockCopy(tableBuffer, index, arr, 0, arr.Length);
                // Trailing NUL padding is trimmed from the name.
                tempECamInfo.ECamName = System.Text.Encoding.UTF8.GetString(arr).TrimEnd('\0');


                outData.Add(tempECamInfo);

                startpos += movepos;
            }

            return outData;
        }


    }
}
