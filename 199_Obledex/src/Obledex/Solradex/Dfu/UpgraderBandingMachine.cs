/*
 * Upgrades a banding machine drive from an encrypted .upd XML image. LoadImgFile decrypts the
 * image, checks its version and device id, and splits it into loader, CPU1, CPU2 and FPGA byte
 * arrays plus stamp addresses, with most arrays re-encrypted for transfer. StartUpgrade then sends
 * those arrays over the DfuComm link, so LoadImgFile must run first; the arrays and imgDeviceId it
 * fills are the state both upgrade paths share. StartUpgrade either boots the drive through the
 * serial loader on the short-pin path, or moves it step by step from its reported state until it
 * reaches _2DFU_2 and then programs it.
 */
namespace Obledex.Solradex.Dfu
{
    using Obledex;
    using Obledex.Communication.Connector;
    using Obledex.IO;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using System.Threading;
    using System.Xml;

    public class UpgraderBandingMachine : UpgraderB3
    {

        public override string OpenFileFilter => "upd img files (*.upd) | *.upd";

        public override string Name => "Banding";

        public UpgraderBandingMachine()
        {
            randomArray = this.CreateCommEncryptedKey();
        }

        public override uint LoadImgFile(string filePath)
        {
            // Decryption happens in place: EncryptedXml resolves key name E3 to the Triple DES
            // key, and DecryptDocument replaces each EncryptedData element with its plaintext, so
            // every attribute and node read below sees clear text.
            this.imgFile = new XmlDocument();
            this.imgFile.Load(filePath);
            TripleDESCryptoServiceProvider desKey = new TripleDESCryptoServiceProvider {
                Key = UpgraderA3.imgDecryptedKey
            };
            EncryptedXml xml = new EncryptedXml(this.imgFile);
            xml.AddKeyNameMapping("E3", desKey);
            xml.DecryptDocument();
            // The extension check ignores case, so .upd passes; any other extension, or a root
            // Version other than 1.0, throws before any array is rebuilt.
            if (((Path.GetExtension(filePath).ToUpper() == ".UPD") && (this.imgFile.FirstChild.Attributes["Version"].Value == "1.0"))) {
                this.imgDfuArchitecture = UpgraderA3.DfuArchitecture._2DFU;
                // The first two characters are dropped before hex parsing, so a value such as
                // 0x8000 gives 32768.
                this.fpgaZoneSize = uint.Parse(this.imgFile.FirstChild.Attributes["FpgaZoneSize"].Value.ToString().Substring(2), System.Globalization.NumberStyles.HexNumber);
                string s = IntelHexHelper.GetDataOnly(this.imgFile.SelectSingleNode("ImgFile/CPU1").InnerText);
                // imgDeviceId is filled from the eight characters that follow the fixed prefix in
                // the CPU1 data; the upgrade paths later use it as the key into modelDictionary.
                if (!IntelHexHelper.GetInt16FromTiBootText(s, @"(?<=01000800FC1F)\w{8}", ref this.imgDeviceId)) {
                    throw new DfuException(string.Format("Device Id in the img file does not exist.", new object[0]));
                }
            }
            else {
                throw new DfuException("This version of this file is not compatible with the version of tool, please upgrade tool.");
            }
            // Cleared so that a second load does not append to the FPGA images of an earlier file.
            this.fpgaFromImgList.Clear();
            this.fpgaWithCommEncryptedList.Clear();
            TiBootText text = new TiBootText();
            foreach (XmlNode node in this.imgFile.FirstChild.ChildNodes)
            {
                // Names are matched exactly, so CPU1_LOADER never reaches the CPU1 branch; a node
                // that matches none of the names is skipped.
                if (node.Name != "CPU1_LOADER")
                {
                    if (node.Name == "CPU2_LOADER")
                    {
                        text.Parse(node.InnerText);
                        this.cpu2LoaderWithCommEncrypted = CreateTiBootDataArray(text, null);
                        EncryptDataArray(ref this.cpu2LoaderWithCommEncrypted);
                    }
                    else
                    {
                        if (node.Name == "CPU1")
                        {
                            text.Parse(node.InnerText, true);
                            List<StartEndSector> sectors;
                            // CPU1 holds two programs: the DFU1 and FW sector lists each cut their
                            // own array from the same parsed text, and each keeps its sector index
                            // and length.
                            SectorParser.Parse(node.Attributes["DFU1"].Value, out sectors);
                            this.dfu1SectorIndex = SectorParser.Index;
                            this.dfu1SectorLength = SectorParser.Length;
                            this.dfu1WithCommEncrypted = CreateTiBootDataArray(text, sectors);
                            EncryptDataArray(ref this.dfu1WithCommEncrypted);
                            SectorParser.Parse(node.Attributes["FW"].Value, out sectors);
                            this.cpu1SectorIndex = SectorParser.Index;
                            this.cpu1SectorLength = SectorParser.Length;
                            this.cpu1WithCommEncrypted = CreateTiBootDataArray(text, sectors);
                            EncryptDataArray(ref this.cpu1WithCommEncrypted);
                            SectorParser.Parse(node.Attributes["FW_STAMP"].Value, out sectors);
                            // Each stamp address is the start of the first listed sector, so every
                            // stamp attribute must name at least one sector.
                            this.cpu1StampAddr = sectors[0].StartAddress;
                            SectorParser.Parse(node.Attributes["CPU2_STAMP"].Value, out sectors);
                            this.cpu2StampAddr = sectors[0].StartAddress;
                            SectorParser.Parse(node.Attributes["FPGA_STAMP"].Value, out sectors);
                            this.fpgaStampAddr = sectors[0].StartAddress;
                        }
                        else
                        {
                            if (node.Name == "CPU2")
                            {
                                text.Parse(node.InnerText, true);
                                this.cpu2WithCommEncrypted = CreateTiBootDataArray(text, null);
                                EncryptDataArray(ref this.cpu2WithCommEncrypted);
                            }
                            else if (node.Name.Contains("FPGA"))
                            {
                              byte[] dataArray = IntelHexHelper.ConvertDataZoneToByteArray(node.InnerText);
                              //FPGA BIN 轉換回來
                              byte tmp = 0x00;
                              for (int i = 0; i < dataArray.Length; i++)
                              {
                                // The three swaps reverse the bit order of each byte: 0x01 becomes
                                // 0x10 after the nibble swap, 0x40 after the pair swap and 0x80
                                // after the single-bit swap.
                                tmp = (byte)((dataArray[i] >> 4) | ((dataArray[i] & 0x0F) << 4));
                                tmp = (byte)(((tmp & 0xCC) >> 2) | ((tmp & 0x33) << 2));
                                tmp = (byte)(((tmp & 0xAA) >> 1) | ((tmp & 0x55) << 1));
                                dataArray[i] = tmp;
                              }

                                fpgaFromImgList.Add(dataArray);
                                // EncryptDataArray takes its array by ref, so it runs on a clone
                                // and fpgaFromImgList keeps the unencrypted bytes.
                                byte[] tempWithCommEncrypted = (byte[])dataArray.Clone();
                                EncryptDataArray(ref tempWithCommEncrypted);
                                fpgaWithCommEncryptedList.Add(tempWithCommEncrypted);
                            }
                        }
                    }
                }
                else
                {
                    text.Parse(node.InnerText);
                    // Unlike the other parts, the CPU1 loader is kept unencrypted, and both
                    // upgrade paths send it as it is.
                    this.cpu1Loader = CreateTiBootDataArray(text, null);
                }
            }
            // The return value is an MD5 of the decrypted document as saved, folded into 32 bits:
            // the 16 hash bytes are read as four little-endian words and added with wrap-around.
            MemoryStream stream = new MemoryStream();
            this.imgFile.Save(stream);
            stream.Position = 0L;
            System.Security.Cryptography.MD5 md = System.Security.Cryptography.MD5.Create();
            byte[] hash = md.ComputeHash(stream);
            uint sum = 0;
            for (int i = 0; i < 0x10; i += 4)
            {
                sum += (uint) (((hash[i] + (hash[i + 1] << 8)) + (hash[i + 2] << 0x10)) + (hash[i + 3] << 0x18));
            }
            return sum;
        }

