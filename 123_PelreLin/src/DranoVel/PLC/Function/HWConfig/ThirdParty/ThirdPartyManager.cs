using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Plc.Product;

namespace PelreLin.DranoVel.Plc.Function.HWConfig.ThirdParty
{
    /// <summary>
    /// Answers the hardware view's "launch external tool" requests (ModuleSettingManager's
    /// LaunchThirdPartyApp): each tool is created once and run on the rack the request names.
    /// Only SCMSoft has a launcher; the other tools are not started.
    /// </summary>
    public class ThirdPartyManager : IDisposable
    {
        private readonly IPlcResource plcResource;
        private readonly HWModuleManager hwModuleManager;
        private readonly ModuleSettingManager moduleSettingManager;
        private readonly Dictionary<ThirdPartyItem, ThirdPartySoftwareBase> tools = new Dictionary<ThirdPartyItem, ThirdPartySoftwareBase>();

        public ThirdPartyManager(IPlcResource resource, HWModuleManager hwModuleManager, ModuleSettingManager moduleSettingManager)
        {
            this.plcResource = resource;
            this.hwModuleManager = hwModuleManager;
            this.moduleSettingManager = moduleSettingManager;
            this.moduleSettingManager.LaunchThirdPartyApp = this.Launch;
        }

        private void Launch(ThirdPartyItem item, IVirtualRack rack, IControllerModuleBase module)
        {
            if (!tools.TryGetValue(item, out ThirdPartySoftwareBase tool))
            {
                if (item != ThirdPartyItem.SCMSoft)
                    return;
                tool = new ScmSoft(plcResource, hwModuleManager, moduleSettingManager, item);
                tools.Add(item, tool);
            }
            if (!tool.IsAppRunning)
                tool.RunSoftwareFlow(rack);
        }

        public void Dispose()
        {
            if (moduleSettingManager.LaunchThirdPartyApp == (Action<ThirdPartyItem, IVirtualRack, IControllerModuleBase>)this.Launch)
                moduleSettingManager.LaunchThirdPartyApp = null;
            tools.Clear();
        }
    }
}
