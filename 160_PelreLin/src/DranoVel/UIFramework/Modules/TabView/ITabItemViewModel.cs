/*
 * Contract for one tab page that can be displayed and notifies changes, exposing content and its
 * identifier.
 */
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Modules.TabView
{
    public interface ITabItemViewModel : IDisplayModel, IKeyword, INotifyPropertyChanged
    {
        object Content { get; }
        object ContentId { get; }
    }
}
