using System;
using System.Collections.Generic;
using System.Globalization;

namespace PelreLin.DranoVel.UIFramework.Globalization
{
    /// <summary>The application's languages: the current culture, switching it, and the strings of each key.</summary>
    public interface ILanguageManager
    {
        CultureInfo CurrentCulture { get; }

        List<CultureInfo> SupportedCultures { get; set; }

        string CurrentDecimalSeparator { get; }

        event EventHandler LanguageChangedRaiseEventStart;

        event EventHandler LanguageChanged;

        event EventHandler LanguageChangedRaiseEventFinish;

        void ChangeLanguage(string language, bool ischangeThreadUICulture = true);

        string GetString(string name);

        string GetString(string name, string baseName);

        /// <summary>Marks the LanguageChanged handlers subscribed so far as not belonging to a project.</summary>
        void KeepNonPrjLanguageChangedEvent();
    }
}
