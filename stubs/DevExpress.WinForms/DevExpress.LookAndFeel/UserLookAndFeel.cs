// Stand-in for DevExpress LookAndFeel: a skin setting that tells its users when it changes.
using System;

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel : IDisposable
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public event EventHandler StyleChanged;

        protected virtual void OnStyleChanged()
        {
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            StyleChanged = null;
        }
    }
}