        /// <summary>
        /// Switches a serial connector to 0x9600 (38400) baud and one stop bit while the link is
        /// closed, reopens it and sends the single byte 0x41 with acknowledgement; any other
        /// connector type is reopened unchanged.
        /// </summary>
        private void ChangeToTiSciBootSetting()
        {
            this.Comm.Close();
            if (this.Comm.Connector is ISerial)
            {
                (this.Comm.Connector as ISerial).BaudRate = 0x9600;
                (this.Comm.Connector as ISerial).StopBits = System.IO.Ports.StopBits.One;
            }
            this.Comm.Open();
            this.SendLargeDataWithAck(new byte[] { 0x41 }, 64);
        }

        /// <summary>
        /// o must be a boxed bool, where true takes the short-pin path and false the online path;
        /// station 0xff is set before either path runs.
        /// </summary>
        public override void StartUpgrade(object o = null)
        {
            this.DetailText = "";
            this.previousLineOffset = 0;
            bool onShortPin = (bool)o;
            this.Comm.Station = 0xff;
            if (onShortPin)
            {
                this.UpgradeAtShortPin();
            }
            else
            {
                this.UpgradeAtOnline();
            }

        }

        private void UpgradeAtShortPin()
        {
            // Model E skips the serial boot setting and later enumerates the USB device itself;
            // other models switch the serial link before the loader is sent.
            if (modelDictionary[this.imgDeviceId].Name != "E")
            {
                this.ChangeToTiSciBootSetting();
            }
            this.ProgressItemName = "boot loader";
            this.SendLargeDataWithAck(this.cpu1Loader, 64);
            this.ProgressItemName = "loading";
            this.ProgressValue = 0x4d;
            if (modelDictionary[this.imgDeviceId].Name != "E")
            {
                this.AppendLineToDetailText(">> ASDA-Usb Enumeration");
                // The current link is copied into newComm before the connector is detached and
                // replaced with a Comport connector, and that copy is then closed.
                DfuComm newComm = new DfuComm(this.Comm);
                this.Comm.Connector = null;
                this.Comm.SetConnector(DfuConnectorType.Comport, null);
                newComm.Close();
                this.AppendLineToDetailText("<< Pass");
                this.AppendLineToDetailText("");
            }
            else
            {
                this.EnumrateAndOpenAsdaUsb();
            }
            // After either branch the driver state is read once more, and ProgramAll is given a
            // callback that passes the encrypted dfu1 array, with its sector index and length, to
            // ProgramCpu1.
            this.GetDriverState();
            this.ProgramAll(delegate (UpgraderA3.DfuInfo devDfuInfo) {
                this.ProgressItemName = "dfu1";
                this.ProgramCpu1(this.dfu1SectorIndex, this.dfu1SectorLength, this.dfu1WithCommEncrypted);
            });
        }

