using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Data context of the inline ST editor while it is online: it asks for the monitored values of the editor's
    /// variables, from the value cache (online) or through the command channel (online edit).
    /// </summary>
    public class SimulationPropertyModel
    {
        /// <summary>Raised with true when the values are to be read through the command channel.</summary>
        public event Action<bool> OnReadCacheEvent;

        public void ReadCache()
        {
            OnReadCacheEvent?.Invoke(false);
        }

        public void ReadCacheCommandMode()
        {
            OnReadCacheEvent?.Invoke(true);
        }
    }
}
