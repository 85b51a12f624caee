/*
 * Manages a device's init commands as an observable collection. Commands are created from an
 * object entry with index and subindex, or loaded from project data with a symbol, transitions,
 * value and comment, and they can be removed or reset to their defaults. Default values and
 * default status are looked up by index and subindex, and Clone copies the behavior onto another
 * device.
 */
using System.Collections.Generic;

using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.EtherCAT.Pdo;
using SolsaVel.ProjectFile.V0008;
using ModifySymbol = SolsaVel.ProjectFile.V0008.ModifySymbol;

namespace SolsaVel.Network.EtherCAT.InitCommand
{
    public interface IInitCommandBehavior
    {
        ObservableCollectionEx<InitCommand> InitCommands { get; }

        bool IsEditable { get; }

        void SetAllCommandToDefault();

        void RemoveInitCommand(InitCommand initCommand);

        string GetDefaultInitCommandValue(uint index, uint subIndex);

        bool IsDefaultInitCommand(uint index, uint subIndex);

        InitCommand CreateInitCommand(uint index, uint subIndex, ObjectBase objectBase, uint? dependingSlot);

        MyResult CreateInitCmdImplementLoad(ModifySymbol symbol, bool completeAccess, IList<Transition> checkedTransitionList, uint index, uint subIndex, string data, string comment, uint? dependingSlot);

        InitCommandBehavior Clone(NodeInfo_ECAT_DeviceBase device);
    }
}