        private void UpgradeAtOnline()
        {
            this.ProgressItemName = "identify state ...";
            // Drops the detail text written after previousLineOffset, so each recursive pass
            // replaces the lines of the previous one; StartUpgrade resets the text to empty and
            // the offset to 0.
            this.DetailText = this.DetailText.Remove(this.previousLineOffset);
            // Recurses until the drive reports _2DFU_2: Online requests the switch, while _2DFU_1
            // sends the loader, waits 500 ms and opens the USB device, and each of these cases
            // then reads the state again.
            switch (this.GetDriverState())
            {
                case UpgraderA3.DriverState.Online:
                    this.Comm.Station = (byte)this.Comm.ReadPara(3, 0);
                    this.RequestSwitchToDfu2();
                    this.UpgradeAtOnline();
                    return;

                case UpgraderA3.DriverState._2DFU_1:
                    this.ProgressItemName = "boot loader";
                    this.SendLargeDataWithoutAck(this.cpu1Loader);
                    Thread.Sleep(500);
                    this.EnumrateAndOpenAsdaUsb();
                    this.UpgradeAtOnline();
                    return;

                case UpgraderA3.DriverState._HANG:
                    throw new DfuException("Please reboot the drive, and replug the communication cable as well. \n After that, please update the firmware again.");
                case UpgraderA3.DriverState._2DFU_2:
                    this.ProgramAll(delegate (UpgraderA3.DfuInfo devDfuInfo) {
                    });
                    return;
            }
            // Any state without a case above ends the upgrade with this exception.
            throw new DfuException("This version of this firmware is not compatible with the version of tool, please upgrade tool.");
        }
    }
}
