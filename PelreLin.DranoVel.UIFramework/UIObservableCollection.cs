using Caliburn.Micro;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>A collection for the views: its changes are raised on the UI thread.</summary>
    public class UIObservableCollection<T> : BindableCollection<T>
    {
    }
}
