// Stand-in for System.Windows.Interactivity: a behaviour attached to one element through Interaction.GetBehaviors.

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Freezable
    {
        protected DependencyObject AssociatedObjectCore { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            AssociatedObjectCore = associatedObject;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)AssociatedObjectCore;
    }
}
