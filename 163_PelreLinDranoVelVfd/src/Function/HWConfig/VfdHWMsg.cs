/*
 * Wraps UI framework services for hardware configuration: message boxes, error-list entries and
 * error logging. The constructor caches the error-list manager and a translated caption, so an
 * instance reflects the framework state at the time it was built. Logging is static and needs no
 * instance.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Windows;
using DP = PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using Debug = System.Diagnostics.Debug;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    /// <summary>
    /// Collection of helpful UI Framework message services
    /// </summary>
    public class VfdHWMsg
    {
        public VfdHWMsg()
        {
            // Read once here; later ShowLayout calls use this cached instance.
            ErrorListManager = UIFrameworkManager.ErrorListManager;
            initStr();
        }

        /// <summary>
        /// Initialize string translation
        /// </summary>
        private void initStr()
        {
            // Translated only at construction, so a later language change shows up only if the
            // internal setter is called again.
            STR_HWCONFIG = UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig");
        }

        /// <summary>
        /// Translated hardware configuration string
        /// </summary>
        public string STR_HWCONFIG
        {
            get;
            internal set;
        }

        /// <summary>
        /// The error list manager using for operating of the ErrorList Service.
        /// </summary>
        private IErrorListManager ErrorListManager { get; set; }

        public void MessageBox(string msg)
        {
            DP.MessageBoxService.Show(msg);
        }

        public void MessageBox(string messageBoxText, string caption, MessageBoxImage image)
        {
            DP.MessageBoxService.Show(messageBoxText, caption, image);
        }
        public void MessageToErrorList(ErrorListItemType itemType, string description, string program, string position = "")
        {
            // Each entry goes to the build-output list; position defaults to an empty string.
            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.BuildOutput, itemType, description, program, position, null);
            ErrorListManager.ShowLayout();
        }

        public static void WriteToLog(string errorMessage, Exception ex = null)
        {
            // Tags each log line, e.g. "timeout" becomes "HWConfig:timeout".
            errorMessage = "HWConfig:" + errorMessage;

            // The exception overload is used only when an exception is supplied.
            if (ex == null)
            {
                PelreLin.DranoVel.IO.LogService.Error(errorMessage);
            }
            else
            {
                PelreLin.DranoVel.IO.LogService.Error(errorMessage, ex);
            }
        }
    }
}
