/*
 * Check-box view model that stores a virtual mode flag in a description-file parameter as an
 * integer, with subclasses supplying the integer codes that mean enabled and disabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class VM_GraphicCheckBox_ParaVirtualMode : VM_GraphicCheckBox_Para
    {
        protected abstract int VirtualModeEnabled();
        protected abstract int VirtualModeDisable();

        public VM_GraphicCheckBox_ParaVirtualMode(IDdfParameterValue paraItem) : base(paraItem)
        {
           
        }

        public override bool Checked
        {
            get
            {
                int mode;
                // If the stored text does not parse, mode stays 0, so the box reads as checked
                // only when the enabled code itself is 0.
                int.TryParse(Para_Item.GetValue(), out mode);
                return mode == VirtualModeEnabled();
            }
            set
            {
                try
                {
                    int virtualMode = value == true ? VirtualModeEnabled() : VirtualModeDisable();
                    Para_Item.SetValidValue(virtualMode.ToString());

                    DoAfterEditValueSetted?.Invoke();
                    OnPropertyChanged("Checked");
                }
                catch (ArgumentException e)
                {
                    // An ArgumentException from SetValidValue skips the callback and the change
                    // notice and is shown to the user as a warning instead of propagating.
                    string message = e.Message;
                    DisplayTool.MessageBox(ResourceAxis.InputValueIsNotCorrect + " " + message,
                        ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
    }
}
