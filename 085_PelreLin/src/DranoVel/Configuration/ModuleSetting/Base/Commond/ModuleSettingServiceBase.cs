using System.Collections.Generic;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model.Models;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base.Commond
{
    /// <summary>
    /// The service behind a module's work mode setup: the configuration of each work mode, by the
    /// work mode's name.
    /// </summary>
    public abstract class ModuleSettingServiceBase
    {
        public Dictionary<string, ConfigTransModel> WorkModeConfigTrans { get; protected set; } = new Dictionary<string, ConfigTransModel>();
    }
}
