using System.Resources;

namespace OscilloscopeBase.Properties
{
    /// <summary>
    /// The texts of OscilloscopeBase, by message key (LangResources.resx).
    /// </summary>
    public class LangResources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("OscilloscopeBase.Properties.LangResources", typeof(LangResources).Assembly);

        public static ResourceManager ResourceManager
        {
            get { return resourceManager; }
        }
    }
}
