/*
 * Decides which CFC editor menu commands are available right now, and carries out two actions:
 * cycling through bookmarked function blocks and connecting two pins. Most availability properties
 * first check CanEdit, which is true only when the edit mode is CanEdit, and then inspect the
 * designer's selected elements. Undo, redo, copy and cut also look at the focused in-place editor.
 * Paste depends on what the clipboard holds, which is read with retries. UpdateButtonStatus moves
 * itself onto the designer's UI thread before refreshing menu state; AddConnection calls it after
 * a connection succeeds and then reports the change to the worksheet's ProgramModified handler.
 */
using PelreLin.Component.Common.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Dalssoft.DiagramNet;
using Obledex.GraphicEngine.CFC.GeneralHandler;
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UiSupport;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using PelreLin.DIAStudio.Tag.Type;
using SolsaVel.Common.Utility;
using Obledex.GraphicEngine.CFC.Enums;
using System.Data;
using System.Security.Policy;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : PropertyObservable, IGraphicParent, IDisposable
    {
        #region 公用行為

        /// <summary>
        /// 到下個書籤，用來處理書籤Shortcut
        /// </summary>
        public void NextBookmark()
        {
            // The selection is captured first so it can join the bookmark cycle below even when
            // the block itself is not bookmarked.
            BaseElement selectElem = _cfcGraphicControl.Designer.SelectedElement;
            // With no blocks on the worksheet there is nothing to navigate to.
            if (WorkSheet.CfcBlockList.Count == 0)
                return;
            // Collects every function block graphic in the document whose IsBookmark flag is set.
            List<CAVFBGraphic> allBookmark = _cfcGraphicControl.Designer.Document.Elements.Where(el => el is CAVFBGraphic).OfType<CAVFBGraphic>().Where(fb => fb.IsBookmark == true).ToList();
            if (selectElem is CAVFBGraphic)
            {
                CAVFBGraphic selectFb = selectElem as CAVFBGraphic;
                // A selected block that is not bookmarked is added to the list. Its place in the
                // ordering then lets navigation continue from the current block to the next
                // bookmark after it.
                if (!selectFb.IsBookmark)
                {
                    allBookmark.Add(selectFb);
                }
            }
            // Sorted top to bottom, then left to right. Blocks at (50,10), (20,40) and (10,40)
            // sort as (50,10), (10,40), (20,40).
            List<CAVFBGraphic> allSortFb = allBookmark.OrderBy(b0 => b0.Block.GraphPosition.Y).ThenBy(b1 => b1.Block.GraphPosition.X).ToList();

            if (allSortFb.Count == 0)
                return;
            // With no function block selected, navigation starts at the first entry in this order.
            if (selectElem == null || !(selectElem is CAVFBGraphic))
            {
                JumpToPosition(allSortFb[0].Block.GlobalId);
                return;
            }

            CAVFBGraphic fbNow = selectElem as CAVFBGraphic;
            int selectIndex = allSortFb.IndexOf(fbNow);
            // The last entry wraps around to the first, so repeated calls cycle. With three
            // entries, a selection at index 2 jumps to index 0.
            if (selectIndex == allSortFb.Count - 1)
            {
                JumpToPosition(allSortFb[0].Block.GlobalId);
                return;
            }

            // Otherwise it jumps to the next entry. A selected block that was not bookmarked was
            // added to the list above, so its index can be found.
            JumpToPosition(allSortFb[selectIndex + 1].Block.GlobalId);
            return;
        }

        #endregion

        #region Menu是否可用

        /// <summary>
        /// Tooltips狀態改變
        /// </summary>
        public bool ShowToolTipsStatus
        {
            get { return _cfcGraphicControl.Designer.ShowToolTipStatus; }
            set { _cfcGraphicControl.Designer.ShowToolTipStatus = value; }
        }

        /// <summary>
        /// Graphic是否可以反鎖
        /// </summary>
        public bool CanUndo
        {
            get
            {
                // While an in-place editor is active and has something to undo, its own history
                // takes precedence over the graphic undo list.
                if (_cfcGraphicControl.Designer.IsEditing())
                {
                    if (_cfcGraphicControl.Designer.FocusEditor is IEditFunction editFunction && editFunction.CanUndo)
                    {
                        // !CanEdit時只能輸入值或名稱，其他編輯動作/子圖就不可反鎖
                        if (!CanEdit && !(editFunction is EditValueAction) && !(editFunction is EditBothAction))
                        {
                            return false;
                        }

                        return true;
                    }
                }

                // Outside the editor, or when the editor has nothing to undo, the graphic undo
                // list decides, and only in edit mode.
                if (CanEdit && _undoList.UndoSize >= 1)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Graphic是否可以取消反鎖
        /// </summary>
        public bool CanRedo
        {
            get
            {
                // Mirrors CanUndo, using the editor's CanRedo and the undo list's RedoSize. Value
                // and both-edit editors stay redoable even when CanEdit is false.
                if (_cfcGraphicControl.Designer.IsEditing())
                {
                    if (_cfcGraphicControl.Designer.FocusEditor is IEditFunction editFunction && editFunction.CanRedo)
                    {
                        if (!CanEdit && !(editFunction is EditValueAction) && !(editFunction is EditBothAction))
                        {
                            return false;
                        }

                        return true;
                    }
                }

                if (CanEdit && _undoList.RedoSize >= 1)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 是否可刪除
        /// </summary>
        public bool CanDelete
        {
            get
            {
                var elements = _cfcGraphicControl.Designer.Document.SelectedElements;
                // Delete is disabled for the whole selection when nothing is selected, when the
                // controller is read-only, or when the selection contains even one monitoring
                // graphic.
                if (!CanEdit || !elements.Any() || elements.Any(e => e is CAVMonitoringGraphic))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 是否可複製
        /// </summary>
        public bool CanCopy
        {
            get
            {
                // An active in-place editor handles its own text copy, so copy is offered whatever
                // the edit mode.
                if (_cfcGraphicControl.Designer.IsEditing())
                {
                    return true;
                }

                if (!CanEdit)
                {
                    return false;
                }

                // Pins, connectors and monitoring graphics cannot be copied. A single such element
                // in a mixed selection disables copy entirely.
                if (_cfcGraphicControl.Designer.Document.SelectedElements.Count() == 0 ||
                    _cfcGraphicControl.Designer.Document.SelectedElements.Any(x => x is CAVPinGraphic || x is ConnectorElement || x is CAVMonitoringGraphic))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 是否可剪下
        /// </summary>
        public bool CanCut
        {
            get
            {
                if (_cfcGraphicControl.Designer.IsEditing())
                {
                    return true;
                }

                if (!CanEdit)
                {
                    return false;
                }

                // Uses the same exclusions as CanCopy, so the cut and copy menu items stay in
                // step.
                if (_cfcGraphicControl.Designer.Document.SelectedElements.Count() == 0 ||
                    _cfcGraphicControl.Designer.Document.SelectedElements.Any(x => x is CAVPinGraphic || x is ConnectorElement || x is CAVMonitoringGraphic))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 是否可貼上
        /// </summary>
        public bool CanPaste
        {
            get
            {
                return GetCanPaste();
            }
        }

        /// <summary>
        /// 是否可編輯
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // Any edit mode other than NotEdit and CanEdit also falls through to false.
                if (_editModes.Equals(EditModes.NotEdit))
                {
                    return false;
                }
                else if (_editModes.Equals(EditModes.CanEdit))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 是否可設定執行順序
        /// </summary>
        public bool CanSetGroupExcutionOrder
        {
            get
            {
                if (!CanEdit || !CanUserDefineOrder)
                {
                    return false;
                }

                // Requires the user-defined order mode, then passes the decision to the
                // block-ordering and output-variable-ordering checks.
                return IsBlockCanOrder() || IsOutVarCanOrder();
            }
        }

        /// <summary>
        /// 是否可設定拓樸型執行順序
        /// </summary>
        public bool CanSetTopologyExecutionOrder
        {
            get
            {
                if (!CanEdit || !CanUserDefineOrder)
                {
                    return false;
                }

                // Only the first selected element is inspected. A connector switches to the
                // output-variable ordering check; anything else needs at least one block on the
                // worksheet.
                if (_cfcGraphicControl.Designer.Document.SelectedElements.FirstOrDefault() is ConnectorElement)
                {
                    return IsSelectConnectorCanOrderOutVariables();
                }

                return _cfcWorkSheet.CfcBlockList.Count > 0;
            }
        }

        /// <summary>
        /// 是否可設定資料流型執行順序
        /// </summary>
        public bool CanSetDataflowExecutionOrder
        {
            get
            {
                if (!CanEdit || !CanUserDefineOrder)
                {
                    return false;
                }

                // Unlike topology order, dataflow order is disabled when the first selected
                // element is a connector.
                if (_cfcGraphicControl.Designer.Document.SelectedElements.FirstOrDefault() is ConnectorElement)
                {
                    return false;
                }

                return _cfcWorkSheet.CfcBlockList.Count > 0;
            }

        }

        /// <summary>
        /// 設定Fb程式區塊在編譯時是否成真
        /// </summary>
        public bool CanSetBlockEnable
        {
            get
            {
                if (!CanEdit)
                {
                    return false;
                }

                // One selected function block is enough, even in a mixed selection.
                return _cfcGraphicControl.Designer.Document.SelectedElements.Any(x => (x is CAVFBGraphic));
            }
        }

        /// <summary>
        /// 設定Fb Pin EN進出
        /// </summary>
        public bool CanSetEnState
        {
            get
            {
                if (!CanEdit)
                {
                    return false;
                }

                return _cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    // A block qualifies when its EN visibility can be set, or when it has an EN
                    // pin even though it does not support EN.
                    return x is CAVFBGraphic fb && (fb.Block.CanEnSetVisible || (!fb.Block.IsSupportEn && fb.Block.HaveEn));
                });
            }

        }

        /// <summary>
        /// 選取block是否有支援EN
        /// </summary>
        public bool SelectedBlocksHaveEn
        {
            get
            {
                if (!CanEdit)
                {
                    return false;
                }

                return _cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    // Reports only whether some selected block has an EN pin; it does not check
                    // whether that pin can be changed.
                    return x is CAVFBGraphic fb && fb.Block.HaveEn;
                });
            }
        }

        /// <summary>
        /// 是否有Fb Pin可新增
        /// </summary>
        public bool CanAddInPin
        {
            get
            {
                // 選取模式檢查
                if (!CanEdit)
                {
                    return false;
                }

                return _cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    // A block qualifies directly, or through a selected connector whose parent is
                    // an input pin of a block that allows more inputs. This lets a selected pin
                    // connector enable the command too.
                    if (x is CAVFBGraphic fb && fb.Block.CanAddInputVariable)
                    {
                        return true;
                    }
                    else if (x is ConnectorElement connector && connector.ParentElement is CAVFBInPinGraphic inPin && inPin.Parent is CAVFBGraphic inFb && inFb.Block.CanAddInputVariable)
                    {
                        return true;
                    }

                    return false;
                });
            }
        }

        /// <summary>
        /// 是否有fb的input pin可刪除
        /// </summary>
        public bool CanDeleteInPin
        {
            get
            {
                // 選取模式檢查
                if (!CanEdit)
                {
                    return false;
                }

                return _cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    // Takes the same two routes as CanAddInPin, but checks CanRemoveInputVariable
                    // instead.
                    if (x is CAVFBGraphic fb && fb.Block.CanRemoveInputVariable)
                    {
                        return true;
                    }
                    else if (x is ConnectorElement connector && connector.ParentElement is CAVFBInPinGraphic inPin && inPin.Parent is CAVFBGraphic inFb && inFb.Block.CanRemoveInputVariable)
                    {
                        return true;
                    }

                    return false;
                });
            }

        }

        /// <summary>
        /// 是否可改為Negate
        /// </summary>
        public bool CanChangeNegate
        {
            get
            {
                if (!CanEdit || _cfcGraphicControl.Designer.Document.SelectedElements.Count == 0)
                {
                    return false;
                }

                // Three kinds of selected connector are checked in turn. The first is a pin whose
                // base is a BlockVariable; the second is a variable out-pin graphic, judged by its
                // InVariable; the third is a variable in-pin graphic, judged by its OutVariable. A
                // single match in any of them is enough.
                if (_cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    return x is ConnectorElement c && c.ParentElement is CAVPinGraphic pinGraphic && pinGraphic.PinGraphicBase is BlockVariable inVar && inVar.CanSetNegated;
                }))
                {
                    return true;
                }

                if (_cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    return x is ConnectorElement connector && connector.ParentElement is CAVVariableOutPinGraphic inVar && inVar.InVariable.CanSetNegated;
                }))
                {
                    return true;
                }

                if (_cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    return x is ConnectorElement connector && connector.ParentElement is CAVVariableInPinGraphic inVar && inVar.OutVariable.CanSetNegated;
                }))
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// 是為Negated變數
        /// </summary>
        public bool IsPinNegate
        {
            get
            {
                // Does not consult CanEdit, so it still reports the negated state when the
                // controller is read-only.
                return _cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    return x is ConnectorElement connector && connector.ParentElement is CAVPinGraphic pinGraphic && pinGraphic.Negated;
                });
            }
        }

        /// <summary>
        /// 是否可改變上升沿/下降沿檢查
        /// </summary>
        public bool CanChangeRisignFalling
        {
            get
            {
                if (!CanEdit)
                {
                    return false;
                }
                return _cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    // Only input pins of function blocks whose first listed type prints as "BOOL"
                    // qualify. An empty type list is rejected before FirstOrDefault is reached.
                    return x is ConnectorElement connector && connector.ParentElement is CAVFBInPinGraphic inPin && inPin.PinGraphicBase.TypeList.Count() > 0 && inPin.PinGraphicBase.TypeList.FirstOrDefault().ToString().Equals("BOOL");
                });
            }
        }

        /// <summary>
        /// 是否可改為Set/Reset
        /// </summary>
        public bool CanSetReset
        {
            get
            {
                // 選取模式檢查
                if (!CanEdit)
                {
                    return false;
                }

                return _cfcGraphicControl.Designer.Document.SelectedElements.Any(x =>
                {
                    // Because && binds tighter than ||, a variable in-pin qualifies either when
                    // its first type is "BOOL" or, independently, when its OutVariable allows
                    // set/reset.
                    if (x is ConnectorElement connector && connector.ParentElement is CAVVariableInPinGraphic pinGraphic && (pinGraphic.PinGraphicBase.TypeList.Count() > 0 && pinGraphic.PinGraphicBase.TypeList.FirstOrDefault().ToString().Equals("BOOL") || pinGraphic.OutVariable.CanSetOrReset))
                    {
                        return true;
                    }

                    return false;
                });
            }
        }

        /// <summary>
        /// 是否可由使用者定義執行順序--編輯模式 且 orderMode.Equals(OrderMode.UserDefine)
        /// </summary>
        public bool CanUserDefineOrder
        {
            get
            {
                // 編輯模式檢查
                if (!CanEdit)
                {
                    return false;
                }

                // 執行順序檢查--自訂執行順序
                if (EditOrderMode.Equals(OrderMode.UserDefine))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 是否要可顯示自動計算執行順序的數值
        /// </summary>
        public bool CanDislayAutoExecutionOrder
        {
            get
            {
                if (EditOrderMode.Equals(OrderMode.UserDefine) && !CanEdit)
                {
                    return false;
                }
                // 執行順序檢查--自訂執行順序
                if (EditOrderMode.Equals(OrderMode.AutoDataFlow))
                {
                    return true;
                }

                return false;
            }
        }

        public void UpdateButtonStatus()
        {
            if (_cfcGraphicControl == null)
            {
                return;
            }

            // When called off the UI thread, the method re-invokes itself on the designer's thread
            // through a UICallBack delegate. Any exception from Invoke is discarded, so callers
            // never see it.
            if (_cfcGraphicControl.Designer.InvokeRequired)
            {
                try
                {
                    UICallBack call = new UICallBack(UpdateButtonStatus);
                    _cfcGraphicControl?.Designer?.Invoke(call);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // On the UI thread, the menu item state is recomputed first, and then the UI
                // support handler refreshes its menu items.
                MenuItemController.UpdateButtonStatus();
                bUiSupportHandler.RefreshMenuItem();
            }
        }

        public void UpdateButtonStatus_PinProperty()
        {
            if (_cfcGraphicControl == null)
            {
                return;
            }

            // Uses the same thread marshalling as UpdateButtonStatus, but refreshes only the
            // pin-property buttons and leaves the support handler alone.
            if (_cfcGraphicControl.Designer.InvokeRequired)
            {
                try
                {
                    UICallBack call = new UICallBack(UpdateButtonStatus_PinProperty);
                    _cfcGraphicControl?.Designer?.Invoke(call);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                MenuItemController.UpdateButtonStatus_PinProperty();
            }
        }

        /// <summary>
        /// 是否可貼上
        /// </summary>
        /// <returns></returns>
        [HandleProcessCorruptedStateExceptions]
        private bool GetCanPaste()
        {
            try
            {
                bool pasteable = false;
                // The clipboard is read once here, so the whole decision works from one snapshot.
                ClipboardType clipboardType = GetClipboardType();
                //當為编辑器状态时，与剪贴板中内容格式相同(文本/图像), 而且拷贝来源于为编辑器
                if (_cfcGraphicControl.Designer.IsEditing())
                {
                    //当目前状态为编辑器状态时，允许在编辑器内的clipboard格式为：文本，可以不为非编辑状态下也可以貼上
                    if (clipboardType.Equals(ClipboardType.Editor))
                    {
                        pasteable = true;
                    }
                }
                else  //非编辑器状态时，剪贴板中容格式相同(文本/图像), 而且拷贝来源于为编辑器
                {
                    if (clipboardType.Equals(ClipboardType.Graphic))
                    {
                        pasteable = true;
                    }
                }

                // 若正處於editor，而且有貼上子圖，則回傳true，表示貼上ok
                if (_cfcGraphicControl.Designer.IsEditing() && clipboardType.Equals(ClipboardType.Editor))
                {
                    return true;
                }

                // 其他狀況：非編輯模式/ clipboard中沒有子圖
                if (!CanEdit || !pasteable)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception yields false. The attribute also lets corrupted-state exceptions
                // reach this handler.
                return false;
            }
        }

        /// <summary>
        /// Get clipboard content
        /// </summary>
        /// <returns></returns>
        [HandleProcessCorruptedStateExceptions]
        private IDataObject TryGetClipboardDataObject(int retry = 200)
        {
            IDataObject iDataObject = null;
            try
            {
                // When the read throws, the method sleeps 10 ms and retries recursively with a
                // smaller count. Starting at 200, that allows up to 201 attempts and about two
                // seconds of waiting before null is returned.
                iDataObject = ClipboardInvoke.GetDataObject();
            }
            catch (Exception ex)
            {
                System.Threading.Thread.Sleep(10);
                if (retry > 0)
                {
                    iDataObject = TryGetClipboardDataObject(--retry);
                }
            }

            return iDataObject;
        }

        /// <summary>
        /// 取得Clipboard類型
        /// </summary>
        /// <returns></returns>
        [HandleProcessCorruptedStateExceptions]
        private ClipboardType GetClipboardType()
        {
            ClipboardType resultData = ClipboardType.None;
            try
            {
                IDataObject iData = TryGetClipboardDataObject(200);
                // A null data object leaves the result at None. Data present without CFC_FORMAT
                // counts as Editor, so plain text or any other format is treated as editor
                // content.
                if (iData != null)
                {
                    if (iData.GetDataPresent(CFC_FORMAT))
                    {
                        resultData = ClipboardType.Graphic;
                    }
                    else
                    {
                        resultData = ClipboardType.Editor;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while inspecting the formats returns whatever had been decided so far,
                // normally None.
                return resultData;
            }

            return resultData;
        }

        #endregion

        /// <summary>
        /// 要连线时检查括按，连接后连线两点的行为
        /// </summary>
        public void TestConnection()
        {
            // Pairs blocks in document order: for five blocks it connects block 0's first in-pin
            // with block 1's first out-pin, then block 2 with block 3, leaving the odd block 4
            // unused. Each paired block must have at least one pin of the needed kind, or the [0]
            // index throws.
            for (int j2 = 0; j2 + 1 < _cfcGraphicControl.Designer.Document.Elements.OfType<CAVFBGraphic>().Count(); j2 = j2 + 2)
            {
                CAVFBInPinGraphic pin1 = _cfcGraphicControl.Designer.Document.Elements.OfType<CAVFBGraphic>().ToList()[j2].SubElements.OfType<CAVFBInPinGraphic>().ToList()[0];
                CAVFBOutPinGraphic pin2 = _cfcGraphicControl.Designer.Document.Elements.OfType<CAVFBGraphic>().ToList()[j2 + 1].SubElements.OfType<CAVFBOutPinGraphic>().ToList()[0];
                AddConnection(pin1, pin2);
            }
        }

        /// <summary>
        /// 兩個Pin相互連接
        /// </summary>
        /// <param name="pinGraphic1"></param>
        /// <param name="pinGraphic2"></param>
        public void AddConnection(CAVPinGraphic pinGraphic1, CAVPinGraphic pinGraphic2)
        {
            ResetInitialState();
            CAVPinGraphic outPinGraphic;
            CAVPinGraphic inPinGraphic;
            // Orders the two pins before connecting them, based on which argument is an out pin
            // and which is an in or in-out pin; otherwise the arguments are taken in the reverse
            // assignment.
            if (pinGraphic2 is CAVOutPinGraphic && (pinGraphic1 is CAVInPinGraphic || pinGraphic1 is CAVInOutPinGraphic))
            {
                outPinGraphic = pinGraphic1;
                inPinGraphic = pinGraphic2;
            }
            else
            {
                outPinGraphic = pinGraphic2;
                inPinGraphic = pinGraphic1;
            }

            ConnectObjectToPin(outPinGraphic.PinGraphicBase, inPinGraphic.PinGraphicBase);

            // Success is detected by checking that the in pin's base is now the last entry in the
            // out pin's ConnectionList. If it is not, no redraw, selection, menu refresh or change
            // notification happens.
            IPinBase temp = outPinGraphic.PinGraphicBase.ConnectionList.LastOrDefault();
            if (temp != null && temp == inPinGraphic.PinGraphicBase)
            {
                // Redraws the flow graphic, selects the out pin's first connector, and refreshes
                // the menus so they reflect the new selection.
                _cfcGraphicControl.Designer.RequireRedraw(Dalssoft.DiagramNet.Designer.RedrawObject.FlowGraphic, true);
                _cfcGraphicControl.Designer.SelectElement(outPinGraphic.Connectors[0], true);
                UpdateButtonStatus();

                // 通知本模塊的資料有被異動了 20160602
                ICommponentDataChangedMethod programModified = _cfcWorkSheet.ProgramModified;
                if (programModified != null && programModified != null)
                {
                    // Tells the application that this module's data changed, passing a
                    // CfcAddConnectionAction to describe the change.
                    programModified.InformApplicationDataChanged(new CfcAddConnectionAction());
                }
            }
        }
    }
}
