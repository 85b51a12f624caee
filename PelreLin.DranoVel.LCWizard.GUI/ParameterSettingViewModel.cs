using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// View model of the parameter setting page: one tab per measuring channel (CH1, CH2, ...).
    /// </summary>
    public class ParameterSettingViewModel : ViewModelBase, IDisposable
    {
        public ParameterSettingViewModel(List<IParamMeasurementItem> paramMeasurementChList, ILCWizardResource lcResource)
        {
            TabView = new TabViewModel();
            for (int i = 0; i < (paramMeasurementChList?.Count ?? 0); i++)
            {
                TabView.AddTabItem(new ParamMeasureSettingViewModel("CH" + (i + 1), paramMeasurementChList[i], lcResource));
            }
            TabView.SelectedItem = TabView.TabItems.FirstOrDefault();
        }

        public TabViewModel TabView { get; private set; }

        public void Dispose()
        {
            if (TabView != null)
            {
                foreach (ParamMeasureSettingViewModel item in TabView.TabItems.OfType<ParamMeasureSettingViewModel>().ToList())
                {
                    item.Dispose();
                }
                TabView.ClearAllTabItem();
                TabView = null;
            }
        }
    }
}
