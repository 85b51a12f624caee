/*
 * Narrows a mechanism-type combo to the entries that fit the current motor type, and resets the
 * selection whenever the motor-type parameter changes. DisplayValues picks list positions through
 * IsLinear. The handler is attached in the constructor and removed in DisposeEvent, and it assigns
 * the first of those entries to EditValue.
 */
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.ViewModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraEditors.Controls;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicComboParDdfParaMechanismTypeLinkToMotorType : VM_GraphicComboParDdfPara
    {
        protected IDdfParameterValue paMechanismTypeItemPtr;
        protected IDdfParameterValue paMotorTypeParamPtr;

        public VM_GraphicComboParDdfParaMechanismTypeLinkToMotorType(IDdfParameterValue mechanismTypeParam, IDdfParameterValue motorTypeParam) : base(mechanismTypeParam)
        {
            paMechanismTypeItemPtr = mechanismTypeParam;
            paMotorTypeParamPtr = motorTypeParam;
            paMotorTypeParamPtr.PropertyChanged += MotorTypeSelectionChanged;
        }

        public override IEnumerable<string> DisplayValues
        {
            get
            {
                var result = new List<string>();

                // Motor value "0" offers entries 0 and 2, so the list needs at least three
                // entries; any other value offers only entry 1.
                if (IsLinear())
                {
                    result.Add(paMechanismTypeItemPtr.Parameter.ComboParList[0].Name);
                    result.Add(paMechanismTypeItemPtr.Parameter.ComboParList[2].Name);
                }
                else
                {
                    result.Add(paMechanismTypeItemPtr.Parameter.ComboParList[1].Name);
                }

                return result;
            }
        }

        protected override void DisposeEvent()
        {
            base.DisposeEvent();

            paMotorTypeParamPtr.PropertyChanged -= MotorTypeSelectionChanged;
        }


        protected virtual bool IsLinear()
        {
            if (paMotorTypeParamPtr.GetValue() == "0")
                return true;
            else
                return false;
        }
        private void MotorTypeSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on any property change of the motor-type parameter; for example, switching away
            // from "0" sets the selection to entry 1's name.
            this.EditValue = this.DisplayValues.ToList().First();
        }
    }
}
