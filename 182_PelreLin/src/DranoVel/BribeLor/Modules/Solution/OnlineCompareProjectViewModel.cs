/*
 * A document panel with a fixed resource key whose tooltip is copied from its display name
 * whenever the language manager raises LanguageChanged.
 */
using System;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    class OnlineCompareProjectViewModel : DocumentPanelViewModel
    {
        public OnlineCompareProjectViewModel()
            : base()
        {
            this.Key = "COM_MENU_ONLINE_COMPARISON";
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageChanged;
        }
        public void LanguageChanged(object sender, EventArgs e)
        {
            ToolTip = DisplayName;
        }
    }
}
