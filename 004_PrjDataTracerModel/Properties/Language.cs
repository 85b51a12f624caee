using System.Resources;

namespace Prj_DataTracer.Properties
{
    /// <summary>
    /// The texts of the data tracer, by message key (Language.resx).
    /// </summary>
    public class Language
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("Prj_DataTracer.Properties.Language", typeof(Language).Assembly);

        public static ResourceManager ResourceManager
        {
            get { return resourceManager; }
        }
    }
}
