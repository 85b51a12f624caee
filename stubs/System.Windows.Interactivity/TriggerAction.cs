// Stand-in for System.Windows.Interactivity: an action run by a trigger on its associated element.

namespace System.Windows.Interactivity
{
    public abstract class TriggerAction<T> : Freezable where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        protected abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
