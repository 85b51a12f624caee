using System.Globalization;
using System.Reflection;
using System.Resources;

namespace OscilloscopeBase.Helper
{
    /// <summary>
    /// Texts of a resource class (one with a static ResourceManager) in the current UI language;
    /// a key that the resources do not hold reads as the key itself.
    /// </summary>
    public class CulturesHelper
    {
        private readonly ResourceManager resourceManager;

        public CulturesHelper(object resources)
        {
            PropertyInfo property = resources.GetType().GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            resourceManager = (ResourceManager)property.GetValue(null, null);
        }

        public string GetString(string key)
        {
            return resourceManager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        }
    }
}
