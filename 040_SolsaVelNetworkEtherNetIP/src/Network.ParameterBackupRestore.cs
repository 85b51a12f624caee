/*
 * Builds the packets for restoring a parameter backup to a device over EtherNetIP.
 * GetParamBackupInfo maps a Qip restore setting to a ParamBackupInfo with compatibility flags.
 * FormatParamBackupData then reads the INI file at that info's RestorePath and turns its product
 * code, version and hex parameter data into bytes. It splits the data with FragmentPacket and
 * gives each chunk a byte offset, and only the first chunk also carries a long header describing
 * the target, the password and the compatibility options. StringToByteArray is the hex decoder
 * used for the INI fields and the password.
 */
using SolsaVel.Common.Communication.Protocol.EIPNET;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.Qip;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP
{
    public partial class Network : NetworkBusType
    {
        /// <summary>
        /// 格式化參數備份 DLL 區塊傳下去的資料
        /// </summary>
        private MyResult<List<byte[]>> FormatParamBackupData(uint ipAddress, ParamBackupInfo paramBackupInfo)
        {
            // 取得 Ini 檔
            var iniController = new SolsaVel.Common.Utility.IO.Ini(paramBackupInfo.RestorePath);
            // The file must be loaded before any ReadString or ReadInteger call, or every lookup
            // below falls back to its default and the method fails at the first check.
            iniController.LoadFile();
            //现在的需求是只取ProductCode，不区分localid为0xf的模组
            string productCode = iniController.ReadString("Backup", "ProductCode", string.Empty); //模組 Product Code(20 Bytes)
            // Each required key is checked in turn, and the first missing or blank one returns a
            // Failure before any packet is built.
            if (string.IsNullOrWhiteSpace(productCode))
            {
                return MyResult<List<byte[]>>.Failure("Cannot find product code.");
            }
            string version = iniController.ReadString("Backup", "Version", string.Empty);//模組 Version(4 Bytes)
            if (string.IsNullOrWhiteSpace(version))
            {
                return MyResult<List<byte[]>>.Failure("Cannot find version.");
            }
            uint totalFileSize = (uint)iniController.ReadInteger("Backup", "FileSize", 0);//R/DLL 檔案的大小(1~4,294,967,295 bytes)
            // ReadInteger defaults to 0 when the key is absent, so a zero size is treated the same
            // as a missing key.
            if (totalFileSize == 0)
            {
                return MyResult<List<byte[]>>.Failure("Cannot find file size.");
            }
            string parameterBackupData = iniController.ReadString("Backup", "Param", string.Empty, 1000000);//要還原到模組的資料，此資料類型格式為DLL的參數資料，亦包含參數備份驗證用的 Product Code、Version、FileSize、UserIndex(Hex String)(start with 02 00 end with 54 42)
            if (string.IsNullOrWhiteSpace(parameterBackupData))
            {
                return MyResult<List<byte[]>>.Failure("Cannot find parameter data.");
            }

            // productCode was already checked as non-blank, so this branch always runs. The
            // written field therefore has the decoded hex length, not ProCodeLen: for example, 40
            // hex characters give 20 bytes.
            byte[] proCodeByte = Enumerable.Repeat((byte)0, ParamBackupRestoreCommunication.ProCodeLen).ToArray();
            if (!string.IsNullOrWhiteSpace(productCode))
            {
                proCodeByte = StringToByteArray(productCode);
            }
            byte[] versionByte = Enumerable.Repeat((byte)0, ParamBackupRestoreCommunication.VersionLen).ToArray();
            if (!string.IsNullOrWhiteSpace(version))
            {
                var verSplit = version.Split('.');
                for (var i = 0; i < verSplit.Length; i++)
                {
                    try
                    {
                        versionByte[i] = Convert.ToByte(verSplit[i], 10);
                    }
                    catch (Exception)
                    {
                        versionByte[i] = 0;
                    }

                }
            }
            // Convert.ToByte throws on a non-hex character here, and this call is outside the try
            // block below, so the exception reaches the caller instead of becoming a Failure.
            byte[] parameterBackupByte = StringToByteArray(parameterBackupData);
            //将DLL都拆分成6Byte来传送，第一次多传2Byte讯息，之后传的Byte数则为0100
            var fragmentData = FragmentPacket(parameterBackupByte, ParamBackupRestoreCommunication.DownloadToPlcOnePacketLength);

            //iPv4IPD ＝ IP的位址(4 Byte)
            uint iPv4IPD = ipAddress.ReverseBytes();
            try
            {
                //PassWord ＝ 密碼(12 Byte)
                byte[] userPassword = Enumerable.Repeat((byte)0, ParamBackupRestoreCommunication.PasswordLen).ToArray();
                try
                {
                    // If TryParse fails, pwNum is left at 0, so a non-numeric password is encoded
                    // as zero. For example, "1234" becomes 0x4D2, then "000004d2", then
                    // {00,00,04,D2}. Those four bytes are copied to the start of the zero-filled
                    // password buffer.
                    uint.TryParse(paramBackupInfo.Password, out uint pwNum);
                    var passwordNum = Convert.ToString(pwNum, 16).PadLeft(8, '0');
                    var passwordByte = StringToByteArray(passwordNum);
                    Array.Copy(passwordByte, 0, userPassword, 0, passwordByte.Length);
                }
                catch (Exception)
                {
                    // Any exception while encoding the password is reported as a password
                    // mismatch, not as a formatting error.
                    return MyResult<List<byte[]>>.Failure(Message.PasswordNotMatch);
                }
                //TimeoutOfChangingNetworkSettings ＝ 更改網路設定的時間(2 Byte)
                //指定從開始更改網路設定到傳送回應訊息的時間決定為可更新近幾秒中的數值
                //已設為0x1E = 30秒
                ushort timeoutOfChangingNetworkSettings = ParamBackupRestoreCommunication.DownloadToPlcTimeout.ReverseBytes();

                //FunctionSelect(2Byte) :
                //b12~15 ：apCompatibilityOption // 0：由b0~11來設定檢查項目的條件。其他的值，b0~11則無作用
                //						           // b0: Check串連的模組種類 (GX Developer Version 8.24 or later)
                //						           // b1: Check版本(GX Developer Version 8.24 or later)
                //						           // b2: Check馬力(GX Developer Version 8.24 or later)
                //						           // b3: Simple check支援因為工廠要求的複製
                //						           // b4~13: 設為0
                //						           // b14：apENetParameterCopy
                //						           // b15：apProgramMemoryCopy
                //当前设为0
                ushort functionSelect = 0;
                //ModuleLocationAyyaayyy(2Byte) ： Local ID
                //目前固定(例如CP2E只有一个模组 => 0x00f0   GNADP08变为0x0000)
                ushort moduleLocationAyyaayyy = ParamBackupRestoreCommunication.DownloadToPlcModuleLocation.ReverseBytes();
                //TotalFileSize(4Byte) ： R/DLL 檔案的大小 : 设4byte DLL全长
                uint totalFileSizeRev = totalFileSize.ReverseBytes();
                // 相容模式選擇 0:ALL Setting 1:Network Setting 2:None
                ushort compatibilitySelect = 0;
                // All builds a bit mask from the individual options. Network and None send
                // selection codes 1 and 2 with no function bits. An unlisted value leaves both
                // fields at 0, which is the same as All with no options set.
                switch (paramBackupInfo.CompatibilityCheck.CompatibilitySelect)
                {
                    case CompatibilitySelect.All:
                        compatibilitySelect = 0x0000;
                        ushort functionSelectFlag = 0x0000;
                        // The bits are distinct, so adding them equals OR-ing them. DiffSeriesCopy
                        // plus DiffVersionCopy gives 0x0003, and all six options give 0xC00F.
                        if (paramBackupInfo.CompatibilityCheck.DiffSeriesCopy == true)
                            functionSelectFlag = (ushort)(functionSelectFlag + 0x0001);
                        if (paramBackupInfo.CompatibilityCheck.DiffVersionCopy == true)
                            functionSelectFlag = (ushort)(functionSelectFlag + 0x0002);
                        if (paramBackupInfo.CompatibilityCheck.DiffHorsepowerCopy == true)
                            functionSelectFlag = (ushort)(functionSelectFlag + 0x0004);
                        if (paramBackupInfo.CompatibilityCheck.AllowFactoryCopy == true)
                            functionSelectFlag = (ushort)(functionSelectFlag + 0x0008);
                        // GetParamBackupInfo never assigns these last two options, so on that path
                        // bits 14 and 15 depend only on the Compatibility defaults.
                        if (paramBackupInfo.CompatibilityCheck.AllowProduceParamCopy == true)
                            functionSelectFlag = (ushort)(functionSelectFlag + 0x4000);
                        if (paramBackupInfo.CompatibilityCheck.AllowProductParamCopy == true)
                            functionSelectFlag = (ushort)(functionSelectFlag + 0x8000);

                        functionSelect = functionSelectFlag.ReverseBytes();
                        break;
                    case CompatibilitySelect.Network:
                        compatibilitySelect = ((ushort)0x0001).ReverseBytes();
                        functionSelect = 0;
                        break;
                    case CompatibilitySelect.None:
                        compatibilitySelect = ((ushort)0x0002).ReverseBytes();
                        functionSelect = 0;
                        break;
                    default:
                        break;
                }

                //-------------------------------------------------
                //第一次多傳的資料,作為封包使用,不傳到 PLC 去
                //-------------------------------------------------

                List<byte[]> byteList = new List<byte[]>();
                // Only payload bytes are counted, not the header, so each offset points into the
                // parameter data itself.
                uint totalSentLength = 0;
                bool firstSend = true;

                foreach (byte[] item in fragmentData)
                {
                    // A fresh two-byte zero key is created for each chunk, but it is written only
                    // into the first packet's header.
                    var storeProtectionKey = new byte[2];

                    using (var stream = new MemoryStream())
                    {
                        using (var writer = new BinaryWriter(stream))
                        {
                            //offset = ID offset = 每一筆封包的偏移量
                            //依序增加,若傳送 x 個 Byte 則下一個封包的 Offset 就要增加 x
                            //在更改網路設定的時間內(TimeoutOfChangingNetworkSettings) ，因為必須對 Dx0470(PLC的端口號碼)改動設定，此位址的SiriaESS的根據網路設定變更設定結束時間，因為發送回應ExecutionsStatesBits0_31值為0以外，所以FunctionSelect的值是0x1E(30秒)
                            //雖然可以變更在30秒之內，但此欄通常固定時間為30秒
                            uint offsetDword = totalSentLength.ReverseBytes();
                            //變更網路設定之前，必須指定在連線的設備中的 Port No 為 TCP
                            //此後，因為要用UDP與SiriaESS讯息，以TCP/UDP變更
                            writer.Write(offsetDword);

                            // The header goes only before the first chunk, and its field order
                            // sets the wire layout. Reordering these writes changes every byte
                            // position the device reads.
                            if (firstSend)
                            {
                                writer.Write(timeoutOfChangingNetworkSettings);
                                writer.Write(moduleLocationAyyaayyy);
                                writer.Write(ParamBackupRestoreCommunication.DownloadToPlcAsEthernetPort);
                                writer.Write(ParamBackupRestoreCommunication.DownloadToPLCPortType);
                                writer.Write(iPv4IPD);
                                writer.Write(paramBackupInfo.StationId);
                                writer.Write(proCodeByte);
                                writer.Write(versionByte);
                                writer.Write(userPassword);
                                writer.Write(compatibilitySelect);
                                writer.Write(functionSelect);
                                writer.Write(ParamBackupRestoreCommunication.DownloadSetting);
                                writer.Write(totalFileSizeRev);
                                writer.Write(storeProtectionKey);
                            }

                            writer.Write(item);

                            // The bytes are copied out while the writer and stream are still open,
                            // because the using blocks dispose both at the end of each pass.
                            byte[] result = stream.ToArray();

                            byteList.Add(result);
                            totalSentLength += (uint)item.Length;

                            firstSend = false;
                        }
                    }
                }
                return MyResult<List<byte[]>>.OK(byteList);
            }
            catch (Exception)
            {
                // This catches exceptions raised while building the header or the packets and
                // returns a generic formatting Failure.
                return MyResult<List<byte[]>>.Failure("Fail to format parameter backup packet");
            }
        }

        /// <summary>
        /// A null setting returns null, so callers must check the result before passing it to
        /// FormatParamBackupData. Partial maps to the flag-based All mode, Full maps to Network,
        /// and None maps to None. An unlisted option leaves CompatibilitySelect at its default.
        /// </summary>
        private ParamBackupInfo GetParamBackupInfo(ParameterBackupRestore_Qip setting)
        {
            if (setting == null)
            {
                return null;
            }

            Compatibility compatibility = new Compatibility();
            switch (setting.CompatibilityCheck)
            {
                case CompatibilityCheckOption.Partial:
                    compatibility.CompatibilitySelect = CompatibilitySelect.All;
                    break;
                case CompatibilityCheckOption.Full:
                    compatibility.CompatibilitySelect = CompatibilitySelect.Network;
                    break;
                case CompatibilityCheckOption.None:
                    compatibility.CompatibilitySelect = CompatibilitySelect.None;
                    break;
                default:
                    break;
            }

            // These four options are cleared first and then set one by one from the condition
            // flags. For example, IgnoreVoltageParameterCheck turns on AllowFactoryCopy, which is
            // bit 0x0008 in FormatParamBackupData.
            compatibility.DiffSeriesCopy = false;
            compatibility.DiffVersionCopy = false;
            compatibility.DiffHorsepowerCopy = false;
            compatibility.AllowFactoryCopy = false;

            if (setting.CompatibilityCheckCondition.HasFlag(CompatibilityCheckConditions.IgnoreVoltageParameterCheck))
            {
                compatibility.AllowFactoryCopy = true;
            }
            if (setting.CompatibilityCheckCondition.HasFlag(CompatibilityCheckConditions.IgnoreSeriesCheck))
            {
                compatibility.DiffSeriesCopy = true;
            }
            if (setting.CompatibilityCheckCondition.HasFlag(CompatibilityCheckConditions.IgnoreVersionCheck))
            {
                compatibility.DiffVersionCopy = true;
            }
            if (setting.CompatibilityCheckCondition.HasFlag(CompatibilityCheckConditions.IgnorePowerSectionParameterCheck))
            {
                compatibility.DiffHorsepowerCopy = true;
            }

            // StationNumber becomes StationId, which is written as-is into the first packet's
            // header without byte reversal.
            return new ParamBackupInfo()
            {
                BackupPath = setting.BackupPath,
                RestorePath = setting.RestorePath,
                Password = setting.Password,
                StationId = setting.StationNumber,
                CompatibilityCheck = compatibility
            };
        }

        /// <summary>
        /// Each pair of characters is parsed as one base-16 byte. An odd-length string is padded
        /// with a leading "0", so "ABC" becomes "0ABC" and then {0x0A,0xBC}. A non-hex character
        /// makes Convert.ToByte throw a FormatException.
        /// </summary>
        private byte[] StringToByteArray(string hexStr)
        {
            if ((hexStr.Length % 2) != 0)
            {
                hexStr = "0" + hexStr;
            }

            var length = hexStr.Length;
            byte[] bytes = new byte[length / 2];
            for (int i = 0; i < length; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hexStr.Substring(i, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// The data is cut into consecutive slices of at most fragmentMaxSize bytes. For example,
        /// 10 bytes with a maximum of 4 give slices of 4, 4 and 2 bytes. An empty array gives an
        /// empty list.
        /// </summary>
        private List<byte[]> FragmentPacket(byte[] totalData, int fragmentMaxSize)
        {
            List<byte[]> result = new List<byte[]>();
            var totalLength = totalData.Length;
            var offset = 0;

            while (totalLength > 0)
            {
                int copyLength;
                if (totalLength > fragmentMaxSize)
                {
                    copyLength = fragmentMaxSize;
                }
                else
                {
                    copyLength = totalLength;
                }

                // Each slice is a new array copied from the source, so later changes to totalData
                // do not affect the fragments already returned.
                byte[] dataItem = new byte[copyLength];
                Array.Copy(totalData, offset, dataItem, 0, copyLength);
                offset += copyLength;
                totalLength -= copyLength;

                result.Add(dataItem);
            }

            return result;
        }
    }
}
