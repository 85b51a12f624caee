/*
 * Holds an output-side block variable with no state of its own. Copying and XML output come
 * entirely from BlockVariable, including its virtual AppendXml. DeepCopy returns a new instance
 * through the copy constructor.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.Element
{
    public class BlockOutVariable : BlockVariable
    {
        public BlockOutVariable(string formalParameter) :base(formalParameter) { }

        public BlockOutVariable(BlockOutVariable copy) :base(copy)
        {
        }

        public BlockOutVariable DeepCopy()
        {
            return new BlockOutVariable(this);
        }
    }
}
