namespace PelreLin.DranoVel.UIFramework.Mvvm
{
    /// <summary>Base of the framework's data models that notify property changes.</summary>
    public abstract class NotifyPropertyChangedModel : NotifyPropertyChanged
    {
    }
}
