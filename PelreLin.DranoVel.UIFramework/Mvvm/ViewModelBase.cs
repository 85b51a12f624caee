namespace PelreLin.DranoVel.UIFramework.Mvvm
{
    /// <summary>Base of the framework's view models.</summary>
    public abstract class ViewModelBase : NotifyPropertyChanged
    {
    }
}
