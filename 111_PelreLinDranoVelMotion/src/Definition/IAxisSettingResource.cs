/*
 * Exposes the axis list as a replaceable observable collection.
 */
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Motion.Definition
{
    public interface IAxisSettingResource
    {
        ObservableCollection<IAxis> Axes { get; set; }
    }
}
