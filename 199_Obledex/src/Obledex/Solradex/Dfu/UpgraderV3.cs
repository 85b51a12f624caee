/*
 * Loads a V3 image through the same steps: Triple DES decryption of the XML under key name V3, an
 * extension and version check, then conversion of the root's child nodes into boot arrays, sector
 * indexes, stamp addresses and FPGA image lists held in inherited fields. It returns a 32-bit code
 * from the MD5 of the decrypted document. It accepts Version 1.0 and 2.0, reads the device id from
 * the CPU1 node and has no cases for 28388 nodes or DSP types.
 */
using Obledex.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Obledex.Solradex.Dfu
{
    public class UpgraderV3 : UpgraderB3
    {
        #region Constructor
        public override string OpenFileFilter
        {
            // Filter for the open dialog; it offers only *.v33, the extension LoadImgFile accepts.
            get { return "V3 img files (*.v33)|*.v33;"; }
        }
        public override string Name
        {
            get { return "V3"; }
        }
        #endregion

        public override UInt32 LoadImgFile(string filePath)
        {
            /* load and decrypt img file */
            imgFile = new XmlDocument();
            imgFile.Load(filePath);
            TripleDESCryptoServiceProvider tripleDESCrypto = new TripleDESCryptoServiceProvider();
            tripleDESCrypto.Key = imgDecryptedKey;
            EncryptedXml eXml = new EncryptedXml(imgFile);
            // The key name V3 must match the key name used by the encrypted elements. Decryption
            // happens in place in imgFile, before the extension and version are checked.
            eXml.AddKeyNameMapping("V3", tripleDESCrypto);
            eXml.DecryptDocument();

            TiBootText tiBootText;
            List<StartEndSector> sectors;
            /* parse img file */
            if ((Path.GetExtension(filePath).ToUpper() == ".V33") &&
                (imgFile.FirstChild.Attributes["Version"].Value == "1.0" ||
                 imgFile.FirstChild.Attributes["Version"].Value == "2.0"))
            {
                // Version 2.0 sets the series to B3 and 1.0 sets it to NA; any other version has
                // already been rejected by the check above.
                if (imgFile.FirstChild.Attributes["Version"].Value == "2.0")
                    imgSeries = "B3";
                else
                    imgSeries = "NA";
                imgDfuArchitecture = DfuArchitecture._2DFU;
                // Drops a two-character prefix and parses the rest as hex, so "0x100000" becomes
                // 1048576.
                fpgaZoneSize = uint.Parse(imgFile.FirstChild.Attributes["FpgaZoneSize"].Value.ToString().Substring(2), System.Globalization.NumberStyles.HexNumber);
                // The device id comes from the data of the CPU1 node: the 8 word characters after
                // a fixed marker. A failed match aborts the load.
                string imgDeviceIdText = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1").InnerText);
                //if the device id does not exist, stop upgrading
                if (!IntelHexHelper.GetInt16FromTiBootText(imgDeviceIdText, @"(?<=01000800FC1F)\w{8}", ref imgDeviceId))
                {
                    throw (new DfuException(string.Format("Device Id in the img file does not exist.")));
                }
            }
            else
            {
                throw (new DfuException("This version of this file is not compatible with the version of tool, please upgrade tool."));
            }
            // Cleared so a reload does not add to the previous file's FPGA images.
            fpgaFromImgList.Clear();
            fpgaWithCommEncryptedList.Clear();

            tiBootText = new TiBootText();
            foreach (XmlNode nodeIter in imgFile.FirstChild.ChildNodes)
            {
                switch (nodeIter.Name)
                {
                    case "CPU1_LOADER":
                        tiBootText.Parse(nodeIter.InnerText, false);
                        cpu1Loader = CreateTiBootDataArray(tiBootText, null);
                        break;
                    case "CPU2_LOADER":
                        tiBootText.Parse(nodeIter.InnerText, false);
                        cpu2LoaderWithCommEncrypted = CreateTiBootDataArray(tiBootText, null);
                        EncryptDataArray(ref cpu2LoaderWithCommEncrypted);
                        break;

                    // Each stamp address takes only the start of the first range parsed from its
                    // attribute.
                    case "CPU1":
                        tiBootText.Parse(nodeIter.InnerText, true);
                        SectorParser.Parse(nodeIter.Attributes["DFU1"].Value, out sectors);
                        dfu1SectorIndex = SectorParser.Index;
                        dfu1SectorLength = SectorParser.Length;
                        dfu1WithCommEncrypted = CreateTiBootDataArray(tiBootText, sectors);
                        EncryptDataArray(ref dfu1WithCommEncrypted);
                        SectorParser.Parse(nodeIter.Attributes["FW"].Value, out sectors);
                        cpu1SectorIndex = SectorParser.Index;
                        cpu1SectorLength = SectorParser.Length;
                        cpu1WithCommEncrypted = CreateTiBootDataArray(tiBootText, sectors);
                        EncryptDataArray(ref cpu1WithCommEncrypted);
                        SectorParser.Parse(nodeIter.Attributes["FW_STAMP"].Value, out sectors);
                        cpu1StampAddr = sectors[0].StartAddress;
                        SectorParser.Parse(nodeIter.Attributes["CPU2_STAMP"].Value, out sectors);
                        cpu2StampAddr = sectors[0].StartAddress;
                        SectorParser.Parse(nodeIter.Attributes["FPGA_STAMP"].Value, out sectors);
                        fpgaStampAddr = sectors[0].StartAddress;
                        break;
                    case "CPU2":
                        tiBootText.Parse(nodeIter.InnerText, true);
                        cpu2WithCommEncrypted = CreateTiBootDataArray(tiBootText, null);
                        EncryptDataArray(ref cpu2WithCommEncrypted);
                        break;

                    default:
                        // Any other element whose name contains FPGA is treated as an FPGA image;
                        // other unmatched nodes are skipped.
                        if (nodeIter.Name.Contains("FPGA"))
                        {
                            byte[] imgFpgaReverseData = IntelHexHelper.ConvertDataZoneToByteArray(nodeIter.InnerText);
                            byte revData = 0x00;
                            // Reverses the bit order of each byte: 0x03 becomes 0x30 after the
                            // nibble swap, 0xC0 after the pair swap, and stays 0xC0 after the
                            // single-bit swap.
                            for (int i = 0; i < imgFpgaReverseData.Length; i++)
                            {
                                revData = (byte)(((imgFpgaReverseData[i] >> 4) | (imgFpgaReverseData[i] & 0xF) << 4) & 0xFF);
                                revData = (byte)((((revData) & 0xCC) >> 2 | ((revData) & 0x33) << 2) & 0xFF);
                                revData = (byte)((((revData) & 0xAA) >> 1 | ((revData) & 0x55) << 1) & 0xFF);

                                imgFpgaReverseData[i] = revData;
                            }

                            fpgaFromImgList.Add(imgFpgaReverseData);
                            // The clone gives fpgaWithCommEncryptedList its own array, apart from
                            // the one in fpgaFromImgList.
                            byte[] cloneData = (byte[])imgFpgaReverseData.Clone();
                            EncryptDataArray(ref cloneData);
                            fpgaWithCommEncryptedList.Add(cloneData);

                        }
                        break;
                }
            }
            // Hashes the decrypted document as saved to memory. Position is reset to 0 so that
            // ComputeHash reads the stream from its start.
            MemoryStream imgStream = new MemoryStream();
            imgFile.Save(imgStream);
            imgStream.Position = 0;
            MD5 md5CryptoService = MD5.Create();
            byte[] imgHash = md5CryptoService.ComputeHash(imgStream);
            UInt32 imgHashCode = 0;
            // Adds the digest's four little-endian 32-bit words into the returned code.
            for (int i = 0; i < 16; i += 4)
            {
                imgHashCode += (UInt32)(imgHash[i] + (imgHash[i + 1] << 8) + (imgHash[i + 2] << 16) + (imgHash[i + 3] << 24));
            }
            return imgHashCode;
        }
    }
}
