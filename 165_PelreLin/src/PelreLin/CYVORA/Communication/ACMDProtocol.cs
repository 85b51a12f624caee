/*
 * Drives a command-and-reply exchange with a device over a serial link. Each CmdXX method builds a
 * frame that starts with Address and a command byte, passes it to an ACMDConnector wrapped around
 * the port, and decodes a fixed-length reply. Most commands return a Status together with a
 * two-byte code built from reply bytes 7 and 8 and cast to a command-specific enum.
 * Cmd01_EnterBoot also cycles the port through RestartComPort, so the connector and this class
 * share one port object. The static Encrypt and Decrypt methods are independent of the link and
 * turn a stream into a Rijndael-encrypted or decrypted MemoryStream keyed from a password.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

namespace PelreLin.CYVORA.Communication
{
    public class ACMDProtocol
    {
        public ICommIO comm;
        public ISerialPort port;

        /// <summary>
        /// First byte of every outgoing frame, also copied into the reply Cmd0A_Exit expects; 0x00
        /// unless changed after construction.
        /// </summary>
        public byte Address;
        /// <summary>
        /// Milliseconds Cmd05_Erase sleeps before reading its reply; 10000 by default.
        /// </summary>
        public int EraseFlashTimeout;
        /// <summary>
        /// Milliseconds RestartComPort waits before closing the port and again before reopening it,
        /// so 1500 gives a 3000 ms restart.
        /// </summary>
        public int WaitComPortReInitTime;

        /// <summary>
        /// The connector is built over the same port instance, so closing and reopening port in
        /// RestartComPort affects the link the connector uses.
        /// </summary>
        public ACMDProtocol(ISerialPort port)
        {
            Address = 0x00;
            EraseFlashTimeout = 10000;
            WaitComPortReInitTime = 1500;
            this.port = port;
            comm = new ACMDConnector(port);
        }

        /// <summary>
        /// Sends the frame, restarts the port, sends the same frame again, then reads a 17-byte
        /// reply. The result is Pass only when reply bytes 7-10 are all 0xAA, and Exception when
        /// the read passed but that pattern differs. Otherwise the read status is returned
        /// unchanged.
        /// </summary>
        public Status Cmd01_EnterBoot()
        {
            // Byte 5 (0x06) equals the count of payload bytes after it: four 0x55 bytes and 0x00,
            // 0x01.
            List<byte> ReadData = new List<byte>()
            {
                Address,0x01,0x00,0x01,0x00,
                0x06,
                0x55,0x55,0x55,0x55,
                0x00,0x01
            };
            List<byte> Send = ReadData.ToList();
            int Length = 17;
            comm.Send(Send);
            RestartComPort();
            comm.Send(Send);
            var (status, data) = comm.Recv(Length);

            if (status == Status.Pass)
            {
                if (data[7] == 0xAA
                      && data[8] == 0xAA
                      && data[9] == 0xAA
                      && data[10] == 0xAA)
                {
                    return Status.Pass;
                }
                else
                {
                    return Status.Exception;
                }
            }
            else
            {
                return status;
            }
        }

        /// <summary>
        /// Waits 30 ms after sending, reads a 27-byte reply and keeps only bytes 21 and 22 as the
        /// MCU status. On a failed read it returns the failed status with a default-constructed
        /// ACMD_Cmd02_Status.
        /// </summary>
        public (Status, ACMD_Cmd02_Status) Cmd02_Status()
        {
            List<byte> ReadData = new List<byte>()
            {
                Address,0x02,0x00,0x01,0x00,0x00
            };
            int Length = 27;

            List<byte> Send = ReadData.ToList();
            comm.Send(Send);
            Thread.Sleep(30);
            var (status, data) = comm.Recv(Length);

            if (status == Status.Pass)
            {
                ACMD_Cmd02_Status CmdData = new ACMD_Cmd02_Status()
                {
                    _MCU_Status = new[] { data[21], data[22] }
                };
                return (status, CmdData);
            }
            else return (status, new ACMD_Cmd02_Status());
        }

        /// <summary>
        /// HeaderInfo is appended after the 6-byte prefix. The 0x80 in byte 5 is 128, the size of
        /// the array PropertyToHeader produces.
        /// </summary>
        public (Status, Cmd0x04ErrorState) Cmd04_Header(byte[] HeaderInfo)
        {
            List<byte> ReadData = new List<byte>()
            {
                Address,0x04,0x00,0x01,0x00,
                0x80
            };

            int Length = 13;

            List<byte> Send = ReadData.ToList();
            Send.AddRange(HeaderInfo);

            comm.Send(Send);
            Thread.Sleep(30);
            var (status, data) = comm.Recv(Length);
            if (status == Status.Pass)
            {
                return (Status.Pass, (Cmd0x04ErrorState)PacketOperation.BytesOperation.combine2bytes(data[7], data[8]));
            }
            else return (status, Cmd0x04ErrorState.NA);
        }

        /// <summary>
        /// Blocks for EraseFlashTimeout before reading, so with the default this call takes at
        /// least 10 seconds.
        /// </summary>
        public (Status, Cmd0x05FlashState) Cmd05_Erase()
        {
            List<byte> ReadData = new List<byte>()
            {
                Address,0x05,0x00,0x01,0x00,0x02,
                0x00,0x01
            };

            int Length = 13;

            List<byte> Send = ReadData.ToList();
            comm.Send(Send);
            Thread.Sleep(EraseFlashTimeout);

            var (status, data) = comm.Recv(Length);
            if (status == Status.Pass)
            {
                return (status, (Cmd0x05FlashState)PacketOperation.BytesOperation.combine2bytes(data[7], data[8]));
            }
            else return (status, Cmd0x05FlashState.NA);
        }

        /// <summary>
        /// The frame is the prefix, then packNumber, then burnData's length as a ushort, then the
        /// data itself. The reply is read immediately with no wait. Because of the cast, a
        /// 65536-byte burnData would be announced as length 0.
        /// </summary>
        public (Status, Cmd0x06AckState) Cmd06_SendBurnData(ushort packNumber, byte[] burnData)
        {
            List<byte> ReadData = new List<byte>()
            {
                Address,0x06,0x00,0x00,0x00,
                0x80
            };

            int Length = 13;
            List<byte> Send = ReadData.ToList();

            Send.AddRange(PacketOperation.BytesOperation.split(packNumber));
            Send.AddRange(PacketOperation.BytesOperation.split((ushort)burnData.Length));
            Send.AddRange(burnData);

            comm.Send(Send);

            var (status, data) = comm.Recv(Length);
            if (status == Status.Pass)
            {
                return (status, (Cmd0x06AckState)PacketOperation.BytesOperation.combine2bytes(data[7], data[8]));
            }
            else return (status, Cmd0x06AckState.NA);
        }

        /// <summary>
        /// Same frame shape as Cmd05_Erase (byte 5 of 0x02 and then two payload bytes), but the
        /// reply is read without any wait.
        /// </summary>
        public (Status, Cmd0x07AckState) Cmd07_ChkSum()
        {
            List<byte> ReadData = new List<byte>()
            {
                Address,0x07,0x00,0x01,0x00,0x02,0x00,1
            };

            int Length = 13;
            List<byte> Send = ReadData.ToList();
            comm.Send(Send);

            var (status, data) = comm.Recv(Length);
            if (status == Status.Pass)
            {
                return (status, (Cmd0x07AckState)PacketOperation.BytesOperation.combine2bytes(data[7], data[8]));
            }
            else return (status, Cmd0x07AckState.NA);
        }


        public Status Cmd0A_Exit()
        {
            List<byte> ReadData = new List<byte>()
            {
                Address,0x0A,0x00,0x01,0x00,
                0x00,
            };

            // 這個會回一筆修改後的資料 '%' Address  0x0A , 0x00 , 0x01 , 0x00 , 0x00 , Check Sum , 0x0D , 0x0A
            byte[] ReadDatas = new byte[] { 0x25, Address, 0x0A, 0x00, 0x01, 0x00, 0x00 };
            // The checksum covers all 7 bytes, including the leading 0x25. A reply that does not
            // match byte for byte gives Status.NA, unlike Cmd01_EnterBoot, which reports
            // Status.Exception for a bad reply.
            byte[] CheckSum = comm.EncodeCheckSum(ReadDatas);
            List<byte> ReadDataAll = new List<byte>();
            ReadDataAll.AddRange(ReadDatas);
            ReadDataAll.AddRange(CheckSum);
            ReadDataAll.AddRange(new byte[] { 0x0D, 0x0A });

            int Length = 11;

            List<byte> Send = ReadData.ToList();
            comm.Send(Send);

            var (status, data) = comm.Recv(Length);

            if (status == Status.Pass)
            {
                if (data.SequenceEqual(ReadDataAll))
                {
                    return status;
                }
                else return Status.NA;
            }
            else
            {
                return status;
            }
        }

        /// <summary>
        /// Sleeps, closes, sleeps again and reopens the shared port. Any exception from Close or
        /// Open reaches the caller unchanged.
        /// </summary>
        public void RestartComPort()
        {
            try
            {
                Thread.Sleep(WaitComPortReInitTime);
                port.Close();
                Thread.Sleep(WaitComPortReInitTime);
                port.Open();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the whole input in 4096-byte chunks through an encrypting CryptoStream into a new
        /// MemoryStream. It closes the caller's input stream and leaves the returned stream open,
        /// with its position at the end, so a reader must reset Position first.
        /// </summary>
        public static MemoryStream Encrypt(Stream fsIn, string Password)
        {
            MemoryStream outputFileStream = new MemoryStream();

            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            Rijndael alg = Rijndael.Create();
            // The key and then the IV are drawn one after the other from the same
            // PasswordDeriveBytes instance. Decrypt must draw them in the same order with the same
            // password to get matching values.
            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);

            CryptoStream encryptStream = new CryptoStream(outputFileStream, alg.CreateEncryptor(), CryptoStreamMode.Write);

            int bufferLen = 4096;
            byte[] buffer = new byte[bufferLen];
            int bytesRead;

            // The loop's last pass writes zero bytes, which adds nothing to the output.
            do
            {
                bytesRead = fsIn.Read(buffer, 0, bufferLen);

                encryptStream.Write(buffer, 0, bytesRead);
            } while (bytesRead != 0);

            fsIn.Close();
            // Writes the final padded block. Without this call the last partial block would be
            // missing from the output.
            encryptStream.FlushFinalBlock();
            return outputFileStream;
        }

        /// <summary>
        /// Mirrors Encrypt with a decryptor and the same key and IV derivation. It also closes the
        /// input and returns a MemoryStream positioned at its end.
        /// </summary>
        public static MemoryStream Decrypt(Stream fsIn, string Password)
        {
            MemoryStream outputFileStream = new MemoryStream();
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            Rijndael alg = Rijndael.Create();

            alg.Key = pdb.GetBytes(32);
            alg.IV = pdb.GetBytes(16);

            CryptoStream decryptStream = new CryptoStream(outputFileStream, alg.CreateDecryptor(), CryptoStreamMode.Write);

            int bufferLen = 4096;
            byte[] buffer = new byte[bufferLen];
            int bytesRead;

            do
            {
                bytesRead = fsIn.Read(buffer, 0, bufferLen);

                decryptStream.Write(buffer, 0, bytesRead);
            } while (bytesRead != 0);

            fsIn.Close();
            // A wrong password or corrupted input usually fails here with a CryptographicException
            // when the padding is checked.
            decryptStream.FlushFinalBlock();
            return outputFileStream;
        }
    }
}
