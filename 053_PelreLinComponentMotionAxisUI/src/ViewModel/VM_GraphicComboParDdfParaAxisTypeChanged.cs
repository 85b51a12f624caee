/*
 * Lets a combo box bound to an axis-type parameter change the axis type only after the user
 * agrees. Before an edit is committed, EditValueChanging shows a yes/no dialog through
 * IsChangeTypeConfirm and cancels the change on No. Once the value is set, the EditValue setter
 * stores the new name, notifies listeners and then asks the axis setting to switch from the old
 * type to the new one. Both steps act only when the AxisSetting passed in implements
 * IChangeAxisType.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.ViewModel;
using PelreLin.Component.Common.MultiLangMsg;
using DevExpress.XtraEditors.Controls;
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicComboParDdfParaAxisTypeChanged : VM_GraphicComboParDdfPara
    {
        /// <summary>
        /// Held for the cast to IChangeAxisType; if that cast yields null, selections are neither
        /// confirmed nor applied.
        /// </summary>
        protected AxisSetting axSettingPtr;

        public VM_GraphicComboParDdfParaAxisTypeChanged(IDdfParameterValue axisTypePara,AxisSetting axSetting):base(axisTypePara)
        {
            axSettingPtr = axSetting;
        }

        public override object EditValue
        {
            set
            {
                // The value is matched by display name, so a name not in the parameter's list
                // leaves everything unchanged.
                IComboPar target = this.ddfComboPar.DdfParameterValue.Parameter.ComboParList.FirstOrDefault(x => x.Name == value.ToString());

                if (target != null)
                {
                    IChangeAxisType changeAxis = (axSettingPtr as IChangeAxisType);

                    if (changeAxis != null)
                    {
                        int toIndex;
                        // A non-numeric Index leaves toIndex at 0.
                        int.TryParse(target.Index,out toIndex);

                        // Taken before SetValue changes the parameter, so it refers to the
                        // selection being left.
                        int fromIndex = this.SelectedIndex;
                        this.ddfComboPar.SetValue = target.Name;
                        this.DoAfterEditValueSetted?.Invoke();
                        this.OnPropertyChanged(nameof(this.EditValue));
                        // Called last, after the parameter and the bindings already hold the new
                        // type.
                        changeAxis.DoChangeAxisType(fromIndex,toIndex);
                    }
                }
            }
            get
            {
                return this.ddfComboPar.SetValue;
            }
        }

        protected virtual bool IsChangeTypeConfirm(int fromIndex,int toIndex)
        {
            bool result = true;

            if (DisplayTool.ShowDialog(ResourceAxis.DoesAxisTypeContinuousToChange, ResourceGeneral.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                result = false;

            return result;
        }

        protected override void EditValueChanging(object sender,ChangingEventArgs e)
        {
            IComboPar oldComboPar = this.ddfComboPar.DdfParameterValue.Parameter.ComboParList.FirstOrDefault(x => x.Name == e.OldValue.ToString());
            IComboPar newComboPar = this.ddfComboPar.DdfParameterValue.Parameter.ComboParList.FirstOrDefault(x => x.Name == e.NewValue.ToString());

            if(oldComboPar != null && newComboPar != null && !e.OldValue.Equals(e.NewValue) && (axSettingPtr as IChangeAxisType) != null)
            {
                int fromIndex;
                int.TryParse(oldComboPar.Index, out fromIndex);

                int toIndex;
                int.TryParse(newComboPar.Index, out toIndex);

                if (!this.IsChangeTypeConfirm(fromIndex,toIndex))
                    e.Cancel = true;

            }
        }
    }
}
