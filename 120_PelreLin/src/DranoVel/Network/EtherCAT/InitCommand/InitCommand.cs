// 120's version of 038's InitCommand, on 120's own types.
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.ProjectFile.V0008;

namespace PelreLin.DranoVel.Network.EtherCAT.InitCommand
{
    /// <summary>
    /// A CoE init command of a slave: the object (index, subindex) it writes, its value and data
    /// type, where it came from (ModifySymbol), the slot it depends on and the state transitions
    /// it is sent in (TransitionList, one item per transition, checked when it is sent then).
    /// </summary>
    public class InitCommand : PropertyObservable
    {
        /// <summary>
        /// The data type of a command whose object the slave's dictionary does not hold; its value
        /// is kept as a byte array (InitCommandArray).
        /// </summary>
        public const string UserDefineDataType = "User Define";

        public InitCommand(uint index, uint subIndex, string dataType, string defaultValue, ModifySymbol symbol, uint? dependingSlot)
        {
            Index = index;
            SubIndex = subIndex;
            DataType = dataType;
            DefaultValue = defaultValue;
            Value = defaultValue;
            ModifySymbol = symbol;
            DependingSlot = dependingSlot;
            TransitionList = EnumExtension.GetEnumList<Transition>().Select(x => new TransitionItem(x)).ToList();
        }

        /// <summary>
        /// A copy with its own transition items (checked as in the source).
        /// </summary>
        public InitCommand(InitCommand initCommand)
        {
            Index = initCommand.Index;
            SubIndex = initCommand.SubIndex;
            DataType = initCommand.DataType;
            DefaultValue = initCommand.DefaultValue;
            Value = initCommand.Value;
            ModifySymbol = initCommand.ModifySymbol;
            DependingSlot = initCommand.DependingSlot;
            CompleteAccess = initCommand.CompleteAccess;
            Comment = initCommand.Comment;
            IsEditable = initCommand.IsEditable;
            IsRemovable = initCommand.IsRemovable;
            Direction = initCommand.Direction;
            TransitionList = initCommand.TransitionList.Select(x => new TransitionItem(x.Transition) { Checked = x.Checked }).ToList();
        }

        // The identity that the init command dialogs (098) find a command by.
        public System.Guid Id { get; } = System.Guid.NewGuid();

        public uint Index { get; }

        public uint SubIndex { get; }

        public string DataType { get; }

        public string DefaultValue { get; }

        public string Value { get; set; }

        public ModifySymbol ModifySymbol { get; set; }

        public uint? DependingSlot { get; set; }

        public bool CompleteAccess { get; set; }

        public string Comment { get; set; }

        /// <summary>Whether the user may change the value; the customized rules may forbid it.</summary>
        public bool IsEditable { get; set; } = true;

        /// <summary>Whether the user may remove the command; the customized rules may forbid it.</summary>
        public bool IsRemovable { get; set; } = true;

        /// <summary>
        /// Init commands of the configuration are written to the slave.
        /// </summary>
        public Direction Direction { get; set; } = Direction.Download;

        public IList<TransitionItem> TransitionList { get; }

        /// <summary>
        /// The value as the user sees it.
        /// </summary>
        public virtual string GetDisplayValue()
        {
            return Value;
        }
    }
}
