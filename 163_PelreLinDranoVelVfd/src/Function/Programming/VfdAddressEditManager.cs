/*
 * Loads legacy address data from the .dvb and .dvl files stored beside a given .isp path, turns
 * their raw bytes into string arrays keyed by area letter, and hands that dictionary to the base
 * LoadOldData. The .dvb path expands each data byte into eight bit strings. The .dvl path reads
 * consecutive count-prefixed blocks through ParsingToStrArray, using one running offset. Both
 * paths skip a 128-byte header and do nothing when their file is absent.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Edit;
using System;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.DranoVel.Vfd.Function.Programming
{
    public class VfdAddressEditManager : AddressEditManager
    {
        public VfdAddressEditManager(AddressManager addressManager) : base(addressManager)
        { }

        /// <summary>
        /// Load Vfd Isp dvb file (Contact/Coil)
        /// </summary>
        /// <param name="oldFullPath"></param>
        public override void LoadIspDvb(string oldFullPath)
        {
            #region dvb to csv
            // Every ".isp" in the path is removed before ".dvb" is appended, so proj/a.isp becomes
            // proj/a.dvb.
            string filePathDvb = oldFullPath.Replace(".isp", "") + ".dvb";//file path
            if (File.Exists(filePathDvb))
            {
                Dictionary<string, string[]> ispValues = new Dictionary<string, string[]>();
                int ispDvbHeaderStart = 0;
                //read byte that header=128
                byte[] ispDvbHeaderAll = File.ReadAllBytes(filePathDvb);
                int index = 0;
                ispDvbHeaderStart = ispDvbHeaderStart + 128;  //Skip header 128

                int iVarCount = BitConverter.ToInt32(ispDvbHeaderAll, ispDvbHeaderStart);
                ispDvbHeaderStart = ispDvbHeaderStart + 4;
                // Rejects a negative count or one larger than the bytes left after the count, so
                // the byte loop below stays inside the array; the method then returns without
                // loading anything. A file shorter than 132 bytes makes the count read itself
                // throw.
                if (iVarCount < 0 || iVarCount > ispDvbHeaderAll.Length - ispDvbHeaderStart)
                {
                    return;
                }
                var iTempValD = new string[iVarCount * 8];
                // Walks iVarCount bytes starting right after the count; each byte yields eight
                // entries written at index, which grows by 8 per byte.
                for (int i = ispDvbHeaderStart; i < ispDvbHeaderStart + iVarCount; i++)
                {
                    string[] iTempByteValD = new string[8];
                    for (int j = 0; j < 8; j++)
                    {
                        // Bits are taken lowest first: byte 0x05 gives
                        // "1","0","1","0","0","0","0","0".
                        int tempD = Convert.ToInt32(Math.Pow(2, j));
                        iTempByteValD[j] = Convert.ToInt32((ispDvbHeaderAll[i] & tempD) == tempD).ToString();
                    }
                    Array.ConstrainedCopy(iTempByteValD, 0, iTempValD, index, 8);
                    index = index + 8;
                }

                ispValues.Add("M", iTempValD);

                base.LoadOldData(ispValues);
            };
            #endregion
        }

        /// <summary>
        /// Load Vfd Isp dvl file
        /// </summary>
        /// <param name="oldFullPath"></param>
        public override void LoadIspDvL(string oldFullPath)
        {
            #region Dvl To CSV
            Dictionary<string, string[]> ispValues = new Dictionary<string, string[]>();
            string filePath = oldFullPath.Replace(".isp", "") + ".dvl";

            if (File.Exists(filePath))
            {
                int ispDvbHeaderStart = 0;
                //read byte that header=128
                byte[] ispDvbHeaderAll = File.ReadAllBytes(filePath);
                ispDvbHeaderStart = ispDvbHeaderStart + 128;
                // Each block is a 4-byte count followed by data; the offset goes to
                // ParsingToStrArray by ref, so the next count is read from wherever that call
                // leaves it.
                int iDcount = BitConverter.ToInt32(ispDvbHeaderAll, ispDvbHeaderStart);
                ispDvbHeaderStart = ispDvbHeaderStart + 4;
                ispValues.Add("D", this.ParsingToStrArray(ispDvbHeaderAll, iDcount, 16, ref ispDvbHeaderStart));

                int iRcount = BitConverter.ToInt32(ispDvbHeaderAll, ispDvbHeaderStart);
                ispDvbHeaderStart = ispDvbHeaderStart + 4;
                ispValues.Add("C", this.ParsingToStrArray(ispDvbHeaderAll, iRcount, 16, ref ispDvbHeaderStart));

                int iLRcount = BitConverter.ToInt32(ispDvbHeaderAll, ispDvbHeaderStart);
                ispDvbHeaderStart = ispDvbHeaderStart + 4;
                // This 32-wide block's result is not kept, but the offset it updates by ref is
                // where the T count read below starts.
                this.ParsingToStrArray(ispDvbHeaderAll, iLRcount, 32, ref ispDvbHeaderStart);

                var iAcount = BitConverter.ToInt32(ispDvbHeaderAll, ispDvbHeaderStart);
                ispDvbHeaderStart = ispDvbHeaderStart + 4;
                ispValues.Add("T", this.ParsingToStrArray(ispDvbHeaderAll, iAcount, 16, ref ispDvbHeaderStart));

                base.LoadOldData(ispValues);
            };
            #endregion Dvl To CSV
        }
    }
}
