/*
 * Converts the axis pool of an AxisPoolManagerWJ to and from the byte image exchanged with
 * PLCSYSCONFIG, and computes a checksum over that image. Create writes a 16-byte header of master
 * settings and axis count. It then writes one fixed 726-byte record per axis, in the order GetAxes
 * yields them. Each record starts as 200 bytes encoded by ParamCodecWJ and is then overlaid with
 * the name, size constants, node-ID field and cyclic mapping list. Restore reads the same layout
 * back: the header values go into the manager's AxisPropertiesWJ, and each record becomes one new
 * axis. Multi-byte values are stored with their BitConverter bytes reversed, which is big-endian
 * order on a little-endian host, and are reversed again when read.
 */
using System;
using System.Linq;

using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;

using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.Model {
    /// <summary>
    /// AxisPoolManager於PLCSYSCONFIG內部溝通使用。
    /// </summary>
    internal class CommunicationDataWJ {
        /// <summary>
        /// HMC的MachineServerData結構數據中，偏移位址的定義。
        /// </summary>
        private enum CommDataHeader {
            /// <summary>
            /// Header byte offsets. SyncProcuderTime is the only four-byte field (offsets 6 to 9);
            /// every other field is two bytes.
            /// </summary>
            Axis_MasterID = 0,
            Axis_MasterDataZoneSize = 2,
            Axis_HartBeatTime = 4,
            Axis_Sync_Procuder_Time = 6,
            Axis_BaudRate = 10,
            Axis_WorkMode = 12,
            Axis_Count = 14,
            /// <summary>
            /// Axis records begin right after the 16-byte header, so record k starts at 16 + k *
            /// 726.
            /// </summary>
            Axis_Data_Begin = 16
        }

        /// <summary>
        /// HMC的AxisInfo中，Instance結構體中，的偏移位址定義
        /// </summary>
        private enum DataBegin {
            /// <summary>
            /// Offsets inside one axis record, relative to its start. Create writes a 32-byte name
            /// at NameIndex (bytes 6 to 37), the node-ID field at 198, mapping mode and count at
            /// 200 and 202, and cyclic entries from 204 onward.
            /// </summary>
            AxisInfo_AllocSize = 2,
            AxisInfo_BasicSize = 4,
            AxisInfo_NameIndex = 6,
            AxisInfo_EtherCAT_NodeID = 198,
            AxisInfo_PDO2Mapping_Mode = 200,
            AxisInfo_PDO2Mapping_Num = 202,
            AxisInfo_Mapping_Index = 204
        }

        /// <summary>
        /// Manager whose axes and properties both Create and Restore read or fill.
        /// </summary>
        private AxisPoolManagerWJ _Manager;
        /// <summary>
        /// Size of one axis record, the stride between records, and the unit used to size the
        /// checksum range.
        /// </summary>
        private int ONE_AXIS_BUFFERSIZE = 726;

        /// <summary>
        /// 必須指定AxisPoolManager，操作時的軸動作池管理者。
        /// </summary>
        /// <param name="manager">操作軸動作池管理者(必須)。</param>
        internal CommunicationDataWJ(AxisPoolManagerWJ manager)
        {
            _Manager = manager;
        }

        /// <summary>
        /// Returns the full image and, through dataChecksum, a checksum over the axis records only.
        /// Example: two axes give a buffer of 16 + 2 * 726 = 1468 bytes, and the checksum covers
        /// bytes 16 to 1467.
        /// </summary>
        internal byte[] Create(out uint dataChecksum)
        {
            AxisPoolManagerWJ aMgr = _Manager;
            // Properties must be an AxisPropertiesWJ; otherwise the as cast yields null and the
            // header writes below throw.
            AxisPropertiesWJ aProps = _Manager.Properties as AxisPropertiesWJ;
            byte[] buf = new byte[16 + aMgr.GetAxes().Count() * ONE_AXIS_BUFFERSIZE];
            byte[] bTemp = null;

            // 前面16個位元組，均記錄該物件的屬性值
            // 先填入master的節點ID
            bTemp = BitConverter.GetBytes((short)112).Reverse().ToArray();
            // Master ID, data zone size and heartbeat are fixed values, not taken from the
            // properties, and Restore does not read these three back.
            Buffer.BlockCopy(bTemp, 0, buf, (int)CommDataHeader.Axis_MasterID, bTemp.Length);

            // 填入master的資料需要佔用的區域大小
            bTemp = BitConverter.GetBytes((short)10).Reverse().ToArray();
            Buffer.BlockCopy(bTemp, 0, buf, (int)CommDataHeader.Axis_MasterDataZoneSize, bTemp.Length);

            // 填入mast的hartbeat time
            bTemp = BitConverter.GetBytes((short)200).Reverse().ToArray();
            Buffer.BlockCopy(bTemp, 0, buf, (int)CommDataHeader.Axis_HartBeatTime, bTemp.Length);

            // 填入master的process時間
            bTemp = BitConverter.GetBytes(aProps.SyncProcuderTime).Reverse().ToArray();
            // Four bytes go to offsets 6 to 9, matching the four-byte read in Restore.
            Buffer.BlockCopy(bTemp, 0, buf, (int)CommDataHeader.Axis_Sync_Procuder_Time, bTemp.Length);

            // 填入master的baudrate
            bTemp = BitConverter.GetBytes(aProps.BaudRate).Reverse().ToArray();
            Buffer.BlockCopy(bTemp, 0, buf, (int)CommDataHeader.Axis_BaudRate, bTemp.Length);

            // 填入master的設備模式
            bTemp = BitConverter.GetBytes(aProps.WorkMode).Reverse().ToArray();
            Buffer.BlockCopy(bTemp, 0, buf, (int)CommDataHeader.Axis_WorkMode, bTemp.Length);

            // 填入axis的個數(讀簡化資料池集合中的數量)
            ushort axisCount = (ushort)aMgr.GetAxes().Count();
            // The count is narrowed to ushort to fit its two-byte field, and it also sizes the
            // checksum range below.
            bTemp = BitConverter.GetBytes(axisCount).Reverse().ToArray();
            Buffer.BlockCopy(bTemp, 0, buf, (int)CommDataHeader.Axis_Count, bTemp.Length);

            // shiftIdx points at the start of the current axis record and advances by one record
            // per axis.
            int shiftIdx = (int)CommDataHeader.Axis_Data_Begin;
            if (axisCount > 0) {
                // 逐軸開始填入向PLCSYSCONFIG進行溝通用的byte陣列
                foreach (IAxisSetting aSetting in aMgr.GetAxes())
                {
                    // Only bytes 16 to 215 of the codec output are copied. This matches Restore,
                    // which puts the 16-byte header in front of a record before decoding it.
                    byte[] axisCommData = new ParamCodecWJ(aMgr.DescriptionLoader as AxisDescriptionLoader, 
                        (aSetting as AxisSettingWJ).ParameterItemsMgr).CreateCommunicationDataFromObject();

                    // 填入200個基本資料位元組
                    Buffer.BlockCopy(axisCommData, 16, buf, shiftIdx, 200);

                    // PLC通訊格式分離:EC主站的填入1001，填入乙太需要的CommType 1001，佔用兩個位元組
                    if (!aProps.IsEtherCatMachine)
                    {
                        // This write lands in the current axis record's node-ID field and comes
                        // after the 200-byte copy, so that copy does not overwrite it.
                        bTemp = ByteExtension.ByteArraySwap(BitConverter.GetBytes((ushort)1001));
                        Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + (int)DataBegin.AxisInfo_EtherCAT_NodeID, bTemp.Length);
                    }


                    // 填入名稱索引值(即變數名稱所在的位0移值)，共32個位元組，剩餘補0
                    bTemp = aSetting.IdentifierName.RString.ConvertToUtf8Bytes(32);
                    // The name, AllocSize and BasicSize writes overlay the block copied from the
                    // codec, so they must stay after that copy.
                    Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + 6, bTemp.Length);


                    // 填入AllocSize的位元組數(固定常數)==>buf的下標位移為shiftIdx + 2
                    bTemp = ByteExtension.ByteArraySwap(BitConverter.GetBytes((ushort)0x00C2));
                    // AllocSize and BasicSize get the same fixed value in every record.
                    Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + 2, bTemp.Length);

                    // 填入基本結構位元組的BasicSize(固定常數)==>buf的下標位移為shiftIdx + 4
                    bTemp = ByteExtension.ByteArraySwap(BitConverter.GetBytes((ushort)0x00C2));
                    Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + 4, bTemp.Length);


                    // 填入結構體中depend的External參數，ExtIndex=wIndex及ExtSubIndex=subIndex,ExtLength=wlength
                    // ==>這兩個參數指外部資料，也就是[指動作設定]、[用戶自定義參數]數據
                    // buf的位移下標為：shiftIdx+204
                    var cyclicComDataList = ((GroupItem_CyclicCommunicationData)((AxisSetting)aSetting).GroupItemsMgr.GetGroupItemByPropName(
                        nameof(GroupItem_CyclicCommunicationData))).GetCyclicComData();
                    // Byte offset of the next cyclic field, counted from record offset 204. Each
                    // field advances it by its own byte length, so with ushort fields one entry
                    // takes 6 bytes. Example: a first entry fills 204, 206 and 208, and a second
                    // entry starts at 210.
                    int nCyclicComDataLists = 0;
                    foreach (var aCyclicComData in cyclicComDataList) {
                        bTemp = ByteExtension.ByteArraySwap(BitConverter.GetBytes(aCyclicComData.Index));
                        Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + (int)DataBegin.AxisInfo_Mapping_Index + nCyclicComDataLists, bTemp.Length);
                        nCyclicComDataLists += bTemp.Length;

                        bTemp = ByteExtension.ByteArraySwap(BitConverter.GetBytes(aCyclicComData.Subindex));
                        Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + (int)DataBegin.AxisInfo_Mapping_Index + nCyclicComDataLists, bTemp.Length);
                        nCyclicComDataLists += bTemp.Length;

                        bTemp = ByteExtension.ByteArraySwap(BitConverter.GetBytes(aCyclicComData.Length));
                        Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + (int)DataBegin.AxisInfo_Mapping_Index + nCyclicComDataLists, bTemp.Length);
                        nCyclicComDataLists += bTemp.Length;
                    }

                    // 填入PDO2Mapping模式
                    bTemp = ByteExtension.ByteArraySwap(BitConverter.GetBytes((ushort)0x0001));
                    // The mapping mode is 1 in every record, and the count written next equals the
                    // number of entries laid out above.
                    Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + (int)DataBegin.AxisInfo_PDO2Mapping_Mode, bTemp.Length);

                    // 填入列表總數
                    bTemp = ByteExtension.ByteArraySwap(BitConverter.GetBytes((ushort)cyclicComDataList.Count));
                    Buffer.BlockCopy(bTemp, 0, buf, shiftIdx + (int)DataBegin.AxisInfo_PDO2Mapping_Num, bTemp.Length);

                    // 大結構按ONE_AXIS_BUFFERSIZE也是固定的
                    shiftIdx += ONE_AXIS_BUFFERSIZE;
                }
            }


            // 與hmc調用checksum算法一致
            int macCfgSize = axisCount * ONE_AXIS_BUFFERSIZE;
            // The checksum input is a copy of the axis records without the 16-byte header; with
            // zero axes it is an empty array.
            byte[] tempForCheckSum = new byte[macCfgSize];
            Buffer.BlockCopy(buf, (int)CommDataHeader.Axis_Data_Begin, tempForCheckSum, 0, macCfgSize);
            dataChecksum = CheckSum.ToUint(tempForCheckSum, 4);

            // A new buffer is built on every call; nothing is kept in this object.
            return buf;
        }

        /// <summary>
        /// Reads an image in Create's layout into the manager. The pool is not cleared here before
        /// axes are added. commData must hold at least 16 + count * 726 bytes, or Buffer.BlockCopy
        /// throws.
        /// </summary>
        internal void Restore(byte[] commData)
        {
            AxisPoolManagerWJ aMgr = _Manager;
            AxisPropertiesWJ aProps = _Manager.Properties as AxisPropertiesWJ;
            // Scratch buffers reused for each header field. Each read reverses the bytes back
            // before conversion.
            byte[] temp4 = new byte[4];
            byte[] temp2 = new byte[2];

            // 給設備屬性設定sync_procuder_time
            int shiftIdx = 0;
            shiftIdx = (int)CommDataHeader.Axis_Sync_Procuder_Time;
            Buffer.BlockCopy(commData, shiftIdx, temp4, 0, temp4.Length);
            aProps.SyncProcuderTime = BitConverter.ToUInt32(temp4.Reverse().ToArray(), 0);

            // 給設備屬性設定baudrate
            shiftIdx = (int)CommDataHeader.Axis_BaudRate;
            Buffer.BlockCopy(commData, shiftIdx, temp2, 0, temp2.Length);
            aProps.BaudRate = BitConverter.ToUInt16(temp2.Reverse().ToArray(), 0);

            // 給設備屬性設定workmode
            shiftIdx = (int)CommDataHeader.Axis_WorkMode;
            Buffer.BlockCopy(commData, shiftIdx, temp2, 0, temp2.Length);
            aProps.WorkMode = BitConverter.ToUInt16(temp2.Reverse().ToArray(), 0);

            // The axis count at offset 14 alone decides how many records are decoded.
            shiftIdx = (int)CommDataHeader.Axis_Count;
            Buffer.BlockCopy(commData, shiftIdx, temp2, 0, temp2.Length);
            UInt16 axisCount = BitConverter.ToUInt16(temp2.Reverse().ToArray(), 0);

            shiftIdx = (int)CommDataHeader.Axis_Data_Begin;

            for (int i = 0; i < axisCount; i++) {
                // Each axis is created and added to the pool before its parameters are decoded
                // into it.
                var tempAxis = aMgr.CreateAxis() as AxisSettingWJ;
                aMgr.AddAxis(tempAxis);

                // The codec is given the layout it produced in Create: the 16-byte image header
                // followed by one record, 742 bytes in all.
                byte[] temp = new byte[16 + ONE_AXIS_BUFFERSIZE];
                Buffer.BlockCopy(commData, 0, temp, 0, 16);
                Buffer.BlockCopy(commData, shiftIdx, temp, 16, ONE_AXIS_BUFFERSIZE);
                new ParamCodecWJ(aMgr.DescriptionLoader as AxisDescriptionLoader, tempAxis.ParameterItemsMgr).RestoreCommunicationDataToObject(temp);
                byte[] temp32 = new byte[32];
                // The name sits at record offset 6, which is 16 + 6 = 22 in this joined buffer.
                // Trailing zero padding is trimmed after UTF-8 decoding.
                Buffer.BlockCopy(temp, 22, temp32, 0, temp32.Length);
                tempAxis.IdentifierName.RString = System.Text.Encoding.UTF8.GetString(temp32).TrimEnd('\0');

                shiftIdx += ONE_AXIS_BUFFERSIZE;
            }
        }
    }
}
