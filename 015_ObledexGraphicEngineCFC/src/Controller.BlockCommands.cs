/*
 * Block and variable editing commands for the CFC designer controller. CreateCommandBlock builds a
 * Block model from a CfcBlockInfo, including its pins and, optionally, auto-added variables. It
 * then registers the block's graphic with the designer and wires it to the pin that was selected.
 * Other methods add a variable at an empty pin, rename instance names and variable expressions,
 * hit-test the add-item position for an editable graphic, and select an element by its global id.
 * Most edits are wrapped in undo groups or undo entries on _undoList and end with a RenderElements
 * redraw. Some edits also report a data-changed action through the worksheet's ProgramModified.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using Dalssoft.DiagramNet;
using static Dalssoft.DiagramNet.Designer;
using DevExpress.Utils.Controls;
using PelreLin.Component.Common.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.Tag.Type;

namespace Obledex.GraphicEngine.CFC
{
    public partial class Controller : PropertyObservable, IGraphicParent, IDisposable
    {
        #region Public Method
        /// <summary>
        /// 按照CfcCommandFB的資訊來建立CFC Block
        /// </summary>
        /// <param name="blockInfo">建立CFC Block資訊</param>
        /// <param name="isFixedAfterAdd">當Block新建完成後,是否要播放EffectControl</param>
        public void CreateCommandBlock(CfcBlockInfo blockInfo, bool isFixedAfterAdd = false)
        {
            // A null blockInfo returns before the initial state is reset or the undo list is
            // touched.
            if (blockInfo == null)
            {
                return;
            }

            // Called before any undo handling, so the reset is never part of the undo group opened
            // below.
            ResetInitialState();

            if (isFixedAfterAdd == false)
            {
                // When the block is not fixed right after adding, undo recording is stopped before
                // the group check below.
                _undoList.StopRecording();
            }

            if (_undoList.IsAllowedToAddUndo)
            {
                // The group is closed at the end of this method under the same IsAllowedToAddUndo
                // test, so every undo entry produced while building the block becomes one step.
                _undoList.StartUndoGroup();
            }

            //安全性檢查
            bool isEditInPin = blockInfo.IsAutoAddVars;

            //取得Grid大小
            int gridSize = _cfcGraphicControl.Designer.Document.GraphicParameters.GridSize;

            //建立CFC Block
            Block block = new Block(0, blockInfo.BlockName, gridSize, this._cfcWorkSheet.ProgramModified)
            {
                Width = _gParam.DefaultBlockWidth,
                IsEnable = true,
                CanEditInPinNumber = blockInfo.CanEditInPin is not null,
                BlockComment = blockInfo.Comment
            }; 

            if (blockInfo.CanEditInPin is not null)
            {
                // The pin-count limits are copied only when CanEditInPin is given, which is the
                // same null test that sets CanEditInPinNumber.
                block.MinInPinNumber = blockInfo.CanEditInPin.MinInPinNumber;
                block.MaxInPinNumber = blockInfo.CanEditInPin.MaxInPinNumber;
            }

            //設定Block位置
            var pos = _cfcGraphicControl.Designer.AddItemDefaultPosition;
            //如果有自動增加Variable且在pin setting的選項中, 第一個attribute是in,in_out,output的話,則位置不得小於6 * gridsize
            if (isEditInPin)
            {
                // When variables are auto-added and the block has any Input or Inout pin, the
                // block needs at least six grids of room on its left for the input variables.
                if (blockInfo.PinInfoList.FirstOrDefault(x => x.PinAttr.Equals(CfcPinInfo.PinAttribute.Input) || x.PinAttr.Equals(CfcPinInfo.PinAttribute.Inout)) is { } && pos.X - gridSize * 6 < 0)
                {
                    // With gridSize 10 and a default X of 40, 40 - 60 is negative, so X becomes
                    // 60.
                    pos.X = gridSize * 6;
                }
            }
            block.GraphPosition = new Position(pos.X, pos.Y);
            block.InstanceName = blockInfo.InstanceName;
            block.IsSupportEn = blockInfo.IsSupportEn;
            block.CanEnSetVisible = blockInfo.CanEnSetVisible;

            //如果pinsetting中有EN且會被show出來的話, 就往前插入對應的inputVariable
            if (blockInfo.IsCreateShownEn)
            {
                // The En pin goes to index 0, ahead of every regular input. The mapping loops
                // below therefore shift pin-info indexes by one when HaveEn is set.
                BlockInVariable blkInVarEn = new BlockInVariable("En", _cfcWorkSheet.ProgramModified);
                block.InputVariables.Insert(0, blkInVarEn);
                // En takes a single BOOL type.
                block.InputVariables.FirstOrDefault()?.AddPinType(new ElementaryType(ElementaryDataType.BOOL));
            }

            // Input and Inout pins become left-side input variables and Output pins become
            // right-side outputs; any other attribute gets no pin. These queries are deferred and
            // are re-evaluated by each ElementAt call below.
            var inPinInfoList = blockInfo.PinInfoList.Where(x => x.PinAttr.Equals(CfcPinInfo.PinAttribute.Input) || x.PinAttr.Equals(CfcPinInfo.PinAttribute.Inout));
            var outPinInfoList = blockInfo.PinInfoList.Where(x => x.PinAttr.Equals(CfcPinInfo.PinAttribute.Output));

            foreach (var pinInfo in inPinInfoList)
            {
                BlockInVariable newInVar = new BlockInVariable(pinInfo.FormalParameter, _cfcWorkSheet.ProgramModified);
                block.AddInputVariable(newInVar);
                // Inout pins are stored as input variables flagged InOut, not as a separate output
                // pin.
                if (pinInfo.PinAttr == CfcPinInfo.PinAttribute.Inout)
                {
                    newInVar.InOut = true;
                }
                // ClassType is set only for blocks that carry an instance name.
                if (!string.IsNullOrEmpty(block.InstanceName))
                {
                    newInVar.ClassType = UpdateGraphicInfomation.GetClassType(pinInfo.PinAttr);
                }
                newInVar.Negated = pinInfo.IsNegate;
                newInVar.IsLabelPin = pinInfo.IsLabelPin;
                // A pin accepts every data type listed in its pin info.
                foreach (var type in pinInfo.PinDataTypeList)
                {
                    newInVar.AddPinType(type);
                }
            }

            foreach (var pinInfo in outPinInfoList)
            {
                BlockOutVariable newOutVar = new BlockOutVariable(pinInfo.FormalParameter, _cfcWorkSheet.ProgramModified);
                block.AddOutputVariable(newOutVar);
                if (!string.IsNullOrEmpty(block.InstanceName))
                {
                    newOutVar.ClassType = UpdateGraphicInfomation.GetClassType(pinInfo.PinAttr);
                }
                newOutVar.Negated = pinInfo.IsNegate;
                foreach (var type in pinInfo.PinDataTypeList)
                {
                    newOutVar.AddPinType(type);
                }
            }

            if (block.IsLabel)
            {
                // The label width replaces the default width before originalWidth is captured.
                block.Width = _gParam.DefaultLabelWidth;
            }

            // Auto-adding variables can change the block width. This snapshot is compared
            // afterwards to decide whether output variables must be moved.
            var originalWidth = block.Width;
            CAVPinGraphic selectedControlPinGraphicBase = null;
            // A connector on a pin graphic means the block was added from that pin. The pin is
            // remembered so that it can be wired to the new block once the block's graphic exists.
            if (_cfcGraphicControl.Designer.SelectedElement is ConnectorElement conn && conn.ParentElement is CAVPinGraphic)
            {
                selectedControlPinGraphicBase = conn.ParentElement as CAVPinGraphic;
            }
            // Collects the output-variable graphics created here so they can be repositioned if
            // the block width changes.
            List<BaseElement> outVarGraphs = new List<BaseElement>();
            if (isEditInPin)
            {
                string exp = string.Empty;
                // Pins without their own Expression fall back to this default, which is chosen by
                // VarExpDefaultFormat.
                string varExpDefaultStr = VariableExpressionDefaultStr.GetExpression(blockInfo.VarExpDefaultFormat);
                //變數與Block的距離&endtoend
                int inPinOffSet = CalculatePinOffset(block, block.InputVariables.FirstOrDefault());


                // Each input row is one grid further from the first pin's offset. The En row still
                // advances the offset, so every variable stays level with its own pin.
                for (int i = 0; i < block.InputVariables.Count; i++)
                {
                    BlockInVariable blockPin = block.InputVariables[i];
                    if (blockPin.IsEnPin)
                    {
                        inPinOffSet += gridSize;
                        continue;
                    }

                    exp = varExpDefaultStr;
                    // Maps a pin row to its pin info. With En at index 0 and pins IN1 and IN2, row
                    // i = 1 reads info 0 and row 2 reads info 1.
                    var pinInfo = block.HaveEn ? inPinInfoList.ElementAt(i - 1) : inPinInfoList.ElementAt(i);
                    if (pinInfo is not null && !string.IsNullOrEmpty(pinInfo.Expression))
                    {
                        exp = pinInfo.Expression;
                    }
                    // Collision checking keeps the new variable from being placed on top of an
                    // existing element.
                    AutoAddVarAndConnectPin(exp, blockPin, inPinOffSet, isInPin: true, needsCollisionCheck: true);
                    inPinOffSet += gridSize;
                }


                int outPinOffSet = CalculatePinOffset(block, block.OutputVariables.FirstOrDefault());
                // Output rows use the same one-grid spacing, starting from the first output pin's
                // offset.
                for (int i = 0; i < block.OutputVariables.Count; i++)
                {
                    BlockOutVariable blockPin = block.OutputVariables[i];
                    if (blockPin.IsEnoPin)
                    {
                        outPinOffSet += gridSize;
                        continue;
                    }

                    //防止左方已經有東西佔據兩格位置了
                    if (i == block.OutputVariables.Count - 1 && selectedControlPinGraphicBase is CAVInPinGraphic)
                    {
                        // When the block was added from an input pin, the last output gets no auto
                        // variable because it is wired to that selected pin further down.
                        continue;
                    }

                    exp = varExpDefaultStr;
                    // Assumes that when HaveEno is set the Eno pin is at index 0 of the outputs,
                    // so row i reads output info i - 1.
                    var pinInfo = block.HaveEno ? outPinInfoList.ElementAt(i - 1) : outPinInfoList.ElementAt(i);
                    if (pinInfo is not null && !string.IsNullOrEmpty(pinInfo.Expression))
                    {
                        exp = pinInfo.Expression;
                    }
                    AutoAddVarAndConnectPin(exp, blockPin, outPinOffSet, isInPin: false, needsCollisionCheck: true);
                    // The last CAVVariableOutGraphic in the document is taken to be the one just
                    // created for this pin.
                    outVarGraphs.Add(_cfcGraphicControl.Designer.Document.Elements.LastOrDefault(x => x is CAVVariableOutGraphic));
                    outPinOffSet += gridSize;
                }
            }

            // The block joins the worksheet list only after all of its pins and auto variables
            // exist.
            _cfcWorkSheet.CfcBlockList.Add(block);

            //如果新增出來的block的寬度有被更改過的話, 則要重新拉Out Variable的距離
            if (originalWidth != block.Width)
            {
                //取消Undo紀錄
                var isRecording = _undoList.IsRecording;
                // Recording is paused so that the repositioning below does not produce separate
                // undo steps, and it is resumed only if it had been running.
                if (isRecording)
                {
                    _undoList.StopRecording();
                }

                foreach (var variable in outVarGraphs)
                {
                    if (variable is CAVVariableOutGraphic outVarGraphic)
                    {
                        // Output variables are placed three grids past the block's right edge on
                        // the same row. For example, X 60, width 100 and grid 10 give an X of 190.
                        outVarGraphic.OutVariable.GraphPosition = new Position(block.GraphPosition.X + block.Width + (gridSize * 3), outVarGraphic.OutVariable.GraphPosition.Y);
                        //防止doEndInit會重新爛位置
                        outVarGraphic.HasUndoMove = false;
                    }
                }
                //繼續記錄Undo
                if (isRecording)
                {
                    _undoList.StartRecording();
                }
            }

            // The last block graphic in the document is taken as the new block's graphic. It is
            // passed to the designer together with isFixedAfterAdd.
            if (_cfcGraphicControl.Designer.Document.Elements.LastOrDefault(x => x is CAVFBGraphic) is { } fbGraphic)
                _cfcGraphicControl.Designer.AddNewItem(fbGraphic, isFixedAfterAdd);

            //如果原本有選到graphic(右鍵新增那個點代表的graphics)的話,線不能連到en/eno的地方
            if (selectedControlPinGraphicBase is not null)
            {
                // An output pin on another element is wired to the new block's En input only when
                // the block has En; otherwise no wire is added.
                if (selectedControlPinGraphicBase is CAVOutPinGraphic && block.HaveEn)
                {
                    var en = block.InputVariables.FirstOrDefault(x => x.IsEnPin);
                    if (en is not null)
                    {
                        ConnectObjectToPin(selectedControlPinGraphicBase.PinGraphicBase, en);
                    }
                }
                else if (selectedControlPinGraphicBase is CAVInPinGraphic)
                {
                    //如果block有開eno的話,會自動和eno連起來,所以這邊只作out variable的連接
                    var outVar = block.OutputVariables.LastOrDefault();
                    if (outVar is not null)
                    {
                        // The selected input pin is driven by the last output variable, the one
                        // that was skipped during auto-adding.
                        ConnectObjectToPin(selectedControlPinGraphicBase.PinGraphicBase, outVar);
                    }
                }
            }

            // Redraws before closing the undo group, then refreshes the buttons and reports a
            // CfcAddGraphicsAction.
            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup();
            }
            UpdateButtonStatus();
            _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcAddGraphicsAction());
        }

        /// <summary>
        /// 按照CfcCommandFB的資訊來更新CFC Block與周圍關於輸入輸出變數的資訊
        /// </summary>
        public void AutoAddVariablesAtEmptyPin(BlockVariable blockPin, string varName)
        {

            // The undo group is opened before the pin is validated.
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
            }

            // Only a pin whose connection list exists and is empty gets a variable. A null pin or
            // an already connected pin changes nothing.
            if (blockPin is null || blockPin.ConnectionList is null || blockPin.ConnectionList.Count > 0)
            {
                return;
            }

            // The pin must be listed in its parent block's input or output list, matching its own
            // kind.
            Block block = blockPin.ParentBlock;
            //是否為Block In pin
            bool isInPin = blockPin is BlockInVariable;
            //安全性檢查
            if (block is null ||
                (isInPin && !block.InputVariables.Contains(blockPin)) ||
                (!isInPin && !block.OutputVariables.Contains(blockPin)))
            {
                return;
            }

            //Block 與 Variable 的距離(端點到端點)
            int blockToVarOffSet = CalculatePinOffset(block, blockPin);

            //依據UI的設定搜尋Variable
            AutoAddVarAndConnectPin(varName, blockPin, blockToVarOffSet, isInPin, true);

            // The variable placement and its connection are recorded as one undo step.
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup();
            }

            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
        }

        /// <summary>
        /// 依據選取的pin建立輸入或輸出變數
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="isFixedAfterAdd"></param>
        public void CreateCommandVariable(string varName, bool isFixedAfterAdd = false)
        {
            // A connector on a block output pin leads to an output variable; anything else,
            // including no selection, leads to an input variable.
            ConnectorElement conn = _cfcGraphicControl.Designer.SelectedElement as ConnectorElement;
            if (conn is not null && conn.ParentElement is CAVFBOutPinGraphic)
            {
                CreateCommandOutputVariable(varName, isFixedAfterAdd);
            }
            else
            {
                CreateCommandInputVariable(varName, isFixedAfterAdd);
            }
        }

        /// <summary>
        /// 更改block的instance name
        /// </summary>
        /// <param name="block"></param>
        /// <param name="instanceName"></param>
        public void RenameSelectedFbInstanceName(Block block, string instanceName)
        {
            // Only blocks whose instance name can be edited are renamed; other blocks are ignored
            // silently.
            if (block.IsEnableInstanceName)
            {
                //重複再命名相同Instance Name,直接跳出
                if (block.InstanceName.Equals(instanceName))
                {
                    // Renaming to the same text records no undo entry. The comparison is
                    // case-sensitive, so a change of case alone is a real rename.
                    return;
                }

                if (_undoList.IsAllowedToAddUndo)
                {
                    // The undo entry is created before the assignment so that it holds the old
                    // name.
                    _undoList.AddUndo(new CAVUndoInstanceName(block));
                }

                block.InstanceName = instanceName;

                var list = new List<Block>() { block };

                // Refreshes the status of this single block with isblockNameModified false, since
                // only the instance name changed.
                UpdateBlockStatus(blocks: list, isblockNameModified: false);

                _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
            }
        }

        /// <summary>
        /// 更改Variable的expression
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="expression"></param>
        public void RenameSelectedVariable(IPinBase variable, string expression)
        {
            // Only InVariable and OutVariable are handled; any other IPinBase is ignored.
            if (variable is InVariable inVariable)
            {
                // An unchanged expression adds no undo entry and triggers no redraw.
                if (!inVariable.Expression.Equals(expression))
                {
                    if (_undoList.IsAllowedToAddUndo)
                    {
                        // Snapshot taken before the expression changes, so undo restores the old
                        // text.
                        _undoList.AddUndo(new CAVUndoInVariable(inVariable));
                    }
                    inVariable.Expression = expression;

                    UpdateVariableStatus(varObjs: new List<IFBDObject> { (IFBDObject)inVariable });
                    _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
                }
            }
            else if (variable is OutVariable outVariable)
            {
                // Same flow for output variables: compare, record undo, assign, refresh status,
                // redraw.
                if (!outVariable.Expression.Equals(expression))
                {
                    if (_undoList.IsAllowedToAddUndo)
                    {
                        _undoList.AddUndo(new CAVUndoOutVariable(outVariable));
                    }
                    outVariable.Expression = expression;

                    UpdateVariableStatus(varObjs: new List<IFBDObject> { (IFBDObject)outVariable });
                    _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
                }
            }
        }

        /// <summary>
        /// 替換FB的名稱
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="replaceName"></param>
        public void ReplaceAllInstanceName(string oldName, string replaceName)
        {
            // All matching renames go into one undo step.
            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StartUndoGroup();
            }

            // Every block in the worksheet is checked, and every match is renamed, not only the
            // first.
            foreach (var blk in _cfcWorkSheet.CfcBlockList)
            {
                // The match ignores case: an oldName of "Timer1" also renames "TIMER1". Blocks
                // without an instance name are skipped.
                if (!string.IsNullOrEmpty(blk.InstanceName) && blk.InstanceName.ToLower().Equals(oldName.ToLower()))
                {
                    if (_undoList.IsAllowedToAddUndo)
                    {
                        // Each renamed block gets its own entry inside the group.
                        _undoList.AddUndo(new CAVUndoInstanceName(blk));
                    }
                    blk.InstanceName = replaceName;
                }
            }

            if (_undoList.IsAllowedToAddUndo)
            {
                _undoList.StopUndoGroup();
            }

            _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
            // Reports the rename through the worksheet's ProgramModified when one is set.
            _cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcRenameSelectedFbInstanceNameAction());

        }


        /// <summary>
        /// 查找選中的graphic
        /// </summary>
        /// <param name="graphicObj">non-null if return true </param>
        /// <returns>是否找得到</returns>
        public bool FindGraphic(out BaseGraphObject graphicObj)
        {
            // The out value stays null whenever the method returns false.
            graphicObj = null;
            Point point = _cfcGraphicControl.Designer.AddItemDefaultPosition;
            // Hit-tests the designer's add-item position rather than the current selection.
            var selectedElement = _cfcGraphicControl.Designer.Document.FindElement(point);

            if (selectedElement?.CanSelect == false)
            {
                // A hit element that cannot be selected counts as no hit.
                selectedElement = null;
            }

            var cfcFBGraphic = selectedElement as CAVFBGraphic;
            // Checks a block with an editable instance name first, then an input variable, then an
            // output variable. A block whose instance name is not editable makes the method return
            // false.
            if (cfcFBGraphic is not null && cfcFBGraphic.Block is not null && cfcFBGraphic.Block.IsEnableInstanceName)
            {
                graphicObj = cfcFBGraphic.Block;
                return true;
            }

            var vgIn = selectedElement as CAVVariableInGraphic;
            if (vgIn is not null)
            {
                graphicObj = vgIn.InVariable;
                return true;
            }

            CAVVariableOutGraphic vgOut = selectedElement as CAVVariableOutGraphic;
            if (vgOut is not null)
            {
                graphicObj = vgOut.OutVariable;
                return true;
            }
            return false;

        }

        /// <summary>
        /// 改變graphic的expression
        /// </summary>
        /// <param name="graphicObj"></param>
        /// <param name="replaceName"></param>
        public void ModifyGraphicExpression(BaseGraphObject graphicObj, string replaceName)
        {
            // Every change is made inside this condition, so with no undo list, or with undo not
            // allowed, the method changes nothing.
            if (_undoList != null && _undoList.IsAllowedToAddUndo)
            {
                Block block = graphicObj as Block;
                // Only the first branch whose type matches is applied. Text equal to the current
                // value leaves the object unchanged.
                if (block is not null && block.IsEnableInstanceName && !replaceName.Equals(block.InstanceName))
                {
                    _undoList.AddUndo(new CAVUndoInstanceName(block));
                    block.InstanceName = replaceName;
                    _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
                    UpdateBlockStatus(new List<Block> { block }, false);
                    return;
                }

                // Input variables get an undo entry, a new expression, a redraw and a status
                // refresh, in that order.
                InVariable inVariable = graphicObj as InVariable;
                if (inVariable is not null && !replaceName.Equals(inVariable.Expression))
                {
                    _undoList.AddUndo(new CAVUndoInVariable(inVariable));
                    inVariable.Expression = replaceName;
                    _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
                    UpdateVariableStatus(new List<IFBDObject> { inVariable });
                    return;
                }

                // Output variables follow the same sequence as input variables.
                OutVariable outVariable = graphicObj as OutVariable;
                if (outVariable is not null && !replaceName.Equals(outVariable.Expression))
                {
                    _undoList.AddUndo(new CAVUndoOutVariable(outVariable));
                    outVariable.Expression = replaceName;
                    _cfcGraphicControl.Designer.RequireRedraw(RedrawObject.RenderElements, true);
                    UpdateVariableStatus(new List<IFBDObject> { outVariable });
                    return;
                }
            }
        }

        /// <summary>
        /// 定位元素位置
        /// </summary>
        /// <param name="guid"></param>
        public void JumpToPosition(Guid guid)
        {
            // Null until a match is found. If nothing matches, the selection and the drawing are
            // left unchanged.
            BaseElement targetElement = null;
            var elements = _cfcGraphicControl.Designer.Document.Elements;
            // Scans top-level elements in document order. For each one it checks the element's own
            // GlobalId and then its sub-elements.
            foreach (var element in elements)
            {
                if (element is CAVFBGraphic fBGraphic && fBGraphic.Block is not null)
                {
                    if (fBGraphic.Block.GlobalId.Equals(guid))
                    {
                        targetElement = fBGraphic;
                    }
                    else
                    {
                        // Sub-elements, such as the block's pins, are searched by
                        // FindSubElementByGuid.
                        targetElement = FindSubElementByGuid(fBGraphic.SubElements, guid);
                    }
                }
                else if(element is CAVVariableInGraphic inVarGraphic && inVarGraphic.InVariable is not null)
                {
                    if (inVarGraphic.InVariable.GlobalId.Equals(guid))
                    {
                        targetElement = inVarGraphic;
                    }
                    else
                    {
                        targetElement = FindSubElementByGuid(inVarGraphic.SubElements, guid);
                    }
                }
                else if (element is CAVVariableOutGraphic outVarGraphic && outVarGraphic.OutVariable is not null)
                {
                    if (outVarGraphic.OutVariable.GlobalId.Equals(guid))
                    {
                        targetElement = outVarGraphic;
                    }
                    else
                    {
                        targetElement = FindSubElementByGuid(outVarGraphic.SubElements, guid);
                    }
                }
                else if(element is CAVCommentGraphic commentGraphic && commentGraphic.Comment is not null)
                {
                    // Comment graphics are matched only by their own GlobalId; their sub-elements
                    // are not searched.
                    if (commentGraphic.Comment.GlobalId.Equals(guid))
                    {
                        targetElement = commentGraphic;
                    }
                }


                if (targetElement is not null)
                {
                    // The first match ends the scan, so later elements with the same id are never
                    // reached.
                    break;
                }
            }

            if (targetElement is not null)
            {
                // The match is selected and the drawing refreshed, which brings the found element
                // into view as the selection.
                _cfcGraphicControl.Designer.SelectElement(element: targetElement, selected: true);
                _cfcGraphicControl.Designer.RequireRedraw(type: RedrawObject.RenderElements, setChanged: true);
            }
        }

        #endregion
    }
}
