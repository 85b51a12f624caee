using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// Check editor bound to one DDF parameter: checked while the parameter holds 1, and a change
    /// writes 1 or 0 to it.
    /// </summary>
    public class VM_GraphicCheckBox_Para : VM_GraphicCheckBox
    {
        protected IDdfParameterValue Para_Item;

        public VM_GraphicCheckBox_Para(IDdfParameterValue paraItem)
        {
            Para_Item = paraItem;
            // The parameter's own changes refresh the editor; DisposeEvent removes the handler.
            Para_Item.PropertyChanged += RefreshEditValue;
        }

        public override bool Checked
        {
            get
            {
                int.TryParse(Para_Item.GetValue(), out int value);
                return value == 1;
            }
            set
            {
                try
                {
                    Para_Item.SetValidValue(value ? "1" : "0");

                    DoAfterEditValueSetted?.Invoke();
                    OnPropertyChanged(nameof(Checked));
                }
                catch (ArgumentException e)
                {
                    DisplayTool.MessageBox(ResourceAxis.InputValueIsNotCorrect + " " + e.Message,
                        ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        protected override void DisposeEvent()
        {
            Para_Item.PropertyChanged -= RefreshEditValue;
        }
    }
}
