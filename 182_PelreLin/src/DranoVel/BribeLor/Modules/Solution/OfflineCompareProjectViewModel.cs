/*
 * A document panel with a fixed resource key whose tooltip is set to its display name each time
 * the language manager reports a language change.
 */
using System;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    class OfflineCompareProjectViewModel : DocumentPanelViewModel
    {
        public OfflineCompareProjectViewModel()
            : base()
        {
            this.Key = "BOP_MENU_OFFLINE_COMPARISON";
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageChanged;
        }
        private void LanguageChanged(object sender, EventArgs e)
        {
            ToolTip = DisplayName;
        }
    }
}
