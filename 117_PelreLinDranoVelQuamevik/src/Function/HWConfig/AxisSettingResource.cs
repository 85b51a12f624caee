/*
 * Holds a settable, observable collection of motion axes, which starts empty and raises change
 * notifications when filled.
 */
using PelreLin.DranoVel.Motion.Definition;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    public class AxisSettingResource : IAxisSettingResource
    {
        #region Public Properties
        public ObservableCollection<IAxis> Axes { get; set; } = new ObservableCollection<IAxis>();
        #endregion
    }
}
