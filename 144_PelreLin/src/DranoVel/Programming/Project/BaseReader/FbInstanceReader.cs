/*
 * Copies address attributes from variable elements anywhere under an instance node onto the
 * variables with the same name in a function block instance's local variable worksheet. Variables
 * with no address, or with no match by name, are left unchanged.
 */
using System;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class FbInstanceReader
    {
        public FbInstanceReader()
        {
        }

        public void ReadFbInstance(XElement instanceNode, FbInstance fbInstance)
        {
            var localVariables = instanceNode.Descendants(PLCopenXMLTag.Variable);
            foreach (var loaclVar in localVariables)
            {
                var name = loaclVar.Attribute(PLCopenXMLTag.Name).Value;
                if (loaclVar.Attribute(PLCopenXMLTag.Address) != null)
                {
                    var address = loaclVar.Attribute(PLCopenXMLTag.Address).Value;
                    Variable var;
                    // A failed lookup leaves var null, so the address is dropped and no new
                    // variable is created.
                    fbInstance.LocalVarWorkSheet.TryGetVariableByName(name, out var);
                    if (var != null) var.Address = address;
                }
            }
        }
    }
}
