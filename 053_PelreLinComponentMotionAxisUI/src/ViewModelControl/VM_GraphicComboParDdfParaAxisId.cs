/*
 * Lets a combo box edit a parameter that holds an axis ID, offering only IDs the axis pool reports
 * as unused. Each edit is checked twice: the editor's EditValueChanging handler cancels a taken
 * ID, and the EditValue setter checks again before writing the parameter. A rejection shows a
 * warning box and raises PropertyChanged for EditValue so the binding reads the stored value back.
 * The current ID is read from the parameter itself, so each pool check compares the stored ID with
 * the candidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Component.Motion.Axis.UI.ViewModelControl
{
    public class VM_GraphicComboParDdfParaAxisId : VM_GraphicComboPar
    {
        private IAxisPoolManagerSupportUniqueAxisID AxisPoolManager;
        private IDdfParameterValue Para_Item;
        public VM_GraphicComboParDdfParaAxisId(IAxisPoolManagerSupportUniqueAxisID axisPoolManager,
                                     IDdfParameterValue ddfPara)
        {
            AxisPoolManager = axisPoolManager;
            Para_Item = ddfPara;
        }

        public override object EditValue { 
            get
            {
                return Para_Item.GetValue();
            }  
            set 
            {
                if (Para_Item == null)
                    return;

                try
                {
                    // Text that is not an integer leaves id at 0, and that 0 is what gets checked
                    // and stored.
                    int.TryParse(value.ToString(), out var id);

                    // The pool gets both the stored ID and the candidate, so it can judge the move
                    // from one to the other.
                    if (AxisPoolManager.IsNewAxisIdUsed(GetAxisID(), id))
                        throw new Exception(ResourceAxis.AxisIdIsUsed);

                    Para_Item.SetValidValue(id.ToString());

                    // The callback runs only after a successful write, before the change notice.
                    DoAfterEditValueSetted?.Invoke();
                    this.OnPropertyChanged(nameof(EditValue));
                }
                catch (Exception ex)
                {
                    string ErrorMsg = ex.Message;
                    DisplayTool.MessageBox(ResourceAxis.InputValueIsNotCorrect + " " + ErrorMsg,
                                                    ResourceGeneral.Warning,
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Warning);

                    //還原原值
                    this.OnPropertyChanged(nameof(EditValue));
                }
            }
        }

        public override IEnumerable<string> DisplayValues
        {
            get 
            {
                // Each unused ID is turned into a string to serve as a combo item.
                return AxisPoolManager.GetUnUsedAxisIDList().ToList().ConvertAll(i=> i.ToString());
            }
        }

        public override void BindingComboPar(ComboBoxEdit comboPar, bool tipsEnabled = false)
        {
            if (comboPar == null)
                return;

            // OnPropertyChanged mode pushes each accepted change into EditValue at once rather
            // than on validation.
            comboPar.DataBindings.Add("EditValue", this, nameof(EditValue), true, DataSourceUpdateMode.OnPropertyChanged);
            comboPar.TextChanged += (sender, e) => { RefreshComboPar(comboPar); };

            comboPar.EditValueChanging += (sender, e) =>
            {
                object newValue = e.NewValue;
                try
                {
                    int.TryParse(newValue.ToString(), out var id);

                    if (AxisPoolManager.IsNewAxisIdUsed(GetAxisID(), id))
                        throw new ArgumentException(ResourceAxis.AxisIdIsUsed);
                }
                catch (ArgumentException ex)
                {
                    string ErrorMsg = ex.Message;
                    DisplayTool.MessageBox(ResourceAxis.InputValueIsNotCorrect + " " + ErrorMsg,
                                                    ResourceGeneral.Warning,
                                                    MessageBoxButtons.OK,
                                                    MessageBoxIcon.Warning);
                    // Cancelling keeps the editor's previous value, so the binding does not pass
                    // the rejected ID on to the setter.
                    e.Cancel = true;
                }
            };
        }

        protected override void DisposeEvent()
        {
            
        }

        /// <summary>
        /// Returns 0 when there is no parameter or its value is not an integer.
        /// </summary>
        private int GetAxisID()
        {
            if (Para_Item == null)
                return 0;

            int.TryParse(Para_Item.GetValue(), out var id);

            return id;
        }
    }
}
