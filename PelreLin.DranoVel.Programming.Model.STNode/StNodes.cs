using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model.STNode
{
    /// <summary>
    /// A resource of the simulated project that is an attribute or an instance.
    /// </summary>
    public class AttributeOrInstance : Variable
    {
        public AttributeOrInstance(string name, BaseType dataType, VarScope variableClass)
            : base(name, dataType, variableClass)
        {
        }
    }

    /// <summary>
    /// A resource of the simulated project that is an in-out variable of a node.
    /// </summary>
    public class NodeVarInOut : Variable
    {
        public NodeVarInOut(string name, BaseType dataType, VarScope variableClass)
            : base(name, dataType, variableClass)
        {
        }
    }

    /// <summary>
    /// A special variable of the ST language (a system resource).
    /// </summary>
    public class StVarSpecial : Variable
    {
        public StVarSpecial(string name, BaseType dataType, VarScope variableClass)
            : base(name, dataType, variableClass)
        {
        }
    }
}
