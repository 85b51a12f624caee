/*
 * Contract for managing a device's init commands. It covers the observable command list and its
 * editability, defaults looked up by index and subindex, and creating or removing commands. It
 * also covers loading a command with its transitions, complete-access flag and comment, cloning
 * for another device, a consistency check, and access to the ESI defaults and per-module default
 * copies.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT.InitCommand
{
    public interface IInitCommandBehavior
    {
        ObservableCollectionEx<PelreLin.DranoVel.Network.EtherCAT.InitCommand.InitCommand> InitCommands { get; }

        bool IsEditable { get; }

        void SetAllCommandToDefault();

        void RemoveInitCommand(PelreLin.DranoVel.Network.EtherCAT.InitCommand.InitCommand initCommand);

        string GetDefaultInitCommandValue(uint index, uint subIndex);

        /// <summary>
        /// Index and subindex together identify which command is meant.
        /// </summary>
        bool IsDefaultInitCommand(uint index, uint subIndex);

        /// <summary>
        /// dependingSlot is nullable, so a command can be created with or without a slot value.
        /// </summary>
        PelreLin.DranoVel.Network.EtherCAT.InitCommand.InitCommand CreateInitCommand(uint index, uint subIndex,
            ObjectBase objectBase, uint? dependingSlot);

        MyResult CreateInitCmdImplementLoad(ModifySymbol symbol, bool completeAccess,
            IList<Transition> checkedTransitionList, uint index, uint subIndex, string data, string comment,
            uint? dependingSlot);

        InitCommandBehavior Clone(NodeInfo_ECAT_DeviceBase device);

        /// <summary>
        /// 檢查從站初始化命令目前是否有不一致情況
        /// </summary>
        /// <returns></returns>
        bool CheckOriginInitCmdConsistensy();

        Collection<PelreLin.DranoVel.Network.EtherCAT.InitCommand.InitCommand> GetEsiDefaultInitCommands();

        /// <summary>
        /// Returns a dictionary keyed by uint, with one sequence of commands for each key.
        /// </summary>
        IDictionary<uint, IEnumerable<PelreLin.DranoVel.Network.EtherCAT.InitCommand.InitCommand>>
            GetModuleDefaultInitCommandCopy();
    }
}
