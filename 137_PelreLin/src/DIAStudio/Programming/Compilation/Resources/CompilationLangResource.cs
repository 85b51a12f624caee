/*
 * Gives the shared language-resource base a ResourceManager over the "Language" resources in this
 * class's namespace and assembly.
 */
using System.Resources;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DIAStudio.Programming.Compilation.Resources
{
    public class CompilationLangResource : LanguageResourceBase
    {
        private ResourceManager stringResource;

        protected override ResourceManager StringResource
        {
            get { return stringResource; }
        }

        private CompilationLangResource()
        {
            // The constructor is private, so only code inside this class can create an instance.
            this.stringResource = new ResourceManager(typeof(CompilationLangResource).Namespace + ".Language", typeof(CompilationLangResource).Assembly);
        }
    }
}
