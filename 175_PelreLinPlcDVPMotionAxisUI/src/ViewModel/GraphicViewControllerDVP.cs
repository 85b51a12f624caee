/*
 * Builds one graphic editor view model for each parameter binding that the axis settings group
 * provides, and registers each with the base controller through AddGraphicView. A binding that is
 * null gets no editor, and its property stays null. Other view models read these properties, so
 * one instance of each editor is shared across pages.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.DVP.Motion.Axis.Model;

namespace PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel
{
    class GraphicViewControllerDVP : PelreLin.Component.Motion.Axis.UI.GraphicViewController
    {
        /// <summary>
        /// Kept for AxisSettingPtr, through which the unit-and-transmission view model reaches the
        /// axis.
        /// </summary>
        private AxisSettingDVP _AxisPtr;
        private GroupItem_ParaBindingDVP paraBindingItems;
        internal GraphicViewControllerDVP(AxisSettingDVP axisSetting) : base()
        {
            this._AxisPtr = axisSetting;
            var mgrSuper = this._AxisPtr.SuperManager;
            var mgrItem = this._AxisPtr.GroupItemsMgr;

            //Group Items
            paraBindingItems = this._AxisPtr.GroupItemBinding;

            // Same pattern for each parameter below: create the editor only when the binding
            // exists, then register it.
            if (paraBindingItems.Para_MechUnitPerRound != null)
            {
                Vm_CircumferenceOrPitch = new VM_GraphicTextEditDdfPara(paraBindingItems.Para_MechUnitPerRound);
                AddGraphicView(Vm_CircumferenceOrPitch);
            }

            if (paraBindingItems.Para_MotorPulsePerRound != null)
            {
                Vm_MotorPulsePerRound = new VM_GraphicTextEditDdfPara(paraBindingItems.Para_MotorPulsePerRound);
                AddGraphicView(Vm_MotorPulsePerRound);
            }

            // The gear ratio denominator drives the gearbox input editor, and the numerator drives
            // the output editor further down.
            if (paraBindingItems.Para_MechGearRatioDenominatorator != null)
            {
                Vm_GearBoxInput = new VM_GraphicTextEditDdfPara(paraBindingItems.Para_MechGearRatioDenominatorator);
                AddGraphicView(Vm_GearBoxInput);
            }

            if (paraBindingItems.Para_MechGearRatioNumerator != null)
            {
                Vm_GearBoxOutput = new VM_GraphicTextEditDdfPara(paraBindingItems.Para_MechGearRatioNumerator);
                AddGraphicView(Vm_GearBoxOutput);
            }

            if (paraBindingItems.Para_Modulo != null)
            {
                VmPara_Modulo = new VM_GraphicTextEditDdfPara(paraBindingItems.Para_Modulo);
                AddGraphicView(VmPara_Modulo);
            }

            if (paraBindingItems.Para_MasterAxisUnitPerRound != null)
            {
                VmPara_MasterAxisUnitPerRound = new VM_GraphicTextEditDdfPara(paraBindingItems.Para_MasterAxisUnitPerRound);
                AddGraphicView(VmPara_MasterAxisUnitPerRound);
            }

            if (paraBindingItems.UnitDisplay != null)
            {
                // The unit display is a label, not a text editor, so it uses the label view model
                // type.
                Vm_UnitDisplay = new VM_GraphicLabel_UnitDisplayEx(paraBindingItems.UnitDisplay);
                AddGraphicView(Vm_UnitDisplay);
            }

            if (paraBindingItems.Para_AxisName != null)
            {
                // The axis name is edited through a combo box bound to its parameter.
                VmPara_AxisName = new VM_GraphicComboParDdfPara(paraBindingItems.Para_AxisName);
                AddGraphicView(VmPara_AxisName);
            }
        }

        internal AxisSettingDVP AxisSettingPtr { get { return _AxisPtr; } }

        /// <summary>
        /// Get-only properties, so they can be set only in the constructor above. Each one is null
        /// when its binding was absent.
        /// </summary>
        internal VM_GraphicTextEditor Vm_CircumferenceOrPitch { get; }
        internal VM_GraphicTextEditor Vm_MotorPulsePerRound { get; }
        internal VM_GraphicTextEditor Vm_Diameter { get; }
        internal VM_GraphicTextEditor Vm_GearBoxOutput { get; }
        internal VM_GraphicTextEditor Vm_GearBoxInput { get; }
        internal VM_GraphicLabel_UnitDisplay Vm_UnitDisplay { get; }
        internal VM_GraphicComboPar VmPara_AxisName { get; }
        internal VM_GraphicTextEditor VmPara_Modulo { get; }
        internal VM_GraphicTextEditor VmPara_MasterAxisUnitPerRound { get; }

        /// <summary>
        /// Adds no cleanup of its own; the editors registered through AddGraphicView are left to
        /// the base implementation.
        /// </summary>
        protected override void DisposeImplement()
        {
            base.DisposeImplement();
        }
    }
}
