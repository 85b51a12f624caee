/*
 * Wraps one enum value with a language key and an optional suffix, both read through EnumHelper,
 * and exposes a Description that the language manager translates. A weak subscription to the
 * manager's LanguageChanged event re-raises Description, so bound text follows a language switch.
 */
using System;

namespace PelreLin.DranoVel.UIFramework.Helpers
{
    public class EnumToMultiLanguage<T> : Mvvm.NotifyPropertyChangedModel where T : struct
    {
        public string CustomDefine { get; set; } = string.Empty;

        public string Key { get; set; }

        public string Description
        {
            get
            {
                // Without a language manager, or when it returns null or empty, the raw key is
                // shown; CustomDefine is appended either way, e.g. text "Speed" plus suffix
                // "(km/h)" gives "Speed(km/h)".
                string description = Key;
                if (UIFrameworkManager.LanguageManager != null)
                {
                    description = UIFrameworkManager.LanguageManager.GetString(Key);
                    if (string.IsNullOrEmpty(description))
                    {
                        description = Key;
                    }
                }

                if (!string.IsNullOrEmpty(CustomDefine))
                {
                    description += CustomDefine;
                }

                return description;
            }
        }
        public T Value { get; set; }

        public EnumToMultiLanguage(T type)
        {
            // For a struct T that is not an enum, nothing is set: Key stays null and no handler is
            // registered.
            if (typeof(T).IsEnum)
            {
                UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<EventArgs>(
                    UIFrameworkManager.LanguageManager,
                    "LanguageChanged",
                    LangManager_LanguageChanged);

                Value = type;

                Key = EnumHelper.GetKey(Enum.Parse(typeof(T), Value.ToString()) as Enum);
                CustomDefine = EnumHelper.GetCustomDefine(Enum.Parse(typeof(T), Value.ToString()) as Enum);
            }
        }

        private void LangManager_LanguageChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("Description");
        }
    }
}
