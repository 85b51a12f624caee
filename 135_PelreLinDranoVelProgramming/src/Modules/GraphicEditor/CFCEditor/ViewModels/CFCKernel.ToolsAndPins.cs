/*
 * Implements the editing commands of a CFC graphic editor kernel. They switch tools, put new
 * blocks, comments and variables on the worksheet held by m_pCanvas, add and remove block pins,
 * toggle EN, and wrap sizing, title and drawing calls to the canvas. All of them share m_pCanvas
 * state: the selection, the undo list, and the worksheet's block, comment and variable lists. The
 * creation commands run a fixed sequence: refuse in instance form, switch to the selector tool,
 * clear the selection, open an undo group, add the model object, then hand over to
 * MovingSelectedGraphics. The pin commands make their changes inside StartUndoGroup/StopUndoGroup
 * and then call AdjustWorkspace.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.Observer;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;
using PelreLin.DranoVel.Programming.Project.GraphObject;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    /// <summary>
    /// 控制器
    /// </summary>
    internal partial class CFCKernel : IObserver 
    {
        /// <summary>
        /// 添加一个CanvasFocus矩形
        /// </summary>
        /// <param name="rect"></param>
        private void AddCanvasFocusRect(Rectangle rect)
        {

            // A zero width marks the focus rectangle as empty, so the first rectangle is taken as
            // it is.
            if (m_CanvasFocusRect.Width == 0)
            {
                m_CanvasFocusRect = rect;
            }
            else
            {
                // Only the edges that rect passes are updated. For example, with a current
                // (10,10,20,20) and rect (0,0,5,5), X and Y become 0 while Width and Height stay
                // 20, because moving X or Y never changes the size.
                if (rect.Left < m_CanvasFocusRect.Left)
                {
                    m_CanvasFocusRect.X = rect.X;
                }
                if (rect.Top < m_CanvasFocusRect.Top)
                {
                    m_CanvasFocusRect.Y = rect.Y;
                }
                // When rect reaches further right or lower, the width or height is replaced by
                // rect's own width or height, not by the distance from the current left or top
                // edge.
                if (rect.Right > m_CanvasFocusRect.Right)
                {
                    m_CanvasFocusRect.Width = rect.Width;
                }
                if (rect.Bottom > m_CanvasFocusRect.Bottom)
                {
                    m_CanvasFocusRect.Height = rect.Height;
                }

            }
        }


        /// <summary>
        /// 根据当前图形显示提示信息
        /// </summary>
        /// <param name="pGraphic"></param>
        private void ShowHintMsg(CAVGraphic pGraphic)
        {
        }


        /// <summary>
        /// 此方法在Pin添加或删除后，调整整个FB的长度。
        /// </summary>
        /// <param name="pGraphic"></param>
        private void AdjustCurrrentGraphicWidth(CAVGraphic pGraphic)
        {
            // Widths are counted in units of 16 pixels and the current frame height is kept. With
            // FBWidthFactor 2, a variable becomes (3+2)*16 = 80 pixels wide.
            if (pGraphic is CAVVariableGraphic)
            {
                CAVVariableGraphic varGraphic = (CAVVariableGraphic)pGraphic;
                varGraphic.SetFrameSize((3 + FBWidthFactor) * 16, varGraphic.GetFrame().Height);
            }

            if (pGraphic is CAVFBGraphic)
            {
                CAVFBGraphic fbGraphic = (CAVFBGraphic)pGraphic;
                // Blocks without an EN pin get two fewer units than other blocks. With
                // FBWidthFactor 2 that is (5+2)*16 = 112 pixels against (7+2)*16 = 144.
                if (IsNoEnOperation(fbGraphic.Title))
                {
                    fbGraphic.SetFrameSize((5 + FBWidthFactor) * 16, fbGraphic.GetFrame().Height);
                }
                else
                {
                    fbGraphic.SetFrameSize((7 + FBWidthFactor) * 16, fbGraphic.GetFrame().Height);
                }
            }
        }

        /// <summary>
        /// 不支持EN的算子
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsNoEnOperation(string str)
        {
            // IsCanAddPinOperation always returns false, so only the exact, case-sensitive titles
            // "OUT" and "JMP" count here. A null title just gives false.
            if (IsCanAddPinOperation(str) || str == "OUT" || str == "JMP")
                return true;
            return false;
        }

        /// <summary>
        /// 是否能添加PIN
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsCanAddPinOperation(string str)
        {
            return false;
        }

        /// <summary>
        /// APIName 是否能使用标签
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        private bool IsAPICanUseLabel(string apiName)
        {
            // Exact, case-sensitive match against three API names. Any other value, null included,
            // gives false.
            if (apiName == "CJ" || apiName == "CJP" || apiName == "JMP")
                return true;
            return false;
        }

        /// <summary>
        /// 移动当前的选择集
        /// </summary>
        private void MovingSelectedGraphics()
        {
            // Without a selection there is nothing to move. Otherwise every selected graphic is
            // shifted right, and the first one in the selection becomes m_pSelectedGraphic. The
            // mouse is marked as released, and both mouse points are set to that graphic's frame
            // centre (truncated to int, e.g. X 100 with width 80 gives 140), so that the next
            // mouse move continues from there.
            if (m_pCanvas.GetSelectedGraphics().Count == 0)
            {
                return;
            }

            //移动
            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                // The horizontal offset is 1*48*2 = 96 pixels. Y stays unchanged.
                pGraphic.OffsetFrame(1 * 48 * 2, 0);
            }

            //获取最后添加的对象
            CAVGraphic lastPGraphic = m_pCanvas.GetSelectedGraphics().First();
     
            //弹起鼠标
            m_nMouseDown = 0;
            //设置为当前图形
            m_pSelectedGraphic = lastPGraphic;

            //设置为MOVING状态
            m_MouseBeginPoint = m_MouseLastPoint = new System.Drawing.Point((int)(lastPGraphic.GetFrame().X + lastPGraphic.GetFrame().Width / 2), (int)(lastPGraphic.GetFrame().Y + lastPGraphic.GetFrame().Height / 2));
        }

        /// <summary>
        /// 在FBD和LD中，添加变量的输入框
        /// </summary>
        private void ShowVarInputeFrm(string varStr, string tType)
        {
        }

        /// <summary>
        /// 根据变量名称，将变量添加到ComboBox
        /// </summary>
        /// <param name="input"></param>
        private void AddVariablesToComboBox(string input, string type)
        {
        }

        /// <summary>
        /// 根据图形ID寻找对应的图形
        /// </summary>
        /// <param name="fbID"></param>
        private void FindFBGraphicByID(int fbID)
        {
        }


        /// <summary>
        /// 修改程序的模式
        /// </summary>
        /// <param name="mode"></param>
        private void DoModifyProcedure(int mode)
        {
        }


        /// <summary>
        /// 判读是否按下指定的按键
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private bool IsContainKey(Keys key)
        {
            // True only when every flag in key is held down, so Keys.Control|Keys.Shift needs
            // both. Keys.None always gives true, and keys that are not modifiers never show up in
            // ModifierKeys.
            if ((Control.ModifierKeys & key) != key)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 判断是否是实例化画面
        /// </summary>
        /// <returns></returns>
        private bool IsInstanceForm()
        {
            // Any InstName other than the empty string, null included, counts as an instance view.
            // All creation and pin-editing commands refuse to run there.
            return InstName != "";
        }

        /// <summary>
        /// 重设当前画布
        /// </summary>
        private void ResetFocus()
        {
        }

        /// <summary>
        /// 选择工具
        /// </summary>
        private void ToolSelector()
        {
            // Each tool switch first calls ResetAllState with all three flags set, and only then
            // stores the new tool in m_nTool.
            ResetAllState(true, true, true);
            m_nTool = ToolTypes.ToolSelector;

        }

        private void ToolHand()
        {
            ResetAllState(true, true, true);
            m_nTool = ToolTypes.ToolHand;
        }

        /// <summary>
        /// 重置窗口重置工具
        /// </summary>
        private void ToolCreation()
        {
            ResetAllState(true, true, true);
            m_nTool = ToolTypes.ToolCreation;
        }


        /// <summary>
        ///添加AND框 
        /// </summary>
        public void ToolAND()
        {
            // Instance views cannot be edited, so the command does nothing there.
            if (IsInstanceForm())
            {
                return;
            }

            // Creation always ends in the selector tool and with an empty selection before the new
            // block is added.
            ToolSelector();

            //增加选择
            m_pCanvas.ClearSelectedGraphics();

            //增加UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            // New AND block with id 0, 80x32 in size, two untyped-name inputs and one output, all
            // of type ANY. AddInPin can add more inputs later.
            Block fbBlockobjectAnd = new Block(0, "AND") { Width = 80, Height = 32 };
            fbBlockobjectAnd.AddInputVariable(new BlockInVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) }); //1
            fbBlockobjectAnd.AddInputVariable(new BlockInVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) }); //2
            fbBlockobjectAnd.AddOutputVariable(new BlockOutVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) }); //1

            // The model object goes into the worksheet's block list. MovingSelectedGraphics then
            // shifts whatever is selected at that point by 96 pixels.
            m_pCanvas.CfcWorkSheet.CfcBlockList.Add(fbBlockobjectAnd);

            //移动选中的对象
            MovingSelectedGraphics();
        }

        /// <summary>
        /// 添加OR框
        /// </summary>
        public void ToolOR()
        {
            if (IsInstanceForm())
            {
                return;
            }

            //切换到选择状态
            ToolSelector();

            //增加选择
            m_pCanvas.ClearSelectedGraphics();

            //增加UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            // Same layout as the AND block: two ANY inputs and one ANY output under the title
            // "OR".
            Block fbBlockobject = new Block(0, "OR") { Width = 80, Height = 32 };
            fbBlockobject.AddInputVariable(new BlockInVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) }); //1
            fbBlockobject.AddInputVariable(new BlockInVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) }); //2
            fbBlockobject.AddOutputVariable(new BlockOutVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) }); //1

            m_pCanvas.CfcWorkSheet.CfcBlockList.Add(fbBlockobject);

            //移动选中的对象
            MovingSelectedGraphics();
        }

        public void ToolOUT()
        {
            if (IsInstanceForm())
            {
                return;
            }

            //切换到选择状态
            ToolSelector();

            //增加选择
            m_pCanvas.ClearSelectedGraphics();

            //增加UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            // OUT gets one input and one output. IsNoEnOperation lists "OUT", so SetEnableEN skips
            // it and its width uses 5 units instead of 7.
            Block fbBlockobject = new Block(0, "OUT") { Width = 80, Height = 32 };
            fbBlockobject.AddInputVariable(new BlockInVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) }); //1
            fbBlockobject.AddOutputVariable(new BlockOutVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) }); //1

            m_pCanvas.CfcWorkSheet.CfcBlockList.Add(fbBlockobject);

            //移动选中的对象
            MovingSelectedGraphics();
        }


        public void ToolComment()
        {
            if (IsInstanceForm())
            {
                return;
            }

            // When something other than a comment is selected, the comment is attached to the
            // first selected graphic instead of being placed as a free item. In that case the
            // tool, the selection and the undo list stay unchanged.
            if (m_pCanvas.GetSelectedGraphics().Count != 0)
            {
                if (!(m_pCanvas.GetSelectedGraphics().First() is CAVCommentGraphic))
                {
                    Comment comment = new Comment(0) { Content = "Enter the comment.", Width = 96, Height = 16 };
                    // The attached comment sits 32 pixels above the graphic it belongs to, which
                    // is twice its own 16-pixel height.
                    comment.GraphPosition.Y = -32;
                    m_pCanvas.GetSelectedGraphics().First().AddComment(comment);
                    return;
                }
            }
            ToolSelector();

            //增加选择
            m_pCanvas.ClearSelectedGraphics();

            //增加UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            // With no selection, or a comment already selected, a free comment is created and
            // added to the worksheet's comment list.
            Comment commentObject = new Comment(0) { Content = "Enter the comment.", Width = 96, Height = 16 };

            //添加到对象管理器中
            m_pCanvas.CfcWorkSheet.CfcCommentList.Add(commentObject);

            //移动选中的对象
            MovingSelectedGraphics();
        }

        public void ToolInput()
        {
            if (IsInstanceForm())
            {
                return;
            }

            //切换到选择状态
            ToolSelector();

            //增加选择
            m_pCanvas.ClearSelectedGraphics();

            //增加UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            // Input variables start with the expression "???" and a size of 48x16. They share the
            // worksheet's variable list with output variables.
            InVariable inVariable = new InVariable(0) { Expression = "???", Width = 48, Height = 16 };

            m_pCanvas.CfcWorkSheet.CfcVariableList.Add(inVariable);
            //移动选中的对象
            MovingSelectedGraphics();
        }


        public void ToolOutput()
        {
            if (IsInstanceForm())
            {
                return;
            }

            //切换到选择状态
            ToolSelector();

            //增加选择
            m_pCanvas.ClearSelectedGraphics();

            //增加UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            // Like ToolInput, but it creates an OutVariable.
            OutVariable outVariable = new OutVariable(0) { Expression = "???", Width = 48, Height = 16 };
         
            m_pCanvas.CfcWorkSheet.CfcVariableList.Add(outVariable);
            //移动选中的对象
            MovingSelectedGraphics();
        }

        public void ToolFunctionBlock()
        {
            if (IsInstanceForm())
            {
                return;
            }

            //切换到选择状态
            ToolSelector();

            //增加选择
            m_pCanvas.ClearSelectedGraphics();

            //增加UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            // Generic block titled "..." with named inputs a, b, c and outputs e, f. Unlike AND
            // and OR, no pin type is set here.
            Block fbBlockobject = new Block(0, "...") { Width = 80, Height = 32 };
            fbBlockobject.AddInputVariable(new BlockInVariable("a"));
            fbBlockobject.AddInputVariable(new BlockInVariable("b"));
            fbBlockobject.AddInputVariable(new BlockInVariable("c"));
            fbBlockobject.AddOutputVariable(new BlockOutVariable("e"));
            fbBlockobject.AddOutputVariable(new BlockOutVariable("f"));
            m_pCanvas.CfcWorkSheet.CfcBlockList.Add(fbBlockobject);
            //移动选中的对象
            MovingSelectedGraphics();

        }

        /// <summary>
        /// 添加输入的Pin
        /// </summary>
        public void AddInPin()
        {
            if (IsInstanceForm())
            {
                return;
            }

            //启动UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            // A selected block gets a new ANY input. Several selected blocks each get one.
            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVFBGraphic)
                {
                    Block block = (pGraphic as CAVFBGraphic).GraphObject as Block;
                    block.AddInputVariable(new BlockInVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) });
                }
                else if (pGraphic is CAVInPinGraphic)
                {
                    // A selected input pin adds the new input to the block that owns it. The break
                    // stops the loop at the first such pin, so graphics later in the selection are
                    // left alone.
                    Block block = ((CAVInPinGraphic)pGraphic).GetSuperGraphic().GraphObject as Block;
                    block.AddInputVariable(new BlockInVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) });
                    break;
                }
            }

            // Closing the undo group makes all pins added in this call one undo step.
            // AdjustWorkspace then fits the workspace to the changed blocks.
            m_pCanvas.GetUndoList().StopUndoGroup(false);
            AdjustWorkspace();
        }


        /// <summary>
        /// 删除某个PIN
        /// </summary>
        public void DeletePin()
        {
            if (IsInstanceForm())
            {
                return;
            }

            //启动UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVFBGraphic)
                {
                    // The last input is removed, whatever pin is selected. A block with no inputs
                    // is skipped.
                    Block block = (pGraphic as CAVFBGraphic).GraphObject as Block;
                    //去掉最后的那个
                    if (block.InputVariables.Count > 0)
                        block.InputVariables.RemoveAt(block.InputVariables.Count - 1);
                }
                else if (pGraphic is CAVInPinGraphic)
                {
                    // Selecting an input pin also removes its block's last input, not that pin.
                    // The loop then stops as in AddInPin.
                    Block block = ((CAVInPinGraphic)pGraphic).GetSuperGraphic().GraphObject as Block;
                    //去掉最后的那个
                    if (block.InputVariables.Count > 0)
                        block.InputVariables.RemoveAt(block.InputVariables.Count - 1);
                    break;
                }
            }

            m_pCanvas.GetUndoList().StopUndoGroup(false);
            AdjustWorkspace();
        }


        /// <summary>
        /// 添加输出的PIN
        /// </summary>
		public void AddOutPin()
        {
            if (IsInstanceForm())
            {
                return;
            }

            //启动UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();

            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVFBGraphic)
                {
                    // Output pins are added through the graphic, as a CAVOutBlockPinGraphic at
                    // (0,0). Input pins, by contrast, are added to the Block model.
                    CAVFBGraphic fbGraphic = (CAVFBGraphic)pGraphic;

                    BlockOutVariable blockOutVariable = new BlockOutVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) };
                    fbGraphic.AddPinGraphic(new CAVOutBlockPinGraphic(blockOutVariable, 0, 0), null);
                }
                else if (pGraphic is CAVOutPinGraphic)
                {
                    //获取所属的FB图形
                    CAVOutPinGraphic pPin = (CAVOutPinGraphic)pGraphic;
                    // The pin's owner must be a CAVFBGraphic, or this cast throws
                    // InvalidCastException.
                    CAVFBGraphic pFbGraphic = (CAVFBGraphic)pPin.GetSuperGraphic();

                    BlockOutVariable blockOutVariable = new BlockOutVariable("") { Type = new ElementaryType(ElementaryDataType.ANY) };
                    // The selected pin is passed as the second argument, where a whole selected
                    // block passes null.
                    pFbGraphic.AddPinGraphic(new CAVOutBlockPinGraphic(blockOutVariable, 0, 0), pPin);
                    break;
                }
            }

            m_pCanvas.GetUndoList().StopUndoGroup(false);
            AdjustWorkspace();
        }

        /// <summary>
        /// 切换图形的EN状态
        /// </summary>
        public void SetEnableEN()
        {
            // With an empty selection the method returns before an undo group is opened.
            if (m_pCanvas.GetSelectedGraphics().Count == 0)
            {
                return;
            }

            //启动UNDO
            m_pCanvas.GetUndoList().StartUndoGroup();
            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVFBGraphic)
                {
                    // Only function-block graphics are toggled. Other graphics in the selection
                    // are ignored, and each block flips its own state, so a mixed selection can
                    // end up with some EN on and some off.
                    CAVFBGraphic pFB = (CAVFBGraphic)pGraphic;
                    //不支持EN的算子，不能使能EN					
                    if (IsNoEnOperation(pFB.Title))
                    {
                        continue;
                    }

                    //切换新状态
                    pFB.SetEnableEn(!pFB.IsEnableEn);
                }
            }

            m_pCanvas.GetUndoList().StopUndoGroup(false);
        }

        /// <summary>
        /// 获得图形框的标题
        /// </summary>
        /// <param name="pBoxGraphic"></param>
        /// <returns></returns>
        private string GetBoxGraphicTitle(CAVGraphic pBoxGraphic)
        {
            // Non-box graphics have no title and give an empty string.
            if (pBoxGraphic is CAVBoxGraphic)
            {
                CAVBoxGraphic box = (CAVBoxGraphic)pBoxGraphic;
                return box.Title;
            }
            return "";
        }

        /// <summary>
        /// 重新设定图形框的标题
        /// </summary>
        /// <param name="pGraphic"></param>
        /// <param name="str"></param>
		private void SetBoxGraphicTitle(CAVGraphic pGraphic, string str, Pou tPou)
        {
            // Graphics that are not boxes are ignored. For boxes the title is set first, and only
            // then does UpdateCurrentVariableStatus run, so it sees the new title.
            if (pGraphic is CAVBoxGraphic)
            {
                CAVBoxGraphic box = (CAVBoxGraphic)pGraphic;
                box.Title = str;
                UpdateCurrentVariableStatus(box, tPou);
            }
        }

        /// <summary>
        /// 如果图表有汇编视图，则背景应该划分成两块
        /// 否则全部使用黑色
        /// </summary>
        /// <param name="enable"></param>
        private void EnableCrossingLine(bool enable)
        {
            // Without a canvas, this and the other canvas wrappers below do nothing.
            if (m_pCanvas != null)
            {
                m_pCanvas.EnableCrossingLine(enable);
            }
        }

        /// <summary>
        /// 绘制该画布
        /// </summary>
        /// <param name="graphics"></param>
        void DrawOn(Graphics graphics, int offsetX, int offsetY)
        {
            if (m_pCanvas != null)
            {
                // The scroll offset is negated into a translation: offsetX 100 shifts drawing 100
                // pixels left.
                m_pCanvas.UpdateDrawBuffer(graphics, new SizeF((float)-offsetX, (float)-offsetY), 1);
                // Lines are drawn after the buffer on the same Graphics, so they end up on top of
                // it.
                m_pCanvas.DrawLines(graphics, new SizeF((float)-offsetX, (float)-offsetY), 1);
            }
        }

        /// <summary>
        /// 获取画布尺寸（单位为pixel）
        /// </summary>
        /// <returns></returns>
        private SizeF GetAVCanvasFrameSize()
        {
            // With no canvas the size is (0,0).
            if (m_pCanvas != null)
            {
                return m_pCanvas.GetFrameSize();
            }
            return new SizeF(0, 0);
        }


        /// <summary>
        /// 是否启用在线编辑模式
        /// </summary>
        /// <param name="enabled"></param>
        private void EnableOnlineEditing(bool enabled)
        {
            // Nothing happens when there is no canvas or the mode is already the requested one.
            if (m_pCanvas == null || enabled == m_pCanvas.IsOnlineEditing)
            {
                return;
            }
            m_pCanvas.IsOnlineEditing = enabled;

            // Turning online editing off also switches monitoring off through
            // EnableMonitoring(false).
            if (!enabled)
            {
                m_pCanvas.IsMonitoring();
                EnableMonitoring(false);
            }
        }
    }
}
