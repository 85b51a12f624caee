/*
 * Describes one CPU-series device on top of As300VariantCpuBase. It builds a product catalog,
 * limits which modules may be installed on each side, and reports which external builders apply,
 * based on the CAN port working-mode parameter. It watches six DDF parameters and turns changes to
 * them into notifications or RTU regrouping. Both constructors set up name-dependent exchange
 * texts and then register GetSpecificParameter as the trigger source. The source of the catalog
 * differs: the main constructor reads it, and the copy constructor reuses the one from the
 * instance it copies. Fixed image and indicator geometry is also provided for drawing.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    public class As100Series : As300VariantCpuBase, IExternalBuilderSupport
    {
        #region Constructors

        /// <summary>
        /// Reads a fresh catalog through ReloadCatalogs, whereas the copy constructor below takes
        /// the source's Catalogs instead.
        /// </summary>
        public As100Series(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            InitializeClassMembers();
            ReloadCatalogs();
            ChangeSpecificParameterEventNotify.SetTriggerParameter(GetSpecificParameter);
        }

        public As100Series(As100Series as100Series) : base(as100Series)
        {
            InitializeClassMembers();
            Catalogs = as100Series.Catalogs;
            ChangeSpecificParameterEventNotify.SetTriggerParameter(GetSpecificParameter);
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Lists every builder this series can use, while CurrentSupportBuilder narrows that list
        /// to the current configuration.
        /// </summary>
        public Builder[] SupportBuilder => new[] { As300VariantCpuBase.BUILDER_CANOPEN_BUILDER, As300VariantCpuBase.BUILDER_EIP_BUILDER };

        public Builder[] CurrentSupportBuilder
        {
            get
            {
                // EtherNet/IP is always offered, and CANopen is added only when the working mode
                // allows it.
                var supportedBuilder = new List<Builder> { As300VariantCpuBase.BUILDER_EIP_BUILDER };

                //** CANopen RTU Mode     => Working Mode = 02
                //** CANopen DS301 Mode   => Working Mode = 03

                var workingModeParameterNo = RtuBehavior.GetWorkingModeParameterNo();
                // A result of -1 means the device has no working-mode parameter, so only the
                // EtherNet/IP builder is returned.
                if (workingModeParameterNo != -1)
                {
                    // The value is a hex string. For example, "03" converts to 3, which is DS301
                    // per the mapping noted above, so CANopen is added. If the parameter number is
                    // absent from the list, FirstOrDefault yields null and reading Value throws.
                    var canPortWorkingMode = (Define.Enum.ASCanPortWorkingMode) (ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == workingModeParameterNo)!.Value).ConvertHexStringToInt32();
                    if (canPortWorkingMode == Define.Enum.ASCanPortWorkingMode.CANopenMaster || canPortWorkingMode == Define.Enum.ASCanPortWorkingMode.CANopen_DS301)
                        supportedBuilder.Add(As300VariantCpuBase.BUILDER_CANOPEN_BUILDER);
                }

                return supportedBuilder.ToArray();
            }
        }

        #endregion

        #region Member Functions

        public override void ReloadCatalogs()
        {
            // Products are looked up by this device's CPU product code.
            var deviceViewProductInfo = DiaReader.GetDeviceViewProductListByCpuProductCode(Define.Enum.ProtocolType.Normal, DdfInfo.Basic.Device.ProdCode);

            List<Common.Interface.ProductList.IDeviceViewProductInfo> filterList = new List<Common.Interface.ProductList.IDeviceViewProductInfo>();

            foreach (var deviceViewProduct in deviceViewProductInfo)
            {
                // The three EtherCAT product types are skipped, so they never reach Catalogs or
                // GetProductListByInstallRestriction.
                if (deviceViewProduct.ProductType == Define.Enum.DetailModuleType.EtherCAT ||
                    deviceViewProduct.ProductType == Define.Enum.DetailModuleType.EtherCATGroupSlave ||
                    deviceViewProduct.ProductType == Define.Enum.DetailModuleType.EtherCATGroupSlaveFunctionCard) continue;
                filterList.Add(deviceViewProduct);
            }

            // Replaces the whole catalog rather than merging into it.
            Catalogs = filterList;
        }

        public override IEnumerable<Common.Interface.ProductList.IDeviceViewProductInfo> GetProductListByInstallRestriction(Define.Enum.ModulePosition position)
        {
            // Left always yields an empty list, so nothing can be installed there. Right is
            // filtered from Catalogs to DI, AI, APulse and AOModeless products, and any other
            // position throws.
            switch (position)
            {
                case Define.Enum.ModulePosition.Left:
                    return new List<Common.Interface.ProductList.IDeviceViewProductInfo>();
                case Define.Enum.ModulePosition.Right:
                    return Catalogs.Where(x => x.ProductType == Define.Enum.DetailModuleType.DI ||
                                   x.ProductType == Define.Enum.DetailModuleType.AI ||
                                   x.ProductType == Define.Enum.DetailModuleType.APulse ||
                                   x.ProductType == Define.Enum.DetailModuleType.AOModeless);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override HardwareConfiguration Clone()
        {
            // Goes through the copy constructor, so the clone takes this instance's Catalogs
            // instead of rereading them.
            return new As100Series(this);
        }

        public override IEnumerable<Define.Enum.FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            return new List<Define.Enum.FunctionCardBoxType> { Define.Enum.FunctionCardBoxType.FunctionCardBox };
        }

        /// <summary>
        /// Every data-exchange entry of the port is marked visible, keyed by its Id cast to int. A
        /// null or empty list gives an empty result, and a port id that matches no physical port
        /// throws at the null-forgiving access.
        /// </summary>
        public override IList<(int paramN, bool isVisible)> IsDataExchangeTableVisible(ushort physicalPortId,
            Define.Enum.FunctionCardSlotType? slotType)
        {
            var doaVisibilityList = new List<(int doaVisibilityId, bool visible)>();

            var dataExchangeList = GetPhysicalPorts().FirstOrDefault(x => x.Id == physicalPortId)!.DataExchangeList;
            if (dataExchangeList == null || !dataExchangeList.Any()) return doaVisibilityList;

            foreach (var dataExchange in dataExchangeList) doaVisibilityList.Add(((int)dataExchange.Id, true));

            return doaVisibilityList;
        }

        /// <summary>
        /// Only these six parameter numbers get a property-changed subscription, so the switch in
        /// DdfParameterValue_PropertyChanged handles exactly this set.
        /// </summary>
        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            return ddfParameterValue.Param_N == 4 ||    // I/O Allocation Setting When Power On
                   ddfParameterValue.Param_N == 615 ||   // Network Redundancy Method
                   ddfParameterValue.Param_N == 617 ||   // System EtherNet/IP Redundant IP Address
                   ddfParameterValue.Param_N == 625 ||   // System EtherNet/IP Redundant Subnet Mask
                   ddfParameterValue.Param_N == 0 ||     // Device ID
                   ddfParameterValue.Param_N == 106;     // Device Name
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var ddfParameterValue = sender as DdfParameterValue;
            // Changes to properties other than Value, and senders that are not DdfParameterValue,
            // are ignored.
            if (ddfParameterValue == null || e.PropertyName != "Value") return;

            switch (ddfParameterValue.Param_N)
            {
                case 0:
                case 106:
                    // A change to either the id or the name rereads both. It then sends the id
                    // string with a single (0, name) pair, the same shape GetSpecificParameter
                    // builds.
                    var deviceIdParameterValueStr = DdfParameterValueList.FirstOrDefault(x => x.Param_N == 0)!.GetValue();
                    var deviceNameParameterValueStr = DdfParameterValueList.FirstOrDefault(x => x.Param_N == 106)!.GetValue();

                    var specificParameter = new Protocols.SpecificParameterChangedEventArgs(deviceIdParameterValueStr, new List<(int, string)> { new ValueTuple<int, string>(0, deviceNameParameterValueStr) });
                    ChangeSpecificParameterEventNotify.Invoke(specificParameter);
                    break;
                // The redundancy method refreshes the toolbar before regrouping, while the two
                // address parameters below only regroup.
                case 615:
                    RelatedToolbarParameterChangedNotify.Invoke();
                    ChangeRTUGroup(false);
                    break;
                case 617:
                case 625:
                    ChangeRTUGroup(false);
                    break;
                case 4:
                    //** Update the text on the device diagram.
                    IoAllocationSettingWhenPowerOnChanged.Invoke(GetIoAllocationSettingWhenPowerOnMode());
                    break;
            }
        }

        #region 提供給 NetworkBuilderControl 顯示來源/目標地址用

        private void InitializeClassMembers()
        {
            // Only names starting with AS128, in any letter case, get these two-channel analog
            // input and output texts. Other names leave the lists as the base class sets them.
            if (Name.StartsWith("AS128", StringComparison.InvariantCultureIgnoreCase))
            {
                NormalExchangeInputTextOnlyList = new List<Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem>
                {
                    new(string.Format(Language.UserInterface.AnalogInputChanneln, 1), "SR168"),
                    new(string.Format(Language.UserInterface.AnalogInputChanneln, 2), "SR169")
                };
                NormalExchangeOutputTextOnlyList = new List<Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem>
                {
                    new(string.Format(Language.UserInterface.AnalogOutputChanneln, 1), "SR172"),
                    new(string.Format(Language.UserInterface.AnalogOutputChanneln, 2), "SR173")
                };
            }
        }

        /// <summary>
        /// Registered as the trigger in both constructors. It throws if parameter 0 or 106 is
        /// missing from DdfParameterValueList.
        /// </summary>
        private Protocols.SpecificParameterChangedEventArgs GetSpecificParameter()
        {
            var deviceIdParameterValueStr = DdfParameterValueList.FirstOrDefault(x => x.Param_N == 0)!.GetValue();
            var deviceNameParameterValueStr = DdfParameterValueList.FirstOrDefault(x => x.Param_N == 106)!.GetValue();

            return new Protocols.SpecificParameterChangedEventArgs(deviceIdParameterValueStr,
                new List<(int, string)> { new ValueTuple<int, string>(0, deviceNameParameterValueStr) });
        }

        #endregion

        #region Display image

        /// <summary>
        /// Scales source-image pixel offsets to the drawn height, which is MODULE_HEIGHT minus
        /// PADDING_SIZE twice. For example, with an image 200 high and a drawn height of 100, X =
        /// 25 * 100 / 200 = 12.5 and Width = 18 * 100 / 200 = 9.
        /// </summary>
        public override RectangleF GetExtensionIOImagePosition()
        {
            const int ERROR_LIGHT_WIDTH = 18;
            var realImageHeight = (float)Image.Height;
            var resizedImageHeight = (float)Define.Appearance.AppearanceDefine.MODULE_HEIGHT - Define.Appearance.AppearanceDefine.PADDING_SIZE - Define.Appearance.AppearanceDefine.PADDING_SIZE;
            var leftPositionOfErrorLight = (float)25;
            return new RectangleF
            {
                X = leftPositionOfErrorLight * resizedImageHeight / realImageHeight,
                Y = 0,
                Width = ERROR_LIGHT_WIDTH * resizedImageHeight / realImageHeight,
                Height = resizedImageHeight
            };
        }

        public override RectangleF GetErrorLight()
        {
            // Unlike the extension IO rectangle, these fixed coordinates are not scaled, and width
            // and height stay zero.
            return new RectangleF { X = 61, Y = 15 };
        }

        public override RectangleF GetRunStopLight()
        {
            return new RectangleF { X = 61, Y = 8 };
        }

        #endregion

        #endregion
    }
}
