/*
 * Combo box view model backed by a description-file parameter. It wraps the parameter in a
 * ParameterSettingComboPar and reads and writes the selection by option name. It listens to the
 * parameter's PropertyChanged to refresh the edit value until DisposeEvent unhooks it.
 */
using SolsaVel.Common.Interface.DeviceBase;
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Common.UI.ViewModel;
using SolsaVel.ViewModel;
using System.ComponentModel;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicComboParDdfPara : VM_GraphicComboPar
    {
        protected IDdfParameterValue ddfParam;
        protected ParameterSettingComboPar ddfComboPar;

        public VM_GraphicComboParDdfPara(IDdfParameterValue ddfPara)
        {
            this.ddfParam = ddfPara;
            ddfComboPar = new ParameterSettingComboPar(ddfPara);
            ddfParam.PropertyChanged += RefreshEditValue;
        }

        public override object EditValue
        {
            get
            {
                return ddfComboPar.SetValue;
            }

            set
            {
                // Only names found in the parameter's ComboParList are accepted; an unknown name
                // is ignored, and setting the current name again raises no callback or change
                // notice.
                IComboPar comboPar = ddfComboPar.DdfParameterValue.Parameter.ComboParList.FirstOrDefault(x => x.Name == value.ToString());
                if (comboPar != null)
                {
                    if (ddfComboPar.SetValue.Equals(comboPar.Name) == false)
                    {
                        ddfComboPar.SetValue = comboPar.Name;
                        DoAfterEditValueSetted?.Invoke();
                        OnPropertyChanged("EditValue");
                    }
                }
            }
        }

        public override IEnumerable<string> DisplayValues
        {
            get
            {
                return ddfComboPar.DisplayValues;
            }
        }

        public override int SelectedIndex
        {
            get
            {
                // The index comes from the parameter's raw stored value through
                // ConvertHexStringToInt32, not from the position of the name in DisplayValues.
                return ddfComboPar.DdfParameterValue.Value.ConvertHexStringToInt32();
            }
        }

        protected override void DisposeEvent()
        {
            ddfParam.PropertyChanged -= RefreshEditValue;
        }
    }
}
