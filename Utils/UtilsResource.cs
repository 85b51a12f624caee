using System.Globalization;
using System.Resources;

namespace Utils
{
    /// <summary>
    /// The shared texts of the tools (UtilsResource.resx), in the current UI culture.
    /// </summary>
    public static class UtilsResource
    {
        private static readonly ResourceManager _resourceManager = new ResourceManager("Utils.UtilsResource", typeof(UtilsResource).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string Warning => _resourceManager.GetString("Warning", Culture);

        public static string OutOfRange => _resourceManager.GetString("OutOfRange", Culture);
    }
}
