/*
 * Upgrades and verifies firmware on E3-series drives over a DFU link, for the plain E3 variant,
 * the E3F variant and the E3L variant. LoadImgFile must run first: it decrypts the XML image,
 * sorts it into the E3L, E3F or B3-format case, and fills the shared loader, CPU1, CPU2 and FPGA
 * buffers, the sector ranges and the stamp addresses. StartUpgrade then takes one of three paths:
 * the E3L serial path, the short-pin boot path, or the online path that keeps querying the drive
 * state until the second-stage DFU answers. Each path ends in programming CPU1 and the FPGA or
 * CPLD zones through the SetAction command helpers. StartVerify reads the FPGA zones back and
 * compares them with the image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Obledex.IO;
using System.IO;

namespace Obledex.Solradex.Dfu
{
    public class UpgraderE3 : UpgraderA3
    {
        /// <summary>
        /// Set by LoadImgFile through IsE3LImgFile and read by almost every command helper. When
        /// true, commands use the length-prefixed E3L framing, sectors map onto the E3L sector
        /// table, and stamp programming is skipped.
        /// </summary>
        private bool is_E3L_img = false;
        /// <summary>
        /// Set only in LoadImgFile when the image decrypts under the "B3" key name and is neither
        /// an E3C (.E36 with DfuModel B3_M_L_F) nor an E3_F image. A non-E3L image with this flag
        /// set is rejected.
        /// </summary>
        private bool is_B3_format = false;
        private bool is_E3F_img = false; // it's E3 sereies, but it's E3 Family

        /// <summary>
        /// Used for the open-file dialog; both accepted extensions are the ones LoadImgFile checks
        /// again after decryption.
        /// </summary>
        public override string OpenFileFilter
        {
            get { return "E3 img files (*.e36, *.b3b) |*.e36;" + "*.b3b"; }
        }


        /// <summary>
        /// The key created here is kept for the whole life of the instance, and E3L_ProgramAll
        /// sends it to the device after the SetCommPsw command.
        /// </summary>
        public UpgraderE3()
        {
            randomArray = CreateCommEncryptedKey();
        }

        public override string Name
        {
            get { return "E3"; }
        }

        /// <summary>
        /// Builds the E3L frame for a command with no arguments: the 4-byte command code, then a
        /// 4-byte length field. The frame is 8 bytes in total. After a 100 ms pause the reply is
        /// read with 3 retries.
        /// </summary>
        private byte[] E3L_SetAction(UpgraderA3.DfuCmd dfuCmd)
        {
            byte[] toSend = BitConverter.GetBytes((int)dfuCmd);
            byte[] toLen = BitConverter.GetBytes(toSend.Length); // length should here to be '4'
            byte[] toPacket = new byte[toSend.Length + toLen.Length];

            Buffer.BlockCopy(toSend, 0, toPacket, 0, toSend.Length);
            Buffer.BlockCopy(toLen,  0, toPacket, toSend.Length, toLen.Length);
            dfuComm.Send(toPacket);

            Thread.Sleep(100);
            byte[] recvData = ReceiveWithRetry(3);
            return recvData;
        }


        /// <summary>
        /// Builds the E3L frame with arguments: 4-byte command, 4-byte byte count of the arguments,
        /// then each ushort as 2 bytes in BitConverter order (little-endian on x86/x64). Example:
        /// two arguments 4 and 5 give 12 bytes: command, 04 00 00 00, 04 00, 05 00. Zero arguments
        /// give a count of 0 and an 8-byte frame.
        /// </summary>
        private byte[] E3L_SetAction(UpgraderA3.DfuCmd dfuCmd, params ushort[] args)
        {
            byte[] toSend = BitConverter.GetBytes((int)dfuCmd);
            byte[] argBytes = new byte[args.Length * (16 / 8)];
            byte[] toLen = BitConverter.GetBytes(argBytes.Length);
            int offset = 0;

            foreach (var a in args)
            {
                Array.Copy(BitConverter.GetBytes(a), 0, argBytes, offset, 2);
                offset += 2;
            }

            int totalSize = toSend.Length + argBytes.Length + toLen.Length;
            byte[] toPacket = new byte[totalSize];

            // Packaging data length
            Buffer.BlockCopy(toSend, 0, toPacket, 0, toSend.Length);
            Buffer.BlockCopy(toLen,  0, toPacket, toSend.Length, toLen.Length);
            Buffer.BlockCopy(argBytes, 0, toPacket, toSend.Length + toLen.Length, argBytes.Length);

            dfuComm.Send(toPacket);

            Thread.Sleep(100);
            byte[] recvData = ReceiveWithRetry(3);
            return recvData;
        }

        /// <summary>
        /// Tells an E3L device how many bytes of firmware follow. Only the 4-byte length is sent,
        /// with no command code, so it must come right after Program_Write and before the data.
        /// </summary>
        private byte[] E3L_SetFWLen(int codeSize)
        {
            byte[] toLen = BitConverter.GetBytes(codeSize);
            dfuComm.Send(toLen);

            byte[] recvData = ReceiveWithRetry(3);

            return recvData;
        }

        /// <summary>
        /// Programming sequence used only for E3L images. It sends the communication key first,
        /// then CPU1 with stamp type 1, then the FPGA unless the model is E3C_L, and finally Exit.
        /// Unlike the other paths, there is no CPU2 or dfu1 step, and the callback argument is
        /// never invoked.
        /// </summary>
        private void E3L_ProgramAll(System.Action<UpgraderA3.DfuInfo> actionBeforeProgramCpu2)
        {
            ProgressItemName = "@#$%^&*";
            SetAction(UpgraderA3.DfuCmd.SetCommPsw);
            SendLargeDataWithAck(randomArray, 64);

            ProgressItemName = "cpu1";
            ProgramCpu1(cpu1SectorIndex, cpu1SectorLength, cpu1WithCommEncrypted, cpu1StampAddr, 1);
            if ( imgFile.FirstChild.Attributes["DfuModel"].Value != "E3C_L") // The "E3C_L" is not need to program FPGA
                ProgramFpga( fpgaStampAddr );

            // executionCounter is shared with CompareFpgaHex, so the logged Exit number keeps
            // counting across runs on this instance.
            executionCounter++;
            AppendLineToDetailText(string.Format(">> Exit {0}", executionCounter.ToString()));
            SetAction(UpgraderA3.DfuCmd.Exit);
        }


        /// <summary>
        /// Central command sender. E3L images go through the length-prefixed framing; every other
        /// image sends just the 4-byte command code. Either way the reply from ReceiveWithRetry(3)
        /// is returned unchanged.
        /// </summary>
        private byte[] SetAction(UpgraderA3.DfuCmd dfuCmd)
        {            
            if ( is_E3L_img )
            {
                return E3L_SetAction(dfuCmd);
            }
            else
            {
                dfuComm.Send(BitConverter.GetBytes((int)dfuCmd));

                byte[] recvData = ReceiveWithRetry(3);
                return recvData;
            }
        }

        /// <summary>
        /// Same split as the overload above. In the non-E3L branch the arguments follow the command
        /// directly as 2-byte values with no length field, so a command with two arguments is 8
        /// bytes long.
        /// </summary>
        private byte[] SetAction(UpgraderA3.DfuCmd dfuCmd, params ushort[] args)
        {
            if (is_E3L_img)
            {
                return E3L_SetAction( dfuCmd, args );
            }
            else
            { 
                byte[] commands = BitConverter.GetBytes((int)dfuCmd);
                byte[] argBytes = new byte[args.Length * (16 / 8)];
                int offset = 0;

                foreach (var a in args)
                {
                    Array.Copy(BitConverter.GetBytes(a), 0, argBytes, offset, 2);
                    offset += 2;
                }

                int totalSize = commands.Length + argBytes.Length;
                byte[] sendBytes = new byte[totalSize];

                Buffer.BlockCopy(commands, 0, sendBytes, 0, commands.Length);
                Buffer.BlockCopy(argBytes, 0, sendBytes, commands.Length, argBytes.Length);

                dfuComm.Send(sendBytes);

                byte[] recvData = ReceiveWithRetry(3);
                return recvData;
            }
        }

        /// <summary>
        /// Sends a command and then keeps reading until recvLength bytes have been gathered,
        /// logging each chunk. If a chunk would run past recvLength, Array.Copy throws
        /// ArgumentException. The loop has no cap of its own; it ends only by reaching recvLength
        /// or by an exception from ReceiveWithRetry.
        /// </summary>
        private byte[] SetActionWithRecvLength(UpgraderA3.DfuCmd dfuCmd, int recvLength, int retryCount = 3,
            params ushort[] args)
        {
            byte[] fullRecvData = new byte[recvLength];
            byte[] recvData = SetAction(dfuCmd, args);
            int offset = 0;

            Array.Copy(recvData, 0, fullRecvData, offset, recvData.Length);
            offset = offset + recvData.Length;
            if (offset < recvLength)
            {
                AppendLineToDetailText(string.Format("<< [{0}]", BitConverter.ToString(recvData)));
                do
                {
                    recvData = ReceiveWithRetry(retryCount);
                    Array.Copy(recvData, 0, fullRecvData, offset, recvData.Length);
                    offset = offset + recvData.Length;
                    AppendLineToDetailText(string.Format("<< [{0}]", BitConverter.ToString(recvData)));
                }
                while (offset < recvLength);
            }
            return fullRecvData;
        }

        /// <summary>
        /// Computes a 16-bit XOR checksum over the data read as little-endian 16-bit words, with a
        /// trailing odd byte XORed in alone. Example: bytes 01 02 03 give 0x0201 ^ 0x03 = 0x0202,
        /// so 02 02 is sent. ToInt16 sign-extends into crc16, but only the low 16 bits are sent.
        /// </summary>
        private void CompareCrcOfLargeData(byte[] largeData)
        {
            int crc16 = 0;
            for (int i = 0; i < largeData.Length; ++i)
            {
                if ((i & 1) == 0)
                {
                    if (i + 1 < largeData.Length)
                        crc16 = crc16 ^ BitConverter.ToInt16(largeData, i);
                    else
                        crc16 = crc16 ^ largeData[i];
                }
            }

            // The checksum frame depends on the image kind: E3L sends 8 bytes and then waits 100
            // ms, E3F sends 4 bytes, and the rest send 5 bytes. All of them start with the same
            // two leading bytes followed by the checksum, low byte first.
            if ( is_E3L_img )
            {
                byte[] whole_len = new byte []   { 0x19, 0x76, (byte)(crc16 & 0xff), (byte)((crc16 & 0xff00) >> 8), 0x00, 0x00, 0x00, 0x00 };
                dfuComm.Send(whole_len);
                Thread.Sleep(100);
            }
            else if (is_E3F_img)
            {
                dfuComm.Send(new byte[] { 0x19, 0x76, (byte)(crc16 & 0xff), (byte)((crc16 & 0xff00) >> 8) });
            }
            else
            {
                dfuComm.Send(new byte[] { 0x19, 0x76, (byte)(crc16 & 0xff), (byte)((crc16 & 0xff00) >> 8), 0x00 }); // this 0x00 mark this is 'not-FPGA process' 
            }
            // A reply whose first byte is not 0xa5 aborts the upgrade. A null reply skips the
            // check entirely.
            byte[] result = ReceiveWithRetry(3);
            if (result != null)
            {
                if (result[0] != 0xa5)
                {
                    throw new DfuException("Crc Error.");
                }
            }
        }

        /// <summary>
        /// Programs a CPU1 flash region. It selects Cpu1, erases the sector range from
        /// SectorParser, starts the write, sends the data with acks, and checks the checksum. For
        /// non-E3L images it then writes a stamp when stampAddr is non-zero, and it always finishes
        /// with Program_Exit.
        /// </summary>
        private void ProgramCpu1(ushort sectorIndex, ushort sectorLength, byte[] largeData,
                                 uint stampAddr = 0, ushort stampType = 1)
        {
            SetAction(UpgraderA3.DfuCmd.Cpu1);
            byte[] bytes = SetAction(UpgraderA3.DfuCmd.Program_Erase, sectorIndex, sectorLength);
            // An erase reply shorter than 2 bytes means the erase has not finished yet, so up to
            // 50 more receive attempts give it time to complete.
            if ( bytes.Length < 2 )
                ReceiveWithRetry(50); // may 'Erase' too long time, so retry for wait done...
            SetAction(UpgraderA3.DfuCmd.Program_Write);
            // let E3L device knows how long code should be received
            if (is_E3L_img)
                E3L_SetFWLen (largeData.Length);
            SendLargeDataWithAck(largeData);
            CompareCrcOfLargeData(largeData);

            // The stamp arguments go low word first. For example, stampAddr 0x000BE000 is sent as
            // 0xE000, 0x000B, stampType. The FPGA commands below send the high word first.
            if (is_E3L_img == false && stampAddr != 0)
            {
                SetAction(UpgraderA3.DfuCmd.Program_Stamp,
                      (ushort)(stampAddr & 65535),
                      (ushort)(stampAddr >> 16 & 65535),
                      stampType);
            }
            SetAction(UpgraderA3.DfuCmd.Program_Exit);
        }

        /// <summary>
        /// Writes the FPGA or CPLD zones held in fpgaWithCommEncryptedList and then, for non-E3L
        /// images, writes the FPGA stamp through the CPU1 channel. When the image has a Cyclone
        /// section, the device type is queried first and only the matching zone is written.
        /// </summary>
        public override void ProgramFpga( uint stampAddr )
        {
            ushort fpgaType = 0;

            // imgFPGAType is a bit mask parsed from the image's FpgaType attribute. Bit 0 must be
            // set for device type 0, bit 1 for type 1 and bit 2 for type 2. Type 65535 is refused
            // outright, and any other type passes with no check.
            if (isCyclonecontains)
            {
                fpgaType = ChkFPGAType();  // this must to be get first, in order to used to program fpga/cpld

                // CycloneIV device is not just device support 'CycloneIV FPGA-Logic', it also can used 'CPLD programming'
                // we need to check (1) img & (2) device's both FPGA type, if img file is for cycloneIV device, then we need to check device's type
                //
                if (fpgaType == 0)      // device used 'Cycloneb FPGA'
                {
                    if ((imgFPGAType & 1) == 0)
                    { throw new DfuException("The img file does not include Device FPGA file, please check img file."); }
                }                
                else if (fpgaType == 1)     // device used B3L CPLD
                {
                    if ((imgFPGAType & 2) == 0)
                    { throw new DfuException("The img file does not include Device FPGA file, please check img file."); }
                } 
                else if (fpgaType == 2)  // device used B3M CPLD
                {
                    if ((imgFPGAType & 4) == 0)
                    { throw new DfuException("The img file does not include Device FPGA file, please check img file."); }
                } 
                else if (fpgaType == 65535) // device could not be identified it's CPLD type
                { throw new DfuException("The Device can't identify CPLD type."); }
            }              

            SetAction(UpgraderA3.DfuCmd.Fpga);

            // special process when 'CycloneIV device', because it can 'only program one file at one time,
            // unlike MaxII CPLD can program 4 files at one time.
            if (isCyclonecontains)
            {
                // The device type also serves as the zone index. The loop runs exactly once with z
                // equal to fpgaType, so type 2 writes fpgaWithCommEncryptedList[2] at offset 0.
                // The progress name is always fpga0.
                int range = fpgaType;

                for (int i = 1, z = range; z < range + i; z++)
                {
                    ProgressItemName = string.Format("fpga{0}", 0);

                    uint codeSize = (uint)fpgaWithCommEncryptedList[z].Length;
                    uint offsetAddr = 0;

                    // The Cyclone zone is always erased and written at offset 0. The erase reply
                    // is collected as 2 bytes with up to 50 retries per read, because erasing can
                    // be slow.
                    SetActionWithRecvLength(UpgraderA3.DfuCmd.Program_Erase, recvLength: 2, retryCount: 50,
                                                                                            args: new ushort[] { 
                                                                                                (ushort)(offsetAddr >> 16 &65535), 
                                                                                                (ushort)(offsetAddr &65535), 
                                                                                                (ushort)(codeSize >> 16 &65535), 
                                                                                                (ushort)(codeSize &65535) });
                    SetAction(UpgraderA3.DfuCmd.Program_Write, args: new ushort[] { 
                                                                                                (ushort)(offsetAddr >> 16 &65535), 
                                                                                                (ushort)(offsetAddr &65535), 
                                                                                                (ushort)(codeSize >> 16 &65535), 
                                                                                                (ushort)(codeSize &65535) });
                    SendLargeDataWithAck(fpgaWithCommEncryptedList[z]);
                    CompareCrcOfLargeData(fpgaWithCommEncryptedList[z]);

                    // need to detect whether it's CPLD or FPGA by 'Fpga' command, so send 'Fpga' first then send 'Program_Exit'
                    if (z == range)
                    {
                        SetAction(UpgraderA3.DfuCmd.Program_Exit);
                        // need to call 'enable GPIO panel command here when downloading E3 series CPLD, for B3,
                        // 'enable GPIO panel' is implemented in the FW.
                        SetAction(UpgraderA3.DfuCmd.EnablePanel);

                        SetAction(UpgraderA3.DfuCmd.Fpga);
                    }
                }

            }
            else
            {
                // Without a Cyclone section, every zone is written to its own slot, one after
                // another.
                for (int i = 0; i < fpgaWithCommEncryptedList.Count; i++)
                {
                    ProgressItemName = string.Format("fpga{0}", i);

                    // Program_Erase
                    uint codeSize = (uint)fpgaWithCommEncryptedList[i].Length;
                    // Each zone starts at a multiple of the image's FpgaZoneSize. For example, a
                    // zone size of 0x40000 puts zone 2 at 0x80000, sent as 0x0008, 0x0000 and then
                    // the code size high and low words.
                    uint offsetAddr = (uint)i * fpgaZoneSize;

                    SetActionWithRecvLength(UpgraderA3.DfuCmd.Program_Erase, recvLength: 2, retryCount: 50,
                                                                                            args: new ushort[] { 
                                                                                                (ushort)(offsetAddr >> 16 &65535), 
                                                                                                (ushort)(offsetAddr &65535), 
                                                                                                (ushort)(codeSize >> 16 &65535), 
                                                                                                (ushort)(codeSize &65535) });
                    // Program_Write
                    SetAction(UpgraderA3.DfuCmd.Program_Write, args: new ushort[] { 
                                                                                                (ushort)(offsetAddr >> 16 &65535), 
                                                                                                (ushort)(offsetAddr &65535), 
                                                                                                (ushort)(codeSize >> 16 &65535), 
                                                                                                (ushort)(codeSize &65535) });
                    SendLargeDataWithAck(fpgaWithCommEncryptedList[i]);
                    CompareCrcOfLargeData(fpgaWithCommEncryptedList[i]);

                    // need to detect whether it's CPLD or FPGA by 'Fpga' command, so send 'Fpga' first then send 'Program_Exit'
                    if (i == 0)
                    {
                        SetAction(UpgraderA3.DfuCmd.Program_Exit);

                            // need to call 'enable GPIO panel command here when downloading E3 series CPLD, for B3,
                            // 'enable GPIO panel' is implemented in the FW.
                        SetAction(UpgraderA3.DfuCmd.EnablePanel);

                        SetAction(UpgraderA3.DfuCmd.Fpga);
                    }
                }

            }
    
            SetAction(UpgraderA3.DfuCmd.Program_Exit);

            // E3L images get no stamp and no second Cpu1 session. Other images reopen Cpu1 to
            // write the FPGA stamp with type 1 whenever an address is set.
            if (is_E3L_img == false)
            {
                SetAction(UpgraderA3.DfuCmd.Cpu1);
                if (stampAddr != 0)
                {
                    SetAction(UpgraderA3.DfuCmd.Program_Stamp,
                              (ushort)(stampAddr & 65535),
                              (ushort)(stampAddr >> 16 & 65535),
                              1);
                }
                SetAction(UpgraderA3.DfuCmd.Program_Exit);
            }
        }


        /// <summary>
        /// Drives a running drive step by step into the second-stage DFU by calling itself again
        /// after each transition. Online reads the station parameter and asks for the switch;
        /// _2DFU_1 receives the loader and then USB is enumerated; _2DFU_2 falls through to
        /// ProgramAll. _HANG and any other state, including _1DFU, throw.
        /// </summary>
        private void UpgradeAtOnline()
        {
            ProgressItemName = "identify state ...";
            // Drops the log text after previousLineOffset, so each pass through the recursion
            // starts from the same spot in the log.
            DetailText = DetailText.Remove(previousLineOffset);
            switch (GetDriverState())
            {   
                case UpgraderA3.DriverState.Online:
                    Comm.Station = (byte)Comm.ReadPara(3, 0);
                    RequestSwitchToDfu2();
                    UpgradeAtOnline();
                    return;

                case UpgraderA3.DriverState._2DFU_1:
                    ProgressItemName = "boot loader";
                    SendLargeDataWithoutAck(cpu1Loader);
                    EnumrateAndOpenAsdaUsb();
                    UpgradeAtOnline();
                    return;

                case UpgraderA3.DriverState._2DFU_2:
                    break;

                case UpgraderA3.DriverState._HANG:
                    throw new DfuException(
                         $"Please reboot the drive, and replug the communication cable as well. \n" +
                         $" After that, please update the firmware again.");

                default:
                    throw new DfuException("This version of this firmware is not compatible with the version of tool, please upgrade tool.");
            }
            
            ProgramAll(
                actionBeforeProgramCpu2: (UpgraderA3.DfuInfo devDfuInfo) => { }
            );
        }

        /// <summary>
        /// Sends WhoAreYou and decodes the reply. 0xdf01 maps to _2DFU_1, 0xdf02 to _2DFU_2, and a
        /// single 'p' byte to _1DFU; anything else throws. A timeout means the firmware is running
        /// normally, so the method returns Online.
        /// </summary>
        private UpgraderA3.DriverState GetDriverState()
        {
            UpgraderA3.DriverState driverState = UpgraderA3.DriverState.Online;
            
            try
            {
                AppendLineToDetailText(">> Get Driver State");
                // An empty argument array picks the argument overload. On E3L this still sends the
                // 4-byte zero length field.
                byte[] retVal = SetAction(UpgraderA3.DfuCmd.WhoAreYou, new ushort[0]);
                // Keeps reading more bytes until either a 2-byte code or a lone 'p' has arrived.
                // ReceiveWithRetry(0) allows no extra retries, so a silent device quickly ends in
                // the TimeoutException handled below.
                while (retVal.Length < 2 && !(retVal.Length == 1 && retVal[0] == 'p'))
                    retVal = retVal.Concat(ReceiveWithRetry(0)).ToArray();

                if (retVal.Length >= 2)
                {
                    switch (BitConverter.ToUInt16(retVal, 0))
                    {
                        case 0xdf01:
                            driverState = UpgraderA3.DriverState._2DFU_1;
                            AppendLineToDetailText("<< 2DFU_1");
                            break;
                        case 0xdf02:
                            driverState = UpgraderA3.DriverState._2DFU_2;
                            AppendLineToDetailText("<< 2DFU_2");
                            break;
                        default:
                            AppendLineToDetailText(String.Format("<< Unknown [{0}]",BitConverter.ToString(retVal)));
                            throw new DfuException("Unknow response.");
                    }
                }
                else
                {
                    if (retVal.Length == 1 && retVal[0] == 'p'/*0x70*/)
                    {
                        driverState = UpgraderA3.DriverState._1DFU;
                        AppendLineToDetailText("<< 1DFU");
                    }
                    else
                    {
                        AppendLineToDetailText(String.Format("<< Unknown [{0}]",BitConverter.ToString(retVal)));
                        throw new DfuException("Unknow response.");
                    }
                }             
            }
            catch (TimeoutException)
            {
                AppendLineToDetailText("<< Online (no response)");
            }
            
            AppendLineToDetailText("");
            return driverState;
        }
        
        /// <summary>
        /// E3L path: boots through the serial boot loader at 38400 baud, then reopens the port at
        /// 230400 once the loader is running. The 500 ms pause gives the loader time to start
        /// before the port is closed. The state read here is only logged; its value is not used.
        /// </summary>
        private void E3L_Upgrade()
        {
            ChangeToTiSciBootSetting();
            ProgressItemName = "boot loader";
            SendLargeDataWithAck(cpu1Loader);
            Thread.Sleep(500);

            ProgressItemName = "loading";
            ProgressValue = 77;

            Comm.Close();
            if (Comm.Connector is Obledex.Communication.Connector.ISerial)
            {
                (Comm.Connector as Obledex.Communication.Connector.ISerial).BaudRate = 230400;
                (Comm.Connector as Obledex.Communication.Connector.ISerial).StopBits = System.IO.Ports.StopBits.One;
            }
            Comm.Open();
            GetDriverState();

            E3L_ProgramAll(    
                actionBeforeProgramCpu2: (UpgraderA3.DfuInfo devDfuInfo) => { }      
            );
        }
    

        /// <summary>
        /// Reopens a serial connector at 38400 baud with one stop bit and sends a single 0x41 byte.
        /// Callers send the boot loader right after this. Connectors that are not ISerial are
        /// reopened unchanged.
        /// </summary>
        private void ChangeToTiSciBootSetting()
        {
            Comm.Close();
            if (Comm.Connector is Obledex.Communication.Connector.ISerial)
            {
                (Comm.Connector as Obledex.Communication.Connector.ISerial).BaudRate = 38400;
                (Comm.Connector as Obledex.Communication.Connector.ISerial).StopBits = System.IO.Ports.StopBits.One;
            }
            Comm.Open();
            SendLargeDataWithAck(new byte[] { 0x41 });
        }


        /// <summary>
        /// Treats the image as E3L unless the root element of the loaded imgFile field has a child
        /// named CPU2. The result is also stored in is_E3L_img.
        /// </summary>
        public bool IsE3LImgFile(ref XmlDocument img)
        {
            is_E3L_img = true;

            foreach (XmlNode imgChild in imgFile.FirstChild.ChildNodes)
            {
                if (imgChild.Name == "CPU2") is_E3L_img = false;      // B3L has the key name 'CPU2'
            }
            return is_E3L_img;          
        }

        /// <summary>
        /// Matches only the model string "E3_L", and only when the loaded image is E3L. Every other
        /// model returns false.
        /// </summary>
        public override bool IsImgModelMatch(string model)
        {
            if (model == "E3_L" && is_E3L_img) return true;
            else return false;
        }



        /// <summary>
        /// Decrypts the image, accepts or rejects it by extension and version, and fills every
        /// buffer and address that the upgrade paths use. It returns a 32-bit digest of the
        /// decrypted XML. Any missing attribute or section throws from the XML access.
        /// </summary>
        public override uint LoadImgFile(string filePath)
        {
            imgFile = new XmlDocument();
            imgFile.Load(filePath);

            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            des.Key = imgDecryptedKey;
            EncryptedXml exml = new EncryptedXml(imgFile);
            is_B3_format = false;
            // The image is first decrypted under the key name E3. If that throws, it is decrypted
            // again under B3 with the same 3DES key, and a second failure escapes to the caller.
            try
            {
                exml.AddKeyNameMapping("E3", des);
                exml.DecryptDocument();
            }
            catch 
            {
                exml.AddKeyNameMapping("B3", des);
                exml.DecryptDocument();

                if ((Path.GetExtension(filePath).ToUpper() == ".E36") && (imgFile.FirstChild.Attributes["DfuModel"].Value == "B3_M_L_F"))
                {  /* do nothing, this is E3C */}
                else if (imgFile.FirstChild.Attributes["DfuModel"].Value != "E3_F")  // check if it is E3E
                    is_B3_format = true;                
            }

            is_E3F_img = (imgFile.FirstChild.Attributes["DfuModel"].Value == "E3_F");

            // Because && binds tighter than ||, a .B3B file is accepted with any Version, while a
            // .E36 file needs Version 1.0, 1.1 or 2.0.
            if (Path.GetExtension(filePath).ToUpper() == ".B3B" ||
                Path.GetExtension(filePath).ToUpper() == ".E36" &&
                (imgFile.FirstChild.Attributes["Version"].Value == "1.0" ||
                 imgFile.FirstChild.Attributes["Version"].Value == "2.0" ||
                 imgFile.FirstChild.Attributes["Version"].Value == "1.1")
               )
            {                
                if (imgFile.FirstChild.Attributes["Version"].Value == "2.0")
                    imgSeries = "E3";
                else
                    imgSeries = "NA";

                if (Path.GetExtension(filePath).ToUpper() == ".E36" && imgFile.FirstChild.Attributes["DfuModel"].Value !="E3C_L" )
                {
                    imgFPGAType = uint.Parse(
                       imgFile.FirstChild.Attributes["FpgaType"].Value.ToString(),
                       NumberStyles.HexNumber
                    );   
                }
                imgDfuArchitecture = UpgraderA3.DfuArchitecture._2DFU;
                
                // The first two characters of FpgaZoneSize are dropped before the hex parse, so
                // the attribute must start with a two-character prefix such as 0x.
                fpgaZoneSize = uint.Parse(
                        imgFile.FirstChild.Attributes["FpgaZoneSize"].Value.ToString().Substring(2), // 去掉 "0x"
                        NumberStyles.HexNumber // 指定為 16 進位數字（含十六進位字母）
                       );

                string cpu1_dfu1_fw = IntelHexHelper.GetDataOnly(
                        imgFile.SelectSingleNode("ImgFile/CPU1").InnerText
                    );

                // The E3L decision has to be made here, before the section loop, because
                // SectorParser chooses its sector table from it.
                is_E3L_img = IsE3LImgFile(ref imgFile);
                if (!is_E3L_img) 
                {
                    if (is_B3_format) throw new DfuException(string.Format("This is not a E3-series device img file."));
                    // Non-E3L images must carry a device id in the CPU1 data, found by the
                    // lookbehind pattern. Otherwise loading fails.
                    if (!IntelHexHelper.GetInt16FromTiBootText(cpu1_dfu1_fw, @"(?<=01000800FC1F)\w{8}", ref imgDeviceId))
                         throw new DfuException(string.Format("Device Id in the img file does not exist."));
                }
            }
            else
            {
                throw new DfuException("This version of this file is not compatible with the version of tool, please upgrade tool.");          
            }

            // The FPGA lists and the Cyclone flag are reset so that loading a second image does
            // not mix in zones from the first one.
            fpgaFromImgList.Clear();
            fpgaWithCommEncryptedList.Clear();
            isCyclonecontains = false;
            TiBootText tiBootText = new TiBootText();
            foreach (XmlNode section in imgFile.FirstChild.ChildNodes)
            {
                switch (section.Name)
                {
                    case "CPU1_LOADER":
                        tiBootText.Parse(section.InnerText, false);
                        cpu1Loader = CreateTiBootDataArray(tiBootText);
                        break;
                    case "CPU2_LOADER":
                        tiBootText.Parse(section.InnerText, false);
                        cpu2LoaderWithCommEncrypted = CreateTiBootDataArray(tiBootText);
                        EncryptDataArray(ref cpu2LoaderWithCommEncrypted);
                        break;
                    case "CPU1":
                        tiBootText.Parse(section.InnerText, true);

                        // The DFU1 and FW attributes both give address ranges. The parser turns
                        // each one into a sector start and count for Program_Erase, and the
                        // matching data is cut from the CPU1 boot text and then encrypted.
                        SectorParser.Parse(section.Attributes["DFU1"].Value, out List<StartEndSector> startEndSectorList, is_E3L_img);

                        dfu1SectorIndex = SectorParser.Index;
                        dfu1SectorLength = SectorParser.Length;
                        dfu1WithCommEncrypted = CreateTiBootDataArray(tiBootText, startEndSectorList);
                        EncryptDataArray(ref dfu1WithCommEncrypted);

                        SectorParser.Parse(section.Attributes["FW"].Value, out startEndSectorList, is_E3L_img);
                        cpu1SectorIndex = SectorParser.Index;
                        cpu1SectorLength = SectorParser.Length;
                        cpu1WithCommEncrypted = CreateTiBootDataArray(tiBootText, startEndSectorList);
                        EncryptDataArray(ref cpu1WithCommEncrypted);

                        // E3L images stop here, so the three stamp addresses keep whatever values
                        // they had before. E3L programming never uses them.
                        if (is_E3L_img) break;

                        // Each stamp attribute holds a range, and only the start address of its
                        // first range is used.
                        SectorParser.Parse(section.Attributes["FW_STAMP"].Value, out startEndSectorList, is_E3L_img);
                        cpu1StampAddr = startEndSectorList[0].StartAddress;

                        SectorParser.Parse(section.Attributes["CPU2_STAMP"].Value, out startEndSectorList, is_E3L_img);
                        cpu2StampAddr = startEndSectorList[0].StartAddress;

                        SectorParser.Parse(section.Attributes["FPGA_STAMP"].Value, out startEndSectorList, is_E3L_img);
                        fpgaStampAddr = startEndSectorList[0].StartAddress;
                        break;
                    case "CPU2":
                        tiBootText.Parse(section.InnerText, true);
                        cpu2WithCommEncrypted = CreateTiBootDataArray(tiBootText);
                        EncryptDataArray(ref cpu2WithCommEncrypted);
                        break;
                    default:
                        if (section.Name.Contains("FPGA"))
                        {
                            if (section.Name.Contains("FPGA_CYCLONE")) isCyclonecontains = true;

                            // 讀 IMG 裡的 FPGA
                            // IMG 裡的 FPGA 如果有多段，會讀成多個 byte[]。
                            foreach (System.Xml.XmlNode fpgaZone in section.ChildNodes)
                            {
                                // 讀檔並做位轉換得側邊序，且存到 List
                                byte[] data = IntelHexHelper.ConvertDataZoneToByteArray(fpgaZone.InnerText);
                                // The three swaps reverse the bit order within each byte: nibbles
                                // first, then bit pairs, then single bits. For example, 0x12
                                // becomes 0x21, then 0x84, then 0x48; 0x01 becomes 0x80.
                                // fpgaFromImgList keeps this reversed form for verification, and
                                // the encrypted copy is what gets sent to the device.
                                byte tmp = new byte();
                                for (int i = 0; i < data.Length; ++i)
                                {
                                    tmp = (byte)(((data[i] >> 4) | ((data[i] & 0xf) << 4)) & 0xff);
                                    tmp = (byte)((((tmp & 0xcc) >> 2) | ((tmp & 0x33) << 2)) & 0xff);
                                    tmp = (byte)((((tmp & 0xaa) >> 1) | ((tmp & 0x55) << 1)) & 0xff);
                                    data[i] = tmp;
                                }
                                fpgaFromImgList.Add(data);

                                byte[] dataWithCommacrypted = (byte[])data.Clone();
                                EncryptDataArray(ref dataWithCommacrypted);
                                fpgaWithCommEncryptedList.Add(dataWithCommacrypted);
                            }
                        }
                        break;
                }
            }

            // 由 XML 算出 MD5
            MemoryStream stream = new MemoryStream();
            // The hash covers the decrypted document as re-serialized, not the raw file bytes.
            imgFile.Save(stream);
            stream.Position = 0;
            MD5 md5 = MD5.Create();
            byte[] hashResult = md5.ComputeHash(stream);  // 這是 XML 的 MD5
            uint imgMd5 = 0;
            // The 16-byte MD5 digest is folded into one value by adding its four little-endian
            // 32-bit words. Carries past 32 bits are dropped, because uint arithmetic is unchecked
            // by default.
            for (int i = 0; i < 16; i += 4)
            {
                imgMd5 = imgMd5 + hashResult[i] +
                        ((uint)(hashResult[i + 1]) << 8) +
                        ((uint)(hashResult[i + 2]) << 16) +
                        ((uint)(hashResult[i + 3]) << 24);
            }
            return imgMd5;
        }

        /// <summary>
        /// Short-pin path: the drive is already held in its boot loader. The loader is sent over
        /// the serial boot link, the connector is switched to a comport, and programming runs with
        /// dfu1 written before CPU2.
        /// </summary>
        private void UpgradeAtShortPin()
        {
            ChangeToTiSciBootSetting();
            ProgressItemName = "boot loader";
            SendLargeDataWithAck(cpu1Loader);
            ProgressItemName = "loading";
            ProgressValue = 77;
            AppendLineToDetailText(">> ASDA-Usb Enumeration");
            // This local DfuComm hides the dfuComm field; the field is what SetAction uses
            // afterwards. The connector is cleared before SetConnector sets up the comport
            // connection.
            DfuComm dfuComm = new DfuComm(Comm);
            Comm.Connector = null;
            Comm.SetConnector(DfuConnectorType.Comport);
            dfuComm.Close();

            AppendLineToDetailText("<< Pass");
            AppendLineToDetailText("");
            GetDriverState();
            ProgramAll(
                actionBeforeProgramCpu2: (UpgraderA3.DfuInfo devDfuInfo) =>
                {
                    // LoadImgFile always sets _2DFU, so for images loaded through it the dfu1
                    // region is programmed. That step uses no stamp, because stampAddr defaults to
                    // 0.
                    if (imgDfuArchitecture == UpgraderA3.DfuArchitecture._2DFU ||
                        imgDfuArchitecture == UpgraderA3.DfuArchitecture._1DFU)
                    {
                        ProgressItemName = "dfu1";
                        ProgramCpu1(dfu1SectorIndex, dfu1SectorLength, dfu1WithCommEncrypted);
                    }
                }
            );
        }

        /// <summary>
        /// o must be a boxed bool. Unboxing the default null throws NullReferenceException even on
        /// the E3L path, which ignores the value. Station 0xff is set before any command is sent.
        /// </summary>
        public override void StartUpgrade(object o = null)
        {
            DetailText = "";
            previousLineOffset = 0;

            bool inShortPinMode = (bool)o;
            Comm.Station = 0xff;
            if (is_E3L_img)
            {
                E3L_Upgrade();
   
            }
            else
            {
                if (inShortPinMode)
                    UpgradeAtShortPin();
                else
                    UpgradeAtOnline();
            }
        }




        /// <summary>
        /// Reads every FPGA zone back from the device at the same offsets used when writing,
        /// compares them with the image, and writes both as hex dumps. It returns true only if
        /// every zone read matches.
        /// </summary>
        private bool CompareFpgaHex()
        {
            SetAction(UpgraderA3.DfuCmd.Fpga);
            List<byte[]> fpgaFromDevList = new List<byte[]>();
            uint codeSize, offsetAddr;
            byte[] fPGARecvData;
            int rptcnt = 0, recvcnt = 0, retrynum = 3;
            for (int i = 0; i < fpgaWithCommEncryptedList.Count; i++)
            {
                ProgressItemName = string.Format("read fpga{0}", i);
                codeSize = (uint)fpgaWithCommEncryptedList[i].Length;
                offsetAddr = (uint)(i * fpgaZoneSize);

                byte[] rdfpgabuf = new byte[codeSize];
                progressValue = 0;
                AppendLineToDetailText(" 0 %");
                fPGARecvData = SetAction(UpgraderA3.DfuCmd.Program_Read, new ushort[] { (ushort)(offsetAddr >> 16 &65535), 
                                                                                            (ushort)(offsetAddr &65535), 
                                                                                            (ushort)(codeSize >> 16 &65535), 
                                                                                            (ushort)(codeSize &65535) });
                recvcnt = 0;
                // The first byte of the first reply is skipped, and only the rest is copied as
                // zone data.
                Array.Copy(fPGARecvData, 1, rdfpgabuf, 0, fPGARecvData.Length-1);
                recvcnt += fPGARecvData.Length - 1;
                rptcnt = 0;
                
                // Reading stops when the zone is full or after 3 empty reads in a row; any
                // non-empty chunk resets that count. Progress is a whole-number percentage: 1000
                // of 4000 bytes shows 25.
                while (recvcnt < codeSize && rptcnt < retrynum)
                {
                    fPGARecvData = ReceiveWithRetry(retrynum);
                    if (fPGARecvData.Length < 1)
                    {
                        rptcnt++;
                        continue;
                    }
                    Array.Copy(fPGARecvData, 0, rdfpgabuf, recvcnt, fPGARecvData.Length);
                    recvcnt += fPGARecvData.Length;
                    progressValue = (recvcnt * 100 / (int)codeSize);
                    ReplaceLastLineOfDetailText(string.Format(" {0} %", ProgressValue));
                    rptcnt = 0;
                }
                fpgaFromDevList.Add(rdfpgabuf);
                AppendLineToDetailText("");
            }

            SetAction(UpgraderA3.DfuCmd.Program_Exit);
            executionCounter++;
            AppendLineToDetailText(string.Format(">> Exit {0}", executionCounter.ToString()));
            
            dfuComm.Send( BitConverter.GetBytes( 0xFF4341));// command :non-CPU

            AppendLineToDetailText("");
            AppendLineToDetailText(">> compare fpga hex between img and dev");
            bool isEqual = true;
            for (int i = 0; i < fpgaFromDevList.Count; i++)
            {
                if (!fpgaFromDevList[i].SequenceEqual(fpgaFromImgList[i]))
                {
                    isEqual = false;
                    AppendLineToDetailText("<< fail");
                    break;
                }
            }
            if (isEqual) AppendLineToDetailText("<< pass");

            // The dumps undo the bit reversal, so both files show bytes in the image's original
            // order. Each line holds 64 bytes (128 hex characters) under a zone header. The files
            // are written to the current working directory and overwritten on every verify.
            StringBuilder fpgaStringImgBuilder = new StringBuilder();
            StringBuilder fpgaStringDevBuilder = new StringBuilder();
            int i2 = 0;
            byte tmp;
            for (int i = 0; i < fpgaFromImgList.Count; i++)
            {
                fpgaStringImgBuilder.AppendLine($"{Environment.NewLine}***** zone{i} *****");
                tmp = 0;
                i2 = 0;
                for (int j = 0; j < fpgaFromImgList[i].Length; j++)
                {
                    tmp = (byte)(((fpgaFromImgList[i][j] >> 4) | (((fpgaFromImgList[i][j]) & 0xf) << 4)) & 0xff);
                    tmp = (byte)((((tmp & 0xcc) >> 2) | ((tmp & 0x33) << 2)) & 0xff);
                    tmp = (byte)((((tmp & 0xaa) >> 1) | ((tmp & 0x55) << 1)) & 0xff);
                    fpgaStringImgBuilder.Append(tmp.ToString("X2"));
                    if (++i2 >= 64)
                    {
                        fpgaStringImgBuilder.Append(Environment.NewLine);
                        i2 = 0;
                    }
                }
                fpgaStringImgBuilder.Append(Environment.NewLine);

                fpgaStringDevBuilder.AppendLine($"{Environment.NewLine}***** zone{i} *****");
                tmp = 0;
                i2 = 0;
                for (int j = 0; j < fpgaFromDevList[i].Length; j++)
                {
                    tmp = (byte)(((fpgaFromDevList[i][j] >> 4) | (((fpgaFromDevList[i][j]) & 0xf) << 4)) & 0xff);
                    tmp = (byte)((((tmp & 0xcc) >> 2) | ((tmp & 0x33) << 2)) & 0xff);
                    tmp = (byte)((((tmp & 0xaa) >> 1) | ((tmp & 0x55) << 1)) & 0xff);
                    fpgaStringDevBuilder.Append(tmp.ToString("X2"));
                    if (++i2 >= 64)
                    {
                        fpgaStringDevBuilder.Append(Environment.NewLine);
                        i2 = 0;
                    }
                }
                fpgaStringDevBuilder.Append(Environment.NewLine);
            }
            System.IO.File.WriteAllText("cpld_hex_from_img.txt", fpgaStringImgBuilder.ToString());
            System.IO.File.WriteAllText("cpld_hex_from_dev.txt", fpgaStringDevBuilder.ToString());

            return isEqual;
        }

        /// <summary>
        /// Boots the loader again to reach DFU mode before reading anything back. E3L goes through
        /// the serial boot link and the 230400 baud reopen; other images go through USB
        /// enumeration. The state reply is only logged, and the result comes from CompareFpgaHex.
        /// </summary>
        public override bool StartVerify()
        {
            DetailText = "";
            previousLineOffset = 0;

            Comm.Station = 0xff;
            if (is_E3L_img) 
                ChangeToTiSciBootSetting();
            ProgressItemName = "boot loader";
            SendLargeDataWithAck(cpu1Loader);
            ProgressItemName = "loading";
            ProgressValue = 77;
            if (!is_E3L_img) EnumrateAndOpenAsdaUsb();

            AppendLineToDetailText("");
            Thread.Sleep(500);
            ProgressItemName = "loading";
            ProgressValue = 77;

            if (is_E3L_img)
            {
                Comm.Close();
                if (Comm.Connector is Obledex.Communication.Connector.ISerial)
                {
                    (Comm.Connector as Obledex.Communication.Connector.ISerial).BaudRate = 230400;
                    (Comm.Connector as Obledex.Communication.Connector.ISerial).StopBits = System.IO.Ports.StopBits.One;
                }
                Comm.Open();
            }
            GetDriverState();
            
            return CompareFpgaHex();
        }


        /// <summary>
        /// Returns only the first byte of the GetB3FPGAType reply, widened to ushort. ProgramFpga
        /// compares this value with the image's FpgaType bits.
        /// </summary>
        public override ushort ChkFPGAType()
        {
            return SetAction(UpgraderA3.DfuCmd.GetB3FPGAType)[0];
        }


        /// <summary>
        /// Turns range text such as "0x088000 - 0x0AFFFF" into a flash sector start index and
        /// count, and also collects the raw address ranges. Index and Length are static and are
        /// overwritten by every call to Parse, so they must be read right after it.
        /// </summary>
        public class SectorParser
        {
            private static UInt32[] SectorMap;

            /// <summary>
            /// Start addresses of the flash sectors for non-E3L images: 14 sectors of uneven sizes.
            /// </summary>
            private static UInt32[] SectorMap_E3E_F = new UInt32[]
             {
                0x080000, 0x082000, 0x084000, 0x086000, 0x088000,
                0x090000, 0x098000, 0x0A0000, 0x0A8000, 0x0B0000,
                0x0B8000, 0x0BA000, 0x0BC000, 0x0BE000
             };
            /// <summary>
            /// Start addresses of the E3L flash sectors: 32 sectors, each 0x1000 apart.
            /// </summary>
            private static UInt32[] SectorMap_E3L = new UInt32[]
             {
                0x080000, 0x081000, 0x082000, 0x083000, 0x084000, 0x085000, 0x086000, 0x087000,
                0x088000, 0x089000, 0x08A000, 0x08B000, 0x08C000, 0x08D000, 0x08E000, 0x08F000,
                0x090000, 0x091000, 0x092000, 0x093000, 0x094000, 0x095000, 0x096000, 0x097000,
                0x098000, 0x099000, 0x09A000, 0x09B000, 0x09C000, 0x09D000, 0x09E000, 0x09F000
             };
            public static ushort Index { get; private set; }
            public static ushort Length { get; private set; }

            public static void Parse(string text, out List<StartEndSector> startEndSectorList, bool is_E3L)
            {
                if ( is_E3L) SectorMap = SectorMap_E3L;
                else         SectorMap = SectorMap_E3E_F;
               
                ushort sectorIndexOfStart = 0;
                ushort sectorIndexOfEnd = 0;
                ushort sectorIndexMin = (ushort)SectorMap.Length;
                ushort sectorIndexMax = 0;
                startEndSectorList = new List<StartEndSector>();

                // 切段
                MatchCollection startAddrMatchs = Regex.Matches(text, @"(?<=0x)\w+(?=\s*-)");
                // Each range start is the hex text after 0x that is followed by optional spaces
                // and a dash. Several ranges can share one attribute, and the sector span covers
                // all of them.
                foreach (Match startAddrMatch in startAddrMatchs)
                {
                    if (!startAddrMatch.Success) continue;
                    StartEndSector startEndSector = new StartEndSector();
                    // 起始區段
                    startEndSector.StartAddress = UInt32.Parse(startAddrMatch.Value, NumberStyles.HexNumber);         
                    // The downward scan leaves the lowest sector whose start is at or above the
                    // address. With the E3E_F table, 0x088000 gives index 4. If no sector
                    // qualifies, the index keeps its previous value.
                    for (int i = SectorMap.Length - 1; i >= 0; --i)
                    {
                        if (SectorMap[i] >= startEndSector.StartAddress)
                            sectorIndexOfStart = (ushort)i;
                    }
                    sectorIndexMin = Math.Min(sectorIndexMin, sectorIndexOfStart);
                    
                    // 結束區段
                    startEndSector.EndAddress =  UInt32.Parse(Regex.Match(text.Substring(startAddrMatch.Index),
                                                @"(?<=-\s*0x)\w+").Value, NumberStyles.HexNumber);
                    // The upward scan leaves the highest sector whose start is at or below the end
                    // address. With the E3E_F table, 0x0AFFFF gives index 8 (0x0A8000).
                    for (int i = 0; i < SectorMap.Length; ++i)
                    {
                        if (SectorMap[i] <= startEndSector.EndAddress)
                            sectorIndexOfEnd = (ushort)i;
                    }
                    sectorIndexMax = Math.Max(sectorIndexMax, sectorIndexOfEnd);

                    startEndSectorList.Add(startEndSector);
                }

                Index = sectorIndexMin;
                // Continuing the example, sectors 4 through 8 give Index 4 and Length 5.
                Length = (ushort)(sectorIndexMax - sectorIndexMin + 1);
            }
        }
    }
}
