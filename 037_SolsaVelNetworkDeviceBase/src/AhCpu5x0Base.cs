/*
 * Base class for 5x0 CPU devices that rebuilds the DDF data-exchange entries from project-file
 * tables and recognises the remote-run DDF parameter by its N and Set pair. SetDataExchangeTable
 * matches each incoming table to an existing ModbusDataExchangeList entry by Id and rebuilds that
 * entry's info list. For each item it asks the private GetDataExchangeRow overload for a read row
 * and a write row. That overload picks the read-side or write-side fields and passes them to the
 * protected override, which maps remote and local addresses through DdfMappingTable. Any row that
 * cannot be mapped comes back as null, and its item is logged and dropped.
 */
using DataExchangeInfoRowTypeOptions = SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 5x0 系列裝置的基底類別.
    /// </summary>
    public abstract class AhCpu5x0Base : AhCpuBase
    {
        #region Constructor

        /// <summary>
        /// 專供 TableAdapter 使用.
        /// </summary>
        /// <param name="hardwareConfiguration">已 Clone 之 AhCpuBase.</param>
        protected AhCpu5x0Base(AhCpuBase hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// 5x0 模組建構子.
        /// </summary>
        /// <param name="deviceId">各裝置唯一 ID.</param>
        /// <param name="isMainModule">是否為本體.</param>
        /// <param name="isGroupMaster">是否為群組主機.</param>
        /// <param name="hostDevice">所屬型群.</param>
        protected AhCpu5x0Base(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #endregion

        #region Private Property

        /// <summary>
        /// DDF 檔裡的 FLAG 參數 N.
        /// </summary>
        private const int DdfParamN_Is_FLAG = 2;

        /// <summary>
        /// DDF 檔裡的 RemoteRunEnable 參數 N.
        /// </summary>
        private const int DdfSetN_Is_RemoteRunEnable = 11;
        #endregion

        #region Public Property

        /// <summary>
        /// 是否支援 Module Parameter Mapping.
        /// </summary>
        public override bool SupportModuleParamMapping => true;

        /// <summary>
        /// 檢查 DDF Parameter Range 5x0 系列是透過 N 與 Set 做比對.
        /// </summary>
        /// <param name="param_n">Parameter N.</param>
        /// <param name="set_n">Set N.</param>
        /// <returns>判斷結果.</returns>
        public bool CheckDdfRemoteRunParam(uint param_n, uint set_n)
        {
            // Both values must match: (2, 11) gives true, while (11, 0) or (2, 0) give false.
            return param_n == DdfParamN_Is_FLAG && set_n == DdfSetN_Is_RemoteRunEnable;
        }

        /// <summary>
        /// 設定資料交換表.
        /// </summary>
        /// <param name="dataExchangeList">DataExchange 原始資料.</param>
        public override void SetDataExchangeTable(IEnumerable<object> dataExchangeList)
        {
            // Cast throws InvalidCastException as soon as an element is not an Ah5x0DataExchange,
            // so a mixed list fails before any entry is touched.
            Ah5x0DataExchange[] dataExchangeTables = dataExchangeList.Cast<Ah5x0DataExchange>().ToArray();

            foreach (Ah5x0DataExchange dataExchangeTable in dataExchangeTables)
            {
                // Only tables whose Id already exists in ModbusDataExchangeList are applied;
                // others are skipped without a log.
                IDdfDataExchange targetDdfDataExchange = this.ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeTable.Id);

                if (targetDdfDataExchange == null)
                {
                    continue;
                }

                // seq counts accepted items only, and the info list is emptied so the table's
                // items replace the old entries instead of being appended.
                int seq = 0;
                targetDdfDataExchange.DdfDataExchangeInfoList.Clear();
                try
                {
                    // Per-item change notifications are off during the rebuild; the finally block
                    // turns them back on and sends one reset, even if an exception escapes the
                    // loop.
                    targetDdfDataExchange.DdfDataExchangeInfoList.RaiseListChangedEvents = false;
                    foreach (Ah5x0DataExchangeItem dataExchange in dataExchangeTable.DataExchangeItemList)
                    {
                        // Stops once Count entries have been accepted; rejected items do not use
                        // up the quota. With Count 2 and items [bad, ok, ok, ok], two entries are
                        // added and the loop breaks on the fourth item.
                        if (seq > dataExchangeTable.Count - 1)
                        {
                            break;
                        }

                        DdfDataExchangeInfoRow readRow = this.GetDataExchangeRow((int)dataExchangeTable.Id, dataExchange, true);
                        DdfDataExchangeInfoRow writeRow = this.GetDataExchangeRow((int)dataExchangeTable.Id, dataExchange, false);

                        // An item needs both its read row and its write row; if either is missing,
                        // the item is dropped and seq is not advanced.
                        if (readRow == null || writeRow == null)
                        {
                            Common.Logger.Log.Write(Define.Enum.Level.Error, Message.LoadDataExchangeFailed);
                            continue;
                        }
                        
                        // Pre-increment makes the first accepted entry number 1, so numbering
                        // stays consecutive over accepted items. IsEnabled is true only when Flag
                        // equals 3.
                        DdfDataExchangeInfo ddfDataExchangeInfo = new DdfDataExchangeInfo(++seq)
                        {
                            IsEnabled = dataExchange.Flag == 3,
                            SlaveAddress = dataExchange.StationAddress
                        };

                        // IpAddress is set only for Ethernet tables; for other protocol types it
                        // keeps its default.
                        if (dataExchangeTable.ProtocolType == ProtocolType.Ethernet)
                        {
                            ddfDataExchangeInfo.IpAddress = new IPAddress(dataExchange.RemoteIp).ToString();
                        }

                        ddfDataExchangeInfo.ConnectionTimeout = dataExchange.Timeout;
                        ddfDataExchangeInfo.UpdateCycle = dataExchange.RefreshCycle;
                        // Convert.ToBoolean turns any nonzero Enable value into true.
                        ddfDataExchangeInfo.IsSupportReadWriteSynchronization = Convert.ToBoolean(dataExchange.Enable);
                        ddfDataExchangeInfo.RemoteDeviceType = (DeviceType)dataExchange.Device;
                        // Read row first, then write row; each entry holds exactly this pair.
                        ddfDataExchangeInfo.Rows.Add(readRow);
                        ddfDataExchangeInfo.Rows.Add(writeRow);

                        targetDdfDataExchange.DdfDataExchangeInfoList.Add(ddfDataExchangeInfo);
                    }
                }
                finally
                {
                    targetDdfDataExchange.DdfDataExchangeInfoList.RaiseListChangedEvents = true;
                    targetDdfDataExchange.DdfDataExchangeInfoList.ResetBindings();
                }

                // The mode is applied per table, after its list has been rebuilt and bindings
                // reset.
                targetDdfDataExchange.DataExchangeMode = dataExchangeTable.OpMode.ChangeToEnum<DataExchangeMode>();
            }
        }

        /// <summary>
        /// 取得 DataExchangeRow.
        /// </summary>
        /// <param name="remoteDeviceType">RemoteDeviceType.</param>
        /// <param name="functionCode">功能碼.</param>
        /// <param name="quantity">數量.</param>
        /// <param name="localAddress">Local Address.</param>
        /// <param name="remoteAddress">Remote Address.</param>
        /// <param name="addrType">addrType.</param>
        /// <param name="isRead">是否為讀取.</param>
        /// <returns>DdfDataExchangeRow.</returns>
        protected override DdfDataExchangeInfoRow GetDataExchangeRow(DeviceType remoteDeviceType, ushort functionCode, ushort quantity, uint localAddress, uint remoteAddress, ushort addrType, bool isRead)
        {
            // A CANopen remote device yields no row, which makes the caller log an error and skip
            // the item.
            if (remoteDeviceType == DeviceType.CANopenMasterSlave20)
            {
                return null;
            }

            DataExchangeInfoRowTypeOptions rowType = isRead ? DataExchangeInfoRowTypeOptions.Read : DataExchangeInfoRowTypeOptions.Write;
            try
            {
                DdfDataExchangeInfoRow row = new DdfDataExchangeInfoRow
                {
                    RowType = rowType,
                    Quantity = quantity,
                    FunctionCode = functionCode,
                    RemoteStartAddressType = (RegisterType)addrType
                };


                // Splits the remote address into integer and decimal parts according to device
                // type and register type; a failed split means the row cannot be built.
                if (!DdfMappingTable.GetSeparateAddress(remoteDeviceType, row.RemoteStartAddressType, remoteAddress, out uint remoteIntegral, out uint remoteDecimal))
                {
                    return null;
                }


                row.RemoteStartAddressInteger = remoteIntegral;
                row.RemoteStartAddressDecimalPoint = remoteDecimal;

                // ModuleCode is parsed as hex, so "1A" gives 26. A null code ends in null through
                // the ArgumentException catch, but a malformed code throws FormatException out of
                // this method.
                ushort machineCode = ushort.Parse(DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);
                DeviceType localDeviceType = DdfMappingTable.GetDeviceType(this.DeviceType, machineCode);
                // The local side is always given the Y register type, whatever the remote type is.
                row.LocalStartAddressType = RegisterType._Y_0x38;

                if (!DdfMappingTable.GetSeparateAddressForAh5x0(localDeviceType, RegisterType._Y_0x38, localAddress, out uint localIntegral, out uint localDecimal))
                {
                    return null;
                }

                row.LocalStartAddressInteger = localIntegral;
                // Only the integer part of the local address is kept; localDecimal is discarded
                // and the decimal point is fixed at 0.
                row.LocalStartAddressDecimalPoint = 0;

                return row;
            }
            catch (ArgumentException)
            {
                // Covers ArgumentException and its subclasses, such as ArgumentNullException and
                // ArgumentOutOfRangeException, so mapping errors become a null row rather than an
                // exception.
                return null;
            }
        }

        /// <summary>
        /// 取得 DataExchangeRow.
        /// </summary>
        /// <param name="dataExchangeTableId">DataExchangeTableId.</param>
        /// <param name="dataExchange">DataExchange.</param>
        /// <param name="isRead">是否為 Read.</param>
        /// <returns>DdfDataExchangeInfoRow.</returns>
        private DdfDataExchangeInfoRow GetDataExchangeRow(int dataExchangeTableId, Ah5x0DataExchangeItem dataExchange, bool isRead)
        {
            DeviceType remoteDeviceType = (DeviceType)dataExchange.Device;

            // A read row takes the Read* fields and InAddress; a write row takes the Write* fields
            // and OutAddress. Only the first remote address (ReadAddress1 or WriteAddress1) is
            // used.
            ushort functionCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            ushort quantity = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity;
            uint localAddress = isRead ? dataExchange.InAddress : dataExchange.OutAddress;
            uint remoteAddress = isRead ? dataExchange.ReadAddress1 : dataExchange.WriteAddress1;
            ushort addrType = isRead ? dataExchange.ReadDataType : dataExchange.WriteDataType;
            
            return this.GetDataExchangeRow(remoteDeviceType, functionCode, quantity, localAddress, remoteAddress, addrType, isRead);
        }
        #endregion

    }
}
