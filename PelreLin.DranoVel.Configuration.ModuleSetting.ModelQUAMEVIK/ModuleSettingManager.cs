using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK
{
    /// <summary>
    /// The hardware configuration of one controller: its main and extension rack, the checking
    /// rule that every insertion into them passes, the module edit actions and the file format.
    /// </summary>
    public class ModuleSettingManager : IModuleSetting
    {
        private readonly RackManager rackManager;
        private readonly ModuleInfoFileFormat moduleInfoFileFormat;

        public event Action Event_IOScan;

        public ModuleSettingManager(HWInfo hwInfo)
        {
            rackManager = new RackManager(hwInfo);
            rackManager.SelectRack = rackManager.MainRack;
            CheckingRule = new CheckingRule(this);
            ModuleEdit = new ModuleEdit();
            moduleInfoFileFormat = new ModuleInfoFileFormat(rackManager);
        }

        public IRack SelectRack
        {
            get => rackManager.SelectRack;
            set => rackManager.SelectRack = value;
        }

        public IRack MainRack => rackManager.MainRack;

        public IRack ExtensionRack => rackManager.ExtensionRack;

        public IModuleEdit ModuleEdit { get; }

        public ICheckingRule CheckingRule { get; }

        public bool IsOnline
        {
            get => rackManager.IsOnline;
            set => rackManager.IsOnline = value;
        }

        /// <summary>
        /// The configuration can be downloaded only while offline.
        /// </summary>
        public bool CanDownloadCommadExecute() => !IsOnline;

        public void AppendHWConfigToXML(XElement element) => moduleInfoFileFormat.AppendXml(element);

        public void LoadHWConfigFromFile(XElement element) => moduleInfoFileFormat.ParserXml(element);
    }
}
