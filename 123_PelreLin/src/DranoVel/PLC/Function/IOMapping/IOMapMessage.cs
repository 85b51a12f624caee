using System;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Plc.Function.IOMapping
{
    /// <summary>
    /// Error list entries and log lines of the I/O mappings (the same class as 117's; neither part
    /// references the other, so each keeps its own).
    /// </summary>
    public class IOMapMessage
    {
        public IOMapMessage()
        {
        }

        /// <summary>
        /// The module label shown in the error list depends on the mapping type; types other than
        /// EtherCAT get the general IOMapping label.
        /// </summary>
        public void AddErrorListItem(ErrorListItemType errorType, string description, string position, IOMappingType ioMappingType)
        {
            string module = null;
            switch (ioMappingType)
            {
                case IOMappingType.EtherCAT:
                    module = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_ETHERCAT_IOMAPPING");
                    break;
                default:
                    module = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_IOMAPPING");
                    break;
            }
            // Entries go to the compile error list, and its pane is shown each time so the user
            // sees the new item.
            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Compiler, errorType, description, module, position, string.Empty);
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Compiler);
        }

        /// <summary>
        /// Thin wrappers around LogService so mapping code logs through one place.
        /// </summary>
        public void WriteErrorLog(object message, Exception ex)
        {
            LogService.Error(message, ex);
        }

        public void WriteInfoLog(object message)
        {
            LogService.Info(message);
        }
    }
}
