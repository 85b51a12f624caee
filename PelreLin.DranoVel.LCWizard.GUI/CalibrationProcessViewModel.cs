using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// View model of the calibration page: one tab per channel, each holding that channel's
    /// calibration wizard.
    /// </summary>
    public class CalibrationProcessViewModel : ViewModelBase, IDisposable
    {
        public CalibrationProcessViewModel(List<ICalibrationChannel> calibrationChannelList, ILCWizardResource lcResource)
        {
            TabView = new TabViewModel();
            for (int i = 0; i < (calibrationChannelList?.Count ?? 0); i++)
            {
                TabView.AddTabItem(new ParamCalibrationViewModel("CH" + (i + 1), calibrationChannelList[i], lcResource));
            }
            TabView.SelectedItem = TabView.TabItems.FirstOrDefault();
        }

        public TabViewModel TabView { get; private set; }

        public void Dispose()
        {
            if (TabView != null)
            {
                foreach (ParamCalibrationViewModel item in TabView.TabItems.OfType<ParamCalibrationViewModel>().ToList())
                {
                    item.Dispose();
                }
                TabView.ClearAllTabItem();
                TabView = null;
            }
        }
    }
}
