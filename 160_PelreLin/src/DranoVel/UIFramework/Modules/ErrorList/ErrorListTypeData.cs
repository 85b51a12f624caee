/*
 * Pairs an ErrorListType with a text key from EnumHelper.GetKey and exposes a localized
 * Description, re-raised on each language change so type selectors show current text.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Text;

namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    public class ErrorListTypeData : NotifyPropertyChangedModel
    {
        public string Key { get; set; }
        public string Description
        {
            get
            {
                // Falls back to Key when there is no language manager or the lookup returns null
                // or empty.
                string result = Key;
                if (UIFrameworkManager.LanguageManager != null)
                {
                    result = UIFrameworkManager.LanguageManager.GetString(Key);
                    if (string.IsNullOrEmpty(result))
                    {
                        result = Key;
                    }
                }
                return result;
            }
        }
        public ErrorListType Value { get; set; }

        public ErrorListTypeData(ErrorListType type)
        {
            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<EventArgs>(UIFrameworkManager.LanguageManager, "LanguageChanged", LangManager_LanguageChanged);
            this.Value = type;
            Key = Helpers.EnumHelper.GetKey(this.Value);
        }

        /// <summary>
        /// Description has no backing value, so notifying is enough for bindings to re-read the
        /// translation.
        /// </summary>
        private void LangManager_LanguageChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Description);
        }
    }
}
