/*
 * Describes one module init command. The constructor creates an empty transition list, an index,
 * and data holding an empty byte array. CompleteAccess stays null until set, and SubIndex defaults
 * to 0. Transition is the type imported from the project file namespace.
 */
#region Using Directives

using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.ProjectFile.V0008;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ModuleInitCmdInfo : IModuleInitCmdInfo
    {
        public ModuleInitCmdInfo()
        {
            TransitionList = new List<Transition>();
            Index = new IndexType();
            Data = new InitCmdData();
        }
        #region IModuleInitCmdInfo member

        public bool? CompleteAccess { get; set; }

        public IReadOnlyList<Transition> TransitionList { get; set; }

        public IIndexInfo Index { get; set; }

        public uint SubIndex { get; set; }

        public IInitCmdData Data { get; set; }

        public string Comment { get; set; }
        #endregion IModuleInitCmdInfo member
    }
}
