/*
 * Copies an SFC element's incoming connections and graph position into a macro block's data,
 * choosing list or single-connection copying by the source's runtime type.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public partial class SFCParserAlgorithm : IParserBase
    {
        private void MarcoDataCopy(dynamic source, MacroBlockData target)
        {
            // Convergences carry several incoming connections, so their list is appended; any
            // other source needs a single ConnectionIn member.
            if(source is SimultaneousConvergence | source is SelectionConvergence)
            {
                target.ConnectionInList.AddRange(source.ConnectionInList);
            }
            else
            {
                target.ConnectionIn = new ConnectionPointIn(source.ConnectionIn);
            }
            // A new Position is built so the target does not hold the source's position object.
            target.GraphPosition = new Position(source.GraphPosition.X, source.GraphPosition.Y);
        }
    }
}
