/*
 * Builds shared default rule restrictions, keeps a device's editability in sync with its
 * information through a weakly held observer, and turns a device's or module slot's overwrite init
 * commands into new init command entries. The static constructor sets DEFAULT_RESTRICTION and
 * ALL_ALLOW_RESTRICTION once per type. The observer detaches itself while it calls
 * OverwriteEditability on the manager, then re-attaches. Both reset methods read each overwrite
 * command in order and apply its value, comment, editability, removability and checked
 * transitions. They append every command they build to the end of the device's InitCommands marked
 * as Create.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary;
using SolsaVel.DescriptionFile.Structure.ObledexECAT;
using Restriction = SolsaVel.DescriptionFile.Structure.ObledexECAT.Restriction;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    /// <summary>
    /// Customized EtherCAT Rule Manager based on XML
    /// </summary>
    public partial class XmlCustomizedEtherCATRuleManager : PropertyObservable, ICustomizedEtherCATRuleManager
    {
        /// <summary>
        /// Returns newStatus and reports whether it differs from oldStatus, e.g. (false, true)
        /// gives true with isChanged true, while (true, true) gives true with isChanged false.
        /// </summary>
        internal static bool UpdateStatus(bool oldStatus, bool newStatus, out bool isChanged)
        {
            isChanged = oldStatus != newStatus;
            return newStatus;
        }

        static XmlCustomizedEtherCATRuleManager()
        {
            var emptyCollection = Enumerable.Empty<string>();
            var dictionary = new Dictionary<string, IEnumerable<ISlaveDevice>>();
            var info = new Info(new List<uint>() { 500, 1000, 2000, 4000 });

            // DEFAULT_RESTRICTION has no allowed entries, zero number limits, a single group named
            // "Undefined" with no sections or subgroups, and excludes undefined devices.
            DEFAULT_RESTRICTION = new Restriction(
                emptyCollection,
                dictionary,
                info,
                new NumberRestriction(
                    0,
                    0,
                    new List<IGroupNumberRestriction>(),
                    new GroupNumberRestriction(
                        "Undefined",
                        0,
                        0,
                        Enumerable.Empty<RangeUtility.Section>(),
                        false,
                        Enumerable.Empty<GroupNumberRestriction>(),
                        new Dictionary<int, string> { { 1033, string.Empty } },
                        Enumerable.Empty<string>()
                    )
                ),
                UndefinedDeviceHandlingMode.Exclude
            );

            // ALL_ALLOW_RESTRICTION uses the same Info list but a NumberRestriction built from
            // true, and includes undefined devices.
            ALL_ALLOW_RESTRICTION = new Restriction(
                Enumerable.Empty<string>(),
                new Dictionary<string, IEnumerable<ISlaveDevice>>(),
                new Info(new List<uint>() { 500, 1000, 2000, 4000 }),
                new NumberRestriction(true),
                UndefinedDeviceHandlingMode.Include
            );
        }

        #region Inner class
        /// <summary>
        /// Calls the manager's OverwriteEditability for a device whenever the device's Information
        /// raises PropertyChanged.
        /// </summary>
        private class DeviceInformationObserver
        {
            /// <summary>
            /// Weak references keep the observer from holding the device or manager alive, but the
            /// subscription on the device's Information holds the observer itself.
            /// </summary>
            private readonly WeakReference<NodeInfo_ECAT_DeviceBase> _weakDevice;
            private readonly WeakReference<ICustomizedEtherCATRuleManager> _weakOverwriteManager;

            public DeviceInformationObserver(ICustomizedEtherCATRuleManager overwriteManager, NodeInfo_ECAT_DeviceBase device)
            {
                this._weakOverwriteManager = new WeakReference<ICustomizedEtherCATRuleManager>(overwriteManager);

                this._weakDevice = new WeakReference<NodeInfo_ECAT_DeviceBase>(device);
                device.Information.PropertyChanged += this.Information_PropertyChanged;
            }

            private void Information_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // If the device has been collected there is nothing to update or detach from.
                if (!this._weakDevice.TryGetTarget(out var device))
                {
                    return;
                }
                // Detaching before the call keeps PropertyChanged events raised by
                // OverwriteEditability from re-entering this handler.
                device.Information.PropertyChanged -= this.Information_PropertyChanged;

                // If the manager has been collected, the handler stays detached and the observer
                // stops listening.
                if (this._weakOverwriteManager.TryGetTarget(out var overwriteManager))
                {
                    try
                    {
                        overwriteManager.OverwriteEditability(device);
                    }
                    finally
                    {
                        // Re-attaching in finally restores the subscription even when
                        // OverwriteEditability throws.
                        device.Information.PropertyChanged += this.Information_PropertyChanged;
                    }
                }
            }

        }
        #endregion

        private void ResetModuleInitCommand(NodeInfo_ECAT_DeviceBase device, IOverwriteInitCmds overwriteIniCmds, IEnumerable<SlotAwareObjectInformation> allObjectionary, uint slotIndex, Slots slotGroup, SlotInfo slotInfo)
        {
            // A slot index with no matching entry in the group leaves the device unchanged.
            var slot = slotGroup.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
            if (slot == null)
            {
                return;
            }

            // Overwrite commands are matched against this module's object dictionary only; the
            // allObjectionary argument is not read here.
            var objectByModule = EsiReader.GetObjectInfoDictionaryByModuleIdent(device.DeviceInfo, slot.Module.Ident);

            // The position from Select is discarded, so commands are handled in list order.
            foreach (var (deltaInitCmd, _) in overwriteIniCmds.InitCmds.Select((cmd, index) => (cmd, index)))
            {
                InitCommand.InitCommand initialCommand = null;
                ObjectBase objBase = null;

                var defaultSlotIndex = slotIndex;

                // The lookup uses the unshifted overwrite index; commands whose index is not in
                // the module dictionary create nothing.
                var objectInfo = objectByModule.FirstOrDefault(x => x.ObjectItem.Index == deltaInitCmd.Index);

                var index = deltaInitCmd.Index;
                if (objectInfo != null)
                {
                    var slotPdoIndexOffset = OffsetUtility.GetSlotPdoIndexOffset(
                        slotIndex,
                        slotGroup.SlotIndexIncrement,
                        slot.SlotIndexIncrement,
                        slotGroup.SlotGroupIndexIncrement,
                        slot.SlotGroupIndexIncrement,
                        objectInfo.DependOnSlot,
                        objectInfo.DependOnSlotGroup);
                    // The stored index is shifted by the slot offset, e.g. an offset of 0x10 turns
                    // 0x1600 into 0x1610.
                    index = deltaInitCmd.Index + slotPdoIndexOffset;

                    // A sub-index of 0 targets the object itself, and any other value looks up the
                    // matching sub-item.
                    if (deltaInitCmd.SubIndex != default)
                    {
                        objBase = objectInfo.ObjectSubItem.FirstOrDefault(
                            x => x.SubIndex == deltaInitCmd.SubIndex
                        );
                    }
                    else
                    {
                        objBase = objectInfo.ObjectItem;
                    }

                    if (objBase != null)
                    {
                        // The slot index passed here is the one the method was called with.
                        initialCommand = device.InitCommandBehavior.CreateInitCommand(index, deltaInitCmd.SubIndex, objBase, defaultSlotIndex);
                    }
                    else
                    {
                        // fuzzy mode
                        initialCommand = device.InitCommandBehavior.CreateInitCommand(index, deltaInitCmd.SubIndex, null, defaultSlotIndex);
                    }

                    // The value is converted using the shifted index, so it matches the index
                    // stored on the command.
                    initialCommand.Value = GetInitialCommnadValueToUIString(device, index, deltaInitCmd.SubIndex, deltaInitCmd.Data.Value);

                    // A comment produced by CreateInitCommand takes precedence, and the overwrite
                    // comment fills it only when that comment is blank.
                    initialCommand.Comment = string.IsNullOrWhiteSpace(initialCommand.Comment) ? deltaInitCmd.Comment : initialCommand.Comment;
                    // Only the User level makes the command editable or removable; any other level
                    // locks it.
                    initialCommand.IsEditable = deltaInitCmd.Writable == ModifiableLevel.User;
                    initialCommand.IsRemovable = deltaInitCmd.Deletable == ModifiableLevel.User;

                    foreach (var item in deltaInitCmd.TransitionList)
                    {
                        // Each listed transition is checked; transitions not listed keep the state
                        // the created command already had.
                        initialCommand.TransitionList.FirstOrDefault(x => x.Transition == item).Checked = true;
                    }

                    // For a default index and sub-index, a new command built from the created one
                    // is appended in place of the created instance; otherwise the created instance
                    // itself is appended.
                    if (!device.InitCommandBehavior.IsDefaultInitCommand(initialCommand.Index, initialCommand.SubIndex))
                    {
                        // Inserting at Count appends at the end of the list.
                        device.InitCommandBehavior.InitCommands.Insert(device.InitCommandBehavior.InitCommands.Count, initialCommand);
                        initialCommand.ModifySymbol = ModifySymbol.Create;
                    }
                    else
                    {
                        initialCommand = new InitCommand.InitCommand(initialCommand);
                        device.InitCommandBehavior.InitCommands.Insert(device.InitCommandBehavior.InitCommands.Count, initialCommand);
                        initialCommand.ModifySymbol = ModifySymbol.Create;
                    }
                }
            }
        }

        private void ResetDeviceCommand(NodeInfo_ECAT_DeviceBase device, IOverwriteInitCmds overwriteIniCmds, IEnumerable<SlotAwareObjectInformation> allObjectionary)
        {
            foreach (var (deltaInitCmd, _) in overwriteIniCmds.InitCmds.Select((cmd, index) => (cmd, index)))
            {
                // The lookup uses the exact index and sub-index with no slot offset.
                InitCommand.InitCommand initialCommand = device.InitCommandBehavior.InitCommands
                    .FirstOrDefault(x => x.Index == deltaInitCmd.Index && x.SubIndex == deltaInitCmd.SubIndex);

                if (initialCommand == null)
                {
                    ObjectBase objBase = null;
                    uint? depenedSlot = default;

                    // 根據 ObjectDictionary 的資訊來自動建立 DIASstudio 的 InitCommand 
                    var objInformation = allObjectionary.FirstOrDefault(x => x.ObjectItem.Index == deltaInitCmd.Index);
                    // Found in the dictionary, the command gets the object's depending slot and
                    // uses the object or sub-item as its template.
                    if (objInformation != null)
                    {
                        // this is a slot-based object
                        depenedSlot = objInformation.DependingSlotIndex;
                        if (deltaInitCmd.SubIndex != default)
                        {
                            objBase = objInformation.ObjectSubItem.FirstOrDefault(
                                x => x.SubIndex == deltaInitCmd.SubIndex
                            );
                        }
                        else
                        {
                            objBase = objInformation.ObjectItem;
                        }
                    }
                    else
                    {
                        // An index missing from the dictionary is skipped unless its Deletable
                        // level is AdditionAllowed.
                        if (deltaInitCmd.Deletable != ModifiableLevel.AdditionAllowed)
                        {
                            continue;
                        }
                        initialCommand = device.InitCommandBehavior.CreateInitCommand(deltaInitCmd.Index, deltaInitCmd.SubIndex, null, depenedSlot);
                    }

                    // A null template means either the index was absent with AdditionAllowed or
                    // the sub-index had no matching sub-item, and both create the command without
                    // a template.
                    if (objBase != null)
                    {
                        // 以 ObjectDictionary 物件be為範本建立 DIASStudio 物件
                        initialCommand = device.InitCommandBehavior.CreateInitCommand(deltaInitCmd.Index, deltaInitCmd.SubIndex, objBase, depenedSlot);
                        // The dictionary object's name is the starting comment and is replaced
                        // below only by a non-blank overwrite comment.
                        initialCommand.Comment = objBase.Name;
                    }
                    else
                    {
                        // Fuzzy 模式
                        initialCommand = device.InitCommandBehavior.CreateInitCommand(deltaInitCmd.Index, deltaInitCmd.SubIndex, null, depenedSlot);
                    }
                }
                else
                {
                    // An existing command is copied and the copy receives the new settings and is
                    // appended, while the existing command stays where it is.
                    initialCommand = new InitCommand.InitCommand(initialCommand);
                }

                // The raw overwrite data is converted for display using the unshifted index and
                // sub-index.
                initialCommand.Value = GetInitialCommnadValueToUIString(device, deltaInitCmd.Index, deltaInitCmd.SubIndex, deltaInitCmd.Data.Value);

                // A non-blank overwrite comment wins, otherwise the current comment is kept, and a
                // blank or whitespace comment becomes empty, e.g. "  " becomes "".
                if (!string.IsNullOrWhiteSpace(deltaInitCmd.Comment))
                {
                    initialCommand.Comment = deltaInitCmd.Comment;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(initialCommand.Comment))
                    {
                        initialCommand.Comment = string.Empty;
                    }
                }

                // Editability and removability are set the same way as in the module path, so only
                // the User level leaves the command open to change.
                initialCommand.IsEditable = deltaInitCmd.Writable == ModifiableLevel.User;
                initialCommand.IsRemovable = deltaInitCmd.Deletable == ModifiableLevel.User;

                foreach (var item in deltaInitCmd.TransitionList)
                {
                    initialCommand.TransitionList.FirstOrDefault(x => x.Transition == item).Checked = true;
                }

                // 因為此處以 Default init command 為範本，而 defualt init command 的 IsRemoveable 永遠為 False，所以無法移除
                // 連 Default Index & SubIndex 都不允許被修改值
                if (device.InitCommandBehavior.IsDefaultInitCommand(initialCommand.Index, initialCommand.SubIndex) == false)
                {
                    // Whichever branch runs, the command goes to the end of the list marked as
                    // Create; for a default index and sub-index a new command built from it is
                    // appended in place of that instance.
                    device.InitCommandBehavior.InitCommands.Insert(device.InitCommandBehavior.InitCommands.Count, initialCommand);
                    initialCommand.ModifySymbol = ModifySymbol.Create;
                }
                else
                {
                    initialCommand = new InitCommand.InitCommand(initialCommand);
                    device.InitCommandBehavior.InitCommands.Insert(device.InitCommandBehavior.InitCommands.Count, initialCommand);
                    initialCommand.ModifySymbol = ModifySymbol.Create;
                }
            }
        }
    }
}
