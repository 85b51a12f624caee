/*
 * Imports address data from side files that share the path of an .isp project but use the
 * extensions .dvb, .wft and .dvl. Each reader skips a 128-byte header and reads a 4-byte count
 * checked by TryReadCount. It then decodes the block that follows into strings keyed by an address
 * kind (M, FR, D, C, HC, T) and passes that dictionary to the inherited LoadOldData. A missing
 * file or a failed count check loads nothing from that file.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Edit;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.DranoVel.Plc.Function.Programming
{
    public class PlcAddressEditManager : AddressEditManager
    {
        public PlcAddressEditManager(AddressManager addressManager) : base(addressManager)
        {
        }
        public override void LoadIspDvb(string oldFullPath)
        {
            // Replace removes every ".isp" in the path, so "proj.isp" becomes "proj.dvb".
            string oldPath = oldFullPath.Replace(".isp", "") + ".dvb";
            if (File.Exists(oldPath))
            {
                Dictionary<string, string[]> ds = new Dictionary<string, string[]>();
                int Header = 0;
                byte[] bData = System.IO.File.ReadAllBytes(oldPath);
                int index = 0;
                Header += 128;
                int type;
                if (!TryReadCount(bData, Header, out type))
                {
                    return;
                }
                string[] sDataM = new string[type * 8];
                Header += 4;
                // The loop reads one source byte per iteration, and the count check guarantees
                // that all type bytes lie inside the array. The result holds eight strings per
                // byte.
                for (int i = Header; i < (Header + type); i++)
                {
                    string[] st = new string[8];
                    for (int j = 0; j < 8; j++)
                    {
                        // Bit j is tested with the mask 2^j, lowest bit first, so the byte 0x05
                        // yields "1","0","1","0","0","0","0","0".
                        int k = System.Convert.ToInt32(System.Math.Pow(2, j));
                        st[j] = System.Convert.ToInt32((bData[i] & k) == k).ToString();
                    }
                    System.Array.ConstrainedCopy(st, 0, sDataM, index, 8);
                    index += 8;
                }
                ds.Add("M", sDataM);
                LoadOldData(ds);
            }
        }
        public override void LoadIspWft(string oldFullPath)
        {
            string oldPath = oldFullPath.Replace(".isp", "") + ".wft";
            if (File.Exists(oldPath))
            {
                int Header = 0;
                byte[] bData = File.ReadAllBytes(oldPath);
                Header += 128;
                int aa;
                if (!TryReadCount(bData, Header, out aa))
                {
                    return;
                }
                Header += 4;
                Dictionary<string, string[]> ds = new Dictionary<string, string[]>();
                // FR values are parsed with width argument 16, and Header is passed by ref to the
                // shared parser.
                ds.Add("FR", ParsingToStrArray(bData, aa, 16, ref Header));
                LoadOldData(ds);
            }
        }
        public override void LoadIspDvL(string oldFullPath)
        {
            Dictionary<string, string[]> ds = new Dictionary<string, string[]>();
            string oldPath = oldFullPath.Replace(".isp", "") + ".dvl";
            if (File.Exists(oldPath))
            {
                int Header = 0;
                byte[] bData = System.IO.File.ReadAllBytes(oldPath);
                Header += 128;
                int aa;
                if (!TryReadCount(bData, Header, out aa))
                {
                    return;
                }
                Header += 4;
                // Four blocks follow one another: D, C, HC and T. Each has its own count, which is
                // read from wherever Header points after the previous parse. HC is parsed with
                // width 32 and the others with 16. If any count check fails, the method returns
                // before LoadOldData, so blocks already parsed are dropped.
                ds.Add("D", ParsingToStrArray(bData, aa, 16, ref Header));
                int ab;
                if (!TryReadCount(bData, Header, out ab))
                {
                    return;
                }
                Header += 4;
                ds.Add("C", ParsingToStrArray(bData, ab, 16, ref Header));
                int dd;
                if (!TryReadCount(bData, Header, out dd))
                {
                    return;
                }
                Header += 4;
                ds.Add("HC", ParsingToStrArray(bData, dd, 32, ref Header));
                int ac;
                if (!TryReadCount(bData, Header, out ac))
                {
                    return;
                }
                Header += 4;
                ds.Add("T", ParsingToStrArray(bData, ac, 16, ref Header));
                LoadOldData(ds);
            }
        }

        /// <summary>
        /// Succeeds only when a full 4-byte count fits at offset and its value lies between zero
        /// and the number of bytes left after it. For example, a 140-byte array read at offset 128
        /// leaves 12 bytes, so counts from 0 to 8 pass.
        /// </summary>
        private static bool TryReadCount(byte[] data, int offset, out int count)
        {
            count = 0;
            if (data == null || offset < 0 || data.Length - offset < 4)
            {
                return false;
            }
            count = System.BitConverter.ToInt32(data, offset);
            return count >= 0 && count <= data.Length - offset - 4;
        }
    }
}
