using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Simulation;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DIAStudio.Tag.Simulation
{
    /// <summary>
    /// Image tag for simulation variable
    /// </summary>
    public class TwinVariable : Variable, ITwinTag, ITag
    {
        /// <summary>
        /// Device type
        /// </summary>
        public string DeviceType { get; set; }
        /// <summary>
        /// Function code
        /// </summary>
        public string FunctionCode { get; set; }
        /// <summary>
        /// Passes name, data type and scope to the base Variable. DeviceType and FunctionCode stay
        /// null until they are set.
        /// </summary>
        public TwinVariable(string name, BaseType dataType, VarScope variableClass) : base
            (name, dataType, variableClass)
        { }
    }
}
