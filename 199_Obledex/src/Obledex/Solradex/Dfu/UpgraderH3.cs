/*
 * Loads an H3 image: the XML file is decrypted with Triple DES and checked for extension and
 * version. Each child node of the root is then turned into boot data arrays, sector indexes, stamp
 * addresses and FPGA images, all held in inherited fields. The method returns a 32-bit code taken
 * from the MD5 of the decrypted document. ProgramFpga reads fpgaWithCommEncryptedList,
 * fpgaZoneSize and the DSP type fields set here, so LoadImgFile must run before it. Firmware and
 * FPGA arrays pass through EncryptDataArray before they are stored, while the CPU1 loaders are
 * stored as parsed.
 */
using Obledex.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Windows.Forms;
using System.Xml;

namespace Obledex.Solradex.Dfu
{
    public class UpgraderH3 : UpgraderA3
    { 
        #region Constructor
        public override string OpenFileFilter
        {
            // Filter in description|pattern form for the open dialog; it offers only *.h36, the
            // one extension LoadImgFile accepts.
            get { return "H3 img files (*.h36)|*.h36;"; }
        }
        public override string Name
        {
            get { return "H3"; }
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
            // The key name H3 must match the key name used by the file's encrypted elements, or
            // DecryptDocument cannot find this key. Decryption replaces the encrypted elements
            // inside imgFile, so all later reads and the final hash see the plaintext.
            eXml.AddKeyNameMapping("H3", tripleDESCrypto);
            eXml.DecryptDocument();

            TiBootText tiBootText;
            List<StartEndSector> sectors;
            /* parse img file */
            if ((Path.GetExtension(filePath).ToUpper() == ".H36") &&
                (imgFile.FirstChild.Attributes["Version"].Value == "2.0"))
            {
                // Reached only for a .h36 file (compared in upper case) whose root Version is 2.0;
                // other files throw the DfuException below, after the file has already been loaded
                // and decrypted.
                imgSeries = "H3";
                try
                {
                    // If the root has no DfuModel_2838x attribute, the indexer gives null and
                    // reading Value throws, so the catch sets both DSP types to 0. A present
                    // attribute with any other value leaves both fields as they were.
                    if (   ( imgFile.FirstChild.Attributes["DfuModel_2838x"].Value  == "H3_E_28388D" ) ||
                           ( imgFile.FirstChild.Attributes["DfuModel_2838x"].Value  == "H3D_E_28388D" ))
                    {
                        multiDSPType = 1;
                        driveDSPType = 0;
                    }
                }
                catch
                {
                    multiDSPType = 0;
                    driveDSPType = 0;
                }
                imgDfuArchitecture = DfuArchitecture._2DFU;
                // Substring(2) drops a two-character prefix before the hex parse, so "0x100000"
                // becomes 1048576. ProgramFpga uses this value as the spacing between FPGA images.
                fpgaZoneSize = UInt32.Parse(imgFile.FirstChild.Attributes["FpgaZoneSize"].Value.ToString().Substring(2), System.Globalization.NumberStyles.HexNumber);
                // The device id comes from the data of the CPU1_28388 node. The regex takes the 8
                // word characters that follow a fixed marker, and a failed match aborts the load.
                string cpu1DeviceId = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1_28388").InnerText);
                //if the device id does not exist, stop upgrading
                if (!IntelHexHelper.GetInt16FromTiBootText(cpu1DeviceId, @"(?<=01000800FC1F)\w{8}", ref imgDeviceId))
                {
                    throw (new DfuException(string.Format("Device Id in the img file does not exist.")));
                }
            }
            else
            {
                throw(new DfuException("This version of this file is not compatible with the version of tool, please upgrade tool."));
            }
            // Cleared so that a second load does not append to the previous file's FPGA images;
            // list order then follows the order of the FPGA nodes in the document.
            fpgaFromImgList.Clear();
            fpgaWithCommEncryptedList.Clear();
           
           

            // One TiBootText instance is reused, and each case parses its own node's text just
            // before building an array from it.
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

                    // CPU1 and CPU1_28388 both write the dfu1 and cpu1 sector fields and all three
                    // stamp addresses, so whichever node comes later in the document decides them.
                    // Each stamp takes only the start of the first parsed range.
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

                    case "CPU1_LOADER_28388":
                        tiBootText.Parse(nodeIter.InnerText, false);
                        cpu1Loader_28388 = CreateTiBootDataArray(tiBootText, null);
                        break;
                    case "CPU2_LOADER_28388":
                        tiBootText.Parse(nodeIter.InnerText, false);
                        cpu2LoaderWithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, null);
                        EncryptDataArray(ref cpu2LoaderWithCommEncrypted_28388);
                        break;

