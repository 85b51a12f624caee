using System.IO;
using System.Reflection;

namespace DraneZa
{
    public class DraneZaHelper
    {
        public static Stream GetEmbeddedResourceStream(string sectionName, string resourceName)
        {
            // The manifest name is built as "DraneZa.<section>.<resource>"; a resource that is
            // not found yields null rather than an exception.
            string section = "DraneZa." + sectionName + "." + resourceName;
            Assembly asm = Assembly.GetExecutingAssembly();
            return asm.GetManifestResourceStream(section);
        }

        public static string[] GetEmbeddedResourceNames()
        {
            // Lists every manifest resource name in this assembly, handy for checking the names
            // GetEmbeddedResourceStream expects.
            return (Assembly.GetExecutingAssembly()).GetManifestResourceNames();
        }
    }
}
