/*
 * Joins fragmented SFC columns end to end, repairs macro blocks whose branches do not close
 * cleanly, and runs the pre-compile check that reports disabled Steps, Transitions and unconnected
 * JumpSteps. Columns are linked by name. A column that opens with a JumpStep, or with a macro
 * block whose every branch opens with a jump to the same name, is joined to a column ending in a
 * Step of that name, and the absorbed column goes into the caller's removeList. The repair methods
 * rebuild macro blocks from results of GetRelateData and from the shared CompleteSearchTable and
 * RemainTable, and drop table entries once they are used. They report through IsStable whether any
 * repair step used a result that GetRelateData flagged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using System.Diagnostics;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public partial class SFCParserAlgorithm : IParserBase
    {
        /// <summary>
        /// 從自己本身的Column出發，去試著查找其他的Column，查看是不是可以跟自己接起來
        /// </summary>
        /// <param name="MajorColumn"></param>
        /// <param name="removeList"></param>
        private void AddColumnfromOtherColumn(ColumnData MajorColumn, List<ColumnData> removeList)
        {
            // Columns already absorbed are in removeList; skipping them keeps a column from being
            // merged twice.
            if (!removeList.Contains(MajorColumn))
            {
                // LINQ First() throws on an empty column, so every column reaching here must hold
                // at least one object. A leading JumpStep means this column continues from a Step
                // named elsewhere.
                if (MajorColumn.GetColumnData().First() is JumpStep)
                {
                    string fromName = (MajorColumn.GetColumnData().First() as JumpStep).TargetName;
                    for (int j = 0; j < correctColumn.Count; j++)
                    {
                        // Candidates are other live columns that end in a Step; their content will
                        // be placed in front of MajorColumn.
                        if (MajorColumn != correctColumn[j] && !removeList.Contains(correctColumn[j]) && correctColumn[j].GetColumnData().Last() is Step)
                        {
                            Step toStep = correctColumn[j].GetColumnData().Last() as Step;
                            if (fromName == toStep.Name)
                            {
                                // Example: MajorColumn [Jump→S2, T3, S3] and correctColumn[j] [S1,
                                // T1, S2] become [S1, T1, S2, T3, S3], with the jump removed.
                                // fromName was read before the loop, so later candidates are still
                                // compared against the original jump target.
                                MergeColumntoOtherColumn(MajorColumn, correctColumn[j], false);
                                removeList.Add(correctColumn[j]);
                            }
                        }
                    }
                }
                else if (MajorColumn.GetColumnData().First() is MacroBlockData)
                {
                    // A macro block at the head can join a column only when each of its branches
                    // jumps to that column's last Step, as TryConnect checks.
                    MacroBlockData macro = MajorColumn.GetColumnData().First() as MacroBlockData;
                    for (int j = 0; j < correctColumn.Count; j++)
                    {
                        if (MajorColumn != correctColumn[j] && !removeList.Contains(correctColumn[j]) && correctColumn[j].GetColumnData().Last() is Step)
                        {
                            Step toStep = correctColumn[j].GetColumnData().Last() as Step;
                            if (TryConnect(macro, toStep.Name))
                            {
                                // IsMacro true keeps the block and strips the leading jump from
                                // each of its branches.
                                MergeColumntoOtherColumn(MajorColumn, correctColumn[j], true);
                                removeList.Add(correctColumn[j]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts the branches of the block whose first object is a JumpStep targeting StepName,
        /// and succeeds only if that count equals the number of branches. Example: three branches,
        /// two jumping to "S5" and one to "S6", gives 2 != 3, so false. A block with no branches
        /// gives 0 == 0 and returns true.
        /// </summary>
        private bool TryConnect(MacroBlockData macro, string StepName)
        {
            bool Isfinish = false;
            int connectTimes = 0;
            foreach (ColumnData cd in macro.ColumnContent)
            {
                if (cd.GetColumnData().First() is JumpStep && (cd.GetColumnData().First() as JumpStep).TargetName == StepName)
                {
                    connectTimes++;
                }
            }

            if (macro.ColumnContent.Count == connectTimes)
            {
                Isfinish = true;
            }
            return Isfinish;
        }

        /// <summary>
        /// Mirror of AddColumnfromOtherColumn. Here MajorColumn ends in a Step and its content is
        /// pushed onto the front of a column that starts with a jump to that Step, or with a macro
        /// block whose branches all jump to it. MajorColumn then goes into removeList.
        /// </summary>
        private void AppendColumntoOtherColumn(ColumnData MajorColumn, List<ColumnData> removeList)
        {
            if (!removeList.Contains(MajorColumn) && MajorColumn.GetColumnData().Last() is Step)
            {
                string fromName = (MajorColumn.GetColumnData().Last() as Step).Name;
                // The loop stops once MajorColumn is in removeList, so it is merged into at most
                // one column.
                for (int j = 0; j < correctColumn.Count && !removeList.Contains(MajorColumn); j++)
                {
                    if (MajorColumn != correctColumn[j] && !removeList.Contains(correctColumn[j]))
                    {
                        if (correctColumn[j].GetColumnData().First() is JumpStep)
                        {
                            JumpStep toStep = correctColumn[j].GetColumnData().First() as JumpStep;
                            if (fromName == toStep.TargetName)
                            {
                                // Argument order is reversed here: correctColumn[j] is the column
                                // kept, and MajorColumn's content is prepended to it.
                                MergeColumntoOtherColumn(correctColumn[j], MajorColumn, false);
                                removeList.Add(MajorColumn);
                            }
                        }
                        else if (correctColumn[j].GetColumnData().First() is MacroBlockData)
                        {
                            MacroBlockData macro = correctColumn[j].GetColumnData().First() as MacroBlockData;
                            if (TryConnect(macro, fromName))
                            {
                                MergeColumntoOtherColumn(correctColumn[j], MajorColumn, true);
                                removeList.Add(MajorColumn);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prepends AppendColumn's objects to MajorColumn. In plain mode, index 0 holds the
        /// JumpStep that linked the two, and it is removed first so the joined column has no jump
        /// in the middle. In macro mode, MajorColumn's first object must be a MacroBlockData. The
        /// leading jump of each branch is removed, and the block stays in the column, now after the
        /// inserted objects.
        /// </summary>
        private void MergeColumntoOtherColumn(ColumnData MajorColumn, ColumnData AppendColumn, bool IsMacro)
        {
            if (!IsMacro)
            {
                MajorColumn.RemoveColumnData(0);
                List<ISFCObject> dataCache = AppendColumn.GetColumnData();
                MajorColumn.InsertColumnDataRange(0, dataCache, CodeBody);
            }
            else
            {
                foreach (ColumnData cd in (MajorColumn.GetColumnData().First() as MacroBlockData).columnContent)
                {
                    cd.RemoveColumnData(0);
                }
                List<ISFCObject> dataCache = AppendColumn.GetColumnData();
                MajorColumn.InsertColumnDataRange(0, dataCache, CodeBody);
            }
        }

        /// <summary>
        /// 編譯器前置作業
        /// </summary>
        /// <param name="errorList"></param>
        /// <returns></returns>
        private bool CompilerInitial(List<ErrorMessage> errorList)
        {
            // The pre-compile step consists only of the usage check; false means at least one
            // error was reported.
            return CheckSFCObjectUseage(errorList);
        }

        /// <summary>
        /// Scans every object in CodeBody and goes on past the first hit, so all offending objects
        /// are listed. Returns false as soon as one error is recorded.
        /// </summary>
        private bool CheckSFCObjectUseage(List<ErrorMessage> errorList)
        {
            bool IsUseStatus = true;
            bool IsError = false;

            // 找出Invaild圖元
            foreach (ISFCObject SFCObj in CodeBody)
            {
                // Reset for each object so an earlier hit does not mark this one.
                IsError = false;

                if (SFCObj is BaseGraphObject)
                {
                    // Only disabled objects are checked; vertical lines, empty cells and action
                    // blocks are never reported, even when disabled.
                    if (!(SFCObj as BaseGraphObject).IsEnable &&
                        !(SFCObj is VerticalLine) &&
                        !(SFCObj is EmptyObject) &&
                        !(SFCObj is ActionBlock))
                    { // 目前只有Step、JumpSteps、Transitions 需要檢查InvaildObj
                        string errorType = "";
                        string source = "";

                        if (SFCObj is Step) // 是Step
                        {
                            errorType = "Step";
                            // A null name is shown as "???", so ErrorItem always carries text.
                            source = (SFCObj as Step).Name == null ?
                                "???" : (SFCObj as Step).Name;
                            IsError = true;
                        }
                        else if (SFCObj is TransitionGraphObject) // 是Transition
                        {
                            errorType = "Transition";
                            source = (SFCObj as TransitionGraphObject).Condition.Reference == null ?
                                "???" : (SFCObj as TransitionGraphObject).Condition.Reference;
                            IsError = true;
                        }
                        else if (SFCObj is JumpStep && (SFCObj as JumpStep).ConnectionIn == null) // 是JumpStep
                        {
                            errorType = "JumpStep";
                            source = (SFCObj as JumpStep).TargetName == null ?
                                "???" : (SFCObj as JumpStep).TargetName;
                            IsError = true;
                        }

                        if (IsError)
                        {
                            string plcMsg = UIFrameworkManager.LanguageManager.GetString("PRG_E_SFC_COMPILER_PARSER_ERROR_2");
                            // The description is the object kind followed by the localized text,
                            // e.g. "Transition " plus the message.
                            string errorMesg = string.Format("{0} {1}", errorType, plcMsg);

                            // Guid and Position lead back to the offending graphic; Source is the
                            // POU name.
                            ErrorMessage errorMsg = new ErrorMessage()
                            {
                                CompilerType = ErrorListType.BuildOutput,
                                Description = errorMesg,
                                SourceType = SourceType.ByGraphic,
                                ErrorItem = source,
                                Guid = SFCObj.GlobalId,
                                Source =POUName,
                                ErrorCode = "0500.0233",
                                Position = string.Format("({0}, {1})", SFCObj.GraphPosition.X,
                            SFCObj.GraphPosition.Y),
                            };

                            // errorList may be null; the check still runs and the result is still
                            // returned, but nothing is recorded.
                            if (errorList != null)
                            {
                                errorList.Add(errorMsg);
                            }

                            IsUseStatus = false;
                        }
                    }
                }
            }

            return IsUseStatus;
        }

        /// <summary>
        /// 破碎MacroBlock的方法
        /// </summary>
        /// <param name="macro">傳入有問題的MacroBlock</param>
        /// <param name="Convergence">該MacroBlock的尾結點</param>
        /// <param name="IsStable">option的回傳值，這返回值代表是程式算出來的還是解析出來的</param>
        /// <returns>回傳是否修復成功</returns>
        private bool FixBreakMacroBlock(ref MacroBlockData macro, ISFCObject Convergence, out bool IsStable, out bool IsPass)
        {
            bool IsFix = false;
            bool flag = true;   //flag代表此次修復絕對為修復，沒有加上自行推導而成分支
            bool IsHalt16 = false;
            List<ColumnData> tempCache = new List<ColumnData>();
            // The branch count is taken up front, so the splitting loop visits only the original
            // branches and not columns added during the repair.
            int EmergencyOut = macro.columnContent.Count;

            #region 如果尾端發生此MacroBlock收不乾淨的問題 且 此MacroBlock的尾端為一個Step 在進入常規修復前要先作一次加強修復的動作
            /*
             * 加強修復的重點在於，這種MacroBlock收不乾淨的原因，一定是其中某個轉態所引起的，只需要針對這個轉態去作補救或修補，即可讓此MacroBlock收起來。
             */
            bool critical = true;
            Guid paraGuid = Guid.Empty;
            // IsCommonSet and CheckMacroBlockContent can both clear critical. When it stays true,
            // paraGuid names the object whose related search results are grafted into the block.
            // Otherwise the general split path below runs.
            paraGuid = IsCommonSet(macro, paraGuid, ref critical);
            CheckMacroBlockContent(macro, Convergence, paraGuid, ref critical);
            if (critical)
            {
                bool result;
                bool IsSearchMatch = false;
                //得到對應此Step的搜尋內容
                ISFCObject fromStep = GetParentObjectByGuid(paraGuid);
                // When result is true and a found column is used, flag is cleared, so IsStable
                // reports that the repair relied on such a result.
                List<ColumnData> fromColumnData = GetRelateData(fromStep, out result);

                //找到搜尋結果，搜尋結果的起點步就是引發錯誤的步
                if (fromColumnData != null)
                {
                    // The block is sorted before matching, and columns are added only when it has
                    // more than one branch.
                    macro.Sort();
                    if (macro.columnContent.Count > 1)
                    {
                        foreach (ColumnData targetData in fromColumnData)
                        {
                            string bre;
                            // InMacroBlock classifies each found column. "first" appends it as
                            // another branch. "second" nests the current block inside the block
                            // ending targetData via SwitchMacroBlock; because macro is ref, the
                            // caller then receives that outer block. Any other label with a true
                            // return leaves the column unused. A column not in the block is
                            // appended as a new branch.
                            if (InMacroBlock(macro, targetData, out bre))
                            {
                                if (bre == "first")
                                {
                                    macro.columnContent.Add(targetData);
                                    if (flag & result)
                                    {
                                        flag = false;
                                    }

                                    IsSearchMatch = true;
                                }
                                else if (bre == "second")
                                {
                                    macro = SwitchMacroBlock(macro, null, Convergence, targetData);
                                    if (flag & result)
                                    {
                                        flag = false;
                                    }

                                    IsSearchMatch = true;
                                }
                            }
                            else
                            {
                                macro.columnContent.Add(targetData);
                                if (flag & result)
                                {
                                    flag = false;
                                }

                                IsSearchMatch = true;
                            }
                        }
                    }
                    //如果有搜尋結果是被拿掉的，那要對應的將他從索引表裡面移除
                    if (IsSearchMatch)
                    {
                        // The consumed entry leaves CompleteSearchTable so a later repair cannot
                        // graft the same columns again.
                        CompleteSearchTable.Remove(fromStep);
                    }
                }
            }
            #endregion
            #region [修復開始!!]
            #region 將正常部分做個分割，分割出不正常的部分
            else
            {
                // Copies of the branches are grouped by the object feeding each branch's tail.
                // Branches that share a key come from the same upstream point.
                Dictionary<ISFCObject, List<ColumnData>> specialColumnCollection = new Dictionary<ISFCObject, List<ColumnData>>();

                for (int i = 0; i < EmergencyOut; i++)
                {
                    //取得一份Macro底下的Column然後用那份Column作出一份專屬於這個Column的細品
                    ISFCObject[] tempSFCArray = macro.columnContent[i].GetColumnData().ToArray();
                    ColumnData insideColumn = new ColumnData();
                    insideColumn.AddColumnDataRange(tempSFCArray, CodeBody);

                    List<ColumnData> IsolatedColumn = new List<ColumnData>() { insideColumn };

                    ISFCObject TailSFC = IsolatedColumn.First().LastItem;
                    //添加進暫存區
                    tempCache.Add(macro.columnContent[i]);

                    #region 走訪特異點檢查器
                    // A trailing BreakPoint is ignored when choosing the key.
                    if ((IsolatedColumn.First().LastItem) is BreakPoint)
                    {
                        IsolatedColumn.First().RemoveColumnData(IsolatedColumn.First().GetColumnData().Count - 1);
                        TailSFC = IsolatedColumn.First().LastItem;
                    }
                    // A trailing divergence is dropped from the copy but stays in TailSFC, so the
                    // divergence itself becomes the key. The | operator evaluates both type tests.
                    if (IsolatedColumn.First().LastItem is SelectionDivergence | IsolatedColumn.First().LastItem is SimultaneousDivergence)
                    {
                        IsolatedColumn.First().RemoveColumnData(IsolatedColumn.First().GetColumnData().Count - 1);
                    }
                    else if ((TailSFC is MacroBlockData))
                    {
                        //Debug
                        if (!(TailSFC as MacroBlockData).ParserFinished)
                        {
                            Console.WriteLine();
                        }

                        // For a nested block at the tail, the key is the parent of whatever feeds
                        // the last object of that block's first branch.
                        TailSFC = GetParentObjectByGuid((((TailSFC as MacroBlockData).columnContent.First().LastItem) as IConnectionPointIn).ConnectionIn.GlobalId);
                    }
                    else
                    {
                        // Otherwise the key is the parent of whatever connects into the tail, so
                        // the tail must implement IConnectionPointIn with a non-null ConnectionIn.
                        TailSFC = GetParentObjectByGuid((TailSFC as IConnectionPointIn).ConnectionIn.GlobalId);
                    }
                    #endregion

                    macro.columnContent[i].RemoveAll();

                    // A branch whose key resolves to null is not put back into the block.
                    if (TailSFC != null)
                    {
                        if (!specialColumnCollection.ContainsKey(TailSFC))
                        {
                            specialColumnCollection.Add(TailSFC, IsolatedColumn);
                        }
                        else
                        {
                            specialColumnCollection[TailSFC].AddRange(IsolatedColumn);
                        }
                    }
                }

                // With several groups, each group is rebuilt on its own.
                if (specialColumnCollection.Count > 1)
                {
                    foreach (KeyValuePair<ISFCObject, List<ColumnData>> item in specialColumnCollection)
                    {
                        bool result = false;
                        List<ColumnData> tempColumnData = GetRelateData(item.Key, out result);
                        MacroBlockData MergedMacroBlock = null;

                        // On a successful TryMergeColumn, the merged block starts a new branch.
                        // GetColumninData extends that branch upstream from the block's input.
                        // flag is cleared for any merge, but the table entry is removed only when
                        // result is true.
                        if (tempColumnData != null && TryMergeColumn(item.Key, item.Value, tempColumnData, out MergedMacroBlock))
                        {
                            if (flag)
                            {
                                flag = false;
                            }
                            if (result)
                            {
                                CompleteSearchTable.Remove(item.Key);
                            }

                            // emergencyGun starts at zero and is passed by ref into
                            // GetColumninData.
                            int emergencyGun = 0;       //应急使用，避免TryMergeColumn形成问题。
                            ISFCObject isolateColumnTail = null;
                            ColumnData modifyColumnData = new ColumnData();
                            modifyColumnData.AddColumnData(MergedMacroBlock, CodeBody);


                            if (MergedMacroBlock.ConnectionIn != null)
                                GetColumninData(MergedMacroBlock.ConnectionIn.GlobalId, modifyColumnData,
                                0, ref emergencyGun, out isolateColumnTail, true, true, false);

                            macro.columnContent.Add(modifyColumnData);
                        }
                        else
                        {
                            ColumnData modifyColumnData = new ColumnData();
                            ISFCObject marklastObj = null;

                            // Fallback: if a table entry's first column starts, through any nested
                            // blocks, with the group's first object, that entry's columns are used
                            // and the entry is dropped. Otherwise the group's copies go back
                            // unchanged.
                            if (TryFindColumninCompleteSearchTable((item.Value.First().GetColumnData().First()).GlobalId, out marklastObj))
                            {
                                macro.columnContent.AddRange(CompleteSearchTable[marklastObj]);
                                CompleteSearchTable.Remove(marklastObj);
                            }
                            else
                            {
                                macro.columnContent.AddRange(item.Value);

                            }

                        }


                    }
                }
                else if (specialColumnCollection.Count == 1) //雖然自動分割但是最終此MacroBlock只分裂出一版本情形
                {
                    // With a single group, critical is reset and the overload of
                    // CheckMacroBlockContent judges the group against its key. If critical stays
                    // true and the search found columns, they join the group.
                    critical = true;
                    bool checker = false;
                    List<ColumnData> intamperData = GetRelateData(specialColumnCollection.First().Key, out checker);
                    CheckMacroBlockContent(specialColumnCollection.First().Key, specialColumnCollection.First().Value, ref critical);

                    if (critical && intamperData != null)
                    {
                        specialColumnCollection.First().Value.AddRange(intamperData);
                        if (CompleteSearchTable.ContainsKey(specialColumnCollection.First().Key))
                        {
                            CompleteSearchTable.Remove(specialColumnCollection.First().Key);
                        }
                    }
                    foreach (KeyValuePair<ISFCObject, List<ColumnData>> item in specialColumnCollection)
                    {
                        macro.columnContent.AddRange(item.Value);
                    }
                }
                // The emptied originals are removed last, leaving only the regrouped columns. If
                // no group was formed, the block ends with no branches.
                for (int i = 0; i < tempCache.Count; i++)
                {
                    macro.columnContent.Remove(tempCache[i]);
                }
            }
            #endregion 將正常部分做個分割，分割出不正常的部分

            #region 檢查此次修復的結果
            // Success needs CheckFixStatus to accept the block and IsCommonSet to leave critical
            // true on the repaired block.
            IsFix = CheckFixStatus(macro);


            critical = true;
            paraGuid = Guid.Empty;
            paraGuid = IsCommonSet(macro, paraGuid, ref critical);
            if (!critical)
            {
                IsFix = false;
            }

            #endregion
            #endregion
            // IsStable is true only if no found column with a true result was used and no
            // TryMergeColumn merge took place.
            IsStable = flag;
            IsPass = IsHalt16;
            return IsFix;
        }

        /// <summary>
        /// Linear scan of CompleteSearchTable for the first entry whose first column starts,
        /// through nested blocks, with the object whose id is tailGuid. The key comes back null
        /// when nothing matches.
        /// </summary>
        private bool TryFindColumninCompleteSearchTable(Guid tailGuid, out ISFCObject CoilumnKey)
        {
            bool IsFind = false;
            ISFCObject CoilumnTableKey = null;
            foreach (KeyValuePair<ISFCObject, List<ColumnData>> columnTableItem in CompleteSearchTable)
            {
                if (GetMacroBlockFirstColumnGuid(columnTableItem.Value.First().GetColumnData().First()) == tailGuid)
                {
                    IsFind = true;
                    CoilumnTableKey = columnTableItem.Key;
                    break;
                }
            }
            CoilumnKey = CoilumnTableKey;
            return IsFind;
        }

        /// <summary>
        /// Follows first branches down through nested blocks to the first plain object. Example:
        /// block A whose first branch starts with block B, whose first branch starts with step S,
        /// gives S's GlobalId. Each nested block needs a non-empty first branch.
        /// </summary>
        private Guid GetMacroBlockFirstColumnGuid(ISFCObject data)
        {
            if (data is MacroBlockData)
            {
                return GetMacroBlockFirstColumnGuid((data as MacroBlockData).columnContent.First().GetColumnData().First());
            }
            return (data).GlobalId;
        }

        /// <summary>
        /// MacroBlock的切換方法，適合被破碎法單獨使用
        /// </summary>
        /// <param name="macroBlock"></param>
        /// <param name="MajorColumn"></param>
        /// <param name="Convergence"></param>
        /// <param name="columnData"></param>
        /// <returns></returns>
        private MacroBlockData SwitchMacroBlock(MacroBlockData macroBlock, ColumnData MajorColumn, ISFCObject Convergence, ColumnData columnData)
        {
            // Wraps macroBlock into a new branch of the block at columnData's tail. The branch
            // starts with the prefix parked in RemainTable under Convergence, if any, or else with
            // MajorColumn's content, which is then cleared. Example: columnData [S1, T1, M2] gives
            // M2 a new branch ending in macroBlock, parks [S1, T1] under Convergence, and returns
            // M2.
            ColumnData newMacro = new ColumnData();
            if (RemainTable.ContainsKey(Convergence))
            {
                newMacro.AddColumnDataRange(RemainTable[Convergence].GetColumnData(), CodeBody);
                newMacro.AddColumnData(macroBlock, CodeBody);
                RemainTable.Remove(Convergence);
            }
            else
            {
                if (MajorColumn != null)
                {
                    newMacro.AddColumnDataRange(MajorColumn.GetColumnData(), CodeBody);
                    MajorColumn.ClearColumnData();
                }


                newMacro.AddColumnData(macroBlock, CodeBody);//添加MacroBlock
            }

            // columnData must end in a MacroBlockData; otherwise the cast gives null and the Add
            // below throws.
            MacroBlockData newMacroBlock = columnData.LastItem as MacroBlockData;

            List<ISFCObject> tempSFCArray = columnData.GetColumnData();
            tempSFCArray.Remove(columnData.LastItem);
            ColumnData RemainData = new ColumnData();
            RemainData.AddColumnDataRange(tempSFCArray, CodeBody);
            // The key was removed above in the first branch and was absent in the other, so Add
            // does not meet a duplicate key.
            RemainTable.Add(Convergence, RemainData);
            newMacroBlock.columnContent.Add(newMacro);

            return newMacroBlock;

        }

        /// <summary>
        /// 修復MacroBlock的方法
        /// </summary>
        /// <param name="lastItem">輸入需要被修復的MacroBlock的尾元素</param>
        /// <param name="macro">要被修復的MacroBlock</param>
        /// <param name="IsStable">option的回傳值，這返回值代表是程式算出來的還是解析出來的</param>
        /// <returns>回傳是否修復成功</returns>
        private bool FixMacroBlock(ISFCObject lastItem, ref MacroBlockData macro, out bool IsStable)
        {
            // The comment above uses the same flag meaning as in FixBreakMacroBlock.
            bool flag = true;   //flag代表此次修復絕對為修復，沒有加上自行推導而成分支

            // The lookup for lastItem runs once per branch. Count is read again on each pass, so
            // appended columns lengthen the loop.
            for (int i = 0; i < macro.columnContent.Count; i++)
            {
                bool result = false;
                List<ColumnData> FixedColumn = GetRelateData(lastItem, out result);
                if (flag & result)
                {
                    flag = false;
                }

                if (FixedColumn != null)
                {
                    // Found columns become new branches, and lastItem's entry is removed from the
                    // table so it is not reused.
                    macro.columnContent.AddRange(FixedColumn);
                    CompleteSearchTable.Remove(lastItem);
                }
            }


            // The repair counts as done only if CheckFixStatus accepts the rebuilt block.
            bool IsFix = CheckFixStatus(macro);

            IsStable = flag;
            return IsFix;
        }
    }
}
