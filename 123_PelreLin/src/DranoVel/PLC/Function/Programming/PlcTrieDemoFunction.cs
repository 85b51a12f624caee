/*
 * Carries a TrieDemoFunction as a PLC node. The constructor only passes the PLC resource to
 * PlcNodeBase.
 */
using PelreLin.DranoVel.IntelliSense.VariableTrie;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Plc.Function;

namespace PelreLin.DranoVel.Plc.Function.Programming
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
        /// Stays null until a caller assigns it.
        /// </summary>
        public TrieDemoFunction TrieDemoFunction { get; set; }
    }
}
