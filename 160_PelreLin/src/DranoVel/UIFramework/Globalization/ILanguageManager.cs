/*
 * Defines the IKeyword contract (key, resource name, custom suffix) and LanguageKeyAttribute,
 * which resolves its Description once, when the attribute is constructed, through
 * UIFrameworkManager.LanguageManager. Description is the translated text plus the suffix, falls
 * back to key plus suffix, and stays null when no manager exists yet.
 */
namespace PelreLin.DranoVel.UIFramework.Globalization
{
    using PelreLin.DranoVel.UIFramework.Modules;

    using System;

    public interface IKeyword
    {
        string CustomDefine { get; set; }

        string Key { get; set; }

        string ResourceName { get; set; }
    }

    public class LanguageKeyAttribute : Attribute
    {
        public string CustomDefine { get; }

        public string Description { get; }

        public string Key { get; }

        public LanguageKeyAttribute(string key) : this(key, string.Empty)
        {
        }

        public LanguageKeyAttribute(string key, string customDefine)
        {
            Key = key;
            CustomDefine = customDefine;

            // Description is computed only here, so an existing attribute instance keeps the text
            // of the language that was active when it was built.
            var res = UIFrameworkManager.LanguageManager;
            if (res == null)
            {
                return;
            }

            // If the lookup gives null or empty and customDefine is non-empty, d is just the
            // suffix, so the key fallback below is not taken.
            var d = res.GetString(key) + customDefine;
            Description = string.IsNullOrEmpty(d) ? key + customDefine : d;
        }

        public override string ToString()
        {
            // Returns null when the manager was null at construction.
            return Description;
        }
    }
}
