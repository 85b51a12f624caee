/*
 * Searches and rewrites the text carried by the graphic objects of a CFC worksheet: block instance
 * and type names, input and output variable expressions, and comment content. An instance is built
 * from a POU and its worksheet and keeps both for its lifetime. FindAll and ReplaceAll follow the
 * same path: validate the request, reorder execution when the worksheet is in automatic data-flow
 * mode, compute the data-source labels, then walk the graphics in topology order and test each
 * object type against the regex and the look-at mode. FindAll only reports, while ReplaceAll
 * changes objects in place, records undo entries and reports the new values.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using SolsaVel.Programming.CFC;
using EditorParameter = SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// CFC Find/Replace Class
    /// </summary>
    public class CfcWorkSheetExFindReplace
    {
        /// <summary>
        /// pou
        /// </summary>
        private POU pou = null;
        /// <summary>
        /// worksheet
        /// </summary>
        private CFCWorkSheetEx worksheet = null;

        /// <summary>
        /// Constructed function
        /// </summary>
        /// <param name="cfcpou"></param>
        /// <param name="cfcworksheet"></param>
        public CfcWorkSheetExFindReplace(POU cfcpou, CFCWorkSheetEx cfcworksheet)
        {
            // The worksheet must be non-null before FindAll or ReplaceAll runs, since both read
            // its members directly; FindAll tolerates a null pou.
            pou = cfcpou;
            worksheet = cfcworksheet;
        }

        /// <summary>
        /// Find all matched results
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> FindAll(PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplaceInfo info)
        {
            // A POU flagged IsDeltaLib, IsSystemDefault or ForeverLock is excluded from the
            // search. Each test compares a nullable bool with true, so a null pou passes and is
            // searched.
            bool CanOpenPOU(POU pou)
            {
                if (pou?.IsDeltaLib == true || pou?.IsSystemDefault == true || pou?.ForeverLock == true)
                {
                    return false;
                }
                return true;
            }
            List<ProgrammingFindResultInfo> results = new List<ProgrammingFindResultInfo>();
            // Returns an empty list when info is null, the search text is empty or the POU is
            // excluded; no reordering happens in that case.
            if (string.IsNullOrEmpty(info?.FindEditorValue) || !CanOpenPOU(pou))
            {
                return results;
            }

            // Only automatic data-flow mode calls AutoOrder before the graphics are read; other
            // order modes keep the worksheet's current order.
            if (worksheet.EditorParameters.OrderMode.Equals(EditorParameter.OrderMode.AutoDataFlow))
            {
                // Execution Order mode is: 1:Auto
                worksheet.AutoOrder();
            }

            string prefix = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(worksheet.DataSource);
            string sourceName = DataSourceUtility.GetProgrammingLocationSourceName(worksheet.DataSource);
            string memberName = DataSourceUtility.GetProgrammingLocationMemberName(worksheet.DataSource);
            ProgrammingViewManagerType viewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(worksheet.DataSource);

            // A null regex from GetRegEx ends the search with an empty list instead of an
            // exception.
            Regex regex = StringMatch.GetRegEx(info, true);
            if (regex == null)
            {
                return results;
            }
            List<IBaseGraphObject> baseGraphObjects = null;
            // direct
            if (info.SearchDirection.Equals(SearchDirection.Down))
            {
                // Down keeps topology order; any other direction reverses the list, so results
                // come out last to first.
                baseGraphObjects = worksheet.GetAllGraphicByTopologyOrder(true).ToList();
            }
            else
            {
                baseGraphObjects = worksheet.GetAllGraphicByTopologyOrder(true).Reverse().ToList();
            }
            foreach (IBaseGraphObject obj in baseGraphObjects)
            {
                // Each object starts a fresh label from the prefix, and the type-specific text is
                // appended only to this local copy.
                string commonRes = prefix + " ";
                if (obj is Block)
                {
                    Block block = obj as Block;
                    commonRes += UIFrameworkManager.LanguageManager.GetString("PRG_CFC_Block");
                    // Instance names are tried first, and only when IsEnableInstanceName is set.
                    // In All mode, a block whose instance name and type name both match gives a
                    // single instance-name result because of the continue.
                    if (block.IsEnableInstanceName && regex.IsMatch(block.InstanceName) &&
                        (info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.All) ||
                         info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.InstanceName)))
                    {
                        commonRes += " (" + block.ExecutionOrderId.ToString() + ", " + block.TypeName + ") ";
                        // For blocks, the line slot of the location holds ExecutionOrderId and the
                        // id is the block's GlobalId; the found text and the display text are both
                        // the instance name.
                        ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, block.ExecutionOrderId,
                                                                                                          block.GlobalId),
                                                                                      commonRes, block.InstanceName, block.InstanceName);
                        res.BlockName = "Block";
                        res.ProgrammingViewManagerType = viewManagerType;
                        results.Add(res);
                        continue;
                    }
                    // Reached when the instance name is disabled, does not match, or is excluded
                    // by the look-at mode; only All or TypeName mode reports a type-name hit.
                    if (regex.IsMatch(block.TypeName) &&
                        (info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.All) ||
                         info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.TypeName)))
                    {
                        commonRes += " (" + block.ExecutionOrderId.ToString() + ", " + block.TypeName + ") ";
                        ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, block.ExecutionOrderId,
                                                                                                          block.GlobalId),
                                                                                      commonRes, block.TypeName, block.TypeName);
                        res.BlockName = "Block";
                        res.ProgrammingViewManagerType = viewManagerType;
                        results.Add(res);
                    }
                }
                else if (obj is InVariable)
                {
                    InVariable inv = obj as InVariable;
                    // Input and output variables share the Expession look-at mode. Their locations
                    // use -1 in place of an execution order, and the label appends GraphPosition,
                    // which adds nothing when null.
                    if (regex.IsMatch(inv.Expression) &&
                        (info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.All) ||
                         info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.Expession)))
                    {
                        commonRes += UIFrameworkManager.LanguageManager.GetString("PRG_CFC_InVariable") + " " + inv.GraphPosition?.ToString();
                        ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, -1,
                                                                                                          inv.GlobalId),
                                                                                      commonRes, inv.Expression, inv.Expression);
                        res.BlockName = "InVariable";
                        res.ProgrammingViewManagerType = viewManagerType;
                        results.Add(res);
                    }
                }
                else if (obj is OutVariable)
                {
                    OutVariable outv = obj as OutVariable;
                    if (regex.IsMatch(outv.Expression) &&
                        (info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.All) ||
                         info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.Expession)))
                    {
                        commonRes += UIFrameworkManager.LanguageManager.GetString("PRG_CFC_OutVariable") + " " + outv.GraphPosition?.ToString();
                        ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, -1,
                                                                                                          outv.GlobalId),
                                                                                      commonRes, outv.Expression, outv.Expression);
                        res.BlockName = "OutVariable";
                        res.ProgrammingViewManagerType = viewManagerType;
                        results.Add(res);
                    }
                }
                else if (obj is Comment)
                {
                    Comment comment = obj as Comment;
                    // Comment content is searched only in All mode; no look-at mode selects
                    // comments alone.
                    if (regex.IsMatch(comment.Content) &&
                        info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.All))
                    {
                        commonRes += UIFrameworkManager.LanguageManager.GetString("PRG_Comment") + " " + comment.GraphPosition?.ToString();
                        ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, -1,
                                                                                                          comment.GlobalId),
                                                                                      commonRes, comment.Content, comment.Content);
                        res.BlockName = "Comment";
                        res.ProgrammingViewManagerType = viewManagerType;
                        results.Add(res);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// replace all
        /// </summary>
        /// <param name="info"></param>
        /// <param name="JumpToPosition"></param>
        /// <param name="isAddUndo"></param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> ReplaceAll(PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplaceInfo info, Action<Guid, bool> JumpToPosition, bool isAddUndo = true)
        {
            // Batch mode is on when info carries at least one BatchRegisterPairs entry; then
            // FindEditorValue and ReplaceEditorValue are not required and the pattern comes from
            // GetBatchRegEx.
            bool isBatchReplace = info?.BatchRegisterPairs?.Any() == true;

            // Check the input parameters are invalid
            List<IFindResultInfo> results = new List<IFindResultInfo>();
            if (!isBatchReplace &&
                (string.IsNullOrEmpty(info?.FindEditorValue) || string.IsNullOrEmpty(info?.ReplaceEditorValue)))
            {
                return results;
            }

            Regex regex = isBatchReplace ? StringMatch.GetBatchRegEx(info, true) : StringMatch.GetRegEx(info, true);
            if (regex == null)
            {
                return results;
            }
            // Reordering happens after validation, so a rejected request leaves the execution
            // order untouched.
            if (worksheet.EditorParameters.OrderMode.Equals(EditorParameter.OrderMode.AutoDataFlow))
            {
                // Execution Order mode is: Auto
                worksheet.AutoOrder();
            }

            string prefix = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(worksheet.DataSource);
            string sourceName = DataSourceUtility.GetProgrammingLocationSourceName(worksheet.DataSource);
            string memberName = DataSourceUtility.GetProgrammingLocationMemberName(worksheet.DataSource);
            ProgrammingViewManagerType viewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(worksheet.DataSource);

            // Add undo
            CUndoList undolist = worksheet.UndoList;
            // Objects are visited through GetAllGraphicByTopologyOrder(false) and SearchDirection
            // is not consulted; undo entries go onto the worksheet's own list as each object
            // changes.
            foreach (var obj in worksheet.GetAllGraphicByTopologyOrder(false))
            {
                string commonRes = prefix + " ";
                if (obj is Block)
                {
                    Block block = obj as Block;
                    commonRes += UIFrameworkManager.LanguageManager.GetString("PRG_CFC_Block");
                    // The double negation reduces to All or InstanceName, the same look-at test
                    // FindAll uses. Block type names are matched in FindAll but are never replaced
                    // here.
                    if (block.IsEnableInstanceName && regex.IsMatch(block.InstanceName) &&
                        !(!info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.All) &&
                         !info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.InstanceName)))
                    {
                        // Blocks are edited only in single-replace mode; in batch mode a matching
                        // block is neither changed nor reported.
                        if (!isBatchReplace)
                        {
                            if (undolist != null && undolist.IsAllowedToAddUndo && isAddUndo)
                            {
                                // The undo entry is created from the block before InstanceName is
                                // overwritten, and only when the list exists, allows new entries
                                // and isAddUndo is true.
                                undolist.AddUndo(new CAVUndoInstanceName(block));
                            }
                            commonRes += " (" + block.ExecutionOrderId.ToString() + ", " + block.TypeName + ") ";

                            string repStr       = string.Empty;
                            // With regular expressions or wildcards, the compiled regex replaces
                            // only its first match (count 1); plain text goes through
                            // VariableNameUtils.ReplaceFirstOccurString. For example, with a
                            // pattern matching a and the replacement b, the regex branch turns a_a
                            // into b_a.
                            if (info.IsCheckedUserRegularExpressions || info.IsCheckedWildcards)
                            {
                                repStr = regex.Replace(block.InstanceName, info.ReplaceEditorValue, 1);
                            }
                            else
                            {
                                repStr = VariableNameUtils.ReplaceFirstOccurString(block.InstanceName, info.FindEditorValue, info.ReplaceEditorValue);
                            }
                            block.InstanceName = repStr;

                            // The result is built after the assignment, so its found text and
                            // display text show the new instance name.
                            ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, block.ExecutionOrderId,
                                                                                                          block.GlobalId),
                                                                                      commonRes, block.InstanceName, block.InstanceName);
                            res.BlockName = "Block";
                            res.ProgrammingViewManagerType = viewManagerType;
                            results.Add(res);
                        }
                    }
                }
                else if (obj is InVariable)
                {
                    InVariable inv = obj as InVariable;
                    if (regex.IsMatch(inv.Expression) &&
                        (info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.All) ||
                         info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.Expession)))
                    {
                        if (undolist != null && undolist.IsAllowedToAddUndo && isAddUndo)
                        {
                            undolist.AddUndo(new CAVUndoInVariable(inv));
                        }

                        string repStr       = string.Empty;
                        // Batch mode hands the whole rewrite to
                        // BatchReplaceUtility.GetBatchReplaceNewExpression with info; the regex
                        // only decided that this expression is a candidate.
                        if (isBatchReplace)
                        {
                            repStr = BatchReplaceUtility.GetBatchReplaceNewExpression(inv.Expression, info);
                        }
                        else if (info.IsCheckedUserRegularExpressions || info.IsCheckedWildcards)
                        {
                             repStr = regex.Replace(inv.Expression, info.ReplaceEditorValue, 1);
                        }
                        else
                        {
                             repStr = VariableNameUtils.ReplaceFirstOccurString(inv.Expression, info.FindEditorValue, info.ReplaceEditorValue);
                        }
                        inv.Expression = repStr;

                        commonRes += UIFrameworkManager.LanguageManager.GetString("PRG_CFC_InVariable") + " " + inv.GraphPosition?.ToString();
                        // As in FindAll, variables use -1 as the order value in the location, and
                        // the reported text is the expression after replacement.
                        ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, -1,
                                                                                                          inv.GlobalId),
                                                                                      commonRes, inv.Expression, inv.Expression);
                        res.BlockName = "InVariable";
                        res.ProgrammingViewManagerType = viewManagerType;
                        results.Add(res);
                    }
                }
                else if (obj is OutVariable)
                {
                    // Output variables follow the input-variable path; there is no comment branch,
                    // so this method never replaces comment content.
                    OutVariable outv = obj as OutVariable;
                    if (regex.IsMatch(outv.Expression) &&
                        (info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.All) ||
                         info.ProgrammingLookAtMode.Equals(ProgrammingLookAtMode.Expession)))
                    {
                        if (undolist != null && undolist.IsAllowedToAddUndo)
                        {
                            undolist.AddUndo(new CAVUndoOutVariable(outv));
                        }

                        string repStr       = string.Empty;
                        if (isBatchReplace)
                        {
                            repStr = BatchReplaceUtility.GetBatchReplaceNewExpression(outv.Expression, info);
                        }
                        else if (info.IsCheckedUserRegularExpressions || info.IsCheckedWildcards)
                        {
                             repStr = regex.Replace(outv.Expression, info.ReplaceEditorValue, 1);
                        }
                        else
                        {
                            repStr = VariableNameUtils.ReplaceFirstOccurString(outv.Expression, info.FindEditorValue, info.ReplaceEditorValue);
                        }
                        outv.Expression = repStr;

                        commonRes += UIFrameworkManager.LanguageManager.GetString("PRG_CFC_OutVariable") + " " + outv.GraphPosition?.ToString();
                        ProgrammingFindResultInfo res = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, -1,
                                                                                                          outv.GlobalId),
                                                                                      commonRes, outv.Expression, outv.Expression);
                        res.BlockName = "OutVariable";
                        res.ProgrammingViewManagerType = viewManagerType;
                        results.Add(res);
                    }
                }
            }

            // If not add undo,clear undo/redo memory，as a result the file can not be saved
            if (!isAddUndo)
            {
                // Clearing runs after the loop, so it discards the entries added during this call
                // along with all earlier undo and redo history.
                undolist.ClearRedo();
                undolist.ClearUndo();
            }
            // The list holds the changed objects in the order the topology walk reached them.
            return results;
        }
    }
}
