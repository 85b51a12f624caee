/*
 * Keeps the blocks and variables drawn on a CFC worksheet in step with block, pin and variable
 * information from the host. The host supplies that information through the internal delegate
 * fields. Each wrapper returns null, false or the unchanged text while its delegate is unassigned.
 * UpdateAllBlockAndVariableStatus runs UpdateAllFBStatus, then refreshes every worksheet variable,
 * and reports one CfcAutoBlockInformationChangedAction through ProgramModified when any block's
 * pin count changed. Per block, UpdateCurrentFBStatus resolves the definition, copies flags and
 * comments, and rebuilds the input and output pin lists. It reuses existing pins by formal
 * parameter, moves them into place with their wires intact, and cuts the wires of dropped pins.
 * Blocks whose pins changed are gathered in ModifyBlocks.
 */
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Programming.CFC.Command
{
    /// <summary>
    /// global update graphic information handler
    /// </summary>
    public class UpdateGraphicInfomation
    {
        /// <summary>
        /// The worksheet whose block list, variable list, ProgramModified and BindingControlObj
        /// every update reads; it is set once in the constructor.
        /// </summary>
        CFCWorkSheetEx workSheet;
        /// <summary>
        /// Holds the blocks whose pin count changed in the latest UpdateAllFBStatus pass. It is
        /// cleared only when that pass has a block lookup, so without one it keeps the previous
        /// pass's contents.
        /// </summary>
        List<Block> modifyBlocks = new List<Block>();

        /// <summary>
        /// called when we need function block informations
        /// </summary>
        internal Func<string, CfcBlockInfo> _GetBlockInfo;

        /// <summary>
        /// called when we need api function block informations
        /// </summary>
        internal Func<string, CfcBlockInfo> _GetApiBlockInfo;

        /// <summary>
        /// called when we need label informations
        /// </summary>
        internal Func<string, CfcBlockInfo> _GetLabelInfo;

        /// <summary>
        /// called when we need to decide whether support this block name
        /// </summary>
        internal Func<string, bool> _IsSupportBlockName;

        /// <summary>
        /// called when we need variable informations
        /// </summary>
        internal Func<string, CfcVariableInfo> _GetVariableInfo;

        /// <summary>
        /// called when we need to normalize the variable string
        /// </summary>
        internal Func<string, string> _NormalizeRegisterDeviceNameEvt;

        /// <summary>
        /// constructor, set environment
        /// </summary>
        /// <param name="cfcworkSheet"></param>
        public UpdateGraphicInfomation(CFCWorkSheetEx cfcworkSheet)
        {
            workSheet = cfcworkSheet;
        }

        /// <summary>
        /// modify was need notify
        /// </summary>
        public IEnumerable<Block> ModifyBlocks
        {
            // Exposes the live list, so its contents change with the next pass.
            get { return modifyBlocks; }
        }

        /// <summary>
        /// update grapic모든 블록과 내부 변수 상태
        /// </summary>
        /// <returns></returns>
        public bool UpdateAllBlockAndVariableStatus()
        {
            // Block updates run first, and only their result decides whether the host is notified;
            // variable refreshes never set it.
            bool needNotifyModify = UpdateAllFBStatus();

            // Variables are refreshed only when a variable lookup exists. Otherwise each lookup
            // would return null and UpdateVariableInfomation would reset every variable to empty
            // values.
            if (_GetVariableInfo != null)
            {
                foreach (var variable in workSheet.CfcVariableList)
                {
                    UpdateCurrentVariableStatus(variable);
                }
            }

            if (needNotifyModify)
            {
                var programModified = this.workSheet.ProgramModified;
                if (programModified != null && programModified != null)
                {
                    // One action is reported for the whole pass, whatever number of blocks
                    // changed.
                    programModified.InformApplicationDataChanged(new CfcAutoBlockInformationChangedAction());
                }
            }

            return needNotifyModify;
        }

        /// <summary>
        /// update FB/API내부항목
        /// </summary>
        /// <param name="fbName">indicate which fb need update</param>
        /// <returns></returns>
        public bool UpdateAllFBStatus(string fbName = null)
        {
            bool changed = false;
            // Without a function block lookup, no block is examined and changed stays false, but
            // the refresh call below still runs.
            if (_GetBlockInfo != null)
            {
                this.modifyBlocks.Clear();

                // A null or empty fbName selects every block. Otherwise only blocks whose TypeName
                // equals fbName exactly, with case counting, are updated.
                var blocks = string.IsNullOrEmpty(fbName)
                    ? this.workSheet.CfcBlockList
                    : this.workSheet.CfcBlockList.Where(x => x.TypeName.Equals(fbName));
                foreach (var block in blocks)
                {
                    // True here means an input or output pin list had to grow or shrink, not
                    // merely that comments or types were rewritten.
                    if (UpdateCurrentFBStatus(block))
                    {
                        changed = true;
                        this.modifyBlocks.Add(block);
                    }
                }
            }

            // The refresh runs on every call, even when nothing changed.
            this.workSheet.BindingControlObj.OnRefreshControlCanvas();
            return changed;
        }

        /// <summary>
        /// update FB/API내부정보
        /// </summary>
        /// <param name="block"></param>
        /// <param name="isblockNameModified">fb에서 FB/API의 블록 명을 변경하는 시간이므로 이 처리를 추가합니다</param>
        /// <returns></returns>
        public bool UpdateCurrentFBStatus(Block block, bool isblockNameModified = false)
        {
            CfcBlockInfo blockInfo = null;
            // Null blocks and labels are never resolved here and count as unchanged.
            if (block == null || block.IsLabel)
            {
                return false;
            }

            // The API lookup is tried first and the function block lookup only when it yields
            // null, so a name known to both resolves to the API definition.
            blockInfo = blockInfo ?? GetApiBlockInfo(block.TypeName);
            blockInfo = blockInfo ?? GetBlockInfo(block.TypeName);
            // IsNotExist marks a block whose type the host does not know; such a block keeps its
            // pins as they are.
            block.IsNotExist = blockInfo == null;

            if (blockInfo != null)
            {
                block.IsNotExist = false;
                // On a type rename, the definition's names replace the block's and the En pin is
                // removed or added to match. Otherwise a definition whose BlockName differs from
                // TypeName counts as missing.
                if (isblockNameModified)
                {
                    block.TypeName = blockInfo.BlockName;
                    block.InstanceName = blockInfo.InstanceName;
                    if (block.HaveEn && !blockInfo.IsSupportEn)
                    {
                        // The En pin's wires are cut before it is removed, so no connected peer
                        // keeps a reference to the discarded pin.
                        var enInVariable = block.InputVariables.FirstOrDefault(x => x.IsEnPin);
                        RemoveConnection(enInVariable);
                        block.RemoveInputVariable(enInVariable);
                    }
                    else if (!block.HaveEn && blockInfo.IsCreateShownEn)
                    {
                        // The new En pin is typed BOOL and goes to slot 0, the slot
                        // UpdateBlockInPins skips when the block has En.
                        var enInVariable = new BlockInVariable("En", this.workSheet.ProgramModified);
                        enInVariable.AddPinType(new ElementaryType(ElementaryDataType.BOOL));
                        block.InputVariables.Insert(0, enInVariable);
                    }
                }
                else if (!blockInfo.BlockName.Equals(block.TypeName))
                {
                    // The comparison counts case. On a mismatch the block is flagged missing and
                    // its pins are left untouched.
                    block.IsNotExist = true;
                    return false;
                }
            }

            // Both flags stay false for a missing block, so the method then returns false.
            bool isAddDeleteInPin = false;
            bool isAddDeleteOutPin = false;
            if (!block.IsNotExist)
            {
                bool originCanEdit = isblockNameModified ? block.CanEditInPinNumber : blockInfo.CanEditInPin != null;
                block.IsSupportEn = blockInfo.IsSupportEn;
                block.CanEnSetVisible = blockInfo.CanEnSetVisible;
                block.BlockComment = blockInfo.Comment;

                // The instance lookup falls back to a fresh CfcVariableInfo, so the comment and
                // expression-definition assignments below still run when the host has no entry.
                CfcVariableInfo varInfo = GetVariableInfo(block.InstanceName);
                if (varInfo == null)
                {
                    varInfo = new CfcVariableInfo();
                }

                block.InstanceComment = varInfo.SymbolComment; // 实体变量注释 
                block.ExpressionDefine = varInfo.ExpressionDefine; // 表示式的定义方式

                block.CanEditInPinNumber = blockInfo.CanEditInPin != null;
                // Inout pins are treated as inputs, and the order of PinInfoList sets the pin
                // order on the block.
                var blockInPins = blockInfo.PinInfoList.Where(x => x.PinAttr.Equals(CfcPinInfo.PinAttribute.Input)
                    || x.PinAttr.Equals(CfcPinInfo.PinAttribute.Inout)).ToList();
                var blockOutPins = blockInfo.PinInfoList.Where(x => x.PinAttr.Equals(CfcPinInfo.PinAttribute.Output)).ToList();
                if (blockInfo.CanEditInPin != null)
                {
                    block.MinInPinNumber = blockInfo.CanEditInPin.MinInPinNumber;
                    block.MaxInPinNumber = blockInfo.CanEditInPin.MaxInPinNumber;

                    // 编辑增减引脚
                    if (originCanEdit)
                    {
                        // The En pin is not counted as an editable input.
                        var currentPinCount = block.HaveEn ? block.InputVariables.Count - 1 : block.InputVariables.Count;
                        // Extra inputs the user added beyond the definition are kept by appending
                        // template pins, capped at MaxInPinNumber. Example: the definition has 2
                        // inputs and max is 5. A block with 4 gives addCount 2, so 4 pins. A block
                        // with 7 gives addCount 5-2=3, so 5 pins, and UpdateBlockInPins deletes
                        // the surplus 2.
                        if (currentPinCount > blockInPins.Count)
                        {
                            var addCount = currentPinCount > block.MaxInPinNumber
                                ? block.MaxInPinNumber - blockInPins.Count
                                : currentPinCount - blockInPins.Count;
                            for (int i = 0; i < addCount; ++i)
                            {
                                // Every added entry is the same template object, so all share one
                                // formal parameter; UpdateBlockInPins tells existing pins apart
                                // through its claimed set.
                                blockInPins.Add(blockInfo.CanEditInPin.InpinInfo);
                            }
                        }
                    }
                }

                // Both pin updates run on every path for an existing block, and their out flags
                // form the return value.
                UpdateBlockInPins(block, blockInPins, isblockNameModified, out isAddDeleteInPin);
                UpdateBlockOutPins(block, blockOutPins, isblockNameModified, out isAddDeleteOutPin);
            }


            // Returns true only when a pin list's length changed; pure attribute refreshes return
            // false.
            return isAddDeleteInPin || isAddDeleteOutPin;
        }

        /// <summary>
        /// 변수들 개별 업데이트
        /// </summary>
        /// <param name="variable"></param>
        public void UpdateCurrentVariableStatus(IFBDObject variable)
        {
            var inVariable = variable as InVariable;
            if (inVariable != null)
            {
                // An input variable is looked up by its Expression text.
                var varInfo = GetVariableInfo(inVariable.Expression);
                // Only a connected input variable with host info can be downgraded below.
                if (varInfo != null && inVariable.ConnectionList.Count > 0)
                {
                    bool is_labelInVariable = false;
                    foreach (var connect in inVariable.ConnectionList)
                    {
                        BlockVariable block = connect as BlockVariable;
                        // If any connected peer is a label pin, the input variable feeds a label.
                        if (block != null && block.IsLabelPin == true)
                        {
                            is_labelInVariable = true;
                        }
                    }

                    if (is_labelInVariable == true)
                    {
                        // Monitoring and negation are switched off on the info object the lookup
                        // returned, which is modified in place before being copied onto the
                        // variable.
                        varInfo.CanSetOnOff = MonitorAttribute.None;
                        varInfo.CanSetValue = MonitorAttribute.None;
                        varInfo.CanSetNegate = false;
                    }
                }

                // A null lookup result resets the variable to empty values and None permissions.
                this.UpdateVariableInfomation(inVariable, varInfo);
            }
            else
            {
                // Objects that are neither input nor output variables are left unchanged, but the
                // refresh below still runs.
                var outVariable = variable as OutVariable;
                if (outVariable != null)
                {
                    var varInfo = GetVariableInfo(outVariable.Expression);
                    this.UpdateVariableInfomation(outVariable, varInfo);
                }
            }

            // The refresh runs once per variable, so a full update refreshes once per variable
            // plus once for the block pass.
            this.workSheet.BindingControlObj.OnRefreshControlCanvas();
        }

        /// <summary>
        /// is support fb name in project
        /// </summary>
        /// <param name="blockName"></param>
        /// <returns></returns>
        public bool IsSupportBlockName(string blockName)
        {
            // Returns false while the host has not assigned a delegate.
            if (_IsSupportBlockName == null)
            {
                return false;
            }

            return _IsSupportBlockName(blockName);
        }

        /// <summary>
        /// call to get fb information
        /// </summary>
        /// <param name="blockName"></param>
        /// <returns></returns>
        public CfcBlockInfo GetBlockInfo(string blockName)
        {
            if (_GetBlockInfo == null)
            {
                return null;
            }

            return _GetBlockInfo(blockName);
        }

        /// <summary>
        /// get api information
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        public CfcBlockInfo GetApiBlockInfo(string apiName)
        {
            if (_GetApiBlockInfo == null)
            {
                return null;
            }

            return _GetApiBlockInfo(apiName);
        }

        /// <summary>
        /// get label typename information
        /// </summary>
        /// <param name="labelName"></param>
        /// <returns></returns>
        public CfcBlockInfo GetLabelInfo(string labelName)
        {
            if (_GetLabelInfo == null)
            {
                return null;
            }

            return _GetLabelInfo(labelName);
        }

        /// <summary>
        /// get tpp class initial feild by pin type
        /// </summary>
        /// <param name="pinAttr"></param>
        /// <returns></returns>
        public static string GetClassType(CfcPinInfo.PinAttribute pinAttr)
        {
            // Input, Inout and Output map to the IEC 61131-3 section keywords. Any other attribute
            // yields an empty string, which UpdateBlockVariable then stores as the pin's
            // ClassType.
            if (pinAttr.Equals(CfcPinInfo.PinAttribute.Input))
            {
                return "VAR_INPUT";
            }
            else if (pinAttr.Equals(CfcPinInfo.PinAttribute.Inout))
            {
                return "VAR_INOUT";
            }
            else if (pinAttr.Equals(CfcPinInfo.PinAttribute.Output))
            {
                return "VAR_OUTPUT";
            }

            return string.Empty;
        }

        /// <summary>
        /// call application to get variable fb information
        /// </summary>
        /// <param name="varTitle"></param>
        /// <returns></returns>
        public CfcVariableInfo GetVariableInfo(string varTitle)
        {
            if (_GetVariableInfo == null)
            {
                return null;
            }

            return _GetVariableInfo(varTitle);
        }

        /// <summary>
        /// 信号名称标准化
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string NormalizeRegisterDeviceName(string text)
        {
            // Without a host delegate, the text comes back unchanged.
            if (_NormalizeRegisterDeviceNameEvt == null)
            {
                return text;
            }

            return _NormalizeRegisterDeviceNameEvt(text);
        }

        /// <summary>
        /// 更新变量与变量显示的颜色
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="varInfo"></param>
        private bool UpdateVariableInfomation(IFBDObject variable, CfcVariableInfo varInfo)
        {
            // Copies looked-up info onto an input or output variable, or resets its fields when
            // the lookup gave null. It returns true for either variable kind and false for
            // anything else; the callers here ignore the result.
            var inVariable = variable as InVariable;
            if (inVariable != null)
            {
                if (varInfo == null)
                {
                    inVariable.AddPinType(null);
                    inVariable.ClassName = string.Empty;
                    inVariable.SymbolComment = string.Empty;
                    inVariable.DevComment = string.Empty;
                    inVariable.DevName = string.Empty;
                    inVariable.RealDevName = string.Empty;
                    inVariable.CanSetNegated = false;
                    inVariable.CanSetOnOff = MonitorAttribute.None;
                    inVariable.CanSetValue = MonitorAttribute.None;
                    inVariable.DrawRectType = DrawRectangleType.Default;
                    return true;
                }
                else
                {
                    inVariable.AddPinType(varInfo.Datatype);
                    inVariable.ClassName = varInfo.ClassName;
                    inVariable.SymbolComment = varInfo.SymbolComment;
                    inVariable.DevComment = varInfo.DevComment;
                    inVariable.DevName = varInfo.Dev;
                    inVariable.RealDevName = varInfo.RealDev;
                    inVariable.CanSetNegated = varInfo.CanSetNegate;
                    inVariable.CanSetOnOff = varInfo.CanSetOnOff;
                    inVariable.CanSetValue = varInfo.CanSetValue;
                    // A matching device name upper-cases the expression. Example: expression "x10"
                    // with DevName "X10" becomes "X10". A lower-case DevName never matches,
                    // because only the expression is upper-cased.
                    if (!string.IsNullOrEmpty(inVariable.DevName) && inVariable.Expression.ToUpper().Equals(inVariable.DevName))
                    {
                        inVariable.Expression = inVariable.Expression.ToUpper();
                    }
                    // The null branch above never sets ExpressionDefine, so a variable without
                    // info keeps its previous value.
                    inVariable.ExpressionDefine = varInfo.ExpressionDefine; // 卷达式定义方式
                    inVariable.DrawRectType = varInfo.DrawRectType;
                    return true;
                }
            }
            else
            {
                var outVariable = variable as OutVariable;
                if (outVariable != null)
                {
                    if (varInfo == null)
                    {
                        outVariable.AddPinType(null);
                        outVariable.ClassName = string.Empty;
                        outVariable.SymbolComment = string.Empty;
                        outVariable.DevComment = string.Empty;
                        outVariable.DevName = string.Empty;
                        outVariable.RealDevName = string.Empty;
                        // Output variables also carry CanSetOrReset, which input variables lack.
                        outVariable.CanSetOrReset = false;
                        outVariable.CanSetNegated = false;
                        outVariable.CanSetOnOff = MonitorAttribute.None;
                        outVariable.CanSetValue = MonitorAttribute.None;
                        outVariable.DrawRectType = DrawRectangleType.Default;
                        return true;
                    }
                    else
                    {
                        outVariable.AddPinType(varInfo.Datatype);
                        outVariable.ClassName = varInfo.ClassName;
                        outVariable.SymbolComment = varInfo.SymbolComment;
                        outVariable.DevComment = varInfo.DevComment;
                        outVariable.DevName = varInfo.Dev;
                        outVariable.RealDevName = varInfo.RealDev;
                        outVariable.CanSetOrReset = varInfo.CanSetOrReset;
                        outVariable.CanSetNegated = varInfo.CanSetNegate;
                        outVariable.CanSetOnOff = varInfo.CanSetOnOff;
                        outVariable.CanSetValue = varInfo.CanSetValue;
                        // Same upper-casing rule as for input variables.
                        if (!string.IsNullOrEmpty(outVariable.DevName) && outVariable.Expression.ToUpper().Equals(outVariable.DevName))
                        {
                            outVariable.Expression = outVariable.Expression.ToUpper();
                        }

                        outVariable.ExpressionDefine = varInfo.ExpressionDefine; // 卷达式定义方式
                        outVariable.DrawRectType = varInfo.DrawRectType;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// refresh fb input variable pin information
        /// </summary>
        /// <param name="block"></param>
        /// <param name="nInPins"></param>
        /// <param name="needAddDelete"></param>
        /// <returns></returns>
        private void UpdateBlockInPins(Block block, IEnumerable<CfcPinInfo> nInPins, bool isblockNameModified, out bool needAddDelete)
        {
            // Slot 0 holds En when the block has it, so definition pins start at slot 1.
            int index = block.HaveEn ? 1 : 0;
            // Equal lengths mean pins are updated in place by position; unequal lengths switch to
            // matching by formal parameter. Example: with En, 3 inputs and 2 definition pins, 3
            // equals 2+1, so the update is positional.
            needAddDelete = block.HaveEn
                ? block.InputVariables.Count != (nInPins.Count() + 1)
                : block.InputVariables.Count != (nInPins.Count());

            // 用于添加和删除时不更复制的变量
            var updatePins = new HashSet<Guid>();
            // Count and ElementAt are re-evaluated each iteration; the caller passes a List.
            for (int i = 0; i < nInPins.Count(); ++i)
            {
                var pinInfo = nInPins.ElementAt(i);
                if (!needAddDelete)
                {
                    // Positional updates keep each pin object and its wires, even when the
                    // definition renames the pin.
                    var pinVar = block.InputVariables[index];
                    UpdateBlockVariable(pinVar, pinInfo, isblockNameModified);
                }
                else
                {
                    // The first unclaimed pin with the same formal parameter is reused, so with
                    // duplicate names, such as template copies, each existing pin is claimed once,
                    // in list order.
                    var pinVar = block.InputVariables.FirstOrDefault(x => !updatePins.Contains(x.GlobalId) && x.FormalParameter.Equals(pinInfo.FormalParameter));
                    if (pinVar != null)
                    {
                        // The matched pin is moved into slot index with its wires restored, then
                        // refreshed.
                        MoveBlockVariable(block, pinVar, index);
                        UpdateBlockVariable(pinVar, pinInfo, isblockNameModified);
                    }
                    else
                    {
                        // With no match, a fresh pin is inserted at slot index, shifting later
                        // pins back.
                        pinVar = new BlockInVariable(workSheet.ProgramModified);
                        UpdateBlockVariable(pinVar, pinInfo, isblockNameModified);
                        block.InsertInputVariable(index, pinVar);
                    }

                    // Records the claimed pin so later definition entries cannot reuse it.
                    updatePins.Add(pinVar.GlobalId);
                }

                index++;
            }

            // Once the loop ends, index is the En slot plus the definition count, and anything
            // past it is surplus. Example: with En, 2 definition pins and 5 inputs, index is 3, so
            // the last 2 are removed.
            var removeCount = block.InputVariables.Count - index;
            for (int i = 0; i < removeCount; ++i)
            {
                // Removal works from the end, where unmatched pins were pushed, and cuts wires
                // first so peers drop their references.
                var pinVar = block.InputVariables.LastOrDefault();
                this.RemoveConnection(pinVar);
                block.InputVariables.Remove(pinVar);
            }
        }

        /// <summary>
        /// refresh fb output variable pin imformation
        /// </summary>
        /// <param name="block"></param>
        /// <param name="nOutPins"></param>
        /// <param name="needAddDelete"></param>
        /// <returns></returns>
        private void UpdateBlockOutPins(Block block, IEnumerable<CfcPinInfo> nOutPins, bool isblockNameModified, out bool needAddDelete)
        {
            // Mirrors UpdateBlockInPins, with Eno in slot 0 of the outputs when present.
            int index = block.HaveEno ? 1 : 0;
            needAddDelete = block.HaveEno
                ? block.OutputVariables.Count != (nOutPins.Count() + 1)
                : block.OutputVariables.Count != (nOutPins.Count());

            // 用于添加和删除时不更复制的变量
            var updatePins = new HashSet<Guid>();
            for (int i = 0; i < nOutPins.Count(); ++i)
            {
                var pinInfo = nOutPins.ElementAt(i);
                if (!needAddDelete)
                {
                    var pinVar = block.OutputVariables[index];
                    UpdateBlockVariable(pinVar, pinInfo, isblockNameModified);
                }
                else
                {
                    // Same claiming rule as for inputs, so repeated formal parameters are matched
                    // once each.
                    var pinVar = block.OutputVariables.FirstOrDefault(x => !updatePins.Contains(x.GlobalId) && x.FormalParameter.Equals(pinInfo.FormalParameter));
                    if (pinVar != null)
                    {
                        MoveBlockVariable(block, pinVar, index);
                        UpdateBlockVariable(pinVar, pinInfo, isblockNameModified);
                    }
                    else
                    {
                        pinVar = new BlockOutVariable(workSheet.ProgramModified);
                        UpdateBlockVariable(pinVar, pinInfo, isblockNameModified);
                        block.InsertOutputVariable(index, pinVar);
                    }

                    updatePins.Add(pinVar.GlobalId);
                }

                index++;
            }

            // Surplus outputs past the definition's count are disconnected and removed from the
            // end.
            var removeCount = block.OutputVariables.Count - index;
            for (int i = 0; i < removeCount; ++i)
            {
                var pinVar = block.OutputVariables.LastOrDefault();
                this.RemoveConnection(pinVar);
                block.RemoveOutputVariable(pinVar);
            }
        }

        /// <summary>
        /// update fb inside detail informations
        /// </summary>
        /// <param name="pinVar"></param>
        /// <param name="pinInfo"></param>
        private void UpdateBlockVariable(BlockVariable pinVar, CfcPinInfo pinInfo, bool isblockNameModified)
        {
            // Name, comment, section keyword and data types are overwritten from the definition on
            // every update.
            pinVar.FormalParameter = pinInfo.FormalParameter;
            pinVar.PinComment = pinInfo.Comment;
            pinVar.ClassType = UpdateGraphicInfomation.GetClassType(pinInfo.PinAttr);
            // Types are cleared before being re-added, so types the definition dropped do not
            // linger.
            pinVar.ClearPinType();
            foreach (var enumtype in pinInfo.PinDataTypeList)
            {
                pinVar.AddPinType(enumtype);
            }

            // is Inout?
            var blockInPinVar = pinVar as BlockInVariable;
            if (blockInPinVar != null)
            {
                // Only input pins carry the InOut flag, set when the definition marks the pin
                // Inout.
                blockInPinVar.InOut = pinInfo.PinAttr.Equals(CfcPinInfo.PinAttribute.Inout);
            }

            // Negation and edge and storage modifiers are reset only on a type rename; otherwise
            // the settings the user made on a pin survive updates.
            if (isblockNameModified) // while click the other fb 重设条件内容
            {
                pinVar.Negated = pinInfo.IsNegate;
                pinVar.EdgeModifier = EdgeModifierType.none;
                pinVar.StorageModifier = StorageModifierType.none;
            }

            // IsLabelPin is always refreshed; UpdateCurrentVariableStatus reads it to switch off
            // monitoring on connected input variables.
            pinVar.IsLabelPin = pinInfo.IsLabelPin;
        }

        /// <summary>
        /// 引脚按顺序移动
        /// </summary>
        /// <param name="block"></param>
        /// <param name="pinVar"></param>
        /// <param name="goalIndex"></param>
        private void MoveBlockVariable(Block block, BlockVariable pinVar, int goalIndex)
        {
            // currentIndex stays -1 when the pin is in neither list, and the method then returns
            // without change.
            int currentIndex = -1;
            BlockInVariable inPin = null;
            BlockOutVariable outPin = null;
            if (pinVar is BlockInVariable)
            {
                inPin = pinVar as BlockInVariable;
                currentIndex = block.InputVariables.IndexOf(inPin);
            }
            else if ((pinVar is BlockOutVariable))
            {
                outPin = pinVar as BlockOutVariable;
                currentIndex = block.OutputVariables.IndexOf(outPin);
            }

            if (currentIndex < 0 || goalIndex < 0)
            {
                return;
            }

            if (currentIndex != goalIndex)
            {
                // The wires are copied before RemoveConnection clears them, then restored after
                // the move on both ends.
                var removePinRemered = new Dictionary<BlockVariable, IEnumerable<IPinBase>>();
                removePinRemered.Add(pinVar, new List<IPinBase>(pinVar.ConnectionList));
                this.RemoveConnection(pinVar);

                if (inPin != null)
                {
                    // goalIndex applies to the list after removal. Example: a pin at 3 moved to 1
                    // is removed, and the pins at 1 and 2 shift to 2 and 3 when it is inserted.
                    block.InputVariables.Remove(inPin);
                    block.InsertInputVariable(goalIndex, inPin);
                }
                else if (outPin != null)
                {
                    block.RemoveOutputVariable(outPin);
                    block.InsertOutputVariable(goalIndex, outPin);
                }

                IEnumerable<IPinBase> remered = null;
                if (removePinRemered.TryGetValue(pinVar, out remered))
                {
                    // A copy of the saved peers is added back, and each peer gets the moved pin in
                    // its own list again.
                    pinVar.ConnectionList.AddRange(new List<IPinBase>(remered));
                    foreach (var peerpin in pinVar.ConnectionList)
                    {
                        peerpin.ConnectionList.Add(pinVar);
                    }
                }
            }
        }

        /// <summary>
        /// 배선 쌍 간의 연결을 끊습니다.(볼륨 타입 체크하지 않고, 연결리스틀서그냥 지운다)
        /// </summary>
        /// <param name="pin"></param>
        private void RemoveConnection(IPinBase pin)
        {
            // Peer types are not checked; the pin is removed from each peer's list before its own
            // list is emptied.
            foreach (var peerPin in pin.ConnectionList)
            {
                peerPin.ConnectionList.Remove(pin);
            }

            // A copy is passed so RemoveRange is not handed the list it is emptying.
            pin.ConnectionList.RemoveRange(new List<IPinBase>(pin.ConnectionList));
        }
    }
}
