/*
 * Loads an encrypted XML firmware image for B3 drives and runs the upgrade and verify sequences
 * through DfuComm. LoadImgFile decrypts the document, checks its extension and version, and reads
 * the DSP flags, FPGA settings and device id. It then turns each section into boot data arrays
 * with communication-encrypted copies and returns a checksum derived from MD5. StartUpgrade picks
 * between a short-pin path, which boots a loader over the serial link first, and an online path
 * that steps the drive through its DFU states; both end in ProgramAll. The arrays and flags that
 * LoadImgFile fills are what those later calls read, so it has to run before them.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Schema;
using Obledex.IO;
using System.Collections.Generic;

namespace Obledex.Solradex.Dfu
{
    public class UpgraderB3 : UpgraderA3
    {
        /* Public Objects */
        public override string OpenFileFilter
        {
            get
            {
                return "B3 img files (*.b36) | *.b36";
            }
        }
        public override string Name
        {
            get
            {
                return "B3";
            }
        }
        public UpgraderB3()
        {
            randomArray = CreateCommEncryptedKey();
        }
        /* Private Objects */
        private void UpgradeAtOnline()
        {
            ProgressItemName = "identify state ...";
            // Each pass trims DetailText back to previousLineOffset, which drops the text appended
            // after that offset by the previous pass.
            DetailText = DetailText.Remove(previousLineOffset);
            // Recursive state walk: Online and _2DFU_1 each do their step, then call this method
            // again to re-read the state. Only _2DFU_2 reaches ProgramAll, so a drive that stays
            // in one of the other two states keeps recursing.
            switch (GetDriverState())
            {
                case (DriverState.Online):
                    {
                        // Parameter group 0x03, index 0x00 (address 0x0300) is read while Station
                        // is still 0xFF. Its low byte becomes the station used by every later
                        // frame.
                        Comm.Station = (byte)(Comm.ReadPara(0x03, 0x00) & 0xFF);
                        RequestSwitchToDfu2();
                        UpgradeAtOnline();
                        return;
                    }
                case (DriverState._2DFU_1):
                    {
                        ProgressItemName = "boot loader";
                        // The 28388 loader is sent only when both flags are 1. multiDSPType 0 with
                        // driveDSPType 1 is rejected, and every other combination gets cpu1Loader.
                        if (multiDSPType == 1)
                        {
                            if (driveDSPType == 1)
                            {
                                SendLargeDataWithoutAck(cpu1Loader_28388);
                            }
                            else
                            {
                                SendLargeDataWithoutAck(cpu1Loader);
                            }
                        }
                        else
                        {
                            if (driveDSPType == 1)
                            {
                                throw new DfuException("This version of this firmware is not compatible with the version of tool, please upgrade tool.");
                            }
                            else
                            {
                                SendLargeDataWithoutAck(cpu1Loader);
                            }
                        }
                        // Once the loader has been sent, USB is enumerated and opened, and the
                        // recursive call reads the state again.
                        EnumrateAndOpenAsdaUsb();
                        UpgradeAtOnline();
                        return;
                    }
                case (DriverState._2DFU_2):
                    break;
                case (DriverState._HANG):
                    {
                        throw new DfuException("Please reboot the drive, and replug the communication cable as well. \n After that, please update the firmware again.");
                    }
                default:
                    throw new DfuException("This version of this firmware is not compatible with the version of tool, please upgrade tool.");
            }
            // The online path passes an empty callback, so DFU1 is not programmed here, unlike on
            // the short-pin path.
            ProgramAll(delegate(DfuInfo devDfuInfo) { });
        }

        private void UpgradeAtShortPin()
        {
            // Model "E" skips the serial boot reconfiguration here and later opens USB instead of
            // swapping the serial connector.
            if (modelDictionary[imgDeviceId].Name != "E")
                ChangeToTiSciBootSetting();
            ProgressItemName = "boot loader";
            // Unlike the online path, multiDSPType 0 always gets cpu1Loader, whatever value
            // driveDSPType holds.
            if (multiDSPType == 1)
            {
                if (driveDSPType == 1)
                {
                    SendLargeDataWithoutAck(cpu1Loader_28388);
                }
                else
                {
                    SendLargeDataWithoutAck(cpu1Loader);
                }
            }
            else
                SendLargeDataWithoutAck(cpu1Loader);
            
            ProgressItemName = "loading";
            ProgressValue = 77;
            
            if (modelDictionary[imgDeviceId].Name != "E")
            {
                AppendLineToDetailText(">> ASDA-Usb Enumeration");
                //Uninitialize the serial port in MCUSCI Mode.
                DfuComm _Comm = new DfuComm(Comm);
                Comm.Connector = null;
                //Initialize the serial port in ASDA-Usb Mode.
                Comm.SetConnector(DfuConnectorType.Comport);
                _Comm.Close();
                AppendLineToDetailText("<< Pass");
                AppendLineToDetailText("");
            }
            else
            {
                EnumrateAndOpenAsdaUsb();
            }
            // The returned state is not used, but the call is still made before ProgramAll.
            GetDriverState();
            // The callback programs the DFU1 sectors from the encrypted CPU1 data, using the
            // sector index and length that LoadImgFile recorded.
            ProgramAll(delegate(DfuInfo devDfuInfo)
            {
                ProgressItemName = "dfu1";
                //Program DFU1
                ProgramCpu1(dfu1SectorIndex, dfu1SectorLength, dfu1WithCommEncrypted);
            });
        }

        private void ChangeToTiSciBootSetting()
        {
            //Set ASDA back to TiSciBoot.
            Comm.Close();
            // Baud rate and stop bits change only for serial connectors, and only while the port
            // is closed, so the reopened port uses the new settings.
            if (Comm.Connector is Communication.Connector.ISerial)
            {
                (Comm.Connector as Communication.Connector.ISerial).BaudRate = 38400;
                (Comm.Connector as Communication.Connector.ISerial).StopBits = System.IO.Ports.StopBits.One;
            }
            Comm.Open();
            // A single fixed byte is sent through the acknowledged send once the port has
            // reopened.
            SendLargeDataWithAck(new byte[] { 0x41 }, 64);
            
        }
        /* Public Methods */
        public override bool IsImgModelMatch(string model)
        {
            // Images are never matched by model string; this override returns false for every
            // input.
            return false;
        }
        public override uint LoadImgFile(string filePath)
        {
            imgFile = new XmlDocument();
            imgFile.Load(filePath);
#region Decrypt
            // The 3DES key, registered under the key name "B3", decrypts the EncryptedData
            // elements that refer to that name, replacing them inside imgFile.
            TripleDESCryptoServiceProvider pCryptoServiceProvider = new TripleDESCryptoServiceProvider();
            pCryptoServiceProvider.Key = imgDecryptedKey;
            EncryptedXml pEncryptedXml = new EncryptedXml(imgFile);
            pEncryptedXml.AddKeyNameMapping("B3", pCryptoServiceProvider);
            pEncryptedXml.DecryptDocument();
#endregion
#region Verify
            // The extension check is case-insensitive through ToUpper. Only versions 1.0, 1.1 and
            // 2.0 pass; anything else throws.
            if ((Path.GetExtension(filePath).ToUpper() == ".B33" || Path.GetExtension(filePath).ToUpper() == ".B36")
                && (imgFile.FirstChild.Attributes["Version"].Value == "1.0" || imgFile.FirstChild.Attributes["Version"].Value == "2.0" || imgFile.FirstChild.Attributes["Version"].Value == "1.1" ))
            {
                // Version 2.0 sets the series to B3, while 1.0 and 1.1 set it to NA.
                if(imgFile.FirstChild.Attributes["Version"].Value == "2.0")
                    imgSeries = "B3";
                else
                    imgSeries = "NA";

                // If the DfuModel_2838x attribute is missing, the indexer returns null and .Value
                // throws, which lands in the catch and clears both flags. If the attribute is
                // present with another value, neither field changes.
                try
                {
                    if (imgFile.FirstChild.Attributes["DfuModel_2838x"].Value == "B3_E_28388D")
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
                
                if (Path.GetExtension(filePath).ToUpper() == ".B36")
                {
                    // Only .B36 files read FpgaType, parsed as hex; for .B33 files imgFPGAType
                    // keeps its earlier value.
                    imgFPGAType = UInt32.Parse(imgFile.FirstChild.Attributes["FpgaType"].Value.ToString(), System.Globalization.NumberStyles.HexNumber);
                }
                
                imgDfuArchitecture = DfuArchitecture._2DFU;
                // The first two characters are dropped before hex parsing, so "0x20000" would give
                // a zone size of 131072.
                fpgaZoneSize = UInt32.Parse(imgFile.FirstChild.Attributes["FpgaZoneSize"].Value.ToString().Substring(2), System.Globalization.NumberStyles.HexNumber);
                string signature = IntelHexHelper.GetDataOnly(imgFile.SelectSingleNode("ImgFile/CPU1").InnerText);
                // The device id comes from the eight characters that follow a fixed marker in the
                // CPU1 data text; if there is no match, the load throws.
                if (IntelHexHelper.GetInt16FromTiBootText(signature, "(?<=01000800FC1F)\\w{8}", ref imgDeviceId) == false)
                    throw new DfuException(String.Format("Device Id in the img file does not exist."));
            }
            else
            {
                throw new DfuException("This version of this file is not compatible with the version of tool, please upgrade tool.");
            }
#endregion
#region Transform
            // The lists and the Cyclone flag are reset so a second load does not add to the first
            // image's data. Other fields are only overwritten when their sections appear.
            fpgaFromImgList.Clear();
            fpgaWithCommEncryptedList.Clear();
            ertec200pFromImgList.Clear();
            ertec200pWithCommEncryptedList.Clear();
            isCyclonecontains = false;
            List<StartEndSector> sectorList;
            TiBootText tiBootText = new TiBootText();
            foreach (XmlNode node in imgFile.FirstChild.ChildNodes)
            {
                switch (node.Name)
                {
                    case "CPU1_LOADER":
                        {
                            // Both CPU1 loaders are stored as converted, with no communication
                            // encryption; every other CPU section gets EncryptDataArray after
                            // conversion.
                            tiBootText.Parse(node.InnerText, false);
                            cpu1Loader = CreateTiBootDataArray(tiBootText, null);
                            break;
                        }
                    case "CPU2_LOADER":
                        {
                            tiBootText.Parse(node.InnerText, false);
                            cpu2LoaderWithCommEncrypted = CreateTiBootDataArray(tiBootText, null);
                            EncryptDataArray(ref cpu2LoaderWithCommEncrypted);
                            break;
                        }
                    case "CPU1":
                        {
                            tiBootText.Parse(node.InnerText, true);
                            // The DFU1 and FW attributes each select sectors into a separate
                            // array, and the three stamp attributes keep only their first sector's
                            // start address. CPU1 and CPU1_28388 write the same index, length and
                            // stamp fields, so whichever section comes later in the file sets
                            // them.
                            SectorParser.Parse(node.Attributes["DFU1"].Value, out sectorList);
                            dfu1SectorIndex = SectorParser.Index;
                            dfu1SectorLength = SectorParser.Length;
                            dfu1WithCommEncrypted = CreateTiBootDataArray(tiBootText, sectorList);
                            EncryptDataArray(ref dfu1WithCommEncrypted);
                            SectorParser.Parse(node.Attributes["FW"].Value, out sectorList);
                            cpu1SectorIndex = SectorParser.Index;
                            cpu1SectorLength = SectorParser.Length;
                            cpu1WithCommEncrypted = CreateTiBootDataArray(tiBootText, sectorList);
                            EncryptDataArray(ref cpu1WithCommEncrypted);
                            SectorParser.Parse(node.Attributes["FW_STAMP"].Value, out sectorList);
                            cpu1StampAddr = sectorList[0].StartAddress;
                            SectorParser.Parse(node.Attributes["CPU2_STAMP"].Value, out sectorList);
                            cpu2StampAddr = sectorList[0].StartAddress;
                            SectorParser.Parse(node.Attributes["FPGA_STAMP"].Value, out sectorList);
                            fpgaStampAddr = sectorList[0].StartAddress;
                            break;
                        }
                    case "CPU2":
                        {
                            tiBootText.Parse(node.InnerText, true);
                            cpu2WithCommEncrypted = CreateTiBootDataArray(tiBootText, null);
                            EncryptDataArray(ref cpu2WithCommEncrypted);
                            break;
                        }
                    case "CPU1_LOADER_28388":
                        {
                            tiBootText.Parse(node.InnerText, false);
                            cpu1Loader_28388 = CreateTiBootDataArray(tiBootText, null);
                            break;
                        }
                    case "CPU2_LOADER_28388":
                        {
                            tiBootText.Parse(node.InnerText, false);
                            cpu2LoaderWithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, null);
                            EncryptDataArray(ref cpu2LoaderWithCommEncrypted_28388);
                            break;
                        }
                    case "CPU1_28388":
                        {
                            tiBootText.Parse(node.InnerText, true);
                            SectorParser.Parse(node.Attributes["DFU1"].Value, out sectorList);
                            dfu1SectorIndex = SectorParser.Index;
                            dfu1SectorLength = SectorParser.Length;
                            dfu1WithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, sectorList);
                            EncryptDataArray(ref dfu1WithCommEncrypted_28388);
                            SectorParser.Parse(node.Attributes["FW"].Value, out sectorList);
                            cpu1SectorIndex = SectorParser.Index;
                            cpu1SectorLength = SectorParser.Length;
                            cpu1WithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, sectorList);
                            EncryptDataArray(ref cpu1WithCommEncrypted_28388);
                            SectorParser.Parse(node.Attributes["FW_STAMP"].Value, out sectorList);
                            cpu1StampAddr = sectorList[0].StartAddress;
                            SectorParser.Parse(node.Attributes["CPU2_STAMP"].Value, out sectorList);
                            cpu2StampAddr = sectorList[0].StartAddress;
                            SectorParser.Parse(node.Attributes["FPGA_STAMP"].Value, out sectorList);
                            fpgaStampAddr = sectorList[0].StartAddress;
                            break;
                        }
                    case "CPU2_28388":
                        {
                            tiBootText.Parse(node.InnerText, true);
                            cpu2WithCommEncrypted_28388 = CreateTiBootDataArray(tiBootText, null);
                            EncryptDataArray(ref cpu2WithCommEncrypted_28388);
                            break;
                        }
                    case "ERTEC200P":
                        {
                            byte[] ertecData = IntelHexHelper.ConvertDataZoneToByteArray(node.InnerText);
                            //Reverse the bit order of each byte
                            for (int index = 0; index < ertecData.Length; index++)
                            {
                                // Reverses the bit order by swapping nibbles, then bit pairs, then
                                // single bits: 0x01 becomes 0x10, then 0x40, then 0x80.
                                byte bitData = (byte)(ertecData[index] >> 4 | (ertecData[index] & 0x0F) << 4);
                                bitData = (byte)((bitData & 0xCC) >> 2 | (bitData & 0x33) << 2);
                                bitData = (byte)((bitData & 0xAA) >> 1 | (bitData & 0x55) << 1);
                                ertecData[index] = bitData;
                            }
                            ertec200pFromImgList.Add(ertecData);
                            // Cloning means encrypting the copy cannot alter the plain array in
                            // the first list, and the two lists stay aligned by index.
                            byte[] dataArray = (byte[])ertecData.Clone();
                            EncryptDataArray(ref dataArray);
                            ertec200pWithCommEncryptedList.Add(dataArray);

                            break;
                        }
                    default:
                        // Any other node whose name contains FPGA adds one array per child node,
                        // in document order. That order is the index ProgramFpga uses to pick an
                        // entry.
                        if (node.Name.Contains("FPGA"))
                        {
                            if (node.Name.Contains("FPGA_CYCLONE"))
                                isCyclonecontains = true;
                            foreach (XmlNode fpgaNode in node.ChildNodes)
                            {
                                byte[] fpgaData = IntelHexHelper.ConvertDataZoneToByteArray(fpgaNode.InnerText);
                                //Reverse the bit order of each byte
                                for (int index = 0; index < fpgaData.Length; index++)
                                {
                                    byte bitData = (byte)(fpgaData[index] >> 4 | (fpgaData[index] & 0x0F) << 4);
                                    bitData = (byte)((bitData & 0xCC) >> 2 | (bitData & 0x33) << 2);
                                    bitData = (byte)((bitData & 0xAA) >> 1 | (bitData & 0x55) << 1);
                                    fpgaData[index] = bitData;
                                }
                                fpgaFromImgList.Add(fpgaData);
                                byte[] dataArray = (byte[])fpgaFromImgList[fpgaFromImgList.Count - 1].Clone();
                                EncryptDataArray(ref dataArray);
                                fpgaWithCommEncryptedList.Add(dataArray);
                            }
                        }

                        break;
                }
            }
            
