/*
 * Holds an old and a new value of type T, both fixed by the constructor; it does not derive from
 * EventArgs.
 */
namespace PelreLin.DranoVel.Programming.Utility.EventArg
{
    public class ValueChangedEventArgs<T>
    {
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public virtual T OldValue { get; private set; }

        public virtual T NewValue { get; private set; }
    }
}
