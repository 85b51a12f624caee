/*
 * An abstract base for CPU hardware configurations that links the device description (DdfInfo) to
 * the device's product catalog, its CPU parameter areas and its data exchange tables. A new
 * instance loads a filtered catalog from DiaReader by the CPU product code, while a copy shares
 * the catalog of its source, and GetProductListByInstallRestriction narrows that catalog by slot
 * position. Parameter areas listed in DdfInfo.UserDefine.PLC.ParamRWList go both ways through the
 * same hex-word layout: GetCpuParameterInfo packs the listed parameter values into words, and
 * SetCpuParameterByAreaCode slices a hex string back into them in the same order.
 * SetDataExchangeTable rebuilds the Modbus data exchange list from AhDataExchange tables, turning
 * each accepted item into a read row and a write row.
 */
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using ParameterInfo = SolsaVel.Common.Communication.Protocol.AH.ParameterInfo;

namespace SolsaVel.Network.DeviceBase
{
    public abstract class AhCpuBase : HardwareConfigurationImp, IAhCpuParameter, IProductCatalog, IParameterBehavior
    {
        #region Constructor

        protected AhCpuBase(AhCpuBase hardwareConfiguration)
            : base(hardwareConfiguration)
        {
            // The copy takes the same Catalogs reference instead of reloading it, so both
            // instances enumerate one sequence until either calls ReloadCatalogs.
            this.Catalogs = hardwareConfiguration.Catalogs;
        }

        protected AhCpuBase(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // ReloadCatalogs is virtual, so an override in a derived class runs here before that
            // class's own constructor body has run; it reads DdfInfo, which must already be set by
            // the base constructor.
            this.ReloadCatalogs();
        }

        #endregion

        #region Property

        /// <inheritdoc/>
        public IEnumerable<IDeviceViewProductInfo> Catalogs { get; protected set; }

        #endregion

        #region Interface Methods

        /// <inheritdoc/>
        public virtual void ReloadCatalogs()
        {
            // The catalog is looked up by the CPU's product code from the device description, with
            // the ASCII protocol type.
            var catalogs = DiaReader.GetDeviceViewProductListByCpuProductCode(ProtocolType.ASCII,
              this.DdfInfo.Basic.Device.ProdCode);

            var temp = new List<IDeviceViewProductInfo>();
            foreach(var p in catalogs)
            {
                // Four product types are dropped: unknown, HMI, DidiCpu and DidiIo. Every other
                // entry is kept in its original order.
                if(p.ProductType == DetailModuleType.AH_Unknown || 
                   p.ProductType == DetailModuleType.AH_HMI ||
                   p.ProductType == DetailModuleType.AH_DidiCpu ||
                   p.ProductType == DetailModuleType.AH_DidiIo)
                {
                    continue;
                }

                temp.Add(p);
            }

            // Catalogs is replaced with a new list rather than changed in place, so copies holding
            // the previous sequence are not affected.
            this.Catalogs = temp;
        }

