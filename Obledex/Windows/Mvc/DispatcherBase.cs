using System.Windows.Forms;
using Obledex.Data;

namespace Obledex.Windows.Mvc
{
    /// <summary>
    /// Base of controllers that serve a window: dispatcher is the control whose thread the
    /// window's updates must run on, or null when no window is shown.
    /// </summary>
    public abstract class DispatcherBase : NotifyPropertyChangedModel
    {
        protected Control dispatcher;

        protected DispatcherBase(Control dispatcher)
        {
            this.dispatcher = dispatcher;
        }
    }
}
