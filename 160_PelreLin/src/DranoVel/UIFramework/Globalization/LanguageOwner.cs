/*
 * A selectable bar group item for one culture. It marks itself selected when the language
 * manager's current culture name equals its own, once at construction and again on each
 * LanguageChanged. It never sets IsSelected back to false itself. DisplayName ignores assignments
 * and is derived from the culture. en-US shows its neutral parent's native name, zh-CN and zh-TW
 * show the native name of the zh-Hans or zh-Hant ancestor, and every other culture shows its own
 * native name.
 */
namespace PelreLin.DranoVel.UIFramework.Globalization
{
    using PelreLin.DranoVel.UIFramework.Modules.Bar;

    using System.Globalization;

    public class LanguageOwner : BarGroupItem
    {
        private ILanguageManager languageManager;

        private CultureInfo cultureInfo;

        public CultureInfo CultureInfo
        {
            get
            {
                return cultureInfo;
            }
        }

        public override string DisplayName
        {
            get
            {
                return DisplayLanguageName();
            }

            set
            {
            }
        }

        public LanguageOwner(ILanguageManager manager, CultureInfo cultureInfo, int groupIndex = -1) : base(groupIndex)
        {
            this.languageManager = manager;
            // A normal strong subscription: the manager keeps a reference to this item for as long
            // as it holds the handler.
            languageManager.LanguageChanged += LanguageManager_LanguageChanged;

            this.cultureInfo = cultureInfo;

            // The null check lets items be built before any culture is chosen.
            if ((languageManager.CurrentCulture != null)
                && (languageManager.CurrentCulture.Name == this.cultureInfo.Name))
            {
                IsSelected = true;
            }
        }

        private void LanguageManager_LanguageChanged(object sender, System.EventArgs e)
        {
            // Unlike the constructor, this assumes CurrentCulture is non-null whenever the event
            // fires.
            if (languageManager.CurrentCulture.Name == cultureInfo.Name)
            {
                IsSelected = true;
            }
        }

        private string DisplayLanguageName()
        {
            if (cultureInfo.Name.Equals("en-US"))
            {
                // The parent of en-US is the neutral "en" culture, so the label has no region
                // part.
                return cultureInfo.Parent.NativeName;
            }
            else if (cultureInfo.Name.Equals("zh-CN"))
            {
                return GetNativeName("zh-Hans");
            }
            else if (cultureInfo.Name.Equals("zh-TW"))
            {
                return GetNativeName("zh-Hant");
            }

            return cultureInfo.NativeName;
        }

        private string GetNativeName(string cultureName)
        {
            // Walks a local copy up the Parent chain and leaves the field unchanged.
            CultureInfo cultureInfo = this.cultureInfo;

            string ret = cultureInfo.NativeName;

            while (cultureInfo != null)
            {
                // Stops at the first ancestor whose name matches. For zh-CN the chain reaches
                // zh-Hans, and that culture's native name replaces the default.
                if (cultureInfo.Parent.Name.Equals(cultureName))
                {
                    ret = cultureInfo.Parent.NativeName;
                    cultureInfo = null;
                }
                else
                {
                    cultureInfo = cultureInfo.Parent;
                }
            }

            return ret;
        }
    }
}
