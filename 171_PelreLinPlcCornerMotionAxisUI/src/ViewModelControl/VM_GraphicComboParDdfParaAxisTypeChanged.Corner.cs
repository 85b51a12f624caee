/*
 * Asks the user to confirm a change of axis type in a yes/no dialog. The base class decides when
 * IsChangeTypeConfirm is called and what happens with its answer.
 */
using System.Windows.Forms;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModelControl
{
    internal class VM_GraphicComboParDdfParaAxisTypeChangedCorner : VM_GraphicComboParDdfParaAxisTypeChanged
    {
        internal VM_GraphicComboParDdfParaAxisTypeChangedCorner(IDdfParameterValue axisTypePara, AxisSetting axSetting)
            : base(axisTypePara, axSetting)
        {
        }

        /// <summary>
        /// fromIndex and toIndex are not consulted, so every change shows the same question.
        /// </summary>
        protected override bool IsChangeTypeConfirm(int fromIndex, int toIndex)
        {
            // Only a No result cancels the change; any other result counts as confirmation, and
            // Yes is the default button.
            if (DisplayTool.ShowDialog(
                ResourceAxis.DoesAxisTypeContinuousToChange,
                ResourceGeneral.Confirm,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1) ==
                DialogResult.No)
            {
                return false;
            }

            return true;
        }
    }
}
