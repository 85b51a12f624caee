using System;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    /// <summary>
    /// What the hardware configuration keeps of its communication side: the card manager's
    /// (VfdHWCommunicationManager) or the module rack's (VfdHWModuleSettingCommManager); each
    /// answers the scan of its own manager and is disposed with the configuration.
    /// </summary>
    public interface IVfdHWCommManager : IDisposable
    {
    }
}
