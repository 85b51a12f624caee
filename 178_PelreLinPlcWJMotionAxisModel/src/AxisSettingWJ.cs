using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using PelreLin.Component.Motion.Axis.Model.Interface;
using PelreLin.Component.Motion.Axis.Model.ViewItemsExt;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.DescriptionFile.Structure;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    /// <summary>
    /// The type an axis has before one is chosen for it (see DoChangeAxisType).
    /// </summary>
    public enum AxisType
    {
        NoneType = -1,
    }

    /// <summary>
    /// One axis of the WJ series; AxisSettingECATWJ and AxisSettingCANopenWJ bind it to a servo
    /// on their network. Each Para_ property of the binding group is bound to the
    /// description-file parameter whose English name is the same (Para_NodeID to "NodeID"); the
    /// axis type follows the AxisType parameter.
    /// </summary>
    public abstract class AxisSettingWJ : AxisSettingExtension, IChangeAxisType
    {
        protected GroupItem_ParaBindingWJ groupItemParaBinding = new GroupItem_ParaBindingWJ();

        protected GroupItem_CyclicCommunicationData groupItemCyclicData = new GroupItem_CyclicCommunicationData();

        protected AxisSettingWJ(AxisPoolManagerWJ manager) : base(manager)
        {
        }

        /// <summary>
        /// The axis number, kept in the AxisID parameter.
        /// </summary>
        public int AxisID
        {
            get { int.TryParse(groupItemParaBinding.Para_AxisID?.GetValue(), out int id); return id; }
            set { if (groupItemParaBinding.Para_AxisID != null) DdfParameterValueExtend.SetValidValue(groupItemParaBinding.Para_AxisID, value.ToString()); }
        }

        /// <summary>
        /// From no type the subclass clears the servo binding; then the axis is set up for its type.
        /// </summary>
        public virtual void DoChangeAxisType(int fromAxisType, int toAxisType)
        {
            this.InitializeAfterSettingAxisType();
            this.ReloadControl?.Invoke(true);
        }

        /// <summary>
        /// Copies the identity of the servo (vendor, device type, product code, revision, as bare
        /// hex digits) into the axis parameters, or clears them for null.
        /// </summary>
        public void UpdateServoProductReferenceInformation(IServoDevice device)
        {
            var info = device?.GetDeviceInformationObject();
            SetHexParameter(groupItemParaBinding.Para_VendorID, info?.VenderCode);
            SetHexParameter(groupItemParaBinding.Para_DeviceType, info?.DeviceType);
            SetHexParameter(groupItemParaBinding.Para_ProductCode, info?.ProductCode);
            SetHexParameter(groupItemParaBinding.Para_RevNumber, info?.ProductVersion);
        }

        /// <summary>
        /// Reads the axis type from its parameter; an encoder axis takes its encoder settings
        /// from the host.
        /// </summary>
        public void InitializeAfterSettingAxisType()
        {
            if (int.TryParse(groupItemParaBinding.Para_AxisType?.GetValue(), out int type))
                AxisType.Value = type;
            if (AxisType.Value == (int)AxisPropertiesWJ.SingleAxisType.Encoder_Axis)
                InitializeEncoderAxisServoSetting();
        }

        /// <summary>
        /// The encoder axis gets the resolution of the encoder that its encoder mode selects, as
        /// the host's hardware configuration gives it.
        /// </summary>
        public void InitializeEncoderAxisServoSetting()
        {
            var helper = (SuperManager.AppImpFuncObj as AxisAppImpFuncObjectWJ)?.AppImpHwConfigHelper;
            if (helper == null || !int.TryParse(groupItemParaBinding.Para_EncoderMode?.GetValue(), out int mode))
                return;
            int resolution;
            switch ((AxisPropertiesWJ.EncoderMode)mode)
            {
                case AxisPropertiesWJ.EncoderMode.IncreamentalEncoder1:
                    resolution = helper.GetIncrementalEncoder1_Resolution() * helper.GetIncrementalEncoder1_IntegrationFrequenceMagnification();
                    break;
                case AxisPropertiesWJ.EncoderMode.IncreamentalEncoder2:
                    resolution = helper.GetIncrementalEncoder2_Resolution() * helper.GetIncrementalEncoder2_IntegrationFrequenceMagnification();
                    break;
                case AxisPropertiesWJ.EncoderMode.AbsoluteEncoder:
                    resolution = helper.GetAbsoluteEncoderOneTurnSetting();
                    break;
                default:
                    return;
            }
            if (resolution > 0 && groupItemParaBinding.Para_ServoGearRatioNumerator != null)
                DdfParameterValueExtend.SetValidValue(groupItemParaBinding.Para_ServoGearRatioNumerator, resolution.ToString());
        }

        /// <summary>
        /// Called after the host changed its hardware configuration.
        /// </summary>
        public void UpdateEncoderAxisSettingByExternalApplication()
        {
            if (AxisType.Value == (int)AxisPropertiesWJ.SingleAxisType.Encoder_Axis)
                InitializeEncoderAxisServoSetting();
        }

        protected override void DoBindingParameters()
        {
            var parameters = ParameterItemsMgr.GetParameterList().Where(x => x?.Parameter != null).ToList();
            foreach (var property in typeof(GroupItem_ParaBindingWJ).GetProperties().Where(x => x.PropertyType == typeof(IDdfParameterValue) && x.Name.StartsWith("Para_")))
            {
                string name = property.Name.Substring("Para_".Length);
                property.SetValue(groupItemParaBinding, parameters.FirstOrDefault(x => ((x.Parameter as ParameterInfo)?.NameENG ?? x.Parameter.Name) == name));
            }
            groupItemParaBinding.Axis = this;
            groupItemParaBinding.UnitDisplay = (ViewItem_UnitDisplay)ViewItemsMgr.AddViewItem(new ViewItem_UnitDisplay(groupItemParaBinding.Para_UnitSelect));
            GroupItemsMgr.AddGroupViewItem(groupItemParaBinding);
            groupItemCyclicData.Binding = groupItemParaBinding;
            GroupItemsMgr.AddGroupViewItem(groupItemCyclicData);

            var loader = (AxisDescriptionLoader)SuperManager.DescriptionLoader;
            GroupItemsMgr.AddGroupViewItem(new GroupItem_ParameterSetting
            {
                DdfInfo = loader.GetDdfInfo(),
                DdfParameterList = ParameterItemsMgr.GetParameterList(),
                ShowParameterNoList = loader.GetShowParameterNoList(),
            });
            if (groupItemParaBinding.Para_AxisType != null)
                groupItemParaBinding.Para_AxisType.PropertyChanged += AxisTypeParameterChanged;
            InitializeAfterSettingAxisType();
        }

        protected override void DoParameterInitiatialize()
        {
            InitializeAfterSettingAxisType();
        }

        protected override void DoDispose()
        {
            if (groupItemParaBinding.Para_AxisType != null)
                groupItemParaBinding.Para_AxisType.PropertyChanged -= AxisTypeParameterChanged;
            BindingControl = null;
        }

        /// <summary>
        /// The parameters are checked against their description-file limits as they are entered;
        /// an axis adds no further errors.
        /// </summary>
        protected override void DoCompile()
        {
        }

        /// <summary>
        /// A pasted or imported axis is bound to no servo: that servo belongs to the axis it came
        /// from.
        /// </summary>
        protected override void DoInitilalizeAfterPasteOrImport()
        {
            GuidCode = string.Empty;
            InitializeAfterSettingAxisType();
        }

        private void AxisTypeParameterChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int from = AxisType.Value;
            if (int.TryParse(groupItemParaBinding.Para_AxisType.GetValue(), out int to) && to != from)
                DoChangeAxisType(from, to);
        }

        private static void SetHexParameter(IDdfParameterValue param, string value)
        {
            if (param != null)
                param.SetValue(string.IsNullOrEmpty(value) ? "0" : value.Replace("0x", string.Empty).Replace("0X", string.Empty));
        }
    }

    /// <summary>
    /// The parameters that the WJ axis pages bind.
    /// </summary>
    public class GroupItem_ParaBindingWJ : GroupViewItemBase
    {
        internal AxisSettingWJ Axis { get; set; }

        public IDdfParameterValue Para_AxisID { get; internal set; }
        public IDdfParameterValue Para_AxisType { get; internal set; }
        public IDdfParameterValue Para_NodeID { get; internal set; }
        public IDdfParameterValue Para_VendorID { get; internal set; }
        public IDdfParameterValue Para_DeviceType { get; internal set; }
        public IDdfParameterValue Para_ProductCode { get; internal set; }
        public IDdfParameterValue Para_RevNumber { get; internal set; }
        public IDdfParameterValue Para_ModuleSetting { get; internal set; }
        public IDdfParameterValue Para_EncoderMode { get; internal set; }
        public IDdfParameterValue Para_DataSource { get; internal set; }
        public IDdfParameterValue Para_MechineType { get; internal set; }
        public IDdfParameterValue Para_UnitSelect { get; internal set; }
        public IDdfParameterValue Para_Accuracy { get; internal set; }
        public IDdfParameterValue Para_ServoAxisFormSetting { get; internal set; }
        public IDdfParameterValue Para_CircumferenceOrPitch { get; internal set; }
        public IDdfParameterValue Para_GearBoxInput { get; internal set; }
        public IDdfParameterValue Para_GearBoxOutput { get; internal set; }
        public IDdfParameterValue Para_ServoGearRatioNumerator { get; internal set; }
        public IDdfParameterValue Para_ServoGearRatioDenominator { get; internal set; }
        public IDdfParameterValue Para_SoftwareLimitEnableSetting { get; internal set; }
        public IDdfParameterValue Para_SoftwareLimitMinPosition { get; internal set; }
        public IDdfParameterValue Para_SoftwareLimitMaxPosition { get; internal set; }
        public IDdfParameterValue Para_MaxVelocity { get; internal set; }
        public IDdfParameterValue Para_HomingMethod { get; internal set; }
        public IDdfParameterValue Para_HomingSpeed { get; internal set; }
        public IDdfParameterValue Para_HomingSpeed1 { get; internal set; }
        public IDdfParameterValue Para_HomingSpeed2 { get; internal set; }
        public IDdfParameterValue Para_AccDecSettingMode { get; internal set; }
        public IDdfParameterValue Para_SameAsAbove { get; internal set; }
        public IDdfParameterValue Para_AccelerationTime { get; internal set; }
        public IDdfParameterValue Para_DecelerationTime { get; internal set; }
        public IDdfParameterValue Para_AccelerationRatio { get; internal set; }
        public IDdfParameterValue Para_DecelerationRatio { get; internal set; }
        public IDdfParameterValue Para_AccelerationSimulation { get; internal set; }
        public IDdfParameterValue Para_DecelerationSimulation { get; internal set; }
        public IDdfParameterValue Para_JerkSimulation { get; internal set; }
        public ViewItem_UnitDisplay UnitDisplay { get; internal set; }

        /// <summary>
        /// The servo this axis is bound to: by node ID on EtherCAT, by identity on CANopen.
        /// </summary>
        public IServoDevice GetCurrentServoDevice()
        {
            if (Axis is AxisSettingECATWJ ecat)
                return ecat.GetBindingServoDeviceByNodeID(ecat.NodeID);
            return (Axis as AxisSettingCANopenWJ)?.GetBindingServoDeviceByProductInform();
        }
    }

    /// <summary>
    /// The values the controller exchanges with the servo of the axis in every cycle: velocity,
    /// torque, current and one user-defined object.
    /// </summary>
    public class GroupItem_CyclicCommunicationData : GroupViewItemBase
    {
        public bool _IsVelocityChecked;
        public bool _IsTorqueChecked;
        public bool _IsCurrentChecked;
        public bool _IsUserDefinedChecked;
        public CyclicComDataWJ _UserDefinedData = new CyclicComDataWJ(0, 0, 0);

        internal GroupItem_ParaBindingWJ Binding { get; set; }

        /// <summary>
        /// The servo of the axis, whose objects the user-defined value can be picked from.
        /// </summary>
        public ServoDevice GetCurrentServoDevice() => Binding?.GetCurrentServoDevice() as ServoDevice;

        public List<CyclicComDataWJ> GetCyclicComData()
        {
            var result = new List<CyclicComDataWJ>();
            if (_IsVelocityChecked)
                result.Add(CyclicComDataWJ.GetSystemData(CyclicIndexType.Velocity));
            if (_IsTorqueChecked)
                result.Add(CyclicComDataWJ.GetSystemData(CyclicIndexType.Torque));
            if (_IsCurrentChecked)
                result.Add(CyclicComDataWJ.GetSystemData(CyclicIndexType.Current));
            if (_IsUserDefinedChecked)
                result.Add(_UserDefinedData);
            return result;
        }

        /// <summary>
        /// Checks the system values in the list; an entry of another index is the user-defined one,
        /// checked when enable is.
        /// </summary>
        public void SetData(IEnumerable<CyclicComDataWJ> data, bool enable)
        {
            var list = data.Where(x => x != null).ToList();
            _IsVelocityChecked = list.Any(x => x.Index == (ushort)CyclicIndexType.Velocity);
            _IsTorqueChecked = list.Any(x => x.Index == (ushort)CyclicIndexType.Torque);
            _IsCurrentChecked = list.Any(x => x.Index == (ushort)CyclicIndexType.Current);
            var user = list.FirstOrDefault(x => CyclicComDataWJ.GetSystemDataLength((CyclicIndexType)x.Index) == 0);
            if (user != null)
                _UserDefinedData = user;
            _IsUserDefinedChecked = enable;
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            XmlElement element = base.ToXmlElement(document);
            element.SetAttribute("Velocity", _IsVelocityChecked.ToString());
            element.SetAttribute("Torque", _IsTorqueChecked.ToString());
            element.SetAttribute("Current", _IsCurrentChecked.ToString());
            element.SetAttribute("UserDefined", _IsUserDefinedChecked.ToString());
            element.SetAttribute("Index", _UserDefinedData.Index.ToString());
            element.SetAttribute("Subindex", _UserDefinedData.Subindex.ToString());
            element.SetAttribute("Length", _UserDefinedData.Length.ToString());
            return element;
        }

        public override void FromXmlElement(XmlElement element)
        {
            base.FromXmlElement(element);
            bool.TryParse(element.GetAttribute("Velocity"), out _IsVelocityChecked);
            bool.TryParse(element.GetAttribute("Torque"), out _IsTorqueChecked);
            bool.TryParse(element.GetAttribute("Current"), out _IsCurrentChecked);
            bool.TryParse(element.GetAttribute("UserDefined"), out _IsUserDefinedChecked);
            ushort.TryParse(element.GetAttribute("Index"), out _UserDefinedData.Index);
            ushort.TryParse(element.GetAttribute("Subindex"), out _UserDefinedData.Subindex);
            ushort.TryParse(element.GetAttribute("Length"), out _UserDefinedData.Length);
        }
    }
}