                    case "CPU1_28388":
                        if (imgDfuArchitecture == DfuArchitecture._2DFU)
                        {
                            tiBootText.Parse(nodeIter.InnerText, true);
                            SectorParser.Parse(nodeIter.Attributes["DFU1"].Value, out sectors);
                            dfu1SectorIndex = SectorParser.Index;
                            dfu1SectorLength = SectorParser.Length;
                            dfu1WithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, sectors);
                            EncryptDataArray(ref dfu1WithCommEncrypted_28388);
                            SectorParser.Parse(nodeIter.Attributes["FW"].Value, out sectors);
                            cpu1SectorIndex = SectorParser.Index;
                            cpu1SectorLength = SectorParser.Length;
                            cpu1WithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, sectors);
                            EncryptDataArray(ref cpu1WithCommEncrypted_28388);
                            SectorParser.Parse(nodeIter.Attributes["FW_STAMP"].Value, out sectors);
                            cpu1StampAddr = sectors[0].StartAddress;
                            SectorParser.Parse(nodeIter.Attributes["CPU2_STAMP"].Value, out sectors);
                            cpu2StampAddr = sectors[0].StartAddress;
                            SectorParser.Parse(nodeIter.Attributes["FPGA_STAMP"].Value, out sectors);
                            fpgaStampAddr = sectors[0].StartAddress;
                        }
                        else
                        {
                            // Fixed layout used when the architecture is not _2DFU: the firmware
                            // range is 0x80000-0xBFFFB, and the stamps sit 4, 8 and 12 bytes below
                            // 0xC0000, at 0xBFFFC, 0xBFFF8 and 0xBFFF4.
                            cpu1SectorIndex = 0;
                            cpu1SectorLength = 14;
                            tiBootText.Parse(nodeIter.InnerText, true);
                            SectorParser.Parse("0x80000-0xBFFFB", out sectors);
                            cpu1WithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, sectors);
                            EncryptDataArray(ref cpu1WithCommEncrypted_28388);
                            cpu1StampAddr = 0xC0000 - 4;
                            cpu2StampAddr = 0xC0000 - 8;
                            fpgaStampAddr = 0xC0000 - 12;
                        }
                        break;
                    case "CPU2_28388":
                        tiBootText.Parse(nodeIter.InnerText, true);
                        cpu2WithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, null);
                        EncryptDataArray(ref cpu2WithCommEncrypted_28388);
                        break;
                    default:
                        // Any other element whose name contains FPGA is treated as an FPGA image;
                        // nodes that match no case are skipped.
                        if (nodeIter.Name.Contains("FPGA"))
                        {
                            byte[] imgFpgaReverseData = IntelHexHelper.ConvertDataZoneToByteArray(nodeIter.InnerText);
                            byte revData = 0x00;
                            // Reverses the bit order of each byte in three swaps: nibbles, then
                            // bit pairs, then single bits. For 0x01 the steps give 0x10, then
                            // 0x40, then 0x80.
                            for (int i = 0; i < imgFpgaReverseData.Length; i++)
                            {
                                revData = (byte)(((imgFpgaReverseData[i] >> 4) | (imgFpgaReverseData[i] & 0xF) << 4) & 0xFF);
                                revData = (byte)((((revData) & 0xCC) >> 2 | ((revData) & 0x33) << 2) & 0xFF);
                                revData = (byte)((((revData) & 0xAA) >> 1 | ((revData) & 0x55) << 1) & 0xFF);

                                imgFpgaReverseData[i] = revData;
                            }

                            fpgaFromImgList.Add(imgFpgaReverseData);
                            // The clone keeps the array in fpgaFromImgList separate from the one
                            // passed by ref to EncryptDataArray, so the two lists never share an
                            // array.
                            byte[] cloneData = (byte[])imgFpgaReverseData.Clone();
                            EncryptDataArray(ref cloneData);
                            fpgaWithCommEncryptedList.Add(cloneData);
                        }
                        break;
                }
            }
            // Saves the decrypted document to memory. Position is reset because Save leaves the
            // stream at its end, and ComputeHash reads from the current position.
            MemoryStream imgStream = new MemoryStream();
            imgFile.Save(imgStream);
            imgStream.Position = 0;
            MD5 md5CryptoService = MD5.Create();
            byte[] imgHash = md5CryptoService.ComputeHash(imgStream);
            UInt32 imgHashCode = 0;
            // Folds the 16-byte digest into one value by adding four little-endian 32-bit words.
            // For example, bytes 01 00 00 00 give 1 for the first word.
            for (int i = 0; i < 16; i += 4)
            {
                imgHashCode += (UInt32)(imgHash[i] + (imgHash[i + 1] << 8) + (imgHash[i + 2] << 16) + (imgHash[i + 3] << 24));
            }
            return imgHashCode;
        }

        /// <summary>
        /// Sends each selected FPGA image to the device in turn: erase, write, send and CRC check
        /// at the image's zone address. After the last image it enters CPU1 mode and writes the
        /// stamp when stampAddr is non-zero.
        /// </summary>
        public override void ProgramFpga(uint stampAddr)
        {
            UInt16 chkFpga = 1;
            chkFpga = ChkFPGAType();

            //auto DFU come into a program cmd firstly
            byte[] responseData = SetAction(DfuCmd.Fpga);
            int startIndex = 0;
            // endIndex drops to 0 only when the multi and drive DSP types are both 1. When
            // multiDSPType is 0 and NewfpgaZoneSize is non-zero, the fpgaZoneSize field is
            // overwritten and keeps that value until the next LoadImgFile reads it from the file
            // again.
            int endIndex = 1;
            /* if one DSP mode(M only mode) then chg endIndex */
            if ((multiDSPType == 1) && (driveDSPType == 1))
            {
                endIndex = 0;   
            }
            else if ((multiDSPType == 0) && (NewfpgaZoneSize != 0))
            {
                /* one M = one D  if Write FPGA must chg to 1M2D type */
                fpgaZoneSize = NewfpgaZoneSize;
            }

            // With multiDSPType 1, every image in the list is written. Otherwise at most endIndex
            // + 1 images are written, so three images with endIndex 1 write only images 0 and 1.
            int writeLength = fpgaWithCommEncryptedList.Count;

            if (multiDSPType == 1)
            { 
                writeLength = fpgaWithCommEncryptedList.Count;
            }
            else
            {
                writeLength = Math.Min(endIndex + 1, fpgaWithCommEncryptedList.Count);
            }
            for (int i = startIndex; i < writeLength; i++)
            {
                ProgressItemName = string.Format("fpga{0}", i);

                // The erase and write commands each take the address and then the length, each
                // split into a high and a low 16-bit word; the erase call expects a 2-word
                // response.
                UInt32 programLength = (UInt32)(fpgaWithCommEncryptedList[i].Length);
                // Images sit one zone apart: with a zone size of 0x100000, image 1 starts at
                // 0x100000.
                UInt32 programAddr = (UInt32)((i - startIndex) * fpgaZoneSize);

                /* short (16bit)  LSW MSW */
                SetActionWithRecvLength(DfuCmd.Program_Erase, 2/*Response Length*/, 350, new UInt16[] {
                    (UInt16)((programAddr >> 16) & 0xFFFF), (UInt16)(programAddr & 0xFFFF),
                    (UInt16)((programLength >> 16) & 0xFFFF  ), (UInt16)(programLength & 0xFFFF   )});
                SetAction(DfuCmd.Program_Write, new UInt16[] {
                    (UInt16)((programAddr >> 16) & 0xFFFF), (UInt16)(programAddr & 0xFFFF),
                    (UInt16)((programLength >> 16) & 0xFFFF  ), (UInt16)(programLength & 0xFFFF   )});
                SendLargeDataWithAck(fpgaWithCommEncryptedList[i], 0x40);

                // The CRC of the sent data is checked for each image before the next image starts.
                CompareCrcOfLargeData(fpgaWithCommEncryptedList[i]);
                // After the first image only, the device leaves program mode, receives EnablePanel
                // and re-enters FPGA mode before the later images are sent.
                if (i == startIndex)
                {
                    SetAction(DfuCmd.Program_Exit);
                    SetAction(DfuCmd.EnablePanel);
                    SetAction(DfuCmd.Fpga);
                }
            }
            SetAction(DfuCmd.Program_Exit);
            SetAction(DfuCmd.Cpu1);
            // The stamp command sends the address low word first, then the high word, then 1. With
            // stampAddr 0 no stamp is written, but CPU1 mode is still entered and exited.
            if (stampAddr != 0)
                SetAction(DfuCmd.Program_Stamp, new UInt16[] { 
                    (UInt16)(stampAddr & 0xFFFF), (UInt16)((stampAddr >> 16) & 0xFFFF), 1
                });
            SetAction(DfuCmd.Program_Exit);
        }
    }
}
