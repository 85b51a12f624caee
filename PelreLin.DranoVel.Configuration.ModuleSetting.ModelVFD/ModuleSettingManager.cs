using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD
{
    /// <summary>
    /// The hardware configuration of a drive: its rack, the checking rule of the rack and the
    /// scan that reads the modules from the drive (the handler of Event_Scan does the reading).
    /// </summary>
    public class ModuleSettingManager : IModuleSetting
    {
        private readonly IDeviceDescription mainDeviceDdf;
        private readonly RackManager rackManager;

        public ModuleSettingManager(IDeviceDescription mainDeviceDdf)
        {
            this.mainDeviceDdf = mainDeviceDdf;
            rackManager = new RackManager(mainDeviceDdf);
            CheckingRule = new CheckingRule(this);
        }

        public IRack SelectRack
        {
            get => rackManager.SelectRack;
            set => rackManager.SelectRack = value;
        }

        public IRack MainRack => rackManager.MainRack;

        public ICheckingRule CheckingRule { get; }

        public bool IsOnline
        {
            get => rackManager.IsOnline;
            set => rackManager.IsOnline = value;
        }

        public IEnumerable<IAxis> AllAxes => MainRack.ModuleList.Where(module => module.AxisList != null).SelectMany(module => module.AxisList);

        public Action Event_Scan { get; set; }

        public Action<IEnumerable<IModule>> Event_UpdatedModuleAxes { get; set; }

        /// <summary>
        /// Starts a scan of the modules of the drive.
        /// </summary>
        public void IOScan()
        {
            Event_Scan?.Invoke();
        }

        /// <summary>
        /// Empties the rack down to the drive for the modules that the scan reads, and reports the
        /// modules whose axes that changes.
        /// </summary>
        public bool ReadModuleSettingFromCommunicationIOScan()
        {
            MainRack.ResetRackModules(mainDeviceDdf);
            Event_UpdatedModuleAxes?.Invoke(MainRack.ModuleList.Where(module => module.AxisAmount > 0).ToList());
            return true;
        }

        public void OpenParameterView(IModule module)
        {
            module?.OpenParameterView?.Invoke();
        }

        public void OpenFunctionCardView(IModule module)
        {
            module?.OpenCardSettingView?.Invoke();
        }

        public void AppendHWConfigToXML(XElement element)
        {
            MainRack.SaveXml(element);
        }

        public void LoadHWConfigFromFile(XElement element)
        {
            MainRack.LoadXml(element);
        }

        public void Dispose()
        {
            (MainRack as IDisposable)?.Dispose();
        }
    }
}
