/*
 * Connects the CFC canvas model to its Windows Forms view. It converts points between view pixels
 * and canvas units, places an inline editor over a box graphic, cycles pin modifiers inside undo
 * groups, and decides whether two pins may be wired. It also turns observer notifications into
 * dirty rectangles and a single invalidation, and assigns default pin types to function blocks.
 * The zoom ratio, scroll offsets and gray offset it shares with the canvas form must be current
 * before any conversion; type updates run with undo recording stopped and finish with
 * CheckAllPinPinMatch.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.Observer;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    partial class CFCKernel : IObserver
    {
        /// <summary>
        /// Undoes CanvasToViewPoint in reverse order: add the scroll position, remove the gray
        /// offset, then divide by the zoom. Adding half the zoom before dividing rounds to the
        /// nearest canvas unit instead of truncating. Example: view (105,60), scroll (100,0), gray
        /// offset (5,10), zoom 2 gives (205,60), then (200,50), then (101,25).
        /// </summary>
        private void ViewToCanvasPoint(ref Point point)
        {
            point.X += canvasForm.HorizontalScroll.Value;
            point.Y += canvasForm.VerticalScroll.Value;

            Size size = GetGrayOffset(true);

            point.X -= size.Width;
            point.Y -= size.Height;

            point.X = (int)((point.X + GetZoomRatio() / 2) / GetZoomRatio());
            point.Y = (int)((point.Y + GetZoomRatio() / 2) / GetZoomRatio());
        }

        /// <summary>
        /// The zoom multiplies only canvas coordinates, so it is applied first; the scroll and gray
        /// offsets are already in view pixels and are applied after it. Swapping the order would
        /// scale those offsets as well.
        /// </summary>
        private void CanvasToViewPoint(ref Point point)
        {
            point.X = (int)(point.X * GetZoomRatio());
            point.Y = (int)(point.Y * GetZoomRatio());

            point.X -= canvasForm.HorizontalScroll.Value;
            point.Y -= canvasForm.VerticalScroll.Value;

            Size size = GetGrayOffset(true);

            point.X += size.Width;
            point.Y += size.Height;
        }

        /// <summary>
        /// Selects the box graphic alone and overlays an editor on it. Comment graphics get the
        /// memo, and all other box graphics, including monitoring ones, get the DevNameEdit combo
        /// box. selstart is 1-based, and 0 leaves the combo selection untouched.
        /// </summary>
        private void BoxGraphicShowEditBox(CAVGraphic pGraphic, int selstart = 0, int sellen = 0)
        {
            CAVBoxGraphic pBoxGraphic = (CAVBoxGraphic)pGraphic;

            if (pBoxGraphic == null)
            {
                return;
            }

            // While the canvas is monitoring, monitoring graphics open no editor.
            if (m_pCanvas.IsMonitoring() && pBoxGraphic is CAVMonitoringGraphic)
            {
                return;
            }

            m_pCanvas.ClearSelectedGraphics();
            m_pCanvas.AddSelectedGraphic(pBoxGraphic);


            // The graphic's own origin is mapped to canvas coordinates and then to view pixels, so
            // the editor's top-left corner lies on the box's top-left corner.
            PointF pt = new PointF(0, 0);
            pBoxGraphic.GraphicToCanvasPoint(ref pt);

            Point point = new Point((int)pt.X, (int)pt.Y);

            CanvasToViewPoint(ref point);

            canvasForm.Cursor = Cursors.Default;

            if (!(pBoxGraphic is CAVCommentGraphic) || pBoxGraphic is CAVMonitoringGraphic)
            {
                DevNameEdit.Items.Clear();
                DevNameEdit.Left = point.X;

                if (pBoxGraphic is CAVFBGraphic)
                {
                    // Function blocks taller than one 16-unit row have the combo moved up by one
                    // zoomed row; at zoom 2 the top lands 32 pixels above the box.
                    if (pBoxGraphic.GetFrame().Height > 16)
                    {
                        DevNameEdit.Top = (int)(point.Y - 16 * GetZoomRatio());
                    }
                    else
                    {
                        DevNameEdit.Top = point.Y;
                    }
                }
                else
                {
                    DevNameEdit.Top = point.Y;
                }

                // The width adds the system scroll bar width so the combo's drop-down arrow does
                // not cover the box text.
                DevNameEdit.Width = (int)(pBoxGraphic.GetFrame().Width * GetZoomRatio()) + SystemInformation.VerticalScrollBarWidth;

                DevNameEdit.Height = (int)(pBoxGraphic.GetFrame().Height * GetZoomRatio());
            }
            else
            {
                cxMemo1.Left = point.X;
                cxMemo1.Top = point.Y;

                // The memo gets 20 pixels of padding each way plus 4 more in height, and is then
                // held to at least 160 by 84 pixels, so small comments still get a usable edit
                // area.
                cxMemo1.Width = (int)(pBoxGraphic.GetFrame().Width * GetZoomRatio() + 20);
                cxMemo1.Height = (int)(pBoxGraphic.GetFrame().Height * GetZoomRatio() + 4 + 20);

                if (cxMemo1.Width < 160)
                {
                    cxMemo1.Width = 160;
                }

                if (cxMemo1.Height < 84)
                {
                    cxMemo1.Height = 84;
                }

            }

            string str = "";

            // A single-row function block (height exactly 16) is edited by its title; a taller
            // block is edited by its instance name.
            if (pBoxGraphic is CAVFBGraphic)
            {
                CAVFBGraphic pFBGraphic = (CAVFBGraphic)pBoxGraphic;
                if (pFBGraphic.GetFrame().Height == 16)
                {
                    str = pFBGraphic.Title;
                }
                else
                {
                    str = pFBGraphic.InstanceName;
                }
                AutoCompletion(pBoxGraphic, str);
            }
            else
            {
                str = pBoxGraphic.Title;
                AutoCompletion(pBoxGraphic, str);
            }

            if (!(pBoxGraphic is CAVCommentGraphic) || pBoxGraphic is CAVMonitoringGraphic)
            {
                DevNameEdit.Text = str;
                DevNameEdit.Show();

                // SelectedIndex is 0-based, so selstart 3 selects item index 2.
                if (selstart != 0)
                {
                    DevNameEdit.SelectedIndex = selstart - 1;
                }
            }
            else
            {
                cxMemo1.Text = str;
                cxMemo1.Show();
            }

            // The drop-down opens only when the canvas form is shown and an editor has just been
            // made visible.
            if (canvasForm.Visible)
            {
                if (DevNameEdit.Visible || cxMemo1.Visible)
                {
                    DevNameEdit.DroppedDown = true;
                }
            }

        }

        private void AutoCompletion(CAVGraphic pGraphic, string input)
        {
        }

        /// <summary>
        /// Inverts the negation flag on each selected pin. Non-pin selections are ignored, and
        /// instance forms make no change. Wrapping the loop in one undo group lets a single undo
        /// reverse the whole multi-pin toggle.
        /// </summary>
        public void SetPinNegate()
        {
            if (IsInstanceForm())
            {
                return;
            }

            m_pCanvas.GetUndoList().StartUndoGroup();

            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVPinGraphic)
                {
                    CAVPinGraphic pPinGraphic = (CAVPinGraphic)pGraphic;
                    if (pPinGraphic.Negated)
                    {
                        pPinGraphic.Negated = false;
                    }
                    else
                    {
                        pPinGraphic.Negated = true;
                    }
                }
            }

            m_pCanvas.GetUndoList().StopUndoGroup(false);
        }

        /// <summary>
        /// Cycles the edge modifier of each selected pin through none, falling, rising and back to
        /// none; two calls from none leave rising.
        /// </summary>
        public void SetPinEdge()
        {
            if (IsInstanceForm())
            {
                return;
            }

            m_pCanvas.GetUndoList().StartUndoGroup();

            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVPinGraphic)
                {
                    CAVPinGraphic pPinGraphic = (CAVPinGraphic)pGraphic;

                    if (pPinGraphic.EdgeModifier == EdgeModifierType.none)
                    {
                        pPinGraphic.EdgeModifier = EdgeModifierType.falling;
                    }
                    else if (pPinGraphic.EdgeModifier == EdgeModifierType.falling)
                    {
                        pPinGraphic.EdgeModifier = EdgeModifierType.rising;
                    }
                    else if (pPinGraphic.EdgeModifier == EdgeModifierType.rising)
                    {
                        pPinGraphic.EdgeModifier = EdgeModifierType.none;
                    }
                }
            }

            m_pCanvas.GetUndoList().StopUndoGroup(false);
        }

        /// <summary>
        /// Only input pins carry a storage modifier, so output pins in the selection are skipped.
        /// Each call advances none to set, set to reset, and reset to none.
        /// </summary>
        public void SetPinStorageModifierType()
        {
            if (IsInstanceForm())
            {
                return;
            }

            m_pCanvas.GetUndoList().StartUndoGroup();

            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVInPinGraphic)
                {
                    CAVInPinGraphic pInPinGraphic = (CAVInPinGraphic)pGraphic;

                    if (pInPinGraphic.StorageModifier == StorageModifierType.none)
                    {
                        pInPinGraphic.StorageModifier = StorageModifierType.set;
                    }
                    else if (pInPinGraphic.StorageModifier == StorageModifierType.set)
                    {
                        pInPinGraphic.StorageModifier = StorageModifierType.reset;
                    }
                    else if (pInPinGraphic.StorageModifier == StorageModifierType.reset)
                    {
                        pInPinGraphic.StorageModifier = StorageModifierType.none;
                    }
                }
            }

            m_pCanvas.GetUndoList().StopUndoGroup(false);
        }

        /// <summary>
        /// Extends the selection along wires: from output pins to every connected input pin's
        /// owner, and from a connected input pin to its driving output pin's owner. The walk
        /// recurses into each newly added owner. It only descends into owners that do not already
        /// report IsSelected, which stops it from walking back and forth over the same connection.
        /// </summary>
        private void SelectLinkedGraphic(CAVGraphic pGraphic)
        {
            foreach (CAVGraphic pSubGraphic in pGraphic.GetSubGraphics())
            {
                if (pSubGraphic is CAVOutPinGraphic)
                {
                    foreach (CAVInPinGraphic pInPinGraphic in ((CAVOutPinGraphic)pSubGraphic).GetInPinGraphics)
                    {
                        if (!pInPinGraphic.GetSuperGraphic().IsSelected())
                        {
                            m_pCanvas.AddSelectedGraphic(pInPinGraphic.GetSuperGraphic());
                            SelectLinkedGraphic(pInPinGraphic.GetSuperGraphic());
                        }
                    }
                }
                else if (pSubGraphic is CAVInPinGraphic)
                {
                    CAVInPinGraphic pInPinGraphic = (CAVInPinGraphic)pSubGraphic;

                    if (pInPinGraphic.GetOutPinGraphic() != null)
                    {
                        if (!pInPinGraphic.GetOutPinGraphic().GetSuperGraphic().IsSelected())
                        {
                            m_pCanvas.AddSelectedGraphic(pInPinGraphic.GetOutPinGraphic().GetSuperGraphic());
                            SelectLinkedGraphic(pInPinGraphic.GetOutPinGraphic().GetSuperGraphic());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Observer callback. Bit 1 of mode asks for a redraw of the owner's clip rectangle, and
        /// bit 2 asks for a focus rectangle around the selection.
        /// </summary>
        public void GetSubjectDidChanged(Subject subject, object pData, int mode)
        {
            if (pData != null)
            {
                CAVGraphic pGraphic = (CAVGraphic)pData;

                // Frames whose width is not a multiple of 16 are treated as add-on drawings. A
                // mode of exactly 2 still adds their focus rectangle, but a combined mode such as
                // 3 does not; for example width 50 with mode 3 gets no focus rectangle, while
                // width 48 does.
                bool isDrawAddOn = false;
                if (((int)pGraphic.GetFrame().Width % 16) != 0)
                {
                    isDrawAddOn = true;
                }

                if (mode == 2 || (((mode & 2) != 0) && !isDrawAddOn))
                {
                    RectangleF rectTemp = pGraphic.GetSelectRect();
                    AddCanvasFocusRect(new Rectangle((int)rectTemp.X, (int)rectTemp.Y, (int)(rectTemp.X + rectTemp.Width), (int)(rectTemp.Y + rectTemp.Height)));
                }

                // The focus rectangle uses the original graphic's select rect, while the redraw
                // area uses the clip rect of the owner reached by climbing out of add-on graphics.
                while (pGraphic.IsAddOnGraphic()) // the drawing owner is super graphic
                {
                    pGraphic = pGraphic.GetSuperGraphic();
                }

                if ((mode & 1) != 0)
                {
                    RectangleF rectTemp = pGraphic.GetClipRect();

                    AddCanvasUpdateRect(new Rectangle((int)rectTemp.X, (int)rectTemp.Y, (int)(rectTemp.X + rectTemp.Width), (int)(rectTemp.Y + rectTemp.Height)));
                }
            }

            // The flag makes repeated notifications issue only one Invalidate call until it is
            // cleared again.
            if (!m_bInvalidated)
            {
                m_bInvalidated = true;

                canvasForm.Invalidate();
            }
        }

        /// <summary>
        /// Decides whether a wire may be drawn from pSrcGraphic to pDstGraphic. Both ends must be
        /// pins, and two input pins can never be joined.
        /// </summary>
        bool AllowedToLink(CAVGraphic pSrcGraphic, CAVGraphic pDstGraphic)
        {
            if (pSrcGraphic == null || pDstGraphic == null)
            {
                return false;
            }

            if (!(pSrcGraphic is CAVPinGraphic) || !(pDstGraphic is CAVPinGraphic)) // src and dst must be pin
            {
                return false;
            }

            CAVPinGraphic pSrcPinGraphic = (CAVPinGraphic)pSrcGraphic;
            CAVPinGraphic pDstPinGraphic = (CAVPinGraphic)pDstGraphic;

            if ((pSrcPinGraphic is CAVInPinGraphic) &&
                (pDstPinGraphic is CAVInPinGraphic))
            {
                return false;
            }

            if ((pSrcPinGraphic.GetSuperGraphic() is CAVVariableGraphic) &&
                (pDstPinGraphic.GetSuperGraphic() is CAVVariableGraphic))
            {
                // Between two variable graphics, pin frame X values with opposite signs are
                // refused. For example, 5 and -3 multiply to -15 and the link is rejected.
                if (pSrcPinGraphic.GetFrame().X * pDstPinGraphic.GetFrame().X < 0)
                {
                    return false;
                }
            }

            if (pSrcPinGraphic is CAVOutPinGraphic)
            {
                CAVOutPinGraphic pOutPinGraphic = (CAVOutPinGraphic)pSrcPinGraphic;

                // While an output pin is being dragged, it may only be dropped on another output
                // pin. That drop is refused if the target belongs to a variable and one of the
                // dragged pin's inputs already belongs to a variable.
                if (pOutPinGraphic.IsDraging())
                {
                    if (pDstPinGraphic is CAVOutPinGraphic)
                    {
                        bool Flag = true;

                        foreach (CAVInPinGraphic tempinPin in pOutPinGraphic.GetInPinGraphics)
                        {
                            if (tempinPin.GetSuperGraphic() is CAVVariableGraphic)
                            {
                                Flag = false;
                                break;
                            }
                        }
                        if (!Flag && pDstPinGraphic.GetSuperGraphic() is CAVVariableGraphic)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (pDstPinGraphic is CAVInPinGraphic)
                {
                    // An output pin may only feed an input pin that has no driver yet, since each
                    // input pin holds a single output pin.
                    if (((CAVInPinGraphic)pDstPinGraphic).GetOutPinGraphic() != null)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (pSrcPinGraphic is CAVInPinGraphic)
            {
                // Starting from an input pin, the input pin must still be unconnected and the
                // other end must be an output pin.
                if (((CAVInPinGraphic)pSrcPinGraphic).GetOutPinGraphic() != null || !(pDstPinGraphic is CAVOutPinGraphic))
                {
                    return false;
                }
            }


            // After the shape checks, only a direct BOOL-to-INT or INT-to-BOOL pairing is refused.
            // Untyped pins and every other type pairing are allowed.
            if (pSrcPinGraphic.Type != null &&
                  pDstPinGraphic.Type != null)
            {
                ElementaryType boolSrcType = new ElementaryType(ElementaryDataType.BOOL);
                ElementaryType intSrcType = new ElementaryType(ElementaryDataType.INT);
                if (pSrcPinGraphic.Type.Equals(boolSrcType) && pDstPinGraphic.Type.Equals(intSrcType))
                {
                    return false;
                }
                if (pSrcPinGraphic.Type.Equals(intSrcType) && pDstPinGraphic.Type.Equals(boolSrcType))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Flips IsActivate on each selected function block, inside one undo group, so one undo
        /// restores every block in the selection.
        /// </summary>
        private void SetFBEnabled()
        {
            m_pCanvas.GetUndoList().StartUndoGroup();

            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVFBGraphic)
                {
                    CAVFBGraphic pfbGraphic = (CAVFBGraphic)pGraphic;

                    pfbGraphic.IsActivate = !pfbGraphic.IsActivate;
                }
            }

            m_pCanvas.GetUndoList().StopUndoGroup(false);
        }
        /// <summary>
        /// Refreshes pin types for the current selection, treating function blocks and other
        /// graphics separately, and then rechecks pin matching. Undo recording is paused so these
        /// derived type changes do not appear as user edits.
        /// </summary>
        private void UpdateSelectedFBStatus()
        {
            if (m_pCanvas == null || m_pCanvas.IsMonitoring())
            {
                return;
            }

            m_pCanvas.GetUndoList().StopRecording();

            foreach (CAVGraphic pGraphic in m_pCanvas.GetSelectedGraphics())
            {
                if (pGraphic is CAVFBGraphic)
                {
                    CAVFBGraphic pfbGraphic = (CAVFBGraphic)pGraphic;
                    UpdateCurrentFBStatus(pfbGraphic, m_pCanvas.m_pPou);
                }
                else
                {
                    UpdateCurrentVariableStatus(pGraphic, m_pCanvas.m_pPou);
                }
            }

            CheckAllPinPinMatch(m_pCanvas, m_pCanvas.m_pPou);

            m_pCanvas.GetUndoList().StartRecording();
        }

        /// <summary>
        /// Refreshes types for every function block and variable on the canvas. It does nothing
        /// while monitoring without online editing, or in debug mode. Every child of the root
        /// function block graphic is cast to CAVFBGraphic.
        /// </summary>
        private void UpdateFBStatus(CAVCanvas pCanvas, Pou pPou)
        {
            if (pCanvas == null || (((pCanvas.IsMonitoring() && !pCanvas.IsOnlineEditing) || pCanvas.IsDebugMode)))
            {
                return;
            }

            bool isAddVariabled = false;

            pCanvas.GetUndoList().StopRecording();

            foreach (CAVGraphic pGraphic in pCanvas.GetRootFBGraphic().GetSubGraphics())
            {
                if (UpdateCurrentFBStatus((CAVFBGraphic)pGraphic, pPou))
                {
                    isAddVariabled = true;
                }
            }

            foreach (CAVGraphic pGraphic in pCanvas.GetRootVariableGraphic().GetSubGraphics())
            {
                UpdateCurrentVariableStatus(pGraphic, pPou);
            }

            CheckAllPinPinMatch(pCanvas, pPou);

            pCanvas.GetUndoList().StartRecording();

            if (isAddVariabled)
            {
                pCanvas.GetUndoList().ClearUndo();
                pCanvas.GetUndoList().ClearRedo();
            }
        }

        /// <summary>
        /// Only blocks without an instance name get default types. Basic operators get BOOL on
        /// every pin. Type operators keep BOOL outputs and take the input type from the title: DF
        /// gives LREAL, F gives REAL, D gives DINT and any other title gives INT. Every other block
        /// gets INT inputs and BOOL outputs.
        /// </summary>
        private bool UpdateCurrentFBStatus(CAVFBGraphic pFBGraphic, Pou pPou)
        {
            bool bResult = false;

            if (pFBGraphic.IsEnableInstanceName == false)
            {
                if (DranoVel.Programming.Modules.GraphicEditor.CFCEditor.Utils.Utilities.IsBasicOperator(pFBGraphic.Title, MachineType))
                {
                    foreach (CAVGraphic pgraphic in pFBGraphic.GetSubGraphics())
                    {
                        if (pgraphic is CAVPinGraphic)
                        {
                            ((CAVPinGraphic)pgraphic).Type = new ElementaryType(ElementaryDataType.BOOL);
                        }
                    }
                }
                else if (DranoVel.Programming.Modules.GraphicEditor.CFCEditor.Utils.Utilities.IsTypeOperator(pFBGraphic.Title))
                {
                    foreach (CAVGraphic pgraphic in pFBGraphic.GetSubGraphics())
                    {
                        if (pgraphic is CAVInPinGraphic)
                        {
                            CAVInPinGraphic pInPinGraphic = (CAVInPinGraphic)pgraphic;

                            if (pFBGraphic.Title == "DF")
                            {
                                pInPinGraphic.Type = new ElementaryType(ElementaryDataType.LREAL);
                            }
                            else if (pFBGraphic.Title == "F")
                            {
                                pInPinGraphic.Type = new ElementaryType(ElementaryDataType.REAL);
                            }
                            else if (pFBGraphic.Title == "D")
                            {
                                pInPinGraphic.Type = new ElementaryType(ElementaryDataType.DINT);
                            }
                            else
                            {
                                pInPinGraphic.Type = new ElementaryType(ElementaryDataType.INT);
                            }
                        }
                        if (pgraphic is CAVOutPinGraphic)
                            ((CAVOutPinGraphic)pgraphic).Type = new ElementaryType(ElementaryDataType.BOOL);
                    }
                }
                else
                {
                    foreach (CAVGraphic pgraphic in pFBGraphic.GetSubGraphics())
                    {
                        if (pgraphic is CAVInPinGraphic)
                            ((CAVInPinGraphic)pgraphic).Type = new ElementaryType(ElementaryDataType.INT);
                        if (pgraphic is CAVOutPinGraphic)
                            ((CAVOutPinGraphic)pgraphic).Type = new ElementaryType(ElementaryDataType.BOOL);
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Accumulates the area to repaint before the next paint.
        /// </summary>
        void AddCanvasUpdateRect(Rectangle rect)
        {
            // A zero width marks that no area is pending yet, so the first rectangle is stored as
            // it is.
            if (m_CanvasUpdateRect.Width == 0)
            {
                m_CanvasUpdateRect = rect;
            }
            else
            {
                if (rect.Left < m_CanvasUpdateRect.Left)
                {
                    m_CanvasUpdateRect.X = rect.X;
                }

                if (rect.Top < m_CanvasUpdateRect.Top)
                {
                    m_CanvasUpdateRect.Y = rect.Y;
                }

                if (rect.Right > m_CanvasUpdateRect.Right)
                {
                    m_CanvasUpdateRect.Width = rect.Right;
                }

                if (rect.Bottom > m_CanvasUpdateRect.Bottom)
                {
                    m_CanvasUpdateRect.Height = rect.Height;
                }
            }
        }
    }
}
