/*
 * Models one row of an EtherNetIP data-exchange table. The local side is a start address (type
 * plus number), a quantity and a transfer format. The remote side is supplied by one of four
 * subclasses. The base constructor seeds defaults and reads the transfer format through EdsReader.
 * Each subclass constructor then sizes Quantity from the connection's target-to-originator fields
 * for Input rows and from its originator-to-target fields otherwise. Typed address text is checked
 * by prefix pattern, number parse and range before any address property changes, and each property
 * setter raises PropertyChanged by name so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;
using SolsaVel.Common.CustomUI;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    #region - Structure －

    #region DataExchangInfoRow common definition for IASB
    /// <summary>
    /// Holds the state shared by every row kind. Subclasses supply RemoteRowType, GetRemoteAddress
    /// and Dispose, and may override the virtual address and quantity members to react when they
    /// change.
    /// </summary>
    public abstract class DataExchangeInfoRowBase : PropertyObservable, IDataExchangeInfoRow
    {
        /// <summary>
        /// RowType and ConnectionNBase are stored before the defaults because the transfer-format
        /// lookup at the end of the constructor reads both. Quantity starts as a UInt16 ConfigData
        /// built with 0 in all three numeric arguments, and a subclass constructor resizes or
        /// replaces it.
        /// </summary>
        public DataExchangeInfoRowBase(DataExchangeInfoRowTypeOptions rowType,
            IConnectionNBase connectionNBase, Action<string, string, string, string> showMessageNotify)
        {
            this.RowType = rowType;
            this.ConnectionNBase = connectionNBase;
            this.ShowMessageNotify = showMessageNotify;

            #region Initial
            this._localStartAddressType = EthernetIPLocalAddressType.DM;
            this._localStartAddressInteger = 0;
            this._quantity = new ConfigData(ConfigDataType.UInt16, 0, 0, 0, showMessageNotify);
            // EdsReader.GetRunIdle is given this row's type and connection, and its result is
            // turned into the TransferFormat enum with ChangeToEnum.
            this._transferFormat = EdsReader.GetRunIdle(RowType, ConnectionNBase).ChangeToEnum<TransferFormat>();
            #endregion
        }

        /// <summary>
        /// Takes nothing from the given row, so every field and property keeps the default value of
        /// its type.
        /// </summary>
        public DataExchangeInfoRowBase(IDataExchangeInfoRow dataExchangeInfoRow)
        {

        }

        #region Property
        public DataExchangeInfoRowTypeOptions RowType { get; }
        /// <summary>
        /// Passed on to every ConfigData this class and its subclasses create, so their messages go
        /// through the same callback.
        /// </summary>
        public Action<string, string, string, string> ShowMessageNotify { get; set; }

        #region local

        private EthernetIPLocalAddressType _localStartAddressType;
        /// <summary>
        /// Virtual so a subclass can run extra work after the address type changes; the TAG row
        /// recomputes its quantity there.
        /// </summary>
        public virtual EthernetIPLocalAddressType LocalStartAddressType
        {
            get { return _localStartAddressType; }
            set
            {
                _localStartAddressType = value;

                OnPropertyChanged(Lambda.Name(() => LocalStartAddressType));
            }
        }

        private uint _localStartAddressInteger;
        public virtual uint LocalStartAddressInteger
        {
            get { return this._localStartAddressInteger; }
            set
            {
                this._localStartAddressInteger = value;

                OnPropertyChanged(Lambda.Name(() => LocalStartAddressInteger));
            }
        }

        private ConfigData _quantity;
        /// <summary>
        /// Virtual because the PLC row may return one of its ConfigDataList entries instead of this
        /// stored object.
        /// </summary>
        public virtual ConfigData Quantity
        {
            get { return this._quantity; }
            set
            {
                this._quantity = value;

                OnPropertyChanged(Lambda.Name(() => Quantity));
            }
        }

        private TransferFormat _transferFormat;
        public TransferFormat TransferFormat
        {
            get { return this._transferFormat; }
            set
            {
                this._transferFormat = value;

                OnPropertyChanged(Lambda.Name(() => TransferFormat));
            }
        }

        #endregion

        #region remote
        /// <summary>
        /// Each subclass returns a fixed value that identifies which kind of remote side it models.
        /// </summary>
        public abstract DataExchangeRemoteRowType RemoteRowType { get; }
        public IConnectionNBase ConnectionNBase { get; }
        #endregion
        #endregion

        #region BindFunction
        #region local
        /// <summary>
        /// Joins the address type's display name with the number. For example, a type displayed as
        /// "K" with number 100 gives "K100", which is the same form SaveLocalAddressIllegal parses
        /// back.
        /// </summary>
        public virtual string GetLocalAddress()
        {
            return $"{this.LocalStartAddressType.GetDisplayName()}{this.LocalStartAddressInteger}";
        }

        /// <summary>
        /// Upper-cases the text and tries each address type's display name as a prefix. It maps the
        /// matching type to a RegisterType that shares its primary keyword, then accepts the number
        /// if it falls inside any of the device's register intervals. Only on success are both
        /// local address properties set and Result set to true; on every other path the state is
        /// left unchanged and ErrorInfo1/ErrorInfo2 or ErrorMessage explain the failure.
        /// </summary>
        public virtual MyResult SaveLocalAddressIllegal(DeviceType deviceType, string value)
        {
            value = value.ToUpperInvariant();

            MyResult myResult = new MyResult();
            // Types are tried in enum order and the first whose pattern matches decides the
            // result. Because the pattern needs digits directly after the key, key "A" does not
            // match "AB5", so a short key cannot capture text that starts with a longer one.
            List<EthernetIPLocalAddressType> addressTypeList = EnumExtension.GetEnumList<EthernetIPLocalAddressType>();
            // Collects the keys that did not match, to list the accepted prefixes in the error
            // message.
            string dataType = string.Empty;

            foreach (var addressType in addressTypeList)
            {
                string key = addressType.GetDisplayName();
                if (!string.IsNullOrWhiteSpace(key))
                {
                    // The whole text must be the key followed by one or more digits. "K", "K1.5"
                    // and "K-1" all fail here and fall through to the data-type error.
                    string pattern = $@"^{key}\d+$";
                    if (Regex.Match(value, pattern, RegexOptions.IgnoreCase).Success)
                    {
                        List<RegisterType> registerTypeList = EnumExtension.GetEnumList<RegisterType>();
                        RegisterType registerType = RegisterType.X;

                        foreach (var type in registerTypeList)
                        {
                            // The register type is chosen by sharing the address type's primary
                            // keyword. If none matches, X is used as the fallback.
                            if (type.GetPrimaryKeyword().Equals(addressType.GetPrimaryKeyword()))
                            {
                                registerType = type;
                                break;
                            }
                        }

                        // Intervals are the valid ranges for this register type on the given
                        // device. A number is accepted if any one interval contains it.
                        var intervals = DdfMappingTable.DevicesRegisterInfo[
                            deviceType].RegistersInfo[registerType].Intervals;

                        foreach (var interval in intervals)
                        {
                            decimal decAddress;
                            // TrimStart removes any leading run of the key's characters rather
                            // than the key as a whole string; for "AB12" with key "AB" this leaves
                            // "12". A digit string too long for decimal (about 29 digits or more)
                            // makes TryParse fail and produces the range error.
                            if (!decimal.TryParse(value.TrimStart(key.ToCharArray()), out decAddress))
                            {
                                // Reports key-prefixed bounds taken from the intervals so the
                                // caller can show the allowed range.
                                myResult.ErrorInfo1 = $"{key}{intervals.Min(x => x.Min.Integer)}";
                                myResult.ErrorInfo2 = $"{key}{intervals.Min(x => x.Max.Integer)}";

                                myResult.Result = false;

                                return myResult;
                            }

                            // Both bounds are inclusive. With interval 0..999, "K999" is accepted
                            // here and "K1000" moves on to the next interval.
                            if (decAddress >= interval.Min.Integer &&
                                decAddress <= interval.Max.Integer)
                            {
                                this.LocalStartAddressType = addressType;
                                // The cast cannot go negative, because the pattern allowed digits
                                // only.
                                this.LocalStartAddressInteger = (uint)decAddress;

                                myResult.Result = true;
                                return myResult;
                            }
                        }

                        // Reached when the number parsed but no interval contained it.
                        myResult.ErrorInfo1 = $"{key}{intervals.Min(x => x.Min.Integer)}";
                        myResult.ErrorInfo2 = $"{key}{intervals.Min(x => x.Max.Integer)}";
                        myResult.Result = false;

                        return myResult;
                    }
                }
                dataType += key + ",";
            }

            // Removes the trailing separator, so "A,B," becomes "A,B".
            dataType = dataType.Trim();
            dataType = dataType.Trim(',');
            string dataTypeWrongMessage = string.Format(Message.DataTypeWrong, value);

            // Builds a three-line message: the error heading, the list of accepted prefixes, and
            // the text as entered after upper-casing.
            string message = $"{Message.InputDataTypeError}" + Environment.NewLine +
                             $"{UserInterface.DataType} : {dataType}" + Environment.NewLine +
                             $"{Message.InputValue}{value}";

            myResult.ErrorMessage = message;
            myResult.Result = false;

            return myResult;
        }
        #endregion

        #region remote
        public abstract string GetRemoteAddress();
        #endregion
        #endregion

        #region - Dispose -
        public abstract void Dispose();
        #endregion
    }
    #endregion

    #region DataExchangInfoRow_AsRtu for ASRT
    /// <summary>
    /// Remote-terminal row. Its quantity comes from the EDS data and is pinned there, and its
    /// remote address is a fixed label.
    /// </summary>
    public class DataExchangeInfoRow_AsRtu : DataExchangeInfoRowBase, IDataExchangeInfoRow_AsRtu
    {
        public DataExchangeInfoRow_AsRtu(DataExchangeInfoRowTypeOptions rowType,
            IConnectionNBase connectionNBase, Action<string, string, string, string> showMessageNotify)
            : base(rowType, connectionNBase, showMessageNotify)
        {
            // Input rows read the target-to-originator size and format; Output rows read the
            // originator-to-target ones.
            if (rowType == DataExchangeInfoRowTypeOptions.Input)
            {
                this.InitQuantity(
                    sizeField: connectionNBase.TtoOSizeField,
                    size: connectionNBase.TtoOSize,
                    formatField: connectionNBase.TtoOFormatField,
                    format: connectionNBase.TtoOFormat);
            }
            else
            {
                this.InitQuantity(
                    sizeField: connectionNBase.OtoTSizeField,
                    size: connectionNBase.OtoTSize,
                    formatField: connectionNBase.OtoTFormatField,
                    format: connectionNBase.OtoTFormat);
            }
        }

        #region Property
        public override DataExchangeRemoteRowType RemoteRowType
        {
            get { return DataExchangeRemoteRowType.Rtu; }
        }

        public override uint LocalStartAddressInteger
        {
            get { return base.LocalStartAddressInteger; }
            set { base.LocalStartAddressInteger = value; }
        }

        public override EthernetIPLocalAddressType LocalStartAddressType
        {
            get { return base.LocalStartAddressType; }
            set { base.LocalStartAddressType = value; }
        }
        #endregion

        #region - Dispose -
        public override void Dispose()
        {
        }
        #endregion

        #region BindFunction

        #region remote
        /// <summary>
        /// Returns the fixed strings "Input" or "Output", while the Other row returns the localized
        /// UserInterface texts.
        /// </summary>
        public override string GetRemoteAddress()
        {
            if (RowType == DataExchangeInfoRowTypeOptions.Input)
            {
                return "Input";
            }

            return "Output";
        }
        #endregion
        #endregion

        #region - 初始化 -
        /// <summary>
        /// Updates the existing Quantity in place rather than replacing it. It passes the EDS
        /// quantity as value, maximum and minimum, so a quantity of 8 becomes value 8 with range
        /// 8..8. The paramN output is not used.
        /// </summary>
        private void InitQuantity(
                ConnectionManager_ConnectionN_Size sizeField, object size,
                ConnectionManager_ConnectionN_Format formatField, object format)
        {
            decimal quantity = EdsReader.GetQuantity(
                sizeField, size,
                formatField, format,
                out IParamN paramN);

            this.Quantity.UpdateValueAndRange(quantity, quantity, quantity);
        }
        #endregion
    }
    #endregion

    #region DataExchangInfoRow_Other for ASNA
    /// <summary>
    /// Row for other adapters. Its Quantity object is rebuilt from the EDS data, either as a fixed
    /// value or as an editable range.
    /// </summary>
    public class DataExchangeInfoRow_Other : DataExchangeInfoRowBase, IDataExchangeInfoRow_Other
    {
        public DataExchangeInfoRow_Other(DataExchangeInfoRowTypeOptions rowType,
            IConnectionNBase connectionNBase, Action<string, string, string, string> showMessageNotify)
        : base(rowType, connectionNBase, showMessageNotify)
        {
            if (rowType == DataExchangeInfoRowTypeOptions.Input)
            {
                this.SetQuantity(
                    sizeField: connectionNBase.TtoOSizeField,
                    size: connectionNBase.TtoOSize,
                    formatField: connectionNBase.TtoOFormatField,
                    format: connectionNBase.TtoOFormat);
            }
            else
            {
                this.SetQuantity(
                    sizeField: connectionNBase.OtoTSizeField,
                    size: connectionNBase.OtoTSize,
                    formatField: connectionNBase.OtoTFormatField,
                    format: connectionNBase.OtoTFormat);
            }
        }

        #region Property
        public override DataExchangeRemoteRowType RemoteRowType
        {
            get { return DataExchangeRemoteRowType.Other; }
        }
        #endregion

        #region - Dispose -
        public override void Dispose()
        {
        }
        #endregion

        #region BindFunction

        #region remote
        public override string GetRemoteAddress()
        {
            if (RowType == DataExchangeInfoRowTypeOptions.Input)
            {
                return UserInterface.Input;
            }

            return UserInterface.Output;
        }
        #endregion
        #endregion

        #region - Quantity 设定 -
        /// <summary>
        /// Picks one of three ways to build Quantity. If EdsReader reports the quantity as
        /// read-only, the EDS value is used for all three numbers. If there is no parameter, the
        /// EDS value fills the first two arguments and 0 the third. Otherwise the parameter itself
        /// describes the range. SetDefaultValue is then applied to whichever object was built.
        /// </summary>
        private void SetQuantity(
                ConnectionManager_ConnectionN_Size sizeField, object size,
                ConnectionManager_ConnectionN_Format formatField, object format)
        {
            bool result = EdsReader.IsQuantityReadOnly(sizeField, size, formatField, format);

            decimal defaultValue = EdsReader.GetQuantity(
                sizeField, size,
                formatField, format,
                out IParamN paramN);

            if (result)
            {
                // Assigning through the property raises PropertyChanged, which bound views need
                // because Quantity is now a new object.
                this.Quantity = new ConfigData(ConfigDataType.UInt16,
                    defaultValue, defaultValue, defaultValue, this.ShowMessageNotify);
            }
            else if (paramN == null)
            {
                this.Quantity = new ConfigData(ConfigDataType.UInt16,
                    defaultValue, defaultValue, 0, this.ShowMessageNotify);
            }
            else
            {
                this.Quantity = new ConfigData(ConfigDataType.UInt16, paramN, this.ShowMessageNotify);
            }

            this.Quantity.SetDefaultValue();
        }
        #endregion
    }
    #endregion

    #region DataExchangInfoRow_PLC for PLC
    /// <summary>
    /// PLC row. Its remote side lives in ConfigDataList: entry 0 holds the address type code, entry
    /// 2 the start address number, and entry 1 the quantity unless IsAhCpuSeries is set. The list
    /// is one half of the caller's list, chosen by row type.
    /// </summary>
    public class DataExchangeInfoRow_PLC : DataExchangeInfoRowBase, IDataExchangeInfoRow_PLC
    {
        public DataExchangeInfoRow_PLC(bool isAhCpuSeries, BindingListEx<ConfigData> configDataList,
            DataExchangeInfoRowTypeOptions rowType,
            IConnectionNBase connectionNBase,
            Action<string, string, string, string> showMessageNotify)
            : base(rowType, connectionNBase, showMessageNotify)
        {
            this.IsAhCpuSeries = isAhCpuSeries;
            // The new list holds the same ConfigData objects as the caller's list, so writes
            // through RemoteStartAddressType and RemoteStartAddressInteger also change the
            // caller's entries.
            this.ConfigDataList = new BindingListEx<ConfigData>();

            // Splits the caller's list by integer halving. Six entries give Input indexes 0..2 and
            // Output 3..5. Seven entries give Input 0..2 and Output 3..6.
            if (rowType == DataExchangeInfoRowTypeOptions.Input)
            {
                for (int i = 0; i < configDataList.Count / 2; ++i)
                {
                    this.ConfigDataList.Add(configDataList[i]);
                }
            }
            else
            {
                for (int i = configDataList.Count / 2; i < configDataList.Count; ++i)
                {
                    this.ConfigDataList.Add(configDataList[i]);
                }
            }

            // Runs after the base constructor, because the lookup reads RowType and
            // ConnectionNBase.
            this.SupportAddressTypeList = this.GetRemoteAddressTypeDic();

            #region MyRegion
            // Only this series uses the base Quantity; otherwise the Quantity getter returns
            // ConfigDataList[1] and this block is skipped.
            if (this.IsAhCpuSeries)
            {
                if (rowType == DataExchangeInfoRowTypeOptions.Input)
                {
                    decimal quantity = EdsReader.GetQuantity(
                    sizeField: connectionNBase.TtoOSizeField,
                    size: connectionNBase.TtoOSize,
                    formatField: connectionNBase.TtoOFormatField,
                    format: connectionNBase.TtoOFormat,
                    out IParamN paramN);

                    // Without a parameter the range collapses to the EDS value. With one, the
                    // parameter's MaximumValue and MinimumValue become the range and the EDS value
                    // becomes the current value.
                    if (paramN == null)
                    {
                        this.Quantity.UpdateValueAndRange(quantity, quantity, quantity);
                    }
                    else
                    {
                        decimal maximumValue = Convert.ToDecimal(paramN.MaximumValue);
                        decimal minimumValue = Convert.ToDecimal(paramN.MinimumValue);
                        this.Quantity.UpdateValueAndRange(quantity, maximumValue, minimumValue);
                    }
                }
                else
                {
                    decimal quantity = EdsReader.GetQuantity(
                    sizeField: connectionNBase.OtoTSizeField,
                    size: connectionNBase.OtoTSize,
                    formatField: connectionNBase.OtoTFormatField,
                    format: connectionNBase.OtoTFormat,
                    out IParamN paramN);

                    if (paramN == null)
                    {
                        this.Quantity.UpdateValueAndRange(quantity, quantity, quantity);
                    }
                    else
                    {
                        decimal maximumValue = Convert.ToDecimal(paramN.MaximumValue);
                        decimal minimumValue = Convert.ToDecimal(paramN.MinimumValue);
                        this.Quantity.UpdateValueAndRange(quantity, maximumValue, minimumValue);
                    }
                }

                // Sets the quantity to twice entry 1's value, so an entry holding 10 gives 20.
                this.Quantity.CheckAndSetValue(this.ConfigDataList[1].Value * 2);
            }
            #endregion
        }

        #region Property

        #region Remote Device
        /// <summary>
        /// Returns the code stored in entry 0 only if it is a key of SupportAddressTypeList, and 0
        /// otherwise. With keys {1, 2} and 3 stored, the getter returns 0, while the setter stores
        /// any value unchecked.
        /// </summary>
        public decimal RemoteStartAddressType
        {
            get
            {
                var addressType = Convert.ToUInt32(this.ConfigDataList[0].Value);

                if (this.SupportAddressTypeList.ContainsKey(addressType))
                {
                    return addressType;
                }

                return 0;
            }

            set
            {
                this.ConfigDataList[0].Value = value;

                OnPropertyChanged(Lambda.Name(() => RemoteStartAddressType));
            }
        }

        /// <summary>
        /// Reads and writes entry 2 directly; the range check is done by SaveRemoteAddressIllegal.
        /// </summary>
        public decimal RemoteStartAddressInteger
        {
            get { return this.ConfigDataList[2].Value; }
            set
            {
                this.ConfigDataList[2].Value = value;

                OnPropertyChanged(Lambda.Name(() => RemoteStartAddressInteger));
            }
        }
        #endregion
        #endregion

        #region Dictionary
        public BindingListEx<ConfigData> ConfigDataList { get; }
        public Dictionary<uint, string> SupportAddressTypeList { get; }
        #endregion

        #region fild
        public bool IsAhCpuSeries { get; }
        #endregion

        #region Override
        public override DataExchangeRemoteRowType RemoteRowType
        {
            get
            {
                return DataExchangeRemoteRowType.Plc;
            }
        }

        /// <summary>
        /// Assignments are discarded, so Quantity cannot be replaced after construction. The base
        /// constructor writes the backing field directly, so the AH-series object still exists.
        /// </summary>
        public override ConfigData Quantity
        {
            get
            {
                if (this.IsAhCpuSeries)
                {
                    return base.Quantity;
                }
                else
                {
                    return this.ConfigDataList[1];
                }
            }
            set
            {

            }
        }

        #endregion

        #region BindFunction
        #region remote
        /// <summary>
        /// Looks up the type name by code and appends the number. Code 2 mapped to "R" with number
        /// 100 gives "R100". An unknown code adds no prefix, giving "100".
        /// </summary>
        public override string GetRemoteAddress()
        {
            return
                $"{(this.SupportAddressTypeList.TryGetValue(Convert.ToUInt32(this.RemoteStartAddressType), out string typeName) ? typeName : string.Empty)}" +
                $"{this.RemoteStartAddressInteger.ToString()}";
        }

        /// <summary>
        /// Works like the local check, but takes its prefixes from SupportAddressTypeList and its
        /// bounds from entry 2's Min and Max. The type is written as soon as the prefix matches,
        /// before the number is checked, so text with a valid prefix and an out-of-range number
        /// still changes RemoteStartAddressType.
        /// </summary>
        public MyResult SaveRemoteAddressIllegal(string value)
        {
            value = value.ToUpperInvariant();

            string dataType = string.Empty;
            MyResult myResult = new MyResult();

            foreach (var addressType in this.SupportAddressTypeList)
            {
                string key = addressType.Value;
                if (!string.IsNullOrWhiteSpace(key))
                {
                    string pattern = $@"^{key}\d+$";
                    if (Regex.Match(value, pattern, RegexOptions.IgnoreCase).Success)
                    {
                        this.RemoteStartAddressType = addressType.Key;

                        decimal decAddress;
                        if (!decimal.TryParse(value.TrimStart(key.ToCharArray()), out decAddress))
                        {
                            // The shown lower bound is clamped to at least 0, while the acceptance
                            // test below compares against the unclamped Min.
                            myResult.ErrorInfo1 = $"{key}{Math.Max(this.ConfigDataList[2].Min, 0).ToString()}";
                            myResult.ErrorInfo2 = $"{key}{this.ConfigDataList[2].Max.ToString()}";

                            myResult.Result = false;

                            return myResult;
                        }

                        if (decAddress >= this.ConfigDataList[2].Min &&
                            decAddress <= this.ConfigDataList[2].Max)
                        {
                            // Bounds are inclusive; with Min 0 and Max 65535, "R65535" is accepted
                            // and "R65536" is not.
                            this.RemoteStartAddressInteger = (uint)decAddress;

                            myResult.Result = true;
                            return myResult;
                        }

                        else
                        {
                            myResult.ErrorInfo1 = $"{key}{Math.Max(this.ConfigDataList[2].Min, 0).ToString()}";
                            myResult.ErrorInfo2 = $"{key}{this.ConfigDataList[2].Max.ToString()}";

                            myResult.Result = false;

                            return myResult;
                        }
                    }
                }
                // Here the separator is ", ". Trim and then Trim(',') turn "A, B, " into "A, B".
                dataType += key + ", ";
            }

            dataType = dataType.Trim();
            dataType = dataType.Trim(',');
            string dataTypeWrongMessage = string.Format(Message.DataTypeWrong, value);

            string message = $"{Message.InputDataTypeError}" + Environment.NewLine +
                             $"{UserInterface.DataType} : {dataType}" + Environment.NewLine +
                             $"{Message.InputValue}{value}";

            myResult.ErrorMessage = message;
            myResult.Result = false;

            return myResult;
        }
        #endregion
        #endregion

        #region - Dispose -
        public override void Dispose()
        {
        }
        #endregion

        #region - Private Method -
        /// <summary>
        /// Builds the code-to-name map of remote address types. It returns an empty map when the
        /// target config format is not an assembly. Otherwise it takes the first half of the
        /// assembly members for Input and the second half for Output, and reads the enumeration of
        /// the first member's parameter.
        /// </summary>
        private Dictionary<uint, string> GetRemoteAddressTypeDic()
        {
            Dictionary<uint, string> result = new Dictionary<uint, string>();

            var assemN = this.GetConfigFormat();

            if (assemN == null)
            {
                return result;
            }

            var address = assemN.MemberList.Count;
            List<IAssemNMember> memberList;

            if (this.RowType == DataExchangeInfoRowTypeOptions.Input)
            {
                // With 4 members, Input takes members 0 and 1 and Output members 2 and 3. With 5
                // members, Output skips 2 and takes 2 (members 2 and 3), so the last member is
                // left out.
                memberList = assemN.MemberList.Take(address / 2).ToList();
            }
            else
            {
                memberList = assemN.MemberList.Skip(address / 2).Take(address / 2).ToList();
            }

            foreach (var item in (memberList[0].Reference as IParamN).EnumN.EnumList)
            {
                // Dictionary.Add throws if two enumeration entries share a number.
                result.Add((uint)item.Number, item.Content);
            }

            return result;
        }

        /// <summary>
        /// Returns the target config format as an assembly only when its field says AssemN. The
        /// 'as' cast yields null if the object is not an IAssemN.
        /// </summary>
        private IAssemN GetConfigFormat()
        {
            var configFormatField = this.ConnectionNBase.TargetConfigFormatField;
            var configFormat = this.ConnectionNBase.TargetConfigFormat;

            if (configFormatField == ConnectionManager_ConnectionN_Format.AssemN)
            {
                return configFormat as IAssemN;
            }

            return null;
        }
        #endregion
    }
    #endregion

    #region DataExchangInfoRow_TAG for TAG

    /// <summary>
    /// Tag row. The local address is chosen by tag identifier from TagList, Quantity follows that
    /// tag's length, and the remote side is a user-entered tag name checked by a callback. Output
    /// rows ignore edits and show "N/A".
    /// </summary>
    public class DataExchangeInfoRow_TAG : DataExchangeInfoRowBase, IDataExchangeInfoRow_TAG
    {
        public DataExchangeInfoRow_TAG(DataExchangeInfoRowTypeOptions rowType, IConnectionNBase connectionNBase, Action<string, string, string, string> showMessageNotify, Guid infoId, Func<Guid,string,MyResult> checkEipTagNamelegal)
            : base(rowType, connectionNBase, showMessageNotify)
        {
            // TagList starts empty, so lookups find nothing until InitialTagList supplies tags.
            this.TagList = new List<DataExchangeTag>();
            _infoId = infoId;
            this.CheckEipTagNamelegal = checkEipTagNamelegal;
        }
        #region Property
        #region Override Property
        public override DataExchangeRemoteRowType RemoteRowType
        {
            get
            {
                return DataExchangeRemoteRowType.Tag;
            }
        }
        public Func<Guid,string,MyResult> CheckEipTagNamelegal { get; set; }
        #endregion

        #region TAG
        /// <summary>
        /// 提供使用戶可單一設定Tag名稱。
        /// </summary>
        private string _userDefineTagName;
        /// <summary>
        /// Output rows ignore the assignment and raise no notification. For Input rows the callback
        /// checks the name against this row's info id. An accepted name is stored; a rejected one
        /// shows a warning dialog and keeps the old name. PropertyChanged is raised in both cases,
        /// so a bound editor shows whichever name is actually stored.
        /// </summary>
        public string UserDefineTagName
        {
            get { return this._userDefineTagName; }
            set
            {
                if (RowType == DataExchangeInfoRowTypeOptions.Output)
                {
                    return;
                }

                MyResult myResult = CheckEipTagNamelegal?.Invoke(_infoId, value);
                if (myResult != null && myResult.Result)
                {
                    this._userDefineTagName = value;
                }
                else
                {
                    MyRestrictMessageBox.ShowDialog(
                   myResult.ErrorMessage, Language.Common.Warning,
                   System.Windows.Forms.MessageBoxButtons.OK,
                   System.Windows.Forms.MessageBoxIcon.Warning,
                   System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

                OnPropertyChanged(Lambda.Name(() => UserDefineTagName));
            }
        }

        /// <summary>
        /// Sent as the first argument to CheckEipTagNamelegal with every name check.
        /// </summary>
        private Guid _infoId;

        #endregion

        #region local
        /// <summary>
        /// 以下為虛擬方法, 會影響到TAG填入的方法, 因此需override。
        /// </summary>
        public override uint LocalStartAddressInteger
        {
            get { return base.LocalStartAddressInteger; }
            set
            {
                base.LocalStartAddressInteger = value;
                // Each change of either address part looks the tag up again, so Quantity follows
                // whatever tag sits at the new address.
                this.UpdateQuantity();
            }
        }

        public override EthernetIPLocalAddressType LocalStartAddressType
        {
            get { return base.LocalStartAddressType; }
            set
            {
                base.LocalStartAddressType = value;
                this.UpdateQuantity();
            }
        }

        /// <summary>
        /// 儲存所有TAG的資訊, Operator有:
        /// 1.index取TAG
        /// 2.Count取總長度
        /// </summary>
        public List<DataExchangeTag> TagList { get; private set; }
        #endregion

        #endregion

        #region BindFunction
        #region local
        /// <summary>
        /// Here the text is a tag identifier, not an address. The first tag whose Identifiers
        /// equals it exactly supplies its TotalAddress text, which the base parse then checks
        /// against the device ranges. An unknown identifier fails without touching any state, and
        /// Output rows succeed without change.
        /// </summary>
        public override MyResult SaveLocalAddressIllegal(DeviceType deviceType, string value)
        {
            if (RowType == DataExchangeInfoRowTypeOptions.Output)
            {
                return MyResult.OK();
            }

            string address = TagList.FirstOrDefault(x => x.Identifiers.Equals(value))?.TotalAddress;
            if (address == null)
            {
                return new MyResult { Result = false, ErrorMessage = $"{Message.InputValue}{value}" };
            }
            var myResult = base.SaveLocalAddressIllegal(deviceType, address);

            if (myResult.Result)
            {
                this.UpdateQuantity();
            }

            return myResult;
        }

        /// <summary>
        /// Reverse of SaveLocalAddressIllegal: it finds the first tag at the current type and
        /// number and shows its identifier, or "N/A" when no tag sits there or the row is Output.
        /// </summary>
        public override string GetLocalAddress()
        {
            if (RowType == DataExchangeInfoRowTypeOptions.Output)
            {
                return "N/A";
            }

            var tag = TagList.FirstOrDefault(x =>
            x.AddressType.Equals(LocalStartAddressType) &&
            x.Address.Equals(LocalStartAddressInteger));

            if (tag == null)
            {
                return "N/A";
            }

            return tag.Identifiers;
        }
        #endregion

        #region remote
        public override string GetRemoteAddress()
        {
            if (RowType == DataExchangeInfoRowTypeOptions.Input)
            {
                // Returns the stored name even if it has never been set.
                return this._userDefineTagName;
            }

            return "N/A";
        }
        #endregion
        #endregion

        #region - Dispose -
        public override void Dispose()
        {
        }
        #endregion

        #region - Public Method -
        /// <summary>
        /// 初始化TAG列表。
        /// </summary>
        public void InitialTagList(List<DataExchangeTag> tagList)
        {
            // Stores the caller's list itself, so the caller's later edits to it are seen here.
            // Quantity is not recomputed until an address part changes.
            this.TagList = tagList;
        }
        #endregion

        #region - Private Method -
        /// <summary>
        /// 改變TAG的大小。
        /// </summary>
        private void UpdateQuantity()
        {
            //找到目前在此位址的TAG。
            var tag = TagList.FirstOrDefault(x =>
                        x.AddressType.Equals(LocalStartAddressType) &&
                        x.Address.Equals(LocalStartAddressInteger));

            //當確認是輸出的話不會有TAG內容。
            if (tag != null && RowType == DataExchangeInfoRowTypeOptions.Input)
            {
                // Value and range become the tag length, so a tag of length 4 gives value 4 with
                // range 4..4. When no tag is found, or the row is Output, Quantity is left as it
                // was.
                this.Quantity.UpdateValueAndRange(tag.Length, tag.Length, tag.Length);
            }
        }
        #endregion
    }
    #endregion
    #endregion
}
