using PelreLin.DIAStudio.IntelliSense.VariableTrie;
using PelreLin.DIAStudio.Plc.Product;
using PelreLin.DIAStudio.Product.Monitor;
using PelreLin.DIAStudio.Plc.UI.Option.Project;

namespace PelreLin.DIAStudio.Plc.Function.Programming
{
    /// <summary>
    /// Function of Plc TrieDemo
    /// </summary>
    public class PlcTrieDemoFunction : PlcNodeBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="resource"></param>
        public PlcTrieDemoFunction(IPlcResource resource)
            : base (resource)
        {
           
        }

        /// <summary>
        /// Set by the caller after construction and may be null until then.
        /// </summary>
        public TrieDemoFunction TrieDemoFunction { get; set; }
    }
}
