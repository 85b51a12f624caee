/*
 * Moves register comments between a comment grid and the clipboard as tab-separated text, in
 * either row-selection or cell-selection mode. Copying writes address and comment pairs, or
 * comments alone, joined by CRLF. Pasting in cell mode writes one comment per line straight into
 * consecutive grid rows. Pasting in row mode runs the text through GetPasteList, then
 * ReadPasteAddressComments (which nests bit addresses under their parent address), then
 * validation, and records adds and overwrites as undoable actions in one transaction. Row-mode
 * paste uses the UndoActionManager property without checking it first, so it must be assigned
 * before that mode is used.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address.View.Module;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.IspProgramming.Function
{
    /// <summary>
    /// Isp專案的暫存器註解複製貼上操作
    /// </summary>
    public class IspRegCmtCopyManager : IRegCmtCopyManager
    {
        #region 屬性

        /// <summary>
        /// 取得或設定位址Manager
        /// </summary>
        private AddressManager addressManager;

        /// <summary>
        /// 取得或設定UndoActionManager
        /// </summary>
        private UndoableActionManager undoActionManager;

        /// <summary>
        /// 取得或設定/錯誤清單
        /// </summary>
        private List<IErrorListItem> errorList;

        /// <summary>
        /// 紀錄新增的註解
        /// </summary>
        private AddressComment newCmt;

        /// <summary>
        /// 紀錄新增的錯誤訊息
        /// </summary>
        private IErrorListItem newErr;

        #endregion

        #region 建構及解構

        /// <summary>
        /// 初始化 IspRegCmtCopyManager 類別的新執行個體
        /// </summary>
        /// <param name="addressManager"></param>
        public IspRegCmtCopyManager(AddressManager addressManager)
        {
            // Only the address manager is taken here; the undo manager comes later through the
            // UndoActionManager property.
            this.addressManager = addressManager;
        }

        #endregion

        /// <summary>
        /// 將剪貼簿的資料貼入暫存器註解
        /// </summary>
        /// <param name="pasteText"></param>
        /// <param name="addressCommentManager"></param>
        /// <param name="isRowCellSel"></param>
        /// <param name="cellRowHandle"></param>
        /// <param name="GetItemByRowHandleFunc"></param>
        public void ReadClipboardToRegCmt(string pasteText, AddressCommentManager addressCommentManager, bool isRowCellSel, int cellRowHandle, Func<int, object> GetItemByRowHandleFunc)
        {
            // Row mode parses address and comment pairs and goes through undo; cell mode only
            // overwrites comments of rows below the focused cell.
            if (!isRowCellSel)
            {
                RowSelModeClipboardToRegCmt(pasteText, addressCommentManager);
            }
            else
            {
                CellSelModeClipboardToRegCmt(pasteText, cellRowHandle, GetItemByRowHandleFunc);
            }
        }

        /// <summary>
        /// 將暫存器註解資料寫至剪貼簿
        /// </summary>
        /// <param name="selectedItems"></param>
        /// <param name="isRowCellSel"></param>
        /// <param name="ChkSelCellsInSameColFunc"></param>
        public void WriteRegCmtToClipboard(ObservableCollection<object> selectedItems, bool isRowCellSel, Func<string, bool> ChkSelCellsInSameColFunc)
        {
            int i = 0;
            string outString = string.Empty;
            // The loop iterates this snapshot, but the line-break test below still counts the
            // original collection; both have the same length. Each item is cast to AddressComment,
            // so the selection may hold only that type.
            List<object> selectedItems2 = new List<object>(selectedItems);

            // With no checker supplied, cell mode treats the cells as not in one column, and
            // nothing is copied.
            bool isSameCol = ChkSelCellsInSameColFunc != null ? ChkSelCellsInSameColFunc("Comment") : false;

            // The separator is added to every item except the last, so the text has no trailing
            // CRLF. For example, two rows A/x and B/y give "A\tx\r\nB\ty".
            foreach (AddressComment row in selectedItems2)
            {
                if (!isRowCellSel)
                {
                    // This is the same two-column layout that GetPasteList accepts, so a row-mode
                    // copy can be pasted back in row mode.
                    outString += string.Format("{0}\t{1}{2}", row.AddressName, row.Comment,
                        i < selectedItems.Count - 1 ? "\r\n" : string.Empty);
                }
                else
                {
                    // If the selected cells are not all in the Comment column, the loop stops on
                    // the first item and the clipboard receives an empty string.
                    if (!isSameCol)
                    {
                        break;
                    }
                    outString += string.Format("{0}{1}", row.Comment, i < selectedItems.Count - 1 ? "\r\n" : string.Empty);
                }
                ++i;
            }
            // The clipboard is set even when the text is empty, so whatever it held before is
            // replaced.
            Clipboard.SetText(outString);
        }

        /// <summary>
        /// 取得或設定UndoActionManager
        /// </summary>
        public UndoableActionManager UndoActionManager
        {
            get
            {
                return undoActionManager;
            }
            set
            {
                undoActionManager = value;
            }
        }

        /// <summary>
        /// 串連貼上的反灰處理
        /// </summary>
        /// <param name="pasteText"></param>
        /// <returns></returns>
        private List<AddressComment> GetPasteList(string pasteText)
        {
            List<AddressComment> pasteList = new List<AddressComment>();
            // Lines are split only on CRLF, so a lone LF stays inside a field. That is how a
            // multi-line quoted cell reaches the comment check below.
            foreach (string strLine in pasteText.Split(new string[] { "\r\n" }, StringSplitOptions.None))
            {
                string[] SplitData = strLine.Split('\t');

                // Only lines with exactly two fields are kept. Blank lines, single-column lines,
                // and lines whose comment contains a tab are dropped without an error.
                if (SplitData.Length == 2)
                {
                    string dataAddress = SplitData[0];
                    string dataCmt = SplitData[1];
                    // Doubled quotes are collapsed before the outer quotes are stripped. For
                    // example, "say ""hi""\nx" becomes "say "hi"\nx", then say "hi"\nx, and the
                    // cut below leaves say "hi".
                    if (dataCmt.Contains(@"""""")) //把""換成"
                    {
                        dataCmt = dataCmt.Replace(@"""""", @"""");
                    }

                    // Only comments containing an LF are unquoted; a single-line comment keeps any
                    // surrounding quotes as they are.
                    if (dataCmt.Contains("\n")) //有換行視為限制非多行註解
                    {
                        if (dataCmt.StartsWith(@"""") && dataCmt.EndsWith(@"""")) //如果前後都是"就去掉
                        {
                            dataCmt = dataCmt.Remove(0, 1);
                            dataCmt = dataCmt.Remove(dataCmt.Length - 1, 1);
                        }
                        // Everything from the first LF onward is discarded, so only the first line
                        // of a multi-line comment is kept.
                        int idx = dataCmt.IndexOf("\n");
                        dataCmt = dataCmt.Substring(0, idx);
                    }

                    var pasteComment = new AddressComment { AddressName = dataAddress, Comment = dataCmt };
                    pasteList.Add(pasteComment);
                }
            }
            return pasteList;
        }

        /// <summary>
        /// 讀取貼上的註解列
        /// </summary>
        /// <param name="pasteList"></param>
        /// <returns></returns>
        private Dictionary<string, AddressComment> ReadPasteAddressComments(List<AddressComment> pasteList)
        {
            Dictionary<string, AddressComment> result = new Dictionary<string, AddressComment>();
            AddressComment pasteComment = null;

            foreach (var pasteItem in pasteList)
            {
                string dataAddress = pasteItem.AddressName;
                string dataCmt = pasteItem.Comment;
                // Entries without an address are skipped. Addresses that fail
                // ValidateAddressFormat are also dropped here, with no error entry.
                if (string.IsNullOrEmpty(dataAddress))
                    continue;
                Addressing addressing;

                // An address that passes the format check is a word address when DecimalPlaceValue
                // is empty, and a bit address otherwise.
                if (addressManager.ValidateAddressFormat(dataAddress, out addressing)) //貼上的是非小數點位址
                {
                    if (string.IsNullOrEmpty(addressing.DecimalPlaceValue))
                    {
                        // 使用形如”%MX1”的地址格式印出註記
                        AddressComment value = null;
                        // The lookup key is Location followed by Length, which is the same key a
                        // bit address uses to find its parent. A placeholder made earlier by a bit
                        // line is therefore filled in here and flagged as pasted.
                        if (result.TryGetValue(addressing.Location + addressing.Length, out value))
                        {
                            value.Comment = dataCmt;
                            value.ExistIntRegInCsv = true;
                        }
                        else
                        {
                            // ExistIntRegInCsv marks that this address was itself a pasted line.
                            // RowSelModeClipboardToRegCmt asks about overwriting an existing
                            // comment only when this flag is set.
                            pasteComment = new AddressComment
                            {
                                AddressName = dataAddress,
                                Comment = dataCmt,
                                ExistIntRegInCsv = true
                            };
                            result.Add(dataAddress, pasteComment);
                        }
                    }
                    else
                    {
                        // 使用形如”%MX1.0”的地址格式印出註記
                        AddressComment parentValue = null;
                        // If a bit address arrives before its parent, a placeholder parent is
                        // created with an empty comment. ExistIntRegInCsv stays false on it unless
                        // the parent line is pasted later, so it never overwrites an existing parent comment otherwise.
                        if (!result.TryGetValue(addressing.Location + addressing.Length, out parentValue))
                        {
                            pasteComment = new AddressComment
                            {
                                AddressName = addressing.Location + addressing.Length,
                                Comment = string.Empty
                            };
                            result.Add(addressing.Location + addressing.Length, pasteComment);
                            result.TryGetValue(addressing.Location + addressing.Length, out parentValue);
                        }

                        // Children are matched by the name parent key + "." + decimal part. If the
                        // same bit address is pasted twice, the later comment replaces the earlier
                        // one instead of adding a second child.
                        AddressComment subValue = parentValue.ChildAddress
                             .Where(x => x.AddressName == addressing.Location + addressing.Length + "." + addressing.DecimalPlaceValue).FirstOrDefault();
                        if (subValue != null)
                        {
                            subValue.Comment = dataCmt;
                        }
                        else
                        {
                            pasteComment = new AddressComment
                            {
                                AddressName = dataAddress,
                                Comment = dataCmt
                            };
                            parentValue.ChildAddress.Add(pasteComment);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 輸出錯誤訊息
        /// </summary>
        private void OutputErrorList()
        {
            //將錯誤訊息放至ErrorList
            UIFrameworkManager.ErrorListManager.ClearItems();
            // The list shown is the errorList built by the most recent row-mode paste. That paste
            // creates a new list each time, so earlier errors do not carry over.
            UIFrameworkManager.ErrorListManager.AddRange(this.errorList);
            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.NonFunctional);
        }

        /// <summary>
        /// 將剪貼簿文本寫入至暫存器註解(選取儲存格狀態)
        /// </summary>
        /// <param name="pasteText">剪貼簿文本</param>
        private void CellSelModeClipboardToRegCmt(string pasteText, int cellRowHandle, Func<int, object> GetItemByRowHandleFunc)
        {
            string[] rowDatas;
            // The split rows come back through the out parameter. Any first line containing a tab
            // gives a count other than 1, and the whole paste is ignored.
            if (ChkColLen(pasteText, out rowDatas) != 1)
            {
                return;
            }
            for (int i = 0; i < rowDatas.Count(); ++i)
            {
                // Line i goes to row cellRowHandle + i. Rows that the callback does not resolve to
                // an AddressComment, or all rows when the callback is null, are skipped and that
                // line is lost.
                AddressComment item = GetItemByRowHandleFunc != null ? GetItemByRowHandleFunc(cellRowHandle + i) as AddressComment : null;
                if (item == null)
                {
                    continue;
                }
                // The comment is assigned directly, with no undo record and no address validation.
                item.Comment = rowDatas[i];
            }
        }

        /// <summary>
        /// 將剪貼簿的xxx.csv文本寫入至
        /// </summary>
        /// <param name="pasteText"></param>
        private void RowSelModeClipboardToRegCmt(string pasteText, AddressCommentManager addressCommentManager)
        {
            bool isFirst = false; // 註解是否已詢問過複寫提示訊息
            bool isOverWrite = false; // 註解是否要複寫       
            // Errors are collected per paste into a new list; validation failures are reported
            // here rather than stopping the paste.
            errorList = new List<IErrorListItem>();
            // Every add and overwrite recorded below belongs to this transaction, which is
            // committed at the end so the paste forms one group.
            undoActionManager.CreateTransaction(false);

            // 串連貼上的反灰處理
            List<AddressComment> pasteList = GetPasteList(pasteText);
            //讀取貼上的註解列
            foreach (var pasteComment in ReadPasteAddressComments(pasteList).Values)
            {
                Addressing addressing;
                int cnt = 0;

                // 過濾掉貼上無效的暫存器
                if (!addressManager.IsValidUserKeyinVarAddressInTag(pasteComment.AddressName, false))
                {
                    // The invalid parent is only logged here. It is skipped further down, and its
                    // bit children are skipped with it, even valid ones.
                    newErr = new ErrorListItem(ErrorListType.NonFunctional, ErrorListItemType.Error
                    , UIFrameworkManager.LanguageManager.GetString("PRG_RegInputError"), UIFrameworkManager.LanguageManager.GetString("PRG_Register_Comment")
                    , pasteComment.AddressName + "," + pasteComment.Comment, "");
                    errorList.Add(newErr);
                }

                // 過濾掉貼上無效的暫存器(小數點位址)
                foreach (var x in pasteComment.ChildAddress)
                {
                    if (!addressManager.IsValidUserKeyinVarAddressInTag(x.AddressName, false))
                    {
                        newErr = new ErrorListItem(ErrorListType.NonFunctional, ErrorListItemType.Error
                        , UIFrameworkManager.LanguageManager.GetString("PRG_RegInputError"), UIFrameworkManager.LanguageManager.GetString("PRG_Register_Comment")
                        , x.AddressName + "," + x.Comment, "");
                        errorList.Add(newErr);
                        cnt++;
                    }
                }

                // 只含小數點位址，且小數點位址皆無效
                if (pasteComment.ChildAddress.Count > 0 && pasteComment.ChildAddress.Count == cnt)
                {
                    // The flag is set only when there is at least one child and every child failed
                    // validation. A parent with no children never gets it.
                    pasteComment.AllChildrenInvalid = true;
                }

                // 讀取自動命名(MX,MW...)
                if (addressManager.ValidateAddressFormat(pasteComment.AddressName, out addressing))
                {
                    // The target list is the first collection whose address location matches. When
                    // none matches, the entry and all its children are dropped without an error.
                    AddressCommentCollection cmtList = addressCommentManager.AddressCommentCollectionList
                        .Where(x => x.AddressInfo.Location == addressing.Location).FirstOrDefault();

                    if (cmtList != null)
                    {
                        // ToDictionary needs the names in the target list to be unique; a repeated
                        // name makes it throw.
                        Dictionary<string, AddressComment> dict = cmtList.AddressCommentList.ToDictionary(p => p.AddressName, p => p);

                        // 貼上的不是有效的暫存器
                        if (!addressManager.IsValidUserKeyinVarAddressInTag(pasteComment.AddressName, false))
                        {
                            continue;
                        }

                        // 無註解且小數點位址皆無效則略過
                        if (pasteComment.Comment == "" && pasteComment.AllChildrenInvalid)
                        {
                            // A placeholder parent (empty comment) whose bit children are all
                            // invalid has nothing to write, so it is skipped instead of being
                            // added as an empty comment.
                            continue;
                        }

                        AddressComment matchComment = null;
                        // An existing comment is overwritten only if its line was actually pasted.
                        // A placeholder parent created only for bit addresses leaves the current
                        // comment untouched.
                        if (dict.TryGetValue(pasteComment.AddressName, out matchComment))
                        {
                            if (pasteComment.ExistIntRegInCsv)
                            {
                                // The overwrite question is asked at most once per paste. The
                                // answer, stored in isOverWrite, then applies to every later
                                // duplicate, both word and bit.
                                if (!isFirst)
                                {
                                    // 是否複寫原先的註解
                                    if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ImportReplaceDupCmt"),
                                        UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", MessageBoxButton.YesNo,
                                        MessageBoxImage.Question, ButtonType.Ignorable) == MessageBoxResult.Yes)
                                    {
                                        isOverWrite = true;
                                    }
                                    isFirst = true;
                                }

                                // Overwrites are not recorded while the undo manager is executing
                                // an action, and none are made if the user answered No.
                                if (isOverWrite && undoActionManager != null && !undoActionManager.ActionIsExecuting)
                                {
                                    // 需要複寫且非修復時做復原及重作計錄
                                    undoActionManager.RecordAction(new SetCommentUndoableAction(matchComment, pasteComment.Comment));
                                }
                            }
                        }
                        else
                        {
                            // The new comment carries the undo manager; the
                            // AddCommentUndoableAction built from it targets the matched
                            // collection's list.
                            newCmt = new AddressComment
                            {
                                AddressName = pasteComment.AddressName,
                                Comment = pasteComment.Comment,
                                UndoActionManager = undoActionManager
                            };
                            undoActionManager.RecordAction(new AddCommentUndoableAction(addressManager, addressCommentManager, newCmt, cmtList.AddressCommentList));
                        }

                        // 讀取自動命名(MX.0...)
                        foreach (var x in pasteComment.ChildAddress)
                        {
                            Addressing _addressing;

                            // 貼上的不是有效的小數點暫存器
                            if (!addressManager.IsValidUserKeyinVarAddressInTag(x.AddressName, false) ||
                                !addressManager.ValidateAddressFormat(x.AddressName, out _addressing))
                            {
                                // Each child is validated again and re-parsed here to get its
                                // location, length and decimal part, which build the parent and
                                // child names.
                                continue;
                            }

                            // The parent is looked up in the live list rather than in dict, so a
                            // parent added by the recorded action above can be found.
                            AddressComment parentComment = cmtList.AddressCommentList
                                .Where(p => p.AddressName == _addressing.Location + _addressing.Length).FirstOrDefault();

                            // 新增不存在的母位址註解
                            if (parentComment == null)
                            {
                                // If the list still has no parent, one with an empty comment is
                                // added directly so the child has somewhere to go. The second
                                // lookup fetches that new entry.
                                cmtList.AddressCommentList.Add(new AddressComment { AddressName = _addressing.Location + _addressing.Length, Comment = string.Empty });
                                parentComment = cmtList.AddressCommentList.Where(p => p.AddressName == _addressing.Location + _addressing.Length).FirstOrDefault();
                            }

                            // The existing child is matched with the same parent key + "." +
                            // decimal part naming used when the paste was grouped.
                            AddressComment childComment = parentComment.ChildAddress
                                .Where(p => p.AddressName == _addressing.Location + _addressing.Length + "." + _addressing.DecimalPlaceValue).FirstOrDefault();

                            // Existing bit comments go through the same single confirmation as
                            // word comments, so one answer covers both kinds.
                            if (childComment != null)
                            {
                                if (!isFirst)
                                {
                                    // 是否複寫原先的註解
                                    if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ImportReplaceDupCmt"),
                                        UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", MessageBoxButton.YesNo,
                                        MessageBoxImage.Question, ButtonType.Ignorable) == MessageBoxResult.Yes)
                                    {
                                        isOverWrite = true;
                                    }
                                    isFirst = true;
                                }

                                if (isOverWrite && undoActionManager != null && !undoActionManager.ActionIsExecuting)
                                {
                                    // 需要複寫且非修復時做復原及重作計錄
                                    undoActionManager.RecordAction(new SetCommentUndoableAction(childComment, x.Comment));
                                }
                            }
                            else
                            {
                                newCmt = new AddressComment
                                {
                                    AddressName = x.AddressName,
                                    Comment = x.Comment,
                                    UndoActionManager = undoActionManager
                                };
                                // The new bit comment is added to the parent's ChildAddress
                                // collection, not to the top-level list.
                                undoActionManager.RecordAction(new AddCommentUndoableAction(addressManager, addressCommentManager, newCmt, parentComment.ChildAddress));
                            }
                        }
                    }
                }
            }
            // The commit runs even when every entry was skipped, so an empty paste still opens and
            // closes a transaction.
            undoActionManager.CommitTransaction();
        }

        /// <summary>
        /// 確認貼上的Text欄數
        /// </summary>
        /// <param name="pasteText"></param>
        /// <returns></returns>
        private int ChkColLen(string pasteText, out string[] rowDatas)
        {
            // The split rows are returned through the out parameter so the caller can reuse them
            // without splitting again.
            rowDatas = pasteText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (var rowData in rowDatas)
            {
                // Only the first line is measured. Split always returns at least one element, so
                // the loop returns on its first pass and the trailing 0 is never reached.
                return rowData.Split('\t').Length;
            }
            return 0;
        }

    } // Class end
} // Namespace end
