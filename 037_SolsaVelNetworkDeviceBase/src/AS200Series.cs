/*
 * Models an AS200-series CPU on top of the AS300 variant base, adding external builder selection,
 * function card box support, data-exchange visibility, reactions to a few description-file
 * parameters, and image geometry. The constructors fill the AS218 text-only exchange lists, load
 * or copy catalogs, and register GetSpecificParameter so the notifier can read the current device
 * model and extension unit count. Parameter changes reach DdfParameterValue_PropertyChanged only
 * for the parameters chosen by IsRequiredToSubscribePropertyChangedEvent, and each change then
 * fires a notifier or rebuilds the RTU group settings.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase.Protocols;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// AS200系列
    /// </summary>
    public class As200Series : As300VariantCpuBase, IExternalBuilderSupport
    {
        #region Constructor(s)

        public As200Series(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            InitializeClassMembers();
            // A new instance loads its own catalogs, while the copy constructor takes the source's
            // Catalogs value without reloading.
            ReloadCatalogs();
            // Registers a callback that lets the notifier fetch the current model and unit count
            // when it needs them.
            ChangeSpecificParameterEventNotify.SetTriggerParameter(GetSpecificParameter);
        }

        public As200Series(As200Series as200Series)
            : base(as200Series)
        {
            InitializeClassMembers();
            Catalogs = as200Series.Catalogs;
            ChangeSpecificParameterEventNotify.SetTriggerParameter(GetSpecificParameter);
        }

        #endregion

        #region Property(s)
        /// <summary>
        /// Lists every builder the device can use, whatever its current mode.
        /// </summary>
        public Builder[] SupportBuilder => new[] { BUILDER_CANOPEN_BUILDER, BUILDER_EIP_BUILDER };

        /// <summary>
        /// EIP is always offered. CANopen is added only when a working-mode parameter exists (its
        /// number is not -1) and its value decodes to SLAVE or MASTER.
        /// </summary>
        public Builder[] CurrentSupportBuilder
        {
            get
            {
                List<Builder> builderList = new List<Builder>() { BUILDER_EIP_BUILDER };
                int currentWorkingMode = RtuBehavior.GetWorkingModeParameterNo();
                if (currentWorkingMode != -1)
                {
                    var currentModeStr = ParameterBehavior.DdfParameterValueList.FirstOrDefault((x) => x.Param_N == currentWorkingMode).Value;
                    // The parameter value is a hex string, converted to an integer and then cast
                    // to the working-mode enum.
                    ASCanPortWorkingMode currentMode = (ASCanPortWorkingMode)currentModeStr.ConvertHexStringToInt32();
                    if (currentMode == ASCanPortWorkingMode.SLAVE || currentMode == ASCanPortWorkingMode.MASTER)
                    {
                        builderList.Add(BUILDER_CANOPEN_BUILDER);
                    }
                }

                return builderList.ToArray();
            }
        }
        #endregion

        #region Override method(s)
        public override HardwareConfiguration Clone()
        {
            return new As200Series(this);
        }

        public override IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            // AS218 is the only box type this series offers.
            var supportTypeList = new List<FunctionCardBoxType>();
            supportTypeList.Add(FunctionCardBoxType.AS218);
            return supportTypeList;
        }

        /// <summary>
        /// Returns one (id, true) pair for each data exchange on the port whose Id matches, so
        /// every listed table is visible. A port with no exchanges gives an empty list, and
        /// slotType does not change the result.
        /// </summary>
        public override IList<(int, bool)> IsDataExchangeTableVisible(ushort physicalPortId, FunctionCardSlotType? slotType)
        {
            var isVisibleTuples = new List<(int, bool)>();
            var dataExchanges = GetPhysicalPorts().FirstOrDefault(x => x.Id == physicalPortId).DataExchangeList;
            if (dataExchanges == null || !dataExchanges.Any())
            {
                return isVisibleTuples;
            }

            foreach (var dataExchange in dataExchanges)
            {
                isVisibleTuples.Add(((int)dataExchange.Id, true));
            }

            return isVisibleTuples;
        }
        #endregion

        #region Before CPU notify

        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            // Only these parameters get the PropertyChanged handler below, so any other
            // parameter's change does not reach it.
            return ddfParameterValue.Param_N == 4 ||      // 開機時IO Module Config設定模式
                   ddfParameterValue.Param_N == 615 ||    // Function Card RTU Group
                   ddfParameterValue.Param_N == 617 ||    // Function Card RTU Start Delay
                   ddfParameterValue.Param_N == 625 ||    // Function Card RTU Baud Rate
                   ddfParameterValue.Param_N == 0 ||      // UserDefine Device Model
                   ddfParameterValue.Param_N == 106;      // Extension Unit Count
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var ddfParameterValue = sender as DdfParameterValue;
            // Ignores senders that are not DdfParameterValue and any property other than Value.
            if (ddfParameterValue == null || e.PropertyName != "Value")
            {
                return;
            }

            switch (ddfParameterValue.Param_N)
            {
                case 0:                 // UserDefine Device Model   
                case 106:               // Extension Unit Count
                    // A change to either parameter sends both current values in the same shape
                    // GetSpecificParameter builds: the model, plus the pair (0, unit count).
                    var userDefineDeviceModel = DdfParameterValueList.FirstOrDefault(x => x.Param_N == 0).GetValue();
                    var extensionUnitCount = DdfParameterValueList.FirstOrDefault(x => x.Param_N == 106).GetValue();
                    var specificParameterChangedEventArgs = new SpecificParameterChangedEventArgs(
                        userDefineDeviceModel,
                        new List<(int parameterNo, string parameterValue)>() { (0, extensionUnitCount) });
                    ChangeSpecificParameterEventNotify.Invoke(specificParameterChangedEventArgs);
                    break;
                case 615:               // Function Card RTU Group
                    // The RTU group change also tells the toolbar before the groups are rebuilt.
                    RelatedToolbarParameterChangedNotify.Invoke();
                    ChangeRTUGroup(false);
                    break;
                case 617:               // Function Card RTU Start Delay
                case 625:               // Function Card RTU Baud Rate
                    ChangeRTUGroup(false);
                    break;
                case 4:                 // 開機時IO Module Config設定模式
                    // Passes the current power-on allocation mode read from the parameters, not
                    // the raw changed value.
                    IoAllocationSettingWhenPowerOnChanged.Invoke(GetIoAllocationSettingWhenPowerOnMode());
                    break;
            }
        }

        #endregion

        #region Method(s)

        private void InitializeClassMembers()
        {
            // Case-insensitive substring match, so any name containing "as218" gets the analog
            // channel lists; other names leave both lists unset.
            if (Name.IndexOf("AS218", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                NormalExchangeInputTextOnlyList = new List<Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem>
                {
                    new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem($"{string.Format(UserInterface.AnalogInputChanneln, 1)}", "SR168"),
                    new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem($"{string.Format(UserInterface.AnalogInputChanneln, 2)}", "SR169"),
                };

                NormalExchangeOutputTextOnlyList = new List<Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem>
                {
                    new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem($"{string.Format(UserInterface.AnalogOutputChanneln, 1)}", "SR172"),
                    new Define.Protocol.HWCONFIG.NormalExchangeTextOnlyItem($"{string.Format(UserInterface.AnalogOutputChanneln, 2)}", "SR173"),
                };
            }
        }

        private SpecificParameterChangedEventArgs GetSpecificParameter() 
        {
            var currentUserDefineDeviceModel = DdfParameterValueList.FirstOrDefault(x => x.Param_N == 0).GetValue();
            var currentExtensionUnitCount =DdfParameterValueList.FirstOrDefault(x => x.Param_N == 106).GetValue();
            return new SpecificParameterChangedEventArgs(currentUserDefineDeviceModel, new List<(int parameterNo, string parameterValue)>() { (0, currentExtensionUnitCount) });
        }

        /// <summary>
        /// Scales the horizontal values by the ratio of the usable module height to the image
        /// height. For example, an image height of 100 and a usable height of 80 give X = 25 * 80 /
        /// 100 = 20 and Width = 18 * 80 / 100 = 14.4.
        /// </summary>
        public override RectangleF GetExtensionIOImagePosition()
        {
            var icWidth = 18f;
            var icHeight = Image.Height;
            // Usable height is the module height minus padding on both sides.
            var extendHeight = Define.Appearance.AppearanceDefine.MODULE_HEIGHT - Define.Appearance.AppearanceDefine.PADDING_SIZE - Define.Appearance.AppearanceDefine.PADDING_SIZE;
            var marginLeft = 25f;
            return new RectangleF()
            {
                X = marginLeft * extendHeight / icHeight,
                Y = 0,
                Width = icWidth * extendHeight / icHeight,
                Height = extendHeight
            };
        }

        public override RectangleF GetErrorLight() 
        {
            // Only the position is set; width and height stay zero.
            return new RectangleF()
            {
                X = 1.8f,
                Y =10f,
            };
        }
        public override RectangleF GetRunStopLight() 
        {
            // Same X as the error light, placed higher at Y = 3.
            return new RectangleF()
            {
                X = 1.8f,
                Y = 3f,
            };
        }
        #endregion
    }
}
