using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.Model.PeckLogic.Servo;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// The editors of a WJ axis that several pages share: the unit label, the servo the axis is
    /// bound to and that servo's identity. Each is made only when its parameter exists.
    /// </summary>
    public class GraphicViewControllerWJ : PelreLin.Component.Motion.Axis.UI.GraphicViewController
    {
        private readonly AxisSettingWJ _AxisPtr;
        private readonly GroupItem_ParaBindingWJ paraBindingItems;

        internal GraphicViewControllerWJ(AxisSettingWJ axisSetting)
        {
            _AxisPtr = axisSetting;
            paraBindingItems = (GroupItem_ParaBindingWJ)_AxisPtr.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ));

            if (paraBindingItems.UnitDisplay != null)
            {
                Vm_UnitDisplay = new VM_GraphicLabel_UnitDisplayEx(paraBindingItems.UnitDisplay);
                AddGraphicView(Vm_UnitDisplay);
            }

            Vm_LinkDevice = new VM_GraphicButtonEdit_DirectLinkWJ(_AxisPtr, paraBindingItems);
            AddGraphicView(Vm_LinkDevice);
            Vm_VenderID = Create(paraBindingItems.Para_VendorID);
            Vm_DeviceType = Create(paraBindingItems.Para_DeviceType);
            Vm_ProductCode = Create(paraBindingItems.Para_ProductCode);
            Vm_RevNumber = Create(paraBindingItems.Para_RevNumber);
        }

        internal AxisSettingWJ AxisSettingPtr => _AxisPtr;

        internal VM_GraphicLabel_UnitDisplay Vm_UnitDisplay { get; }
        internal VM_GraphicButtonEdit_DirectLink Vm_LinkDevice { get; }
        internal VM_GraphicTextEditor Vm_VenderID { get; }
        internal VM_GraphicTextEditor Vm_DeviceType { get; }
        internal VM_GraphicTextEditor Vm_ProductCode { get; }
        internal VM_GraphicTextEditor Vm_RevNumber { get; }

        /// <summary>
        /// A servo axis bound to no servo is the error of the basic page.
        /// </summary>
        internal bool IsBasicSettingPageGetErrors()
        {
            return _AxisPtr.AxisType.Value == NameAxisType.Servo && paraBindingItems.GetCurrentServoDevice() == null;
        }

        private VM_GraphicTextEditor Create(SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue para)
        {
            if (para == null)
                return null;
            var editor = new VM_GraphicTextEditDdfPara(para);
            AddGraphicView(editor);
            return editor;
        }
    }

    /// <summary>
    /// Shows the servo that the axis is bound to ("name (device)[node]"); the servo is chosen when
    /// the axis is created, so the button opens nothing.
    /// </summary>
    internal class VM_GraphicButtonEdit_DirectLinkWJ : VM_GraphicButtonEdit_DirectLink
    {
        private readonly GroupItem_ParaBindingWJ _binding;

        internal VM_GraphicButtonEdit_DirectLinkWJ(AxisSetting axisSetting, GroupItem_ParaBindingWJ binding) : base(axisSetting)
        {
            _binding = binding;
        }

        public override object EditValue
        {
            get
            {
                var servo = _binding.GetCurrentServoDevice();
                if (servo == null)
                    return PelreLin.Component.Common.MultiLangMsg.ResourceAxis.NoBindingServoDevice;
                if (servo is EtherCATServoDevice ether)
                    return string.Format("{0} ({1})[{2}]", ether.IdentifierName, ether.DevName, ether.NodeID);
                return string.Format("{0} ({1})", servo.IdentifierName, servo.DevName);
            }
        }

        public override void ButtonEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
        }

        protected override void DisposeEvent()
        {
        }
    }
}
