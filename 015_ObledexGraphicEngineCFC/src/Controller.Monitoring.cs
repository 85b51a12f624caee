/*
 * Lets the user reorder the output variables wired to a function-block output pin, keep block
 * graphic z-order in step with execution order after undo or redo, and drive online monitoring of
 * variables visible on the canvas. Reordering builds pairs of (current index, target index) in the
 * pin's connection list, records them as one undo entry, then applies them and raises a
 * data-changed action. Monitoring first refreshes each visible variable's monitoring add-on from
 * the device information, then collects the monitoring rectangles in view. Bit and register writes
 * go through the online handler for the device bound to the selected monitoring graphic. Status
 * refreshes pause undo recording, so those updates never enter the undo history.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.DIAStudio.Tag;
using Obledex.GraphicEngine.CFC.UiComponent;
using Obledex.GraphicEngine.CFC.UiSupport;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using Dalssoft.DiagramNet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using RedrawObject = Dalssoft.DiagramNet.Designer.RedrawObject;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : PropertyObservable, UiComponent.IGraphicParent, IDisposable
    {
        public void ToolOrder_OutVarToFrontOrBack(bool isFront)
        {
            // The selection must be output-variable graphics only, all connected to the same pin,
            // so one pin's connection list can be reordered.
            if (!IsOutVarCanOrder())
                return;
            // Sorted by current execution order, so the i-th selected variable is paired with the
            // i-th target id below.
            IOrderedEnumerable<OutVariable> selectedOutVars = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<CAVVariableOutGraphic>().ToList().Select(x => x.OutVariable).OrderBy(x => x.ExecutionOrderId);

            int outVarCount = selectedOutVars.Count();
            OutVariable firstNodeOutVar = selectedOutVars.FirstOrDefault();
            // The shared pin is read from the first variable; IsOutVarCanOrder has already checked
            // that every selected variable has this same first connection.
            IPinBase blockPin = firstNodeOutVar?.ConnectionList.FirstOrDefault();
            // 排序 OutVar
            List<int> idOrder = null;
            if (isFront)
            {
                if (selectedOutVars.FirstOrDefault() == null) return;
                // To front, the targets are ids 0..n-1. Example: selected ids 4, 7 and 9 map to
                // ids 0, 1 and 2.
                idOrder = Enumerable.Range(0, outVarCount).ToList();
            }
            else
            {
                int lastOutVarIdInBlock = blockPin.ConnectionList.OfType<OutVariable>().ToList().OrderBy(x => x.ExecutionOrderId).LastOrDefault().ExecutionOrderId;
                if (selectedOutVars.LastOrDefault() == null) return;
                // To back, the targets are the last n ids ending at the highest id on the pin.
                // Example: highest id 9 with n = 3 gives 7, 8 and 9.
                idOrder = Enumerable.Range(lastOutVarIdInBlock - outVarCount + 1, outVarCount).ToList();
            }

            List<(int[], IPinBase)> changedVarSortIdPlurality = new List<(int[], IPinBase)>(outVarCount);
            int id = 0;
            foreach (OutVariable outVar in selectedOutVars)
            {
                // Each pair holds the variable's current position in the connection list and the
                // position of the variable whose id equals the target id.
                int varOutIndex = blockPin.ConnectionList.IndexOf(outVar);
                int varOutExecutionOrderId = outVar.ExecutionOrderId;
                IPinBase targetVarOut = blockPin.ConnectionList.FirstOrDefault(x => x is OutVariable @in && @in.ExecutionOrderId == idOrder[id]);
                int targetPinIndex = blockPin.ConnectionList.IndexOf(targetVarOut);

                changedVarSortIdPlurality.Add((new int[] { varOutIndex, targetPinIndex }, outVar));
                id++;
            }
            // For back the pairs go to MoveItems highest target first; for front they stay lowest
            // target first.
            if (!isFront)
                changedVarSortIdPlurality.Reverse();

            // The undo entry is made from the same pair list and pin before the move is applied.
            if (_undoList.IsAllowedToAddUndo)
                _undoList.AddUndo(new CAVUndoOutVarsExecutionOrder(changedVarSortIdPlurality, blockPin));

            // The redraw, button refresh and data-changed notice follow the move, so they reflect
            // the new order.
            blockPin.ConnectionList.MoveItems(changedVarSortIdPlurality);
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);
            UpdateButtonStatus();
            if (isFront)
                _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcOutVariableOrderToFrontAction());
            else
                _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcOutVariableOrderToBackAction());
        }

        /// <summary>
        /// Ordering blocks is allowed only when the selection has at least one execution-ordered
        /// element and all of them are function-block graphics.
        /// </summary>
        private bool IsBlockCanOrder()
        {
            IEnumerable<IExecutionOrder> graphicList = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<IExecutionOrder>();

            if (graphicList == null)
                return false;
            if (!graphicList.Any())
                return false;
            if (graphicList.Where(x => x is CAVFBGraphic).Count() != graphicList.Count())
                return false;
            return true;
        }

        private bool IsOutVarCanOrder()
        {
            // Comparing the two counts rejects mixed selections. Example: two out-variable
            // graphics plus one block gives 2 against 3, so the result is false.
            IEnumerable<IExecutionOrder> allGraphicList = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<IExecutionOrder>();
            IEnumerable<CAVVariableOutGraphic> graphicList = _cfcGraphicControl.Designer.Document.SelectedElements.OfType<CAVVariableOutGraphic>();
            if (graphicList.Count() == 0 || graphicList.Count() != allGraphicList.Count())
                return false;

            // 確認是否正選到同樣的輸出區塊Pin，只能對同腳號做
            if (graphicList.Any(x => x.OutVariable.ConnectionList.Count == 0))
                return false;

            IPinBase connectObj = graphicList.FirstOrDefault().OutVariable.ConnectionList.FirstOrDefault();
            if (graphicList.Any(x => x.OutVariable.ConnectionList.FirstOrDefault() != connectObj))
                return false;

            return true;
        }

        /// <summary>
        /// Topology ordering needs a single connector as the first selected element, owned by a
        /// block output pin that feeds more than one output variable; one variable has nothing to
        /// reorder.
        /// </summary>
        private bool IsSelectConnectorCanOrderOutVariables()
        {
            var selectedGraphObject = _cfcGraphicControl.Designer.Document.SelectedElements.FirstOrDefault();
            if (selectedGraphObject == null) return false;

            if (selectedGraphObject is ConnectorElement conElement)
            {
                if (conElement.ParentElement is CAVFBOutPinGraphic outPinGraphic)
                {
                    BlockOutVariable blockOutVariable = outPinGraphic.BlockVariable;
                    if (blockOutVariable != null)
                    {
                        if (blockOutVariable.ConnectionList.OfType<OutVariable>().Count() > 1)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Performs the same checks as IsSelectConnectorCanOrderOutVariables except the count, then
        /// reorders, redraws and reports the change.
        /// </summary>
        private void ToolOrder_OutVarWithTopology()
        {
            var selectedGraphObject = _cfcGraphicControl.Designer.Document.SelectedElements.FirstOrDefault();
            if (selectedGraphObject == null) return;
            if (selectedGraphObject is ConnectorElement conElement)
            {
                if (conElement.ParentElement is CAVFBOutPinGraphic outPinGraphic)
                {
                    BlockOutVariable blockOutVariable = outPinGraphic.BlockVariable;
                    if (blockOutVariable != null)
                    {
                        OutVarOrderWithTopology(blockOutVariable);
                        _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);
                        _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcOutVariablesTopologyOrderAction());
                    }
                }
            }
        }

        /// <summary>
        /// Snapshots each output variable's id, lets the pin reorder itself by topology, then pairs
        /// each old id with its new id to build the undo entry.
        /// </summary>
        private void OutVarOrderWithTopology(BlockOutVariable blockOutVar)
        {
            if (blockOutVar.ConnectionList.Count == 0) return;
            Dictionary<OutVariable, int> oldVarOrderIndex = new Dictionary<OutVariable, int>();
            foreach (OutVariable varOut in blockOutVar.ConnectionList.OfType<OutVariable>())
            {
                // The old ids must be captured before ReOrderWithTopology, which changes
                // ExecutionOrderId.
                oldVarOrderIndex.Add(varOut, varOut.ExecutionOrderId);
            }
            blockOutVar.ReOrderWithTopology();
            List<(int[], IPinBase)> changedVarSortIds = new List<(int[], IPinBase)>();
            foreach (var pair in oldVarOrderIndex)
            {
                int posIndex = pair.Value;
                int orderIndex = pair.Key.ExecutionOrderId;
                // Pair is (old id, new id). Example: a variable that moves from 2 to 0 gives (2,
                // 0); an unchanged one gives an identical pair.
                changedVarSortIds.Add((new int[] { posIndex, orderIndex }, pair.Key));
            }
            if (_undoList.IsAllowedToAddUndo)
                _undoList.AddUndo(new CAVUndoOutVarsExecutionOrder(changedVarSortIds, blockOutVar));
        }


        /// <summary>
        /// 更新執行順序狀態
        /// </summary>
        private void UpdateCanvasOrderDisplay()
        {
            // In user-defined mode the block id display is switched on and the out-variable
            // display is left as set; in any other mode both are switched off.
            if (_cfcWorkSheet.EditorParameters.OrderMode.Equals(SolsaVel.Programming.CFC.EditorParameter.OrderMode.UserDefine))
            {
                _gParam.DisplayBlockExecutionOrdId.Value = true;
            }
            else
            {
                _gParam.DisplayBlockExecutionOrdId.Value = false;
                _gParam.DisplayOutVarExecutionOrdId.Value = false;
            }
        }

        /// <summary>
        /// Mark: Undo/Redo last command operated on program block list. (FB-List)
        /// </summary>
        private void SortFBGraphicsByOrderID(bool isUndo)
        {
            // On undo the last redo entry is read, and on redo the last undo entry is read.
            // Entries that are not CUndoDataSet leave affected empty, so nothing is reordered.
            AffectedItems affected = default(AffectedItems);
            if (isUndo)
            {
                if (_undoList.RedoHistory.LastOrDefault() is CUndoDataSet undoDataSetRedo)
                    affected = undoDataSetRedo.Affected;
            }
            else
            {
                if (_undoList.UndoHistory.LastOrDefault() is CUndoDataSet undoDataSet)
                    affected = undoDataSet.Affected;
            }

            // Only entries flagged as changing execution order resync the z-order of block
            // graphics.
            if ((affected & AffectedItems.ExecutionOrder) == AffectedItems.ExecutionOrder)
            {
                var fbList = GetFBGraphicsWithIndex();
                List<(int[], BaseElement)> changedPlurality = new List<(int[], BaseElement)>();
                ObservableCollectionEx<Block> cfcBlockList = _cfcWorkSheet.CfcBlockList;
                // This walks the block list in execution order. The k-th block that has a graphic
                // should sit at the z-index of the k-th graphic in fbList.
                int slot = 0;
                for (int i = 0; i < cfcBlockList.Count; ++i)
                {
                    (CAVFBGraphic, int) fb = fbList.FirstOrDefault(x => x.Item1.OrderObjectGlobalId == cfcBlockList[i].GlobalId);
                    if (fb.Item1 != null)
                    {
                        // IndexOf finds the tuple itself, so Item2 below is that graphic's own
                        // z-index.
                        int posIndex = fbList.IndexOf(fb);
                        int orderIndex = slot++;
                        // The pair is (this graphic's z-index, z-index of its slot). Blocks with no
                        // graphic are skipped and add no pair.
                        changedPlurality.Add((new int[] { fbList[posIndex].Item2, fbList[orderIndex].Item2 }, fbList[posIndex].Item1));
                    }
                }
                // Example: fbList [(A,2),(B,5),(C,8)] with blocks ordered C, X (no graphic), A, B
                // gives pairs (8,2) for C, (2,5) for A and (5,8) for B.
                _cfcGraphicControl.Designer.Document.Elements.MoveOrderItems(new UndoZOrderIterator<BaseElement>(changedPlurality));
            }
        }

        /// <summary>
        /// Monitoring add-ons are refreshed first, so the rectangles returned match the current
        /// device bindings of the variables in view.
        /// </summary>
        public IEnumerable<MonitoringRect> ScanAndUpdateMonitorGraphicsInSight()
        {
            UpdateAllMonitoringGraphicsInSight();
            List<MonitoringRect> monitoringRects = new List<MonitoringRect>();
            // Only monitoring graphics in the visible client area whose graph object is a
            // MonitoringRect are collected; other elements are skipped.
            foreach (var x in (_cfcGraphicControl.Designer.GetElementInClientRect()).Where(x => x is CAVMonitoringGraphic))
            {
                if (x is CAVMonitoringGraphic monitoringGraphic)
                {
                    if (monitoringGraphic.GraphObject is MonitoringRect track)
                    {
                        monitoringRects.Add(track);
                    }
                }
            }
            return monitoringRects;
        }

        public void CallInvokeRedrawCanvas()
        {
            if (_cfcGraphicControl == null)
                return;
            // Off the UI thread the method calls itself again through Invoke; any exception Invoke
            // throws is caught and ignored, so the redraw is skipped.
            if (_cfcGraphicControl.Designer.InvokeRequired)
            {
                try
                {
                    UICallBack d = new UICallBack(CallInvokeRedrawCanvas);
                    _cfcGraphicControl?.Designer?.Invoke(d);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                _cfcGraphicControl?.Designer?.RequireRedraw(RedrawObject.All, true);
            }
        }

        public void CallInvokeCloseEditor()
        {
            if (_cfcGraphicControl == null)
                return;
            // Uses the same UI-thread marshaling as CallInvokeRedrawCanvas, so CloseEditor runs
            // only on the designer's thread.
            if (_cfcGraphicControl.Designer.InvokeRequired)
            {
                try
                {
                    UICallBack d = new UICallBack(CallInvokeCloseEditor);
                    _cfcGraphicControl?.Designer?.Invoke(d);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                _cfcGraphicControl.Designer.CloseEditor();
            }
        }

        #region 按鈕的功能

        public void SetBitDeviceOnOff(bool value)
        {
            // Acts only when the selected element is a monitoring graphic with an owner; any other
            // selection does nothing.
            BaseElement selectedElement = _cfcGraphicControl.Designer.SelectedElement;
            try
            {
                if (selectedElement is CAVMonitoringGraphic monitoringGraphic)
                {
                    if (monitoringGraphic.GraphObject is MonitoringRect track && track.Owner != null)
                    {
                        // The write happens only when a real device is bound; the redraw below
                        // runs even when no write was made.
                        if (track.Owner is IGraphObjWithMonitoringRect objWithMonitoringRect && !string.IsNullOrEmpty(track.RealDevice))
                        {
                            bUiSupportOnlineHandler.SetBitDeviceOnOff(track.RealDevice, value);
                        }
                        _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);
                    }
                }
            }
            catch { }
        }
        #endregion
        #region Online
        private void UpdateAllMonitoringGraphicsInSight()
        {
            // When the monitoring display is switched off, no add-on is refreshed.
            if (_gParam.DisplayMonitoringRect.Value.Equals(false))
                return;
            // Each visible element maps to a variable graphic: itself, or the parent of a
            // monitoring graphic. The hash set keeps a variable that is visible with its own
            // monitoring graphic from being updated twice.
            foreach (var varGraphic in _cfcGraphicControl.Designer.GetElementInClientRect()
                .Select(x => x is CAVVariableGraphic varGraph ? varGraph : x is CAVMonitoringGraphic && x.Parent is CAVVariableGraphic parentVar ? parentVar : null)
                .Where(x => x != null)
                .ToHashSet())
            {
                UpdateMonitoringGraphic(varGraphic);
            }
        }

        private void UpdateMonitoringGraphic(CAVVariableGraphic varGraphic)
        {
            if ((_gParam.DisplayMonitoringRect.Value.Equals(false)) || varGraphic == null)
                return;
            if (varGraphic.GraphObject is IGraphObjWithMonitoringRect monitoringObject)
            {
                // Device information is looked up by the variable's expression.
                CfcVariableInfo varInfo = bUpdateFbInform.GetVariableInfo(monitoringObject.Expression);
                // A variable with no information, or one that can neither be switched on or off
                // nor given a value, gets an empty device, so no monitoring target is shown.
                if (varInfo == null || (varInfo != null && varInfo.CanSetOnOff == MonitorAttribute.None && varInfo.CanSetValue == MonitorAttribute.None))
                {
                    varGraphic.UpdateMonitoringAddOn(string.Empty);
                    return;
                }
                varGraphic.UpdateMonitoringAddOn(varInfo.RealDev);
            }
        }

        private void EditOnOffButtonTrueClick(object sender, EventArgs e)
        {
            SetBitDeviceOnOff(true);
        }

        private void EditOnOffButtonFalseClick(object sender, EventArgs e)
        {
            SetBitDeviceOnOff(false);
        }

        private void EditValuePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Marking Tab as an input key keeps WinForms from moving focus, so the editor's key
            // handlers still receive it.
            if (e.KeyCode == Keys.Tab)
                e.IsInputKey = true;
        }

        private void EditValueOnKeyDown(object sender, KeyEventArgs e)
        {
            var selectedElement = _cfcGraphicControl.Designer.SelectedElement;
            if (sender is TextEdit textEdit)
            {
                if (selectedElement is CAVMonitoringGraphic monitoringGraphic)
                {
                    if (monitoringGraphic.GraphObject is MonitoringRect track && track.Owner != null)
                    {
                        // Only Return writes the edit's text to the register; other keys fall
                        // through with no effect.
                        if (e.KeyCode == Keys.Return)
                        {
                            if (track.Owner is IGraphObjWithMonitoringRect objWithMonitoringRect && !string.IsNullOrEmpty(track.RealDevice))
                            {
                                bUiSupportOnlineHandler.SetRegisterValue(track.RealDevice, textEdit.EditValue.ToString());
                            }
                            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);
                        }
                    }
                }
            }
        }

        #endregion

        public void UpdateCanvasSettings()
        {
            // Set before UpdateCanvasOrderDisplay, which turns the out-variable display back off
            // unless the order mode is user-defined.
            _gParam.DisplayOutVarExecutionOrdId.Value = _cfcWorkSheet.EditorParameters.IsDisplayOutVariableExecutionOrderId;
            UpdateCanvasOrderDisplay();
        }

        public void UpdateFBGraphicStatus(CAVFBGraphic fbGraphic, bool isblockNameModified = false)
        {
            // A graphic without a block is skipped, as is a null graphic.
            if (fbGraphic == null || fbGraphic.Block == null)
                return;
            UpdateBlockStatus(new List<Block> { fbGraphic.Block }, isblockNameModified);
        }

        public void UpdateVariableGraphicStatus(CAVVariableGraphic variable)
        {
            IFBDObject variableIFbdObject = null;
            // Only input and output variable graphics have a model object to refresh; any other
            // type returns without work.
            if (variable is CAVVariableInGraphic inVar)
                variableIFbdObject = inVar.InVariable;
            else if (variable is CAVVariableOutGraphic outVar)
                variableIFbdObject = outVar.OutVariable;
            else
                return;
            UpdateVariableStatus(new List<IFBDObject> { variableIFbdObject });
        }

        /// <summary>
        /// 更新當前所有區塊的錯誤狀態
        /// </summary>
        public void UpdateAllGraphicStatus()
        {
            // Recording is paused so the status changes made by the refresh are not recorded as
            // undoable edits.
            _undoList.StopRecording();
            bUpdateFbInform.UpdateAllBlockAndVariableStatus();
            _undoList.StartRecording();
        }

        /// <summary>
        /// 更新區塊的錯誤狀態
        /// </summary>
        private void UpdateBlockStatus(IEnumerable<Block> blocks, bool isblockNameModified = false)
        {
            // Undo recording is paused around the status updates, as in UpdateAllGraphicStatus,
            // and one redraw follows them all.
            _undoList.StopRecording();
            foreach (var blockInfo in blocks)
            {
                bUpdateFbInform.UpdateCurrentFBStatus(blockInfo, isblockNameModified);
            }
            _undoList.StartRecording();
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, true);
        }
    }
}
