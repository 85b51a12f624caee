using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions
{
    /// <summary>
    /// Hardware layout of one project: a main rack, an extension rack, the selected rack, and the
    /// edit and rule services.
    /// </summary>
    public interface IModuleSetting
    {
        event Action Event_IOScan;

        /// <summary>
        /// 目前選取的機架
        /// </summary>
        IRack SelectRack { get; set; }

        /// <summary>
        /// 主機架
        /// </summary>
        IRack MainRack { get; }

        /// <summary>
        /// 擴充機架
        /// </summary>
        IRack ExtensionRack { get; }

        /// <summary>
        /// 模組編輯動作介面
        /// </summary>
        IModuleEdit ModuleEdit { get; }

        /// <summary>
        /// 模組檢查規則
        /// </summary>
        ICheckingRule CheckingRule { get; }

        /// <summary>
        /// 目前機架是否連線中
        /// </summary>
        bool IsOnline { get; set; }


        void AppendHWConfigToXML(XElement element);

        void LoadHWConfigFromFile(XElement element);
    }//interface_end
}//namespace_end
