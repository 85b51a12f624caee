/*
 * Describes one init command: the Index and SubIndex it targets, the Transition values it belongs
 * to, its data and a comment. TransitionList and Data are created in the constructor, so neither
 * is null until a caller replaces it.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DeviceInitCmdInfo : IDeviceInitCmdInfo
    {
        public DeviceInitCmdInfo()
        {
            TransitionList = new List<Transition>();
            Data = new InitCmdData();
        }

        public bool? CompleteAccess { get; set; }
        public bool? OverwrittenByModule { get; set; }
        public IReadOnlyList<Transition> TransitionList { get; set; }
        public uint Index { get; set; }
        public uint SubIndex { get; set; }
        public IInitCmdData Data { get; set; }
        public string Comment { get; set; }
    }
}