#endregion
            // The hash covers the decrypted document as re-saved, not the original file bytes.
            MemoryStream streamToCal = new MemoryStream();
            imgFile.Save(streamToCal);
            streamToCal.Position = 0;
            MD5 md5 = MD5.Create();
            byte[] dataOut = md5.ComputeHash(streamToCal);
            UInt32 crc = 0;
            // The 16-byte hash is read as four little-endian 32-bit words and summed with
            // wraparound; a word with bytes 01 02 00 00 adds 0x0201.
            for (int i = 0; i < 16; i += 4)
            {
                crc = (crc + dataOut[i + 0] + (UInt32)(dataOut[i + 1] << 8) + (UInt32)(dataOut[i + 2] << 16) + (UInt32)(dataOut[i + 3] << 24));
            }
            return crc;
        }

        public override void StartUpgrade(object o = null)
        {
            DetailText = "";
            previousLineOffset = 0;
            // o must be a boxed bool; null or any other type throws on unboxing, despite the null
            // default.
            bool isShortPinConnect = (bool)o;
            // Station 0xFF is used until the online path reads the drive's own station.
            Comm.Station = 0xFF;
            if (isShortPinConnect)
            {
                UpgradeAtShortPin();
            }
            else
            {
                UpgradeAtOnline();
            }
        }
        public override bool StartVerify()
        {
            DetailText = "";
            previousLineOffset = 0;
            Comm.Station = 0xFF;
            // Verify boots the loader the same way as the short-pin path, but always opens USB
            // afterwards and then compares the FPGA contents.
            if (modelDictionary[imgDeviceId].Name != "E")
                ChangeToTiSciBootSetting();
            ProgressItemName = "boot loader";

            if (multiDSPType == 1)
            {
                if (driveDSPType == 1)
                {
                    SendLargeDataWithoutAck(cpu1Loader_28388);
                }
                else
                {
                    SendLargeDataWithoutAck(cpu1Loader);
                }
            }
            else
                SendLargeDataWithoutAck(cpu1Loader);
            ProgressItemName = "loading";
            ProgressValue = 77;
            EnumrateAndOpenAsdaUsb();
            AppendLineToDetailText("");

            GetDriverState();
            return CompareFpgaHex();

        }

        public override ushort ChkFPGAType()
        {
            // The first word of the reply is the FPGA type id that ProgramFpga checks against
            // imgFPGAType.
            return SetAction(DfuCmd.GetB3FPGAType)[0];
        }

        public override void ProgramFpga(UInt32 stampAddr)
        {
            UInt16 fpga_iID = 0;

            // The type check runs only when a Cyclone FPGA section was loaded. Ids 0, 1 and 2 need
            // bits 0x1, 0x2 and 0x4 of imgFPGAType, 0xFFFF throws, and any other id passes. For
            // example, imgFPGAType 0x5 accepts ids 0 and 2 and rejects 1.
            if (isCyclonecontains == true)
            {
                fpga_iID = ChkFPGAType();

                if (fpga_iID == 0) //Device is CYCLONEII
                {
                    if ((imgFPGAType & 0x1) == 0)
                    {
                        throw new DfuException(String.Format("The img file does not include Device FPGA file, please check img file."));
                    }
                }
                else if (fpga_iID == 1) //Device is CYCLONEIVE
                {
                    if ((imgFPGAType & 0x2) == 0)
                    {
                        throw new DfuException(String.Format("The img file does not include Device FPGA file, please check img file."));
                    }
                }
                else if (fpga_iID == 2) //Device is CYCLONE_10LP
                {
                    if ((imgFPGAType & 0x4) == 0)
                    {
                        throw new DfuException(String.Format("The img file does not include Device FPGA file, please check img file."));
                    }
                }
                else if (fpga_iID == 0xffff)
                {
                    throw new DfuException(String.Format("The Device can't identify CPLD type."));
                }
            }

            SetAction(DfuCmd.Fpga);

            if (isCyclonecontains == true)
            {
                // The Cyclone path programs a single list entry, whose index is the device's type
                // id (or 1 when both DSP flags are 1). It lands at offset zero, because i minus
                // the start is 0.
                int uStartFlashFPGA = fpga_iID;
                int uFlashFPGANum = 1;

                if((multiDSPType == 1) && (driveDSPType == 1))
                    uStartFlashFPGA = 1;

                for (int i = uStartFlashFPGA; i < (uStartFlashFPGA + uFlashFPGANum); i++)
                {
                    ProgressItemName = String.Format("fpga{0}", i);
                    UInt32 length = (UInt32)fpgaWithCommEncryptedList[i].Length;
                    UInt32 addressOffset = (UInt32)((i - uStartFlashFPGA) * fpgaZoneSize);
                    // Erase and write each take the offset and then the length, each split into
                    // high and low 16-bit words.
                    SetActionWithRecvLength(DfuCmd.Program_Erase, 2, 50, new ushort[] { (UInt16)(addressOffset >> 16 & 0xFFFF), (UInt16)(addressOffset >> 0 & 0xFFFF), (UInt16)(length >> 16 & 0xFFFF), (UInt16)(length >> 0 & 0xFFFF) });
                    SetAction(DfuCmd.Program_Write, new ushort[] { (UInt16)(addressOffset >> 16 & 0xFFFF), (UInt16)(addressOffset >> 0 & 0xFFFF), (UInt16)(length >> 16 & 0xFFFF), (UInt16)(length >> 0 & 0xFFFF) });
                    SendLargeDataWithAck(fpgaWithCommEncryptedList[i], 0x40);
                    CompareCrcOfLargeData(fpgaWithCommEncryptedList[i]);
                    // After the first zone, the FPGA target is exited, the panel is enabled and
                    // Fpga is selected again. On the Cyclone path the loop runs once, so this step
                    // always runs.
                    if (i == uStartFlashFPGA)
                    {
                        SetAction(DfuCmd.Program_Exit);
                        SetAction(DfuCmd.EnablePanel);
                        SetAction(DfuCmd.Fpga);
                    }
                }
            }
            else
            {
                for (int i = 0; i < fpgaWithCommEncryptedList.Count; i++)
                {
                    ProgressItemName = String.Format("fpga{0}", i);
                    UInt32 length = (UInt32)fpgaWithCommEncryptedList[i].Length;
                    // Each entry lands in its own zone; with a zone size of 0x20000, the third
                    // entry (i = 2) goes to offset 0x40000.
                    UInt32 addressOffset = (UInt32)(i * fpgaZoneSize);
                    SetActionWithRecvLength(DfuCmd.Program_Erase, 2, 50, new ushort[] { (UInt16)(addressOffset >> 16 & 0xFFFF), (UInt16)(addressOffset >> 0 & 0xFFFF), (UInt16)(length >> 16 & 0xFFFF), (UInt16)(length >> 0 & 0xFFFF) });
                    SetAction(DfuCmd.Program_Write, new ushort[] { (UInt16)(addressOffset >> 16 & 0xFFFF), (UInt16)(addressOffset >> 0 & 0xFFFF), (UInt16)(length >> 16 & 0xFFFF), (UInt16)(length >> 0 & 0xFFFF) });
                    SendLargeDataWithAck(fpgaWithCommEncryptedList[i], 0x40);
                    CompareCrcOfLargeData(fpgaWithCommEncryptedList[i]);
                    if (i == 0)
                    {
                        SetAction(DfuCmd.Program_Exit);
                        SetAction(DfuCmd.EnablePanel);
                        SetAction(DfuCmd.Fpga);
                    }
                }
            }

            SetAction(DfuCmd.Program_Exit);
            SetAction(DfuCmd.Cpu1);
            // The stamp address is sent low half first, then high half, then 0x0001, unlike the
            // high-first order used for offsets. A zero stampAddr skips stamping.
            if (stampAddr != 0)
                SetAction(DfuCmd.Program_Stamp, new ushort[] { (UInt16)(stampAddr >> 0 & 0xFFFF), (UInt16)(stampAddr >> 16 & 0xFFFF), (0x0001) });
            SetAction(DfuCmd.Program_Exit);
        }

        public override void ProgramERTEC200P()
        {
            ProgressItemName = "ERTEC200P";
            // Only the first ERTEC200P entry is written, at offset 0; an empty list makes the
            // indexer throw.
            UInt32 length = (UInt32)ertec200pWithCommEncryptedList[0].Length;
            UInt32 addressOffset = 0;
            SetAction(DfuCmd.ERTEC200P);
            SetActionWithRecvLength(DfuCmd.Program_Erase, 2, 50, new ushort[] { (UInt16)(addressOffset >> 16 & 0xFFFF), (UInt16)(addressOffset >> 0 & 0xFFFF), (UInt16)(length >> 16 & 0xFFFF), (UInt16)(length >> 0 & 0xFFFF) });
            SetAction(DfuCmd.Program_Write, new ushort[] { (UInt16)(addressOffset >> 16 & 0xFFFF), (UInt16)(addressOffset >> 0 & 0xFFFF), (UInt16)(length >> 16 & 0xFFFF), (UInt16)(length >> 0 & 0xFFFF) });
            SendLargeDataWithAck(ertec200pWithCommEncryptedList[0], 0x40);
            CompareCrcOfLargeData(ertec200pWithCommEncryptedList[0]);
            SetAction(DfuCmd.Program_Exit);
        }

        
    }
}
