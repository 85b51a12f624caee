using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.TextEditor.Function
{
    /// <summary>
    /// What the DUT text editors' functions (StructVmFunc, UnionVmFunc) share: the DUT being
    /// edited, the project's managers its completion lists come from, and the hint texts.
    /// </summary>
    public abstract class DutVmFuncBase
    {
        /// <summary>Put after an array variable's name in hints, as the IntelliSense lists do.</summary>
        protected const string ArrayVarNameExtension = "[...]";

        protected DataType dut;

        protected ProgrammingProject programmingProject;

        protected ProgrammingLibraryManager libraryManager;

        protected DutManager dutManager;

        protected KeyWordManager keyWordManager;

        /// <summary>Whether the completion list offers namespaces (set by DutTextViewModel).</summary>
        public bool CanShowNamespaceIntelliSense { get; set; }

        /// <summary>The hint of a DUT definition, "[DUT] name"; empty for none.</summary>
        protected string GetDutDefDescription(DataType dataType)
        {
            return dataType != null ? "[DUT] " + dataType.Name : string.Empty;
        }
    }
}
