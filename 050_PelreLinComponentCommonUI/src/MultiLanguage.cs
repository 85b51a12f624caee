using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI
{
    /// <summary>
    /// Switches the language of WinForms pages hosted in the WPF shell.
    /// </summary>
    public static class MultiLanguage
    {
        /// <summary>
        /// The culture name of a Windows language ID (1033 gives "en-US"); English when the ID is unknown (added for 117).
        /// </summary>
        public static string GetLanguageStr(uint languageSysID)
        {
            try
            {
                return new CultureInfo((int)languageSysID).Name;
            }
            catch (CultureNotFoundException)
            {
                return "en-US";
            }
        }

        /// <summary>
        /// Applies the page's localized resources of the culture to the control and to each of its
        /// children (by name), and the same to each child page.
        /// </summary>
        public static void Change(Control control, CultureInfo culture)
        {
            if (control == null)
                return;
            var resources = new ComponentResourceManager(control.GetType());
            resources.ApplyResources(control, "$this", culture);
            Apply(resources, control, culture);
        }

        /// <summary>
        /// The WinForms editors take their texts in the language the application chose for new
        /// threads (its UI language), as the WPF shell does.
        /// </summary>
        public static void EnableWinformEditorLocalization()
        {
            if (CultureInfo.DefaultThreadCurrentUICulture != null)
                Thread.CurrentThread.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture;
        }

        private static void Apply(ComponentResourceManager resources, Control parent, CultureInfo culture)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is System.Windows.Forms.UserControl)
                {
                    Change(child, culture);
                    continue;
                }
                if (!string.IsNullOrEmpty(child.Name))
                    resources.ApplyResources(child, child.Name, culture);
                Apply(resources, child, culture);
            }
        }
    }
}