        /// <inheritdoc/>
        public virtual IEnumerable<IDeviceViewProductInfo> GetProductListByInstallRestriction(ModulePosition position)
        {
            // The source sequence is fixed when this is called, but the filter runs lazily on
            // enumeration, so a later ReloadCatalogs won't change a query that was already
            // returned.
            switch(position)
            {
                // The left slot takes the local I/O modules of the catalog.
                case ModulePosition.Left:
                    return this.Catalogs.Where(x => x.ProductType == DetailModuleType.AH_LocalIo);
                case ModulePosition.Right:
                    // The right slot takes the axis and MCT module types listed here.
                    return this.Catalogs.Where(x => x.ProductType == DetailModuleType.MODULE_AXIS_EH3 ||
                                                    x.ProductType == DetailModuleType.MODULE_AXIA_EH4 ||
                                                    x.ProductType == DetailModuleType.MODULE_AXIS_EIP ||
                                                    x.ProductType == DetailModuleType.MCT);
                default:
                    // Any position other than Left or Right, including values outside the enum,
                    // throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns one entry per ParamRWList area, in list order. The lookup is by area code with
        /// FirstOrDefault, so two areas with the same code both yield the first one's data.
        /// </summary>
        public virtual List<ParameterInfo> GetCpuParameterInfoList()
        {
            var parameters = new List<ParameterInfo>();
            foreach (var p in this.DdfInfo.UserDefine.PLC.ParamRWList)
            {
                var item = this.GetCpuParameterInfo(p.AreaCode);
                parameters.Add(item);
            }

            return parameters;
        }

        /// <summary>
        /// The same areas as GetCpuParameterInfoList, in the form the AS communication takes;
        /// areas with no match are left out.
        /// </summary>
        public List<Common.Communication.Protocol.AS.ParameterInfo> GetAsCpuParameterInfoList()
        {
            return this.GetCpuParameterInfoList()
                .Where(x => x != null)
                .Select(x => new Common.Communication.Protocol.AS.ParameterInfo
                {
                    Id = x.Id,
                    AreaCode = x.AreaCode,
                    WordCount = x.WordCount,
                    DataList = x.DataList
                })
                .ToList();
        }

        /// <summary>
        /// Returns null when no area has this code.
        /// </summary>
        public ParameterInfo GetCpuParameterInfo(string areaCode)
        {
            var para = this.DdfInfo.UserDefine.PLC.ParamRWList.FirstOrDefault(x => x.AreaCode == areaCode);
            if (para == null)
            {
                return null;
            }

            // The area's ParamNo text is split into the parameter numbers whose values make up the
            // area, in order.
            var paramNoList = para.ParamNo.SplitParamNoToList();
            var pList = this.ParameterBehavior.DdfParameterValueList;

            // WordCount covers every listed parameter that exists, each of which is appended
            // below.
            var totalParameterWords =
                ParameterOperator.GetWordSizeOfTotalParameters
                    (pList.Where(x => paramNoList.Any(y => y == x.Param_N)));

            // The area code is parsed as a hex string into a 16-bit value.
            var getParam = new ParameterInfo()
            {
                Id = (int)para.Id,
                AreaCode = para.AreaCode.ConvertHexStringToUInt16(),
                WordCount = (ushort) totalParameterWords
            };

            // Every listed parameter that exists is appended, the ones WordCount counts; a missing
            // number adds nothing.
            for (int i = 0; i < paramNoList.Count; i++)
            {
                var param = pList.FirstOrDefault(x => x.Param_N == paramNoList[i])
                    as DdfParameterValue;
                if (param == null)
                {
                    continue;
                }

                // For this class the swap flag is false, because the override below returns false
                // for every value; a derived class can change that.
                var needWordSwap = this.IsParameterValueNeedWordSwapOnCommunication(param);
                // The value's hex form becomes words that are appended in parameter order, so
                // DataList keeps the same layout that SetCpuParameterByAreaCode reads back.
                var d = param.GetCommunicationValue(needWordSwap).ConvertHexStringToWords();
                getParam.DataList.AddRange(d);
            }

            return getParam;
        }


        /// <summary>
        /// Returns false for an unknown area, a missing parameter or data that is too short.
        /// Parameters written before such a failure keep their new values.
        /// </summary>
        public bool SetCpuParameterByAreaCode(string areaCode, string data)
        {
            var parameter = this.DdfInfo.UserDefine.PLC.ParamRWList.FirstOrDefault(x => x.AreaCode == areaCode);
            if (parameter == null)
            {
                return false;
            }

            // Every "0x" in the text is removed, not only a leading one.
            data = data.Replace("0x", string.Empty);

            var paramList = parameter.ParamNo.SplitParamNoToList();
            uint offset = 0;
            foreach (var itemNo in paramList)
            {
                var item = this.DdfParameterValueList.FirstOrDefault(x => x.Param_N == itemNo);
                if (item == null)
                {
                    Log.Write(Level.Error, $"Cannot set CPU parameter (Param-{itemNo} not found)");

                    return false;
                }

                // Size is doubled here and doubled again below to get the hex character count, so
                // Size 2 gives 4 and then a slice of 8 characters.
                var wordSize = item.Size * 2;

                // Data left over after the last parameter is ignored.
                if (offset + (wordSize * 2) > data.Length) { return false; }
                var strSet = data.Substring((int)offset, (int)(wordSize) * 2);
                if (item.FieldType == FieldType.UnicodeString)
                {
                    // Unicode strings are decoded from hex to text and then encoded again as
                    // UTF-16 little-endian bytes in hex before they are stored.
                    strSet = strSet.ConvertHexStringToUnicodeString();

                    var wordSwapStr = Encoding.Unicode.GetBytes(strSet).ByteArrayToHexString();

                    var needWordSwap = this.IsParameterValueNeedWordSwapOnCommunication(item);
                    (item as DdfParameterValue).SetCommunicationValue(wordSwapStr, needWordSwap);
                }

                else if (item.FieldType == FieldType.TextEdit_String)
                {
                    strSet = strSet.ConvertHexStringToAnsiString();
                    // Encoding.Default depends on the runtime (the system code page on .NET
                    // Framework, UTF-8 on .NET Core), so the bytes stored for non-ASCII text can
                    // differ between them.
                    var wordSwapStr = Encoding.Default.GetBytes(strSet).ByteArrayToHexString();
                    var needWordSwap = this.IsParameterValueNeedWordSwapOnCommunication(item);
                    (item as DdfParameterValue).SetCommunicationValue(wordSwapStr, needWordSwap);
                }
                else
                {
                    var needWordSwap = this.IsParameterValueNeedWordSwapOnCommunication(item);
                    (item as DdfParameterValue).SetCommunicationValue(strSet, needWordSwap);
                }

                // The next parameter's slice starts right after this one, keeping the same order
                // as GetCpuParameterInfo.
                offset += wordSize * 2;
            }

            return true;
        }

        /// <inheritdoc/>
        public override void SetDataExchangeTable(IEnumerable<object> dataExchangeList)
        {
            // Tables are matched by Id; a table with an unknown Id is skipped.
            foreach (AhDataExchange dataExchangeTable in dataExchangeList.Cast<AhDataExchange>())
            {
                var ddfDataExchange = this.ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeTable.Id);

                if (ddfDataExchange == null)
                {
                    continue;
                }

                // Ids restart at 1 for each table and advance only for items that are added, so
                // skipped items leave no gaps (for example, with the second of three items
                // skipped, the ids are 1 and 2).
                int id = 0;
                // The existing entries are cleared before the rebuild, so a matched table whose
                // items are all skipped ends up empty.
                ddfDataExchange.DdfDataExchangeInfoList.Clear();
                try
                {
                    // Change events are suppressed during the bulk add. The finally block turns
                    // them back on and sends a single reset notification, even if an exception is
                    // thrown.
                    ddfDataExchange.DdfDataExchangeInfoList.RaiseListChangedEvents = false;
                    foreach (var item in dataExchangeTable.DataExchangeItemList)
                    {
                        if (dataExchangeTable.ProtocolType == ProtocolType.EtherNetIp)
                        {
                            // An EtherNetIp item whose remote IP bytes are all zero is skipped.
                            if (item.RemoteIp.All(x => x == 0))
                            {
                                continue;
                            }
                        }

                        // An RTU item with station 0 is skipped.
                        if (dataExchangeTable.ProtocolType == ProtocolType.RTU && item.StationId == 0)
                        {
                            continue;
                        }

                        var ddfDataExchangeInfoRowRead = this.GetDataExchangeRow(dataExchangeTable.Id, item, true);
                        var ddfDataExchangeInfoRowWrite = this.GetDataExchangeRow(dataExchangeTable.Id, item, false);

                        // Both a read row and a write row are required; if either is null, the
                        // item is skipped with a warning.
                        if (ddfDataExchangeInfoRowRead == null || ddfDataExchangeInfoRowWrite == null)
                        {
                            Log.Write(Level.Warning, Message.LoadDataExchangeFailed);
                            continue;
                        }

                        var ddfDataExchangeInfo = new DdfDataExchangeInfo(++id)
                        {
                            IsEnabled = Convert.ToBoolean(item.Enable),
                            SlaveAddress = item.StationId
                        };

                        if (dataExchangeTable.ProtocolType == ProtocolType.EtherNetIp)
                        {
                            // IPAddress throws ArgumentException unless the byte array has 4 or 16
                            // entries.
                            ddfDataExchangeInfo.IpAddress = new IPAddress(item.RemoteIp).ToString();
                        }

                        ddfDataExchangeInfo.ConnectionTimeout = item.Timeout;
                        ddfDataExchangeInfo.UpdateCycle = item.RequestPacketInterval;
                        // Read/write synchronisation is decided by the read function code only.
                        ddfDataExchangeInfo.IsSupportReadWriteSynchronization =
                            DdfMappingTable.IsSyncReadWriteFunctionCode(item.ReadFunctionCode);
                        ddfDataExchangeInfo.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(item.RemoteDeviceType);

                        ddfDataExchangeInfo.Rows.Add(ddfDataExchangeInfoRowRead);
                        ddfDataExchangeInfo.Rows.Add(ddfDataExchangeInfoRowWrite);

                        ddfDataExchange.DdfDataExchangeInfoList.Add(ddfDataExchangeInfo);
                    }
                }
                finally
                {
                    ddfDataExchange.DdfDataExchangeInfoList.RaiseListChangedEvents = true;
                    ddfDataExchange.DdfDataExchangeInfoList.ResetBindings();
                }

                try
                {
                    // Only an OverflowException falls back to Continuous mode with a warning; any
                    // other exception propagates out of the method.
                    ddfDataExchange.DataExchangeMode = dataExchangeTable.OpMode.ChangeToEnum<DataExchangeMode>();
                }
                catch (OverflowException)
                {
                    Log.Write(Level.Warning, string.Format(Message.LoadDataExchangeModeFailed, ddfDataExchange.Name));
                    ddfDataExchange.DataExchangeMode = DataExchangeMode.Continuous;
                }

                ddfDataExchange.AutoScanFirstTime = Convert.ToBoolean(dataExchangeTable.AutoScanEnable);
            }
        }

        /// <summary>
        /// Picks the read fields (ReadFunctionCode, ReadQuantity, InAddress, ReadAddress) or the
        /// write fields (WriteFunctionCode, WriteQuantity, OutAddress, WriteAddress). The address
        /// type and remote device type are shared by both rows, and building the row is left to the
        /// other GetDataExchangeRow overload.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRow(int dataExchangeTableId, AhDataExchangeItem dataExchange, bool isRead)
        {
            var remoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
            ushort functionCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            ushort transceiveCount = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity;
            uint relativeTableAddress = isRead ? dataExchange.InAddress : dataExchange.OutAddress;
            uint remoteDeviceRegAddress = isRead ? dataExchange.ReadAddress : dataExchange.WriteAddress;
            ushort addressType = dataExchange.AddressType;

            var ddfDataExchangeInfoRow = this.GetDataExchangeRow(remoteDeviceType,
                functionCode,
                transceiveCount,
                relativeTableAddress,
                remoteDeviceRegAddress,
                addressType,
                isRead);

            return ddfDataExchangeInfoRow;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// The swap decision goes through a protected helper, so derived classes can reuse the CPU
        /// rule while overriding this method.
        /// </summary>
        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            return this.IsParameterValueNeedWordSwapOnCommunicationForAhCpu(val);
        }

        /// <summary>
        /// Returns false for every value, so no parameter word is swapped in either direction of
        /// communication.
        /// </summary>
        protected bool IsParameterValueNeedWordSwapOnCommunicationForAhCpu(IDdfParameterValue val)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Static builder entries, created once and shared by every instance, for derived classes
        /// to offer.
        /// </summary>
        protected static readonly Builder FIRMWARE_UPDATE_TOOL =
            new Builder(ExternalExecute.Soft.ET_FW_UPD, ExternalExecute.Soft.ET_FW_UPD.GetDisplayName());
        protected static readonly Builder EIP_BUILDER =
            new Builder(ExternalExecute.Soft.EIP_BUILDER, ExternalExecute.Soft.EIP_BUILDER.GetDisplayName());
        protected static readonly Builder ECAT_BUILDER =
            new Builder(ExternalExecute.Soft.ECATSUITE, ExternalExecute.Soft.ECATSUITE.GetDisplayName());
    }
}
