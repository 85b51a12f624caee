using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    /// <summary>
    /// Base of the models of content shown inside a layout panel (a page, a wizard, a step).
    /// </summary>
    public abstract class LayoutViewModel : ViewModelBase
    {
    }
}
