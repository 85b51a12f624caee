/*
 * Gives hardware-configuration code one place to report problems: it shows modal message boxes,
 * adds entries to the Compiler error list and brings that list forward, and writes error lines to
 * the log with a fixed prefix. An instance captures the framework's error list manager and loads a
 * localized hardware configuration string when it is built, so the framework managers must be
 * ready before construction. MessageBoxAndErrorList first updates the error list and then shows a
 * message box, choosing its caption and icon from the item type. WriteToLog is static and needs no
 * instance.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;

using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class HWMsg
    {
        #region HW Configuration String Resource

        /// <summary>
        /// Localized text fetched once in the constructor; only code in this assembly can replace
        /// it.
        /// </summary>
        public String STR_HWCONFIG { get; internal set; }

        #endregion

        #region Default Constructor

        private IErrorListManager ErrorListManager { get; set; }

        public HWMsg()
        {
            // Captured once, so later calls use the manager that existed at construction time.
            ErrorListManager = UIFrameworkManager.ErrorListManager;
            initStr();
        }

        #endregion

        #region Interface

        /// <summary>
        /// Loads the HW Configuration string from the language resources.
        /// </summary>
        private void initStr()
        {
            STR_HWCONFIG = UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig");
        }

        public void MessageBox(string msg)
        {
            UIFramework.Modules.MessageBox.MessageBoxService.Show(msg);
        }

        public void MessageBox(string messageBoxText, string caption, MessageBoxImage image)
        {
            UIFramework.Modules.MessageBox.MessageBoxService.Show(messageBoxText, caption, image);
        }

        /// <summary>
        /// Adds the item to the Compiler error list and then brings that list's layout forward so
        /// the user sees it.
        /// </summary>
        public void MessageToErrorList(ErrorListItemType itemType, string description, string program, string position = "")
        {
            this.ErrorListManager.AddItem(ErrorListType.Compiler, itemType, description, program, position, string.Empty);
            this.ErrorListManager.ShowLayout(ErrorListType.Compiler);
        }

        public void MessageBoxAndErrorList(ErrorListItemType itemType, string description, string program, string position = "")
        {
            // The error list is updated before the message box opens, so the entry is already
            // listed while the dialog is shown.
            MessageToErrorList(itemType, description, program, position);

            MessageBoxImage image = MessageBoxImage.None;
            string caption        = "";

            if (itemType == ErrorListItemType.Warning)
            {
                image   = MessageBoxImage.Exclamation;
                caption = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
            }
            else if (itemType == ErrorListItemType.Information)
            {
                image   = MessageBoxImage.Information;
                caption = UIFrameworkManager.LanguageManager.GetString("EPT_INFO");
            }
            else if (itemType == ErrorListItemType.Error)
            {
                image   = MessageBoxImage.Error;
                caption = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError");
            }
            else
            {
                // Any other item type gets the same icon and caption as Information.
                image   = MessageBoxImage.Information;
                caption = UIFrameworkManager.LanguageManager.GetString("EPT_INFO");
            }

            MessageBox(description, caption, image);
        }

        public static void WriteToLog(string errorMessage, Exception ex = null)
        {
            // Every logged line gets this prefix, e.g. "Bad slot" becomes "HWConfig:Bad slot".
            errorMessage             = "HWConfig:" + errorMessage;

            if (ex == null)
            {
                LogService.Error(errorMessage);
            }
            else
            {
                LogService.Error(errorMessage, ex);
            }
        }

        #endregion
    }
}
