/*
 * Groups the enumerations for file actions, file statuses, file types and import modes, with
 * display names for actions and types taken from localized resources.
 */
using System.ComponentModel.DataAnnotations;

namespace FileManager
{
    public class FileManagerEnum
    {
        public enum ActionCode
        {
            /// <summary>
            /// Each Display Name must match a resource key in Properties.Resources, which supplies
            /// the shown text.
            /// </summary>
            [Display(ResourceType = typeof(Properties.Resources), Name = "InstallFile")]
            Install,
            [Display(ResourceType = typeof(Properties.Resources), Name = "UninstallFile")]
            Uninstall,
        }

        /// <summary>
        /// Without explicit values, Error is 0, Warning 1 and Normal 2.
        /// </summary>
        public enum FileStatus
        {
            Error,
            Warning,
            Normal,
        }

        public enum FileType
        {
            [Display(ResourceType = typeof(Properties.Resources), Name = "IODD")]
            IODD,
            [Display(ResourceType = typeof(Properties.Resources), Name = "EDS")]
            EDS,
            [Display(ResourceType = typeof(Properties.Resources), Name = "ESI")]
            ESI,
            [Display(ResourceType = typeof(Properties.Resources), Name = "DDF")]
            DDF,
        }
        
        public enum ImportCode
        {
            /// <summary>
            /// IMPORT_FILES is 0 and IMPORT_FROM_DIR is 1.
            /// </summary>
            IMPORT_FILES,
            IMPORT_FROM_DIR,
        }
    }
}
