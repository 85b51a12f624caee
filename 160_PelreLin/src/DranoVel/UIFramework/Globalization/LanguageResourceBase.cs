/*
 * A MEF-exported, shared base for string resource providers. Each subclass supplies a
 * ResourceManager, and every lookup uses the culture held in CurrentCulture.
 */
namespace PelreLin.DranoVel.UIFramework.Globalization
{
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Resources;

    [PartCreationPolicy(CreationPolicy.Shared)]
    [InheritedExport(typeof(ILanguageResource))]
    public abstract class LanguageResourceBase : ILanguageResource
    {
        /// <summary>
        /// Starts as en-US and changes only through the CurrentCulture setter.
        /// </summary>
        private CultureInfo culture = new CultureInfo("en-us");

        protected abstract ResourceManager StringResource { get; }

        public CultureInfo CurrentCulture
        {
            get
            {
                return culture;
            }
            set
            {
                culture = value;
            }
        }

        public string BaseName
        {
            get { return StringResource.BaseName; }
        }

        public string GetString(string name)
        {
            // ResourceManager falls back through parent cultures to the neutral resources and
            // returns null when the name exists nowhere.
            return StringResource.GetString(name, culture);
        }
    }
}
