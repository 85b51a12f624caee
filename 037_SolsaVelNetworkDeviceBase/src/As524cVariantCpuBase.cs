/*
 * Models a CPU variant as a hardware configuration that carries its own product catalog, CPU
 * parameter packing and drawing geometry. The device-id constructor fills the catalog from the
 * description reader. That catalog is then filtered by module position when callers ask which
 * products can be installed. Area-coded CPU parameters flow two ways through the shared DDF
 * parameter value list: hex strings are split into values on set, and values are packed into word
 * lists per area on get. The copy constructor and Clone share the source's catalog list instead of
 * rebuilding it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using Level = SolsaVel.Define.Enum.Level;
using ParameterInfo = SolsaVel.Common.Communication.Protocol.AH.ParameterInfo;

namespace SolsaVel.Network.DeviceBase
{
    public class As524cVariantCpuBase : HardwareConfigurationImp,
        IDeviceRangeRule, IExternalBuilderSupport, IAhCpuParameter, IProductCatalog, IParameterBehavior
    {
        /// <summary>
        /// Static and shared by every instance, so callers only ever receive copies of it through
        /// SupportBuilder.
        /// </summary>
        private static readonly Builder[] SupportedBuilders = new[] { new Builder(ExternalExecute.Soft.CANOPEN_BUILDER, "CANopen Builder") };

        public uint START_DEVICERANGE_CPU_TYPE_D { get; } = 10000u;
        public uint END_DEVICERANGE_CPU_TYPE_D { get; } = 10500u;
        /// <summary>
        /// The write range begins at the same value where the read range ends.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get; } = 10500u;
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get; } = 20000u;

        public As524cVariantCpuBase(As524cVariantCpuBase source)
            : base(source)
        {
            // Takes the same catalog reference rather than calling ReloadCatalogs, so a clone and
            // its source see one list until either reloads.
            Catalogs = source.Catalogs;
        }

        public As524cVariantCpuBase(int deviceId, bool isMainModule, bool isGroupMaster,
            RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // Must run after the base constructor, because the product code it queries comes from
            // DdfInfo.
            ReloadCatalogs();
        }

        public override bool UseIecRepresentation => true;

        public uint START_DEVICERANGE_TYPE_X { get; }

        public uint END_DEVICERANGE_TYPE_X { get; } = 64;

        public uint START_DEVICERANGE_TYPE_Y { get; }

        public uint END_DEVICERANGE_TYPE_Y { get; } = 64;

        public uint START_DEVICERANGE_RTU_TYPE_D { get; } = 0;

        public uint END_DEVICERANGE_RTU_TYPE_D { get; } = 0;

        public uint TYPE_XADDY_DEVICERANGE_COUNT { get; } = 64;

        public uint DEVICERANGE_D_SIZE { get; } = 0;

        public override bool IsRtuMode => false;

        /// <summary>
        /// Returns a shallow array copy, so replacing entries cannot alter the static array, but
        /// the Builder objects themselves are shared.
        /// </summary>
        public Builder[] SupportBuilder => (Builder[])SupportedBuilders.Clone();

        public Builder[] CurrentSupportBuilder => SupportBuilder;

        public override bool SupportForceCoil => false;
        
        public IEnumerable<IDeviceViewProductInfo> Catalogs { get; private set; }

        /// <summary>
        /// Where is lazy, so the filter runs against Catalogs each time the result is enumerated.
        /// Positions other than SFC and DC throw.
        /// </summary>
        public virtual IEnumerable<IDeviceViewProductInfo> GetProductListByInstallRestriction(ModulePosition position)
        {
            switch (position)
            {
                case ModulePosition.SFC:
                    return Catalogs.Where(x => x.ProductType == DetailModuleType.BuiltinExtendModuleType);

                case ModulePosition.DC:
                    return Catalogs.Where(x => x.ProductType == DetailModuleType.DC || x.ProductType == DetailModuleType.SC || x.ProductType == DetailModuleType.CardModuleType);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override HardwareConfiguration Clone()
        {
            return new As524cVariantCpuBase(this);
        }

        public override int GetMaxSupportModuleCount()
        {
            return 32;
        }

        #region Serialable Funcitons

        public override int Reload()
        {
            // Events are subscribed only after the base reload has finished and its return code is
            // kept.
            var returnCode = base.Reload();
            SubscribePropertyChangedEvent();
            return returnCode;
        }

        public void ReloadCatalogs()
        {
            // The result is enumerated twice, once by Count for the capacity and once by the loop.
            var list = DiaReader.GetDeviceViewProductListByCpuProductCode(ProtocolType.COMMON, DdfInfo.Basic.Device.ProdCode);

            var productList = new List<IDeviceViewProductInfo>(list.Count());

            foreach (var item in list)
            {
                // Keeps SC, DC and built-in extension products, plus card modules whose product
                // name does not start with the given prefix. All other product types are dropped.
                if (item.ProductType == DetailModuleType.SC ||
                    item.ProductType == DetailModuleType.DC ||
                    item.ProductType == DetailModuleType.BuiltinExtendModuleType ||
                    (item.ProductType == DetailModuleType.CardModuleType && !item.ProductName.StartsWith("AS02HC")))
                {
                    productList.Add(item);
                }
            }
            Catalogs = productList;
        }

        #endregion Serialable Funcitons

        #region IAhCpuParameter - DDF - SET

        /// <summary>
        /// Sets the CPU parameter by area code specified value.
        /// The value contain one or more parameters.
        /// </summary>
        /// <param name="areaCode">The area code, example: FFFF.</param>
        /// <param name="data">The data according to the area code parameters, example: A5.</param>
        public bool SetCpuParameterByAreaCode(string areaCode, string data)
        {
            // Returns false when no parameter group matches the area code, leaving every value
            // unchanged.
            var parameter = DdfInfo.UserDefine.PLC.ParamRWList.FirstOrDefault(x => x.AreaCode == areaCode);
            if (parameter == null)
            {
                return false;
            }
            // Removes every "0x" occurrence, not just a leading prefix.
            data = data.Replace("0x", string.Empty);
            var paramNoList = parameter.ParamNo.SplitParamNoToList();
            uint index = 0;
            foreach (var paramNo in paramNoList)
            {
                var ddfParameterValue = DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNo);
                if (ddfParameterValue == null)
                {
                    Log.Write(Level.Error, string.Format("Cannot set CPU parameter (Param-{0} not found)", paramNo));
                    return false;
                }

                // Each parameter consumes Size * 4 hex characters. For example, parameters of Size
                // 1 and 2 read characters 0–3 and then 4–11, so data needs at least 12 characters;
                // any surplus is ignored.
                var size = ddfParameterValue.Size * 2;
                if ((index + (size * 2)) > data.Length)
                {
                    // Parameters earlier in the list have already been written when this or the
                    // not-found exit returns false, so a failed call can leave a partial update.
                    return false;
                }

                var value = data.Substring((int)index, (int)size * 2);
                switch (ddfParameterValue.FieldType)
                {
                    case FieldType.TextEdit_String:
                        // String fields are decoded from the hex text and then re-encoded as
                        // UTF-16 little-endian bytes before being stored as hex.
                        value = value.ConvertHexStringToUnicodeString();
                        var valueInHex = System.Text.Encoding.Unicode.GetBytes(value).ByteArrayToHexString();
                        SetValue(ddfParameterValue, valueInHex);
                        break;

                    case FieldType.StringA:
                        value = value.ConvertHexStringToAnsiString();
                        // Encoding.Default depends on the platform's default code page, so the
                        // stored hex can differ between machines.
                        var valueInHex2 = System.Text.Encoding.Default.GetBytes(value).ByteArrayToHexString();
                        SetValue(ddfParameterValue, valueInHex2);
                        break;

                    default:
                        SetValue(ddfParameterValue, value);
                        break;
                }

                index += size * 2;
            }

            return true;

            // local function.
            bool SetValue(IDdfParameterValue target, string hexValue)
            {
                var wordSwap = IsParameterValueNeedWordSwapOnCommunication(target);
                // Word swapping is decided per value by the overridable check, which this class
                // always answers with false.
                return (target as DdfParameterValue).SetCommunicationValue(hexValue, wordSwap);
            }
        }

        #endregion IAhCpuParameter - DDF - SET

        #region IAhCpuParameter - DDF - GET

        public List<ParameterInfo> GetCpuParameterInfoList()
        {
            // Shares its packing logic with GetAsCpuParameterInfoList and differs only in which
            // protocol's ParameterInfo type it builds.
            return GetCpuParameterInfoListGeneric((id, areaCode, wordCount, dataList) => new ParameterInfo
            {
                Id = id,
                AreaCode = areaCode,
                WordCount = wordCount,
                DataList = dataList
            });
        }

        public ParameterInfo GetCpuParameterInfo(string areaCode)
        {
            // Returns null for every area code.
            return null;
        }

        #endregion IAhCpuParameter - DDF - GET

        #region IAsCpuParameter - DDF - GET

        public List<Common.Communication.Protocol.AS.ParameterInfo> GetAsCpuParameterInfoList()
        {
            return GetCpuParameterInfoListGeneric((id, areaCode, wordCount, dataList) => new Common.Communication.Protocol.AS.ParameterInfo
            {
                Id = id,
                AreaCode = areaCode,
                WordCount = wordCount,
                DataList = dataList
            });
        }

        #endregion IAsCpuParameter - DDF - GET

        #region PILC Version 0010.

        /// <summary>
        /// Builds one entry per ParamRWList group, in list order, and lets the caller's pack
        /// function choose the result type.
        /// </summary>
        public List<T> GetCpuParameterInfoListGeneric<T>(Func<int, ushort, ushort, List<ushort>, T> pack)
        {
            var list = new List<T>();

            foreach (var parameter in DdfInfo.UserDefine.PLC.ParamRWList)
            {
                var paramNoList = parameter.ParamNo.SplitParamNoToList();

                var parameterValues = ParameterBehavior.DdfParameterValueList;

                var areaCode = parameter.AreaCode.ConvertHexStringToUInt16();

                // Counts every matched parameter value, whether or not its words are later
                // appended to dataList below.
                var dataSize = (ushort)Common.Interface.DeviceBase.ParameterOperator.GetWordSizeOfTotalParameters(
                    parameterValues.Where(x => paramNoList.Any(y => y == x.Param_N)));

                var dataList = new List<ushort>();

                for (var i = 0; i < paramNoList.Count; ++i)
                {
                    var value = parameterValues.FirstOrDefault(x => x.Param_N == paramNoList[i]) as DdfParameterValue;

                    // Parameters absent from the value list contribute no words and are skipped
                    // silently.
                    if (value == null) continue;

                    // The last parameter in a group is always appended. Earlier ones are appended
                    // only when they and the next parameter exist and both have a non-blank
                    // Address.
                    if (i == (paramNoList.Count - 1))
                    {
                        var needWordSwap = IsParameterValueNeedWordSwapOnCommunication(value);
                        var words = value.GetCommunicationValue(needWordSwap).ConvertHexStringToWords();
                        dataList.AddRange(words);
                    }
                    else
                    {
                        var nextParameter = parameterValues.FirstOrDefault(x => x.Param_N == paramNoList[i + 1]);

                        if (nextParameter == null || string.IsNullOrWhiteSpace(nextParameter.Address) ||
                            string.IsNullOrWhiteSpace(value.Address))
                        {
                            continue;
                        }

                        var needWordSwap = IsParameterValueNeedWordSwapOnCommunication(value);
                        var words = value.GetCommunicationValue(needWordSwap).ConvertHexStringToWords();
                        dataList.AddRange(words);
                    }
                }

                // The area code is parsed from hex text, so a code such as "0100" is passed on as
                // 256.
                var target = pack((int)parameter.Id, areaCode, dataSize, dataList);

                list.Add(target);
            }

            return list;
        }

        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            // Returns false for every parameter value.
            return false;
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var dpv = sender as DdfParameterValue;

            if (dpv == null || e.PropertyName != "Value") return;
        }

        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            // Values are always exchanged in their stored word order, without swapping.
            return false;
        }

        #endregion PILC Version 0010.

        #region Draw

        public override RectangleF GetExtensionIOImagePosition()
        {
            const float width = 18;
            float height = Image.Height;
            // The inner height is the module height minus padding on both sides.
            var canvasInnerHeight =
                AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE -
                AppearanceDefine.PADDING_SIZE;
            const float xOffset = 25;
            // Maps an 18-wide strip at offset 25, given in image units, onto the canvas by scaling
            // with canvasInnerHeight / Image.Height. For an image 100 high and an inner height of
            // 50, X = 12.5 and Width = 9.
            return new RectangleF
            {
                X = (xOffset * canvasInnerHeight) / height,
                Y = 0,
                Width = (width * canvasInnerHeight) / height,
                Height = canvasInnerHeight
            };
        }

        public override RectangleF GetErrorLight()
        {
            // Only the position is set, so Width and Height stay 0.
            return new RectangleF { X = 1.8f, Y = 10 };
        }

        public override RectangleF GetRunStopLight()
        {
            return new RectangleF { X = 1.8f, Y = 3 };
        }

        #endregion Draw
    }
}
