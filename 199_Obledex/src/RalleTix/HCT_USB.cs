/*
 * Drives a target board over either a USB bulk device, reached through lmusbdll.dll, or a
 * SerialPort; init chooses which one, and every method branches on that choice. init and then Open
 * must run before any transfer, and Close and IsOpen follow the same USB-or-serial split.
 * SendCommPwdData sets the CommPassword word from random bytes, and the boot-time transfers
 * (SendCPUBootData, DcsmUnlock, WriteData) XOR their payloads with it. SendCommPwdData therefore
 * comes first; before that the password is zero and the XOR changes nothing. The register requests
 * (FlashCmd, Read_N, Write_N, ReadDevID) build CRC-16 frames in the shared TxBuff and read replies
 * from fixed offsets in the shared RxBuff, so calls on one instance must not overlap.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;

namespace RalleTix
{
    /// <summary>
    /// One instance serves one station on one link; most methods report failure by showing a
    /// MessageBox and returning false (or -1) rather than throwing.
    /// </summary>
    class HCT_USB
    {
        #region variable
        /// <summary>
        /// Outgoing buffer; the request builders fill it from index 0, and WriteData sends its
        /// first Length bytes, so any frame or Length must fit in 1024 bytes.
        /// </summary>
        public byte[] TxBuff = new byte[1024];
        /// <summary>
        /// Shared reply buffer, overwritten by every read; replies are judged by fixed indices,
        /// byte 0 for echoes and byte 5 for command answers, and the register requests ask for up
        /// to 256 bytes of it.
        /// </summary>
        public byte[] RxBuff = new byte[1024];
        /// <summary>
        /// One generator shared by SendRandomData and SendCommPwdData for the life of the instance.
        /// </summary>
        private Random Rand = new Random();
        /// <summary>
        /// Two-byte XOR key: the low byte masks even offsets and the high byte odd ones; it stays 0
        /// until SendCommPwdData sets it.
        /// </summary>
        public ushort CommPassword = 0;
        /// <summary>
        /// First byte of every framed request built here (FlashCmd, Read_N, Write_N, ReadDevID).
        /// </summary>
        public byte station;

        /// <summary>
        /// Set to 1 when InitializeDevice returns a non-zero handle, and back to 0 on a failed open
        /// or a successful TerminateDevice; IsOpen reads this flag for the USB path.
        /// </summary>
        public Int32 iOpenDevice; //A3 USB
        /// <summary>
        /// Byte count of the current chunk or frame; request builders reset it to 0 and use it as
        /// the write index into TxBuff.
        /// </summary>
        public Int16 TxLen;
        /// <summary>
        /// Handle from InitializeDevice; init resets it to zero, and every USB read and write
        /// passes it.
        /// </summary>
        public IntPtr hUSB;
        public SerialPort hCOM;
        /// <summary>
        /// Set in init; when false, every path uses hCOM, which must then hold a SerialPort.
        /// </summary>
        public bool bUseUSB;
        /// <summary>
        /// Interface GUIDs assigned in init; Open passes only the boot GUID to InitializeDevice.
        /// </summary>
        public Guid GUID_DEVINTERFACE_LUMINARY_BULK;
        public Guid GUID_DEVINTERFACE_A3_BOOT_BULK;
        /// <summary>
        /// Timeout passed to ReadUSBPacket where the code waits without limit; Read_N, Write_N and
        /// ReadDevID pass 300 ms instead.
        /// </summary>
        public const UInt32 INFINITE = 0xFFFFFFFF;

        /// <summary>
        /// ReadUSBPacket's return is compared with this value; anything else counts as a failed
        /// read.
        /// </summary>
        public const UInt32 ERROR_SUCCESS = 0;

        #endregion
        #region DLL

        /// <summary>
        /// Looks up a USB device by vendor ID, product ID and interface GUID; Open treats a zero
        /// return as no device opened.
        /// </summary>
        [DllImport("lmusbdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr InitializeDevice(System.UInt16 usVID,
                                                     System.UInt16 usPID,
                                        ref System.Guid lpGUID,
                                        ref Boolean pbDriverInstalled);

        /// <summary>
        /// Reads at most ulSize bytes into pcBuffer, reports the count through pulRead and waits up
        /// to ulTimeoutMs; callers here always pass a zero hBreak handle.
        /// </summary>
        [DllImport("lmusbdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern uint ReadUSBPacket(IntPtr hHandle,
                                                       [In] byte[] pcBuffer,
                                                       uint ulSize,
                                                       ref uint pulRead,
                                                       uint ulTimeoutMs,
                                                       IntPtr hBreak);

        /// <summary>
        /// Sends ulSize bytes from pcBuffer; callers check only the Boolean result and not
        /// pulWritten.
        /// </summary>
        [DllImport("lmusbdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Boolean WriteUSBPacket(IntPtr hHandle,
                                                           [Out] byte[] pcBuffer,
                                                           uint ulSize, ref uint pulWritten);

        /// <summary>
        /// Releases the handle from InitializeDevice; Close clears iOpenDevice only when this
        /// returns true.
        /// </summary>
        [DllImport("lmusbdll.dll", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public static extern Boolean TerminateDevice(IntPtr hHandle);

        #endregion
        #region function

        /// <summary>
        /// Computes the Modbus-style CRC-16 (start 0xFFFF, reflected polynomial 0xA001) over
        /// data[0..len-1]. It stores the result at data[len] and data[len+1], so the buffer needs
        /// two spare bytes and callers add 2 to TxLen afterwards.
        /// </summary>
        private void App_CRC(byte[] data, int len)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc = (ushort)(crc ^ data[i]);
                for (int j = 0; j < 8; j++)
                {
                    // In each of the eight shifts per byte, the reversed polynomial is folded in
                    // when the bit shifted out is 1.
                    if ((crc & 1) == 1)
                        crc = (ushort)((crc >> 1) ^ 0xA001);
                    else
                        crc = (ushort)(crc >> 1);
                }
            }

            // Low byte first: a CRC of 0x1234 is written as 0x34 and then 0x12.
            data[len++] = (byte)(crc & 0xFF);
            data[len] = (byte)(crc >> 8);
        }
        /// <summary>
        /// Computes an ASCII-hex longitudinal check. Characters 1 to len-1 are read as two-digit
        /// hex bytes, summed modulo 256 and negated in two's complement, then appended as two hex
        /// characters plus CR and LF, so data needs four spare bytes after len. For the pairs "01"
        /// and "03" the sum is 0x04; ~0x04 is 0xFB, and adding 1 gives 0xFC, written as 'F','C'.
        /// </summary>
        private void App_LRC(byte[] data, int len)
        {
            int i;
            byte LRC = 0x00;

            // The whole buffer is decoded, but the loop reads only up to index len-1 and starts at
            // 1, so the first character is left out of the sum.
            string str = System.Text.Encoding.ASCII.GetString(data);
            for (i = 1; i < len - 1; i += 2)
            {
                // Convert.ToByte throws FormatException if a pair is not valid hex.
                LRC += System.Convert.ToByte(str.Substring(i, 2), 16);
            }
            // NOT followed by +1 is the two's-complement negation, so the sum plus the LRC is 0
            // modulo 256.
            LRC = (byte)~LRC;
            LRC = (byte)(LRC + 0x01);

            string strLRC = string.Format("{0:X2}", LRC);
            byte[] bLRC = System.Text.Encoding.Default.GetBytes(strLRC);
            data[len] = bLRC[0];
            data[len + 1] = bLRC[1];
            data[len + 2] = 0x0d;
            data[len + 3] = 0x0a;
        }

        /// <summary>
        /// Puts the group in the high byte and twice the index in the low byte: Grp 2, Idx 3 gives
        /// 0x0200 | 0x0006 = 0x0206. An Idx of 128 or more spills into the group byte, and the
        /// ushort cast drops bits above 16.
        /// </summary>
        public ushort GetAdr(int Grp, int Idx)
        {
            return (ushort)((Grp << 8) | (Idx << 1));
        }
        /// <summary>
        /// Must run before Open; it resets hUSB to zero and keeps only the SerialPort reference,
        /// leaving port settings and open state to the caller.
        /// </summary>
        public void init(byte sta, SerialPort COM, Boolean useUSB)
        {
            station = sta;
            hUSB = (IntPtr)0;
            hCOM = COM;
            bUseUSB = useUSB;
            GUID_DEVINTERFACE_LUMINARY_BULK = new Guid("{60AF7269-95E6-4780-83C7-E0F73186FD22}");
            GUID_DEVINTERFACE_A3_BOOT_BULK = new Guid("{D17C772B-AF45-4041-9979-AAFE96BF6398}");

        }

        /// <summary>
        /// Opens the link chosen in init. USB asks the DLL for the device with the IDs and boot
        /// GUID below and records the result in iOpenDevice; serial opens hCOM unless it is already
        /// open, so a second Open returns true without reopening.
        /// </summary>
        public Boolean Open()
        {
            try
            {
                if (bUseUSB)
                {
                    Boolean bInstalled = false;
                    // Only the returned handle decides the result; zero means no matching device
                    // was opened.
                    hUSB = InitializeDevice(0x1CBE, 0xFF, ref GUID_DEVINTERFACE_A3_BOOT_BULK, ref bInstalled);
                    if (hUSB != (IntPtr)0)
                    {
                        iOpenDevice = 1;
                        return true;
                    }
                    else
                    {
                        iOpenDevice = 0;
                        return false;
                    }
                }
                else
                {

                    try
                    {
                        if (!hCOM.IsOpen)
                            hCOM.Open();

                        return true;
                    }
                    catch (Exception ObjException)
                     {
                        // A serial open failure is shown to the user and reported as false.
                        MessageBox.Show(ObjException.Message.ToString());
                        return false;
                    }
                }
            }
            catch (Exception ObjException)
            {
                // The outer catch shows the full exception text, prefixed with the class and
                // method name.
                MessageBox.Show("HCT_USB::Open: " + ObjException.ToString());
                return false;
            }
        }

        /// <summary>
        /// USB returns TerminateDevice's result and clears iOpenDevice only on success, so a failed
        /// terminate leaves IsOpen true. Serial closes hCOM if it is open and turns any exception
        /// into false without a message box.
        /// </summary>
        public Boolean Close()
        {
            try
            {
                if (bUseUSB)
                {
                    Boolean bRet = TerminateDevice(hUSB);
                    if (bRet == true)
                        iOpenDevice = 0;
                    return bRet;
                }
                else
                {
                    try
                    {
                        if (hCOM.IsOpen)
                            hCOM.Close();
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("HCT_USB::Close: " + ObjException.ToString());
                return false;
            }
        }

        /// <summary>
        /// For USB the answer comes from the iOpenDevice flag, not from a device query, so it
        /// reflects only the last Open or Close outcome.
        /// </summary>
        public Boolean IsOpen()
        {
            if (bUseUSB)
                return (iOpenDevice != 0);
            else
                return hCOM.IsOpen;
        }
        #endregion

        /****************************************************************************/
        public Boolean SendCPUBootData(int CPU_No)
        {
            // Streams the program image that CPU_No selects, XOR-masked with CommPassword, in
            // 64-byte USB packets or 32-byte serial writes. For some images each chunk must be
            // echoed back, and the first failing chunk ends the transfer with false.
            uint ulWrite = 0;
            Boolean bRetOK = false;
            uint ulRead = 0;
            uint Length = 0;
            IntPtr hBreak = (IntPtr)0;

            try
            {
                // Unlisted CPU_No values, such as 3 or 4, fall to the default image. This switch
                // and the copy switch below must list the same cases, or the length of one image
                // would be used to copy from another.
                switch (CPU_No)
                {
                    case 1: //CPU1 only
                        Length = (uint)CPU1_Only_Flash.CPU1_Only_Flash_Prog.Length;
                        break;
                    case 2: //new CPU1 for CPU2
                        Length = (uint)CPU1_for_CPU2_Flash.CPU1_for_CPU2_Flash_Prog.Length;
                        break;
                    case 13: //CPU1 ProgAll
                        Length = (uint)CPU1_ProgAll.CPU1_ProgAll_Prog.Length;
                        break;
                    case 5: //CPU1 A3
                        Length = (uint)CPU1_NORMAL.CPU1_NORMAL_Prog.Length;
                        break;
                    case 6: //CPU1 A1
                        Length = (uint)CPU1_DFU.CPU1_DFU_Prog.Length;
                        break;
                    case 7: //CPU2 Flash
                        Length = (uint)CPU2_Flash.CPU2_Flash_Prog.Length;
                        break;
                    case 8: //CPU2 Flash Dfu
                        Length = (uint)CPU2_DFU_Flash.CPU2_DFU_Flash_Prog.Length;
                        break;
                    case 9: //CPU1 Verify
                        Length = (uint)CPU1_VERIFY.CPU1_VERIFY_Prog.Length;
                        break;
                    case 10: //CPU2 Verify
                        Length = (uint)CPU2_VERIFY.CPU2_VERIFY_Prog.Length;
                        break;
                    case 11: //CPU1 Recover
                        Length = (uint)CPU1_Recover.CPU1_Recover_Prog.Length;
                        break;
                    case 12:
                        Length = (uint)CPU1_SectA.CPU1_SectorA_Prog.Length;
                        break;
                    case 14:
                        Length = (uint)CPU1_VerifyAll.CPU1_VerifyAll_Prog.Length;
                        break;
                    default:
                        Length = (uint)CPU1_Dual_Flash.CPU1_Dual_Flash_Prog.Length;
                        break;
                }
                uint iSend = 0;
                // tmp holds the current chunk; 64 bytes is enough for the largest chunk on either
                // link.
                byte[] tmp = new byte[64];
                // Length counts the bytes still to send and iSend is the offset of the next chunk;
                // a zero-length image skips the loop and returns false.
                while (Length != 0)
                {
                    if (bUseUSB)
                    {
                        // A 100-byte image goes out as 64 + 36 over USB and as 32 + 32 + 32 + 4
                        // over serial.
                        if (Length >= 64)
                            TxLen = 64;
                        else
                            TxLen = (Int16)Length;
                    }
                    else
                    {
                        if (Length >= 32)
                            TxLen = 32;
                        else
                            TxLen = (Int16)Length;
                    }
                    switch (CPU_No)
                    {
                        case 1: //CPU1 only
                            Array.Copy(CPU1_Only_Flash.CPU1_Only_Flash_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 2: //new CPU1 for CPU2
                            Array.Copy(CPU1_for_CPU2_Flash.CPU1_for_CPU2_Flash_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 13: //CPU1 ProgAll
                            Array.Copy(CPU1_ProgAll.CPU1_ProgAll_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 5: //CPU1 A3
                            Array.Copy(CPU1_NORMAL.CPU1_NORMAL_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 6: //CPU1 A1
                            Array.Copy(CPU1_DFU.CPU1_DFU_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 7: //CPU2 Flash
                            Array.Copy(CPU2_Flash.CPU2_Flash_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 8: //CPU2 Flash Dfu
                            Array.Copy(CPU2_DFU_Flash.CPU2_DFU_Flash_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 9: //CPU1 Verify
                            Array.Copy(CPU1_VERIFY.CPU1_VERIFY_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 10: //CPU2 Verify
                            Array.Copy(CPU2_VERIFY.CPU2_VERIFY_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 11: //CPU1 Recover
                            Array.Copy(CPU1_Recover.CPU1_Recover_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 12:
                            Array.Copy(CPU1_SectA.CPU1_SectorA_Prog, iSend, tmp, 0, TxLen);
                            break;
                        case 14:
                            Array.Copy(CPU1_VerifyAll.CPU1_VerifyAll_Prog, iSend, tmp, 0, TxLen);
                            break;
                        default:
                            Array.Copy(CPU1_Dual_Flash.CPU1_Dual_Flash_Prog, iSend, tmp, 0, TxLen);
                            break;
                    }

                    //exclusive or
                    //calc exclusive or word
                    byte[] comm_pwd = new byte[2];
                    // With CommPassword still 0, the mask leaves the image bytes unchanged.
                    comm_pwd[0] = (byte)(CommPassword & 0xff);
                    comm_pwd[1] = (byte)((CommPassword >> 8) & 0xff);

                    // Full chunks are 64 or 32 bytes, both even, so i has the same parity as the
                    // absolute image offset and the key alternation stays aligned across chunks.
                    for (int i = 0; i < TxLen; i++)
                        tmp[i] = (byte)(tmp[i] ^ comm_pwd[i & 1]);

                    if (bUseUSB)
                    {
                        bRetOK = WriteUSBPacket(hUSB, tmp, (uint)TxLen, ref ulWrite);
                        // Over USB, only images 8 and 10 wait for a reply per chunk, and its first
                        // byte must equal the masked first byte of the chunk; the other images are
                        // written without waiting.
                        if ((CPU_No == 8) || (CPU_No == 10))
                        {
                            bRetOK = bRetOK && (ReadUSBPacket(hUSB, RxBuff, 64, ref ulRead, INFINITE, hBreak) == ERROR_SUCCESS);
                            bRetOK = bRetOK && (RxBuff[0] == tmp[0]);
                        }
                    }
                    else
                    {
                        try
                        {
                            hCOM.Write(tmp, 0, TxLen);
                            // Over serial, only image 7 reads an echo; hCOM.Read throws
                            // TimeoutException if nothing arrives within the port's ReadTimeout,
                            // which the catch below turns into false.
                            if ((CPU_No == 7))
                            {
                                hCOM.Read(RxBuff, 0, 64);
                                if (RxBuff[0] == tmp[0])
                                    bRetOK = true;
                                else
                                    bRetOK = false;
                            }
                            else
                                bRetOK = true;
                        }
                        catch (Exception ObjException)
                        {
                            MessageBox.Show(ObjException.Message.ToString());
                            bRetOK = false;
                        }
                    }


                    // The first failed chunk stops the loop, and false is returned with the rest
                    // of the image unsent.
                    if (bRetOK == false)
                    {
                        break;
                    }

                    Length -= (uint)TxLen;
                    iSend += (uint)TxLen;
                    Thread.Sleep(1);
                }
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("HCT_USB::SendCPUBootData: " + ObjException.ToString());
                bRetOK = false;
            }
            return bRetOK;
        }

        public Boolean SendRandomData(uint length)
        {
            // Sends length random bytes; USB requires an echo that matches the first byte, while
            // serial only writes.
            uint ulRead = 0;
            IntPtr hBreak = (IntPtr)0;
            byte[] bHead = new byte[length];
            int i = 0;

            try
            {
                while (i < length)
                {
                    // Rand.Next(0, 255) yields 0 to 254, never 255.
                    bHead[i] = (byte)(Rand.Next(0, 255));
                    // A drawn 0xAA leaves i unchanged, so that slot is drawn again until it holds
                    // another value.
                    if (bHead[i] != 0xAA)
                        i++;
                }

                uint ulWrite = 0;
                Boolean bRet = false;
                if (bUseUSB)
                {
                    bRet = WriteUSBPacket(hUSB, bHead, length, ref ulWrite);
                    bRet = bRet && (ReadUSBPacket(hUSB, RxBuff, 64, ref ulRead, INFINITE, hBreak) == ERROR_SUCCESS);
                    // Success over USB needs a reply whose first byte equals the first random
                    // byte.
                    bRet = bRet && (RxBuff[0] == bHead[0]);
                    return bRet;
                }
                else
                {

                    try
                    {
                        hCOM.Write(bHead, 0, (Int32)length);
                        return true;
                    }
                    catch (Exception ObjException)
                    {
                        MessageBox.Show(ObjException.Message.ToString());
                        return false;
                    }
                }
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("HCT_USB::SendRandomData: " + ObjException.ToString());
                return false;
            }
        }

        public Boolean SendCommPwdData()
        {
            // Builds a fresh 64-byte random block, derives CommPassword from it and sends the
            // block unmasked, checking an echo for each packet. CommPassword is updated before
            // sending, so it holds the new value even if the send then fails.
            byte[] lpBuffer = new byte[64];
            byte[] tmp = new byte[64];
            uint ulWrite = 0;
            uint ulRead = 0;
            IntPtr hBreak = (IntPtr)0;
            uint ulLength = 64;
            uint iSend = 0;
            Boolean bRetOK = false;

            try
            {
                do
                {
                    // The whole block is drawn again for as long as the derived password equals
                    // 0x8AA.
                    Rand.NextBytes(lpBuffer);

                    //make sure that pwd, crc word & CF 16 are different，values are to validate that interface between META and CPU is correct 
                    if ((lpBuffer[22] & 0x1f) == 0x16)
                        lpBuffer[22]++;

                    // The low five bits of byte 22 pick one of 32 little-endian words in the
                    // block. If byte 22 is 0x25, the index is 5 and the password is byte 10 plus
                    // byte 11 shifted left by 8. Index 0x16 has already been moved to 0x17 above,
                    // and that increment cannot carry out of the five bits.
                    CommPassword = (ushort)(lpBuffer[(lpBuffer[22] & 0x1f) * 2] + (lpBuffer[(lpBuffer[22] & 0x1f) * 2 + 1] << 8));

                } while (CommPassword == 0x8AA);

                // The 64 bytes go out as one USB packet or as two 32-byte serial chunks; each must
                // be answered with a first byte that matches, and the block is not XOR-masked.
                while (ulLength != 0)
                {

                    if (bUseUSB)
                    {
                        TxLen = 64;
                        Array.Copy(lpBuffer, iSend, tmp, 0, TxLen);
                        bRetOK = WriteUSBPacket(hUSB, tmp, (uint)TxLen, ref ulWrite);
                        bRetOK = bRetOK && (ReadUSBPacket(hUSB, RxBuff, 64, ref ulRead, INFINITE, hBreak) == ERROR_SUCCESS);
                        bRetOK = bRetOK && (RxBuff[0] == tmp[0]);
                    }
                    else
                    {
                        TxLen = 32;
                        Array.Copy(lpBuffer, iSend, tmp, 0, TxLen);

                        try
                        {
                            hCOM.Write(tmp, 0, TxLen);
                            hCOM.Read(RxBuff, 0, 64);
                            if (RxBuff[0] == tmp[0])
                                bRetOK = true;
                            else
                                bRetOK = false;
                        }
                        catch (Exception ObjException)
                        {
                            MessageBox.Show(ObjException.Message.ToString());
                            bRetOK = false;
                        }
                    }

                    if (bRetOK == false)
                    {
                        break;
                    }

                    ulLength -= (uint)TxLen;
                    iSend += (uint)TxLen;
                    Thread.Sleep(1);
                }
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("HCT_USB::SendCommPwdData: " + ObjException.ToString());
                return false;
            }

            return bRetOK;
        }
       /********************************************************************/
       
        public Boolean DcsmUnlock()
        {
            // Builds a 16-byte block of eight fixed byte pairs, XORs each pair with the password's
            // low and high bytes and sends it in one write. It succeeds if the reply's first byte
            // equals the block's first byte; the USB branch has no try block, so exceptions from
            // the DLL calls reach the caller.
            uint ulWrite = 0;
            Boolean bRetOK = false;
            uint ulRead = 0;
            IntPtr hBreak = (IntPtr)0;
            byte[] chDcsmPw = new byte[16];
            byte[] lpPwd = new byte[2];
            
            lpPwd[0] = (Byte)(CommPassword & 0xff);
            lpPwd[1] = (Byte)((CommPassword >> 8) & 0xff);
            
            // With CommPassword 0x1234, byte 0 is 0x55 ^ 0x34 = 0x61 and byte 1 is 0x55 ^ 0x12 =
            // 0x47.
            chDcsmPw[0] = (byte)(0x55 ^ lpPwd[0]);
            chDcsmPw[1] = (byte)(0x55 ^ lpPwd[1]);
            chDcsmPw[2] = (byte)(0xAA ^ lpPwd[0]);
            chDcsmPw[3] = (byte)(0xAA ^ lpPwd[1]);
            chDcsmPw[4] = (byte)(0xAA ^ lpPwd[0]);
            chDcsmPw[5] = (byte)(0xAA ^ lpPwd[1]);
            chDcsmPw[6] = (byte)(0xDD ^ lpPwd[0]);
            chDcsmPw[7] = (byte)(0xDD ^ lpPwd[1]);             
            chDcsmPw[8] = (byte)(0xBB ^ lpPwd[0]);
            chDcsmPw[9] = (byte)(0xBB ^ lpPwd[1]);
            chDcsmPw[10] = (byte)(0x33 ^ lpPwd[0]);
            chDcsmPw[11] = (byte)(0x33 ^ lpPwd[1]); 
            chDcsmPw[12] = (byte)(0x44 ^ lpPwd[0]);
            chDcsmPw[13] = (byte)(0x44 ^ lpPwd[1]);
            chDcsmPw[14] = (byte)(0x99 ^ lpPwd[0]);
            chDcsmPw[15] = (byte)(0x99 ^ lpPwd[1]);
                       
            if (bUseUSB)
            {
                bRetOK = WriteUSBPacket(hUSB, chDcsmPw, 16, ref ulWrite);
                bRetOK = bRetOK && (ReadUSBPacket(hUSB, RxBuff, 64, ref ulRead, INFINITE, hBreak) == ERROR_SUCCESS);
                bRetOK = bRetOK && (RxBuff[0] == chDcsmPw[0]);
                return bRetOK;
            }
            else
            {
                try
                {
                    hCOM.Write(chDcsmPw, 0, 16);
                    hCOM.Read(RxBuff, 0, 64);

                    if (RxBuff[0] == chDcsmPw[0])
                        return bRetOK = true;
                    else
                        return bRetOK = false;
                }
                catch (Exception ObjException)
                {
                    MessageBox.Show(ObjException.Message.ToString());
                    return false;
                }
            }
        }
        /****************************************************************************/
        public Boolean WriteData(uint Length, Boolean bRead)
        {
            // Sends the first Length bytes of TxBuff, which the caller fills beforehand,
            // XOR-masked with CommPassword in 64-byte (USB) or 32-byte (serial) chunks. With bRead
            // set, each chunk must also be echoed with its masked first byte; there is no pause
            // between chunks, and a Length of 0 returns false.
            uint ulWrite = 0;
            Boolean bRetOK = false;
            uint ulRead = 0;
            IntPtr hBreak = (IntPtr)0;
            uint ulLength = Length;
            uint iSend = 0;
            byte[] tmp = new byte[64];

            byte[] comm_pwd = new byte[2];
            comm_pwd[0] = (byte)(CommPassword & 0xff);
            comm_pwd[1] = (byte)((CommPassword >> 8) & 0xff);

            try
            {
                while (ulLength != 0)
                {
                    if (bUseUSB)
                    {
                        if (ulLength >= 64)
                            TxLen = 64;
                        else
                            TxLen = (Int16)ulLength;
                    }
                    else
                    {
                        if (ulLength >= 32)
                            TxLen = 32;
                        else
                            TxLen = (Int16)ulLength;
                    }

                    // A Length beyond 1024 makes this copy throw, and the outer catch turns that
                    // into false.
                    Array.Copy(TxBuff, iSend, tmp, 0, TxLen);

                    for (int i = 0; i < TxLen; i++)
                        tmp[i] = (byte)(tmp[i] ^ comm_pwd[i & 1]);

                    if (bUseUSB)
                    {
                        bRetOK = WriteUSBPacket(hUSB, tmp, (uint)TxLen, ref ulWrite);
                    }
                    else
                    {
                        try
                        {
                            hCOM.Write(tmp, 0, TxLen);
                            bRetOK = true;
                        }
                        catch (Exception ObjException)
                        {
                            MessageBox.Show(ObjException.Message.ToString());
                            // A serial write failure returns at once instead of breaking out of
                            // the loop.
                            return false;
                        }
                    }

                    // Without bRead, success only means the write call succeeded.
                    if (bRead)
                    {
                        if (bUseUSB)
                        {
                            bRetOK = bRetOK && (ReadUSBPacket(hUSB, RxBuff, 64, ref ulRead, INFINITE, hBreak) == ERROR_SUCCESS);
                            bRetOK = bRetOK && (RxBuff[0] == tmp[0]);
                        }
                        else
                        {
                            try
                            {
                                ulRead = (uint)hCOM.Read(RxBuff, 0, 64);
                                if (RxBuff[0] == tmp[0])
                                    bRetOK = true;
                                else
                                    bRetOK = false;
                            }
                            catch (Exception ObjException)
                            {
                                MessageBox.Show(ObjException.Message.ToString());
                                bRetOK = false;
                            }
                        }
                    }

                    if (bRetOK == false)
                    {
                        break;
                    }

                    ulLength -= (uint)TxLen;
                    iSend += (uint)TxLen;
                }
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("HCT_USB::WriteData: " + ObjException.ToString());
                return false;
            }
            return bRetOK;
        }

        public Int32 ReadData()
        {
            // Reads one reply of up to 64 bytes into RxBuff and returns the byte count, or -1 on a
            // USB error code or a serial exception; the USB read waits without a timeout.
            uint ulRead = 0;
            try
            {
                if (bUseUSB)
                {
                    IntPtr hBreak = (IntPtr)0;
                    if (ReadUSBPacket(hUSB, RxBuff, 64, ref ulRead, INFINITE, hBreak) != ERROR_SUCCESS)
                        return (-1);
                    else
                        return (int)ulRead;
                }
                else
                {
                    try
                    {
                        // SerialPort.Read can return fewer bytes than requested.
                        return hCOM.Read(RxBuff, 0, 64);
                    }
                    catch (Exception ObjException)
                    {
                        MessageBox.Show(ObjException.Message.ToString());
                        return (-1);
                    }
                }
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("HCT_USB::ReadData: " + ObjException.ToString());
                return (-1);
            }
        }
        /**************************************************************************/

        public bool FlashCmd(int SetCmd)
        {
            // Sends a 6-byte frame (station, 0x77, 0x00, command byte, CRC) and treats the command
            // as accepted when RxBuff[5] is 0x77; SetCmd is cut to its low byte.
            uint ulWrite = 0;
            uint ulRead = 0;
            IntPtr hBreak = (IntPtr)0;
            TxLen = 0;

            TxBuff[TxLen++] = station;
            TxBuff[TxLen++] = 0x77;
            TxBuff[TxLen++] = 0x00;
            TxBuff[TxLen++] = (byte)SetCmd;
            App_CRC(TxBuff, TxLen);
            TxLen += 2;
            try
            {
                if (bUseUSB)
                {
                    if (WriteUSBPacket(hUSB, TxBuff, (uint)TxLen, ref ulWrite) == false)
                        return false;

                    // This read waits with the INFINITE timeout, not the 300 ms used by the
                    // register requests.
                    if (ReadUSBPacket(hUSB, RxBuff, 256, ref ulRead, INFINITE, hBreak) != ERROR_SUCCESS)
                        return false;
                }
                else
                {
                    hCOM.Write(TxBuff, 0, TxLen);
                    // After a 5 ms pause, Read returns the bytes available at that point, which
                    // can be fewer than 256.
                    Thread.Sleep(5);
                    ulRead = (uint)hCOM.Read(RxBuff, 0, 256);
                }
                // Only byte 5 of the reply decides the result.
                if (RxBuff[5] != 0x77)
                    return false;
                else
                    return true;
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("Send Flash Cmd Error : " + ObjException.Message.ToString());
                return false;
            }
        }

        /**************************************************************************/
        //used for A3

        //Read 
        public bool Read_N(int Grp, int Idx, ushort Data_no, Int16[] pVal)
        {
            // Reads Data_no 16-bit values from the address given by GetAdr, using an 8-byte
            // request: station, 0x03, address high and low, count high and low, then CRC. It
            // succeeds if RxBuff[5] is 0x03.
            int i;
            uint ulWrite = 0;
            uint ulRead = 0;
            uint ulTime = 300;
            IntPtr hBreak = (IntPtr)0;

            ushort Addr = GetAdr(Grp, Idx);

            TxLen = 0;
            TxBuff[TxLen++] = station;
            TxBuff[TxLen++] = 0x03;
            TxBuff[TxLen++] = (byte)(Addr >> 8);
            TxBuff[TxLen++] = (byte)(Addr & 0xFF);
            TxBuff[TxLen++] = (byte)(Data_no >> 8);
            TxBuff[TxLen++] = (byte)(Data_no & 0xFF);

            App_CRC(TxBuff, TxLen);
            TxLen += 2;

            try
            {
                if (bUseUSB)
                {
                    if (WriteUSBPacket(hUSB, TxBuff, (uint)TxLen, ref ulWrite) == false)
                        return false;

                    // The USB reply must arrive within 300 ms, or the call returns false.
                    if (ReadUSBPacket(hUSB, RxBuff, 256, ref ulRead, ulTime, hBreak) != ERROR_SUCCESS)
                        return false;
                }
                else
                {
                    hCOM.Write(TxBuff, 0, TxLen);
                    Thread.Sleep(5);
                    ulRead = (uint)hCOM.Read(RxBuff, 0, 256);
                }

                for (i = 0; i < Data_no; i++)
                {
                    // Value i takes RxBuff[7+2i] as its high byte and RxBuff[8+2i] as its low
                    // byte, so Data_no 2 uses bytes 7 to 10. pVal needs Data_no slots and is
                    // filled before the command byte is checked, even when the call then returns
                    // false.
                    pVal[i] = (short)(RxBuff[8 + i * 2] + (RxBuff[7 + i * 2] << 8));
                }

                byte command = RxBuff[5];
                if (command == 0x03) //answer
                    return true;
                else
                    return false;
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("Comm Read Address " + Addr.ToString() + " Error," + ObjException.Message.ToString());
                return false;
            }
        }

        //Write
        public bool Write_N(int Grp, int Idx, ushort Data_no, Int16[] pVal)
        {
            // Writes Data_no values in one frame: station, 0x10, address, count, a byte count of 2
            // × Data_no, each value high byte first, then CRC. Three values make a 15-byte frame
            // (7 + 6 + 2).
            int i;
            uint ulWrite = 0;
            uint ulRead = 0;
            uint ulTime = 300;
            IntPtr hBreak = (IntPtr)0;
            ushort Addr = GetAdr(Grp, Idx);
            TxLen = 0;
            TxBuff[TxLen++] = station;
            TxBuff[TxLen++] = 0x10;
            TxBuff[TxLen++] = (byte)(Addr >> 8);
            TxBuff[TxLen++] = (byte)(Addr & 0xFF);
            TxBuff[TxLen++] = (byte)(Data_no >> 8);
            TxBuff[TxLen++] = (byte)(Data_no & 0xFF);
            // The byte count is Data_no shifted left and cast to byte, so it wraps above 127
            // values; TxBuff's 1024 bytes limit Data_no to 507 before the CRC would overrun.
            TxBuff[TxLen++] = (byte)(Data_no << 1);
            for (i = 0; i < Data_no; i++)
            {
                TxBuff[TxLen++] = (byte)(pVal[i] >> 8);
                TxBuff[TxLen++] = (byte)(pVal[i] & 0xFF);
            }
            App_CRC(TxBuff, TxLen);
            TxLen += 2;
            try
            {
                if (bUseUSB)
                {
                    if (WriteUSBPacket(hUSB, TxBuff, (uint)TxLen, ref ulWrite) == false)
                        return false;

                    if (ReadUSBPacket(hUSB, RxBuff, 256, ref ulRead, ulTime, hBreak) != ERROR_SUCCESS)
                        return false;
                }

                else
                {
                    hCOM.Write(TxBuff, 0, TxLen);
                    Thread.Sleep(5);
                    ulRead = (uint)hCOM.Read(RxBuff, 0, 256);
                }
                // pVal is then overwritten from reply bytes 6 and 7 onward, high byte first, so
                // the caller's input array holds reply data afterwards.
                for (i = 0; i < Data_no; i++)
                {
                    pVal[i] = (short)(RxBuff[7 + i * 2] + (RxBuff[6 + i * 2] << 8));
                }
                // Success requires RxBuff[5] to be 0x10.
                byte command = RxBuff[5];
                if (command == 0x10) //answer
                    return true;
                else
                    return false;
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("Comm Write Address " + Addr.ToString() + " Error" + ObjException.Message.ToString());
                return false;
            }
        }
        //Read DevID
        public bool ReadDevID(short[] pVal)
        {
            // Sends a fixed request (0x67 with the fields 0x0012 and 0x0003) and takes pVal[0]
            // from reply bytes 11 (high) and 12 (low); success requires RxBuff[5] to be 0x67.
            uint ulWrite = 0;
            uint ulRead = 0;
            uint ulTime = 300;
            IntPtr hBreak = (IntPtr)0;

            // Clearing RxBuff first means a short or empty reply leaves zeros at indices 5, 11 and
            // 12 rather than an earlier reply's bytes.
            Array.Clear(RxBuff, 0, RxBuff.Length);
            TxLen = 0;

            TxBuff[TxLen++] = station;
            TxBuff[TxLen++] = 0x67;
            TxBuff[TxLen++] = 0x00;
            TxBuff[TxLen++] = 0x12;
            TxBuff[TxLen++] = 0x00;
            TxBuff[TxLen++] = 0x03;

            App_CRC(TxBuff, TxLen);
            TxLen += 2;

            try
            {
                if (bUseUSB)
                {
                    if (WriteUSBPacket(hUSB, TxBuff, (uint)TxLen, ref ulWrite) == false)
                        return false;

                    if (ReadUSBPacket(hUSB, RxBuff, 256, ref ulRead, ulTime, hBreak) != ERROR_SUCCESS)
                        return false;
                }
                else
                {
                    hCOM.Write(TxBuff, 0, TxLen);
                    Thread.Sleep(5);
                    ulRead = (uint)hCOM.Read(RxBuff, 0, 256);
                }
                pVal[0] = (short)(RxBuff[12] + (RxBuff[11] << 8));

                byte command = RxBuff[5];
                if (command == 0x67) //answer
                    return true;
                else
                    return false;
            }
            catch (Exception ObjException)
            {
                MessageBox.Show("HCT_USB::ReadDevID: " + ObjException.Message.ToString());
                return false;
            }
        }

        public Boolean DownLoad_RTU(ushort area, int ofst, short nNo, Int16[] pVal, int AreaOfs)
        {
            return true;
        }
        //DownLoad_C(ASCII)
        public Boolean Write_C_ASCII(ushort addr, ushort pVal)
        {
            return true;
        }
    }
}
