/*
 * Checks whether an EtherCAT slave's current init command list still matches what a customized XML
 * rule set and the device's ESI description would produce. Every comparison walks the ordered
 * command list from its head and consumes each command it matches, so command order matters as
 * much as index and subindex. Slot-based modules shift each object index by an offset from
 * OffsetUtility before comparing. Commands match only if index, subindex, value text,
 * complete-access flag and the set of checked transitions agree, and the first mismatch ends the
 * check with false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using System.Security.Cryptography;
using System.Security.Policy;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Common.Interface;
using System.Collections;
using System.Data;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public partial class XmlCustomizedEtherCATRuleManager : PropertyObservable, ICustomizedEtherCATRuleManager
    {
       
        /// <summary>
        /// Sets resultOverwrite to true only if the user-deletable overwrite rules match the head
        /// of initCmds in order, and the non-deletable but user-writable rules match the commands
        /// carried over from that pass.
        /// </summary>
        private static void CompareInitCmdsNonReadonly(NodeInfo_ECAT_DeviceBase slave, IEnumerable<InitCommand.InitCommand> initCmds, IEnumerable<IDeviceOverwriteInitCmdInfo> cmdToOverwrite, uint? slotIndex, Slots slotGroup, SlotInfo slotInfo, out bool resultOverwrite)
        {
            // Starts optimistic: with no user-deletable rules and no carried-over commands, the
            // result stays true.
            resultOverwrite = true;

            // Copies initCmds so that removing matched heads does not change the caller's
            // sequence.
            List<InitCommand.InitCommand> unprocessedInitCmds = initCmds.ToList();

            // Splits rules by Deletable: groups[true] holds rules the user may delete,
            // groups[false] the rest. A missing key yields an empty sequence, so either loop can
            // run zero times.
            var groups = cmdToOverwrite.ToLookup(x => x.Deletable == ModifiableLevel.User);

            List<InitCommand.InitCommand> remainingInitCmds = new List<InitCommand.InitCommand>();

            // Rules are matched in sequence against the list head, so a rule that is present but
            // out of order counts as a mismatch.
            foreach (var overwriteInitCmd in groups[true])
            {
                // More deletable rules than commands means an expected command is gone.
                if (!unprocessedInitCmds.Any())
                {
                    resultOverwrite = false;
                    break;
                }

                uint slotOffset = 0;

                // Slot offsets apply only when both a slot index and slot info are given;
                // otherwise indexes are compared as they stand.
                if (slotIndex.HasValue && slotInfo != null)
                {
                    // Looks up the module's object entry with the rule's unshifted index to learn
                    // whether the object depends on slot or slot group.
                    var objInfo = EsiReader.GetObjectInfoDictionaryByModuleIdent(slave.DeviceInfo, slotInfo.Module.Ident).FirstOrDefault(x => x.ObjectItem.Index == overwriteInitCmd.Index);

                    slotOffset = OffsetUtility.GetSlotPdoIndexOffset(slotIndex.Value, slotGroup.SlotIndexIncrement, slotInfo.SlotIndexIncrement, slotGroup.SlotGroupIndexIncrement, slotInfo.SlotGroupIndexIncrement, objInfo.DependOnSlot, objInfo.DependOnSlotGroup);
                }



                var firstInit = unprocessedInitCmds.FirstOrDefault();

                // A match needs the shifted rule index and the subindex to equal those of the head
                // command. For example, rule index 0x6000 with a slot offset of 0x10 matches a
                // command at 0x6010.
                if (overwriteInitCmd.Index + slotOffset == firstInit.Index && overwriteInitCmd.SubIndex == firstInit.SubIndex)
                {
                 
                    // A rule with no CompleteAccess value accepts either setting. A rule that sets
                    // it requires the command to carry the same value.
                    if (overwriteInitCmd.CompleteAccess != null && ((firstInit.CompleteAccess != overwriteInitCmd.CompleteAccess)))
                    {
                        resultOverwrite = false;
                        break;
                    }

                    // Value and transitions are checked only for user-writable rules. For other
                    // rules, matching index and subindex is enough to consume the command.
                    if (overwriteInitCmd.Writable == ModifiableLevel.User)
                    {
                        resultOverwrite = CompareInitCommandValue(slave, resultOverwrite, overwriteInitCmd, firstInit);

                        if (!resultOverwrite)
                        {
                            break;
                        }

                        // The rule's transitions are compared as a set with only the checked
                        // transitions of the command. Order and duplicates are ignored, so rule
                        // {PS, SO} matches a command where PS and SO are checked and IP is not.
                        if (!overwriteInitCmd.TransitionList.ToHashSet().SetEquals(firstInit.TransitionList.Where(x => x.Checked).Select(x => x.Transition).ToHashSet()))
                        {
                            resultOverwrite = false;
                            break;
                        }
                    }


                    // Consumes the matched head so the next rule is compared with the following
                    // command.
                    unprocessedInitCmds.RemoveAt(0);
                }
                else
                {
                    // On the first mismatch the head command is moved into remainingInitCmds and
                    // the first loop stops. This single command is all the second pass can match
                    // against.
                    var firstItem = unprocessedInitCmds[0];
                    unprocessedInitCmds.RemoveAt(0);
                    remainingInitCmds.Add(firstItem);
                    break; //不須讀取
                }
            }

            // From here unprocessedInitCmds and remainingInitCmds are the same list object, so
            // removals through either name affect both.
            unprocessedInitCmds = remainingInitCmds;

            var nonReadonlyOverwriteCmds = groups[false].Where(x => x.Writable == ModifiableLevel.User);//那些已經存在於unprocessed裡面的，而且有設為可編輯的cmd，只要數值一樣，就可以略過

            foreach (var overwriteInitCmd in nonReadonlyOverwriteCmds)
            {

                uint slotOffset = 0;
                if (slotIndex.HasValue && slotInfo != null)
                {
                    var objInfo = EsiReader.GetObjectInfoDictionaryByModuleIdent(slave.DeviceInfo, slotInfo.Module.Ident).FirstOrDefault(x => x.ObjectItem.Index == overwriteInitCmd.Index);

                    slotOffset = OffsetUtility.GetSlotPdoIndexOffset(slotIndex.Value, slotGroup.SlotIndexIncrement, slotInfo.SlotIndexIncrement, slotGroup.SlotGroupIndexIncrement, slotInfo.SlotGroupIndexIncrement, objInfo.DependOnSlot, objInfo.DependOnSlotGroup);
                }

                // The search is by index and subindex anywhere in the carried-over list rather
                // than at the head. A rule with no such command is skipped and leaves the result
                // unchanged.
                var unProcessedInit = remainingInitCmds.FirstOrDefault(x => overwriteInitCmd.Index + slotOffset == x.Index && overwriteInitCmd.SubIndex == x.SubIndex);

                if (unProcessedInit != null)
                {
                    // The rule's raw data is converted to the display text the command would show,
                    // and that text must match the command's Value exactly.
                    var initialValue = GetInitialCommnadValueToUIString(slave, unProcessedInit.Index, unProcessedInit.SubIndex, overwriteInitCmd.Data.Value);
                    if (initialValue != unProcessedInit.Value)
                    {
                        resultOverwrite = false;
                        break;
                    }

                    if (!overwriteInitCmd.TransitionList.ToHashSet().SetEquals(unProcessedInit.TransitionList.Where(x => x.Checked).Select(x => x.Transition).ToHashSet()))
                    {
                        resultOverwrite = false;
                        break;
                    }

                    // Removes the head of the shared list, the same object remainingInitCmds
                    // refers to.
                    unprocessedInitCmds.RemoveAt(0);
                }
            }
        }

        //是指不允許使用者做刪除修改直接寫死的init cmds
        private static bool CompareInitCmdsReadonly(NodeInfo_ECAT_DeviceBase slave, bool resultOverwrite, List<InitCommand.InitCommand> initCmds, uint? slotIndex, Slots slotGroup, SlotInfo slotInfo)
        {
            // Rebuilds the ESI default init commands in ESI order; each must appear at the current
            // head of initCmds.
            foreach (var overwriteInitCmd in GetBuiltInEsiInitCommandValues(slave))
            {

                uint slotOffset = 0;
                if (slotIndex.HasValue && slotInfo != null)
                {
                    var objInfo = EsiReader.GetObjectInfoDictionaryByModuleIdent(slave.DeviceInfo, slotInfo.Module.Ident).FirstOrDefault(x => x.ObjectItem.Index == overwriteInitCmd.Index);
                    slotOffset = OffsetUtility.GetSlotPdoIndexOffset(slotIndex.Value, slotGroup.SlotIndexIncrement, slotInfo.SlotIndexIncrement, slotGroup.SlotGroupIndexIncrement, slotInfo.SlotGroupIndexIncrement, objInfo.DependOnSlot, objInfo.DependOnSlotGroup);
                }

                // Running out of commands before all built-in defaults are matched means a fixed
                // command is missing.
                if (!initCmds.Any())
                {
                    resultOverwrite = false;
                    break;
                }

                var firstInit = initCmds.FirstOrDefault();

                // Unlike the non-readonly pass, CompleteAccess, value text and checked transitions
                // must all match exactly, and both sides are filtered to checked transitions.
                if (overwriteInitCmd.Index + slotOffset == firstInit.Index && overwriteInitCmd.SubIndex == firstInit.SubIndex)
                {
                    if (firstInit.CompleteAccess != overwriteInitCmd.CompleteAccess)
                    {
                        resultOverwrite = false;
                        break;
                    }
                    if (overwriteInitCmd.Value != firstInit.Value)
                    {
                        resultOverwrite = false;
                        break;
                    }

                    if (!overwriteInitCmd.TransitionList.Where(x => x.Checked).Select(x => x.Transition).ToHashSet().SetEquals(firstInit.TransitionList.Where(x => x.Checked).Select(x => x.Transition).ToHashSet()))
                    {
                        resultOverwrite = false;
                        break;
                    }

                    // Removes the matched command from the caller's list, so on return initCmds
                    // holds only what follows the built-in block.
                    initCmds.RemoveAt(0);
                }
                else
                {
                    // A built-in default not found at the head fails the whole check, because
                    // every fixed default is required.
                    resultOverwrite = false;
                    break;//假設每個內建固定值都要讀
                }
            }

            // The incoming resultOverwrite is returned as it is when all defaults match, so a
            // false passed in stays false.
            return resultOverwrite;
        }

        private static bool CompareInitCommandValue(NodeInfo_ECAT_DeviceBase slave, bool resultOverwrite, IDeviceOverwriteInitCmdInfo overwriteInitCmd, InitCommand.InitCommand cmd)
        {
            // Builds the display text the rule's bytes would produce for this object.
            var initCmdUIShowText = GetInitialCommnadValueToUIString(slave, cmd.Index, cmd.SubIndex, overwriteInitCmd.Data.Value);

            // Also accepts the raw bytes in hex, for commands stored as a "0x"-prefixed hex string
            // rather than as display text.
            var hexString = "0x" + overwriteInitCmd.Data.Value.ByteArrayToHexString();

            // Fails only if neither form matches. Otherwise the passed-in result is returned, so
            // this never turns false back into true.
            if ((initCmdUIShowText != cmd.Value) && (hexString != cmd.Value))
            {
                resultOverwrite = false;
            }

            return resultOverwrite;
        }


        private static List<InitCommand.InitCommand> GetBuiltInEsiInitCommandValues(NodeInfo_ECAT_DeviceBase slave)
        {
            var resultInitCmds = new List<InitCommand.InitCommand>();

            // Each ESI default pairs the init command data with its object definition, and the
            // object may be null when the index is not described in the object dictionary.
            foreach ((IDeviceInitCmdInfo initCmdInfo, ObjectBase objBase) initCmd in EsiReader.GetDeviceDefaultInitCmdInfo(slave.DeviceInfo))
            {
                InitCommand.InitCommand overwriteInitCmd = null;

                string value = string.Empty;

                // With no object definition the type is unknown, so the command is built as a
                // user-defined byte array.
                if (initCmd.objBase == null)
                {
                    // defType

                    if (initCmd.initCmdInfo.Data.Value.Any())
                    {
                        // Each byte is formatted as unpadded uppercase hex, so bytes 0x0A, 0x01
                        // give the list "A","1" and the value "A 1".
                        List<string> dataList = initCmd.initCmdInfo.Data.Value.Select(x => x.ToString("X")).ToList();

                        value = string.Join(" ", dataList);

                        overwriteInitCmd = new InitCommandArray(initCmd.initCmdInfo.Index, initCmd.initCmdInfo.SubIndex, InitCommand.InitCommand.UserDefineDataType, "0", ModifySymbol.Other, null, dataList, null);
                    }
                    else
                    {

                        value = "0";

                        // Empty data still yields a one-element array holding "0", so the
                        // comparison has a value to check.
                        overwriteInitCmd = new InitCommandArray(initCmd.initCmdInfo.Index, initCmd.initCmdInfo.SubIndex, InitCommand.InitCommand.UserDefineDataType, "0", ModifySymbol.Other, null, new List<string> { "0" }, null);

                    }
                }
                else
                {
                    // Only the first data byte is turned into a display value. For data 0x10 0x27
                    // the call receives "0x10". If conversion fails, the object's default value is
                    // used instead.
                    var initValueResult = initCmd.objBase.GetDisplayValue("0x" + initCmd.initCmdInfo.Data.Value.First().ToString("X"), SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);

                    if (initValueResult.Result)
                    {
                        value = initValueResult.ReturnValue;
                    }
                    else
                    {
                        value = initCmd.objBase.GetDefaultValue();
                    }

                    // The command subtype follows the object: enum objects get InitCommandEnum,
                    // array objects get InitCommandArray, and all others get a plain InitCommand.
                    if (initCmd.objBase.Info.EnumList.Any())
                    {
                        overwriteInitCmd = new InitCommandEnum(initCmd.initCmdInfo.Index, initCmd.initCmdInfo.SubIndex, initCmd.objBase.Type, value, ModifySymbol.Other, null, initCmd.objBase.Info.EnumList);
                    }
                    else if (initCmd.objBase.Info.ArrayIndexInfo.Any())
                    {

                        // Array objects discard the display value and rebuild it from every byte,
                        // in the same space-separated hex format as the user-defined case.
                        List<string> dataList = new List<string>();
                        value = string.Empty;

                        for (uint i = 0; i < initCmd.initCmdInfo.Data.Value.Length; i++)
                        {
                            dataList.Add(initCmd.initCmdInfo.Data.Value[i].ToString("X"));
                            value = value + (initCmd.initCmdInfo.Data.Value[i].ToString("X") + " ");
                        }

                        value = value.Trim(' ');

                        overwriteInitCmd = new InitCommandArray(initCmd.initCmdInfo.Index, initCmd.initCmdInfo.SubIndex, initCmd.objBase.Type, value, ModifySymbol.Other, null, dataList, initCmd.objBase.Info.ArrayBaseType);

                    }
                    else
                    {
                        overwriteInitCmd = new InitCommand.InitCommand(initCmd.initCmdInfo.Index, initCmd.initCmdInfo.SubIndex, initCmd.objBase.Type, value, ModifySymbol.Other, null);
                    }
                }

                // Sets Value explicitly because the user-defined array constructors above received
                // "0" rather than the computed text.
                overwriteInitCmd.Value = value;

                // Marks as checked each ESI transition that exists in the new command's transition
                // list. ESI transitions the command does not list are ignored.
                foreach (var transition in initCmd.initCmdInfo.TransitionList)
                {
                    var finding = overwriteInitCmd.TransitionList.FirstOrDefault(x => x.Transition == transition);

                    if (finding != null)
                    {
                        finding.Checked = true;
                    }
                }

                resultInitCmds.Add(overwriteInitCmd);
            }

            return resultInitCmds;
        }

        /// <summary>
        /// Maps the device's first declared profile number to CiA402 or Mdp5001. Any other number,
        /// or none, gives ProfileNo.None.
        /// </summary>
        private static ProfileNo GetEsiInfoProfileNo(IDevice slave)
        {
            ProfileNo profileNo = ProfileNo.None;

            // A profile number on the profile type itself is used before any channel-level number.
            var finding = slave.ProfileTypeList.FirstOrDefault(x => x.ProfileNo.HasValue);

            if (finding != null)
            {
                switch (finding.ProfileNo)
                {
                    case (int)ProfileNo.CiA402:
                        profileNo = ProfileNo.CiA402;
                        break;
                    case (int)ProfileNo.Mdp5001:
                        profileNo = ProfileNo.Mdp5001;
                        break;

                }
            }
            else
            {
                // Only when no profile type declares a number does this fall back to the first
                // channel of the first profile type that has channels.
                var findingChProfileType = slave.ProfileTypeList.FirstOrDefault(x => x.ChannelInfoList.Any());

                if (findingChProfileType == null)
                {
                    return profileNo;
                }

                var findingChInfo = findingChProfileType.ChannelInfoList.FirstOrDefault();

                if (findingChInfo == null)
                {
                    return profileNo;
                }

                // A channel number that matches neither case leaves profileNo as None.
                switch (findingChInfo.ProfileNo)
                {
                    case (int)ProfileNo.CiA402:
                        profileNo = ProfileNo.CiA402;
                        break;
                    case (int)ProfileNo.Mdp5001:
                        profileNo = ProfileNo.Mdp5001;
                        break;
                }
            }


            return profileNo;
        }


    }
}
