/*
 * Handles timer and keyboard input for the CFC canvas editor. On each timer tick, while the user
 * drags with the selector tool and the cursor sits at or past an edge of the client area, the
 * canvas form scrolls toward that edge. Rightward or downward scrolls also run AdjustWorkspace.
 * The key-down handler dispatches on modifiers: Ctrl+Shift and Ctrl run editing and
 * execution-order commands or step between boxes and pins, Shift moves selected boxes or rewires a
 * selected pin inside one undo group, and plain keys select, edit, page or seek graphics. Whatever
 * graphic a key resolves to is focused at the end of the handler.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Windows.Forms;
    using Observer;
    using AVCanvas;
    using AVCanvas.AVGraphics;

    partial class CFCKernel : IObserver
    {
        /// <summary>
        /// Scrolls only while auto-adjust is on, the selector tool is active and the left button is
        /// held; any other state skips straight to clearing the direction and tick values.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (m_pCanvas == null)
                return;

            int nOldTimerTick = 0;
            int nOldScrollDirection = 0;
            if (AutoAdjustWorkspace && m_nTool == ToolTypes.ToolSelector && m_nMouseDown == MouseButtons.Left)
            {
                // Pixels moved per unit of speed: at speed 1 each tick moves a scroll bar by 8 * 1
                // = 8.
                int nWheelMode = 8;

                int nCurTimerTick = Environment.TickCount;
                int nScrollSpeed = 1;
                // When a previous tick time is set, elapsed milliseconds divided by 16 give the
                // speed, e.g. 48 ms gives 3 and a 24-pixel step; less than 16 ms gives 0 and the
                // tick does nothing.
                if (nOldTimerTick != 0)
                {
                    nScrollSpeed = (nCurTimerTick - nOldTimerTick) / 16;
                    if (nScrollSpeed == 0)
                        return;
                }

                RECT clientRect;
                // GetClientRect reports client coordinates, so Left and Top are 0 and Right and
                // Bottom are the width and height that the edge tests compare against.
                GraphicRenderingEngine.GetClientRect(this.canvasForm.Handle, out clientRect);

                // Get the cursor position relative to the upper left
                // corner of a rectangle representing the shape's client area.
                POINT ptCursor = new POINT();
                ptCursor.x = Cursor.Position.X;
                ptCursor.y = Cursor.Position.Y;
                // Converted in place from screen to client coordinates; a cursor left of or above
                // the client area gets negative values, which the <= 0 tests catch.
                GraphicRenderingEngine.ScreenToClient(this.canvasForm.Handle, ref ptCursor);

                // Act upon direction changes.
                int nScrollDirection = 0;
                // -1 means no move on that axis; the later steps skip any axis still at -1.
                int nHPos = -1;
                int nVPos = -1;
                if (ptCursor.x <= 0)
                {
                    nScrollDirection |= 0x01; // left
                    // If this direction's bit was not set on the previous tick, the speed drops
                    // back to 1.
                    if ((nOldScrollDirection & 0x01) == 0)
                        nScrollSpeed = 1;
                    nHPos = canvasForm.HorizontalScroll.Value - nWheelMode * nScrollSpeed;
                }
                else if (ptCursor.x >= clientRect.Right)
                {
                    nScrollDirection |= 0x02; // right
                    if ((nOldScrollDirection & 0x02) == 0)
                        nScrollSpeed = 1;
                    nHPos = canvasForm.HorizontalScroll.Value + nWheelMode * nScrollSpeed;
                }
                if (ptCursor.y <= 0)
                {
                    nScrollDirection |= 0x04; // up
                    if ((nOldScrollDirection & 0x04) == 0)
                        nScrollSpeed = 1;
                    nVPos = canvasForm.VerticalScroll.Value - nWheelMode * nScrollSpeed;
                }
                else if (ptCursor.y >= clientRect.Bottom)
                {
                    nScrollDirection |= 0x08; // down
                    if ((nOldScrollDirection & 0x08) == 0)
                        nScrollSpeed = 1;
                    nVPos = canvasForm.VerticalScroll.Value + nWheelMode * nScrollSpeed;
                }

                if (nScrollDirection != 0)
                {
                    // The current maxima are saved before the range is enlarged, so a pure left or
                    // up scroll can restore the min size from them afterwards.
                    int nMinSizeX = canvasForm.HorizontalScroll.Maximum;
                    int nMinSizeY = canvasForm.VerticalScroll.Maximum;

                    // WinForms throws if ScrollProperties.Value is set outside Minimum..Maximum,
                    // so the min size on the moving axis is enlarged first and the bar is then
                    // parked at 499999.
                    if (nHPos != -1)
                    {
                        // MinSize > Origin + Size
                        canvasForm.AutoScrollMinSize = new Size(999999, canvasForm.AutoScrollMinSize.Height);
                        canvasForm.HorizontalScroll.Value = 499999;
                    }
                    if (nVPos != -1)
                    {
                        // MinSize > Origin + Size
                        canvasForm.AutoScrollMinSize = new Size(canvasForm.AutoScrollMinSize.Width, 999999);
                        canvasForm.VerticalScroll.Value = 499999;
                    }

                    // Any rightward or downward bit (0x02 or 0x08) takes the AdjustWorkspace path,
                    // including a diagonal such as 0x09; a pure left or up move restores the saved
                    // maxima as the min size instead.
                    if ((nScrollDirection & (0x02 | 0x08)) != 0)
                    {
                        AdjustWorkspace();
                    }
                    else
                    {
                        canvasForm.AutoScrollMinSize = new Size(nMinSizeX, nMinSizeY);
                    }

                    // The targets were computed from scroll values read before the enlargement,
                    // e.g. a horizontal value of 200 with a leftward step of 8 gives 192, which is
                    // applied now.
                    if (nHPos != -1)
                    {
                        SetHorizontalScrollValue(this.canvasForm.HorizontalScroll, nHPos);
                    }
                    if (nVPos != -1)
                    {
                        SetVerticalScrollValue(this.canvasForm.VerticalScroll, nVPos);
                    }

                    nOldTimerTick = nCurTimerTick;
                }
                else
                {
                    // No edge was reached on this tick, so the tick time is cleared.
                    nOldTimerTick = 0;

                }

                nOldScrollDirection = nScrollDirection;
                return;
            }
            nOldTimerTick = 0;
            nOldScrollDirection = 0;
        }

        private void GetVariablesInSight(ref List<String> monDevBuf)
        {
        }

        private void UpdateMonotorsInSight()
        {
        }

        /// <summary>
        /// Acts only on the first selected graphic and only while the canvas is monitoring; an
        /// empty selection or monitoring being off returns at once.
        /// </summary>
        private void SetMonitoringBit(bool state)
        {
            if (m_pCanvas.GetSelectedGraphics().Count == 0 || !m_pCanvas.IsMonitoring())
                return;

            if (m_pCanvas.GetSelectedGraphics().First() is CAVMonitoringGraphic)
            {
                CAVMonitoringGraphic pMonitoringGraphic = (CAVMonitoringGraphic)m_pCanvas.GetSelectedGraphics().First();
                string str = GetMonitoringType(pMonitoringGraphic);
                // Only a monitoring graphic whose type string contains "BOOL" goes on to take a
                // pin: the first sub-graphic of its super graphic, cast to CAVPinGraphic.
                if (str.Contains("BOOL"))
                {
                    var address = ((CAVPinGraphic)pMonitoringGraphic.GetSuperGraphic().GetSubGraphics().First()).address;
                }
            }
        }

        private void CanvasForm_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void CanvasForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Instance forms ignore keys here.
            if (IsInstanceForm())
                return;

            if (m_pCanvas == null)
                return;

            // The first selected graphic is the one each key acts on or seeks from; it is null
            // when nothing is selected, and the arrow and Return branches handle that case.
            CAVGraphic pGraphic = null;
            if (m_pCanvas.GetSelectedGraphics().Count() != 0)
                pGraphic = m_pCanvas.GetSelectedGraphics().First();

            // Branches store the graphic a key resolves to here instead of focusing it directly;
            // the shared exit focuses any non-null value.
            CAVGraphic pTmpGraphic = null;

            // While the device-name editor or the memo box is visible, every key except F3 returns
            // here, before the state reset below.
            if (DevNameEdit.Visible || cxMemo1.Visible)
            {
                if (e.KeyCode != Keys.F3)
                    return;
            }
    
            // Runs before the modifier dispatch, so even a key that matches no case below still
            // resets state.
            ResetAllState(true, true, true);
            if (e.Control)
            {
                if (e.Shift)
                {
                    // Ctrl+Shift+Up and Ctrl+Shift+Down call the same execution-order methods as
                    // Ctrl+F and Ctrl+D.
                    switch (e.KeyCode)
                    {
                        case Keys.Up:
                            ExecutionOrderUp();
                            break;
                        case Keys.Down:
                            ExecutionOrderDown();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (e.KeyCode)
                    {
                        case Keys.M:
                            break;
                        case Keys.Delete:
                            ClearSelectedFBLines();
                            break;
                        case Keys.A:
                            SelectAll();
                            break;
                        case Keys.C:
                            Copy();
                            break;
                        case Keys.V:
                            Paste();
                            break;
                        case Keys.X:
                            Cut();
                            break;
                        case Keys.Z:
                            Undo();
                            break;
                        case Keys.Y:
                            Redo();
                            break;
                        case Keys.F:
                            ExecutionOrderUp();
                            break;
                        case Keys.D:
                            ExecutionOrderDown();
                            break;
                        case Keys.W:
                            ExecutionOrderDataFlow();
                            break;
                        case Keys.T:
                            ExecutionOrderTopology();
                            break;
                        // Ctrl+arrows walk the diagram: Up and Down go to the previous or next
                        // graphic, while Left and Right move between a box, its pins and the pins
                        // wired to them.
                        case Keys.Up:
                            if (pGraphic != null)
                                pTmpGraphic = pGraphic.GetPreviousGraphic();
                            break;
                        case Keys.Down:
                            if (pGraphic != null)
                                pTmpGraphic = pGraphic.GetNextGraphic();
                            break;
                        case Keys.Left:
                            // From a box, Left picks the first input pin in sub-graphic order;
                            // from an input pin it follows the wire to its output pin; from an
                            // output pin it goes to its super graphic. A null result, such as an
                            // unwired input pin, leaves the focus unchanged.
                            if (pGraphic is CAVBoxGraphic)
                            {
                                foreach (CAVGraphic pIter in pGraphic.GetSubGraphics())
                                {
                                    if (pIter is CAVInPinGraphic)
                                    {
                                        pTmpGraphic = pIter;
                                        break;
                                    }
                                }
                            }
                            else if (pGraphic is CAVInPinGraphic)
                            {
                                pTmpGraphic = ((CAVInPinGraphic)pGraphic).GetOutPinGraphic();
                            }
                            else if (pGraphic is CAVOutPinGraphic)
                            {
                                pTmpGraphic = pGraphic.GetSuperGraphic();
                            }
                            break;
                        case Keys.Right:
                            // Right mirrors Left: a box goes to its first output pin, an output
                            // pin to the first input pin wired to it, and an input pin to its
                            // super graphic.
                            if (pGraphic is CAVBoxGraphic)
                            {
                                foreach (CAVGraphic pIter in pGraphic.GetSubGraphics())
                                {
                                    if (pIter is CAVOutPinGraphic)
                                    {
                                        pTmpGraphic = pIter;
                                        break;
                                    }
                                }
                            }
                            else if (pGraphic is CAVOutPinGraphic)
                            {
                                CAVOutPinGraphic pOutPinGraphic = (CAVOutPinGraphic)pGraphic;
                                // An output pin with no wired input pins ends the handler here, so
                                // the focus step at the end is skipped.
                                if (pOutPinGraphic.GetInPinGraphics.Count() == 0)
                                    return;
                                pTmpGraphic = pOutPinGraphic.GetInPinGraphics.First();
                            }
                            else if (pGraphic is CAVInPinGraphic)
                            {
                                pTmpGraphic = pGraphic.GetSuperGraphic();
                            }
                            break;
                    }
                    
                }
            }
            else if (e.Shift)
            {
                // Every Shift move or rewire goes into one undo group, which is closed after the
                // switch, so a single undo reverts the whole step.
                m_pCanvas.GetUndoList().StartUndoGroup();
                {
                    // The bounds start at 999999 and shrink to the smallest X and Y among
                    // non-add-on selected frames; if only add-ons are selected they stay at 999999
                    // and pass the > 0 checks below.
                    int boundLeft = 999999;
                    int boundTop = 999999;
 
                    foreach (var graphic in m_pCanvas.GetSelectedGraphics())
                    {
                        if (graphic.IsAddOnGraphic() == false)
                        {
                            if (graphic.GetFrame().X < boundLeft)
                                boundLeft = (int)graphic.GetFrame().X;
                            if (graphic.GetFrame().Y < boundTop)
                                boundTop = (int)graphic.GetFrame().Y;
                        }
                    }

                    // The first selected graphic decides the action. If it is a box, every
                    // selected graphic, add-ons included, shifts by 16. If it is a pin, the key
                    // instead seeks a neighbouring pin with mode 1.
                    switch (e.KeyCode)
                    {
                        case Keys.Up:
                            if (pGraphic is CAVBoxGraphic)
                            {
                                // Up and Left move the selection only when its topmost or leftmost
                                // frame lies above 0, so a selection already at the top or left
                                // edge stays put; Down and Right have no such limit.
                                if (boundTop > 0)
                                {
                                    foreach (var graphic in m_pCanvas.GetSelectedGraphics())
                                    {
                                        graphic.OffsetFrame(0, -16);
                                    }
                                }
                                
                                
                            }
                            else if (pGraphic is CAVPinGraphic)
                            {
                                pTmpGraphic = pGraphic.SeekSimilarGraphic(COAVGraphicInteractiveElement.DIRECTION_GRAPHIC_UP, 1);
                            }
                            break;
                        case Keys.Down:
                            if (pGraphic is CAVBoxGraphic)
                            {
                                foreach (var graphic in m_pCanvas.GetSelectedGraphics())
                                {
                                    graphic.OffsetFrame(0, 16);
                                }
                            }
                            else if (pGraphic is CAVPinGraphic)
                            {
                                pTmpGraphic = pGraphic.SeekSimilarGraphic(COAVGraphicInteractiveElement.DIRECTION_GRAPHIC_DOWN, 1);
                            }
                            break;
                        case Keys.Left:
                            if (pGraphic is CAVBoxGraphic)
                            {
                                if (boundLeft > 0)
                                {
                                    foreach (var graphic in m_pCanvas.GetSelectedGraphics())
                                    {
                                        graphic.OffsetFrame(-16, 0);
                                    }
                                }
                            }
                            else if (pGraphic is CAVPinGraphic)
                            {
                                pTmpGraphic = pGraphic.SeekSimilarGraphic(COAVGraphicInteractiveElement.DIRECTION_GRAPHIC_LEFT, 1);
                            }
                            break;
                        case Keys.Right:
                            if (pGraphic is CAVBoxGraphic)
                            {
                                foreach (var graphic in m_pCanvas.GetSelectedGraphics())
                                {
                                    graphic.OffsetFrame(16, 0);
                                }
                            }
                            else if (pGraphic is CAVPinGraphic)
                            {
                                pTmpGraphic = pGraphic.SeekSimilarGraphic(COAVGraphicInteractiveElement.DIRECTION_GRAPHIC_RIGHT, 1);
                            }
                            break;
                    }    
                    
                    if (pTmpGraphic != null)
                    {
                        // A pin found by Shift+arrow takes over a wire. An input pin fed by an
                        // output pin is detached and that output pin is wired to the found pin, so
                        // Shift+Down moves the wire to the pin below. An unwired input pin gets
                        // the found graphic as its output pin, and an output pin gains the found
                        // graphic as one more input. The casts throw InvalidCastException if the
                        // found graphic is not the expected pin kind.
                        if (pGraphic is CAVInPinGraphic)
                        {
                            CAVInPinGraphic pInPinGraphic = (CAVInPinGraphic)pGraphic;
                            var pOutPinGraphic = pInPinGraphic.GetOutPinGraphic();
                            if (pOutPinGraphic != null)
                            {
                                pInPinGraphic.SetOutPinGraphic(null);
                                pOutPinGraphic.AddInPinGraphic((CAVInPinGraphic)pTmpGraphic);
                            }

                            else
                                pInPinGraphic.SetOutPinGraphic((CAVOutPinGraphic)pTmpGraphic);
                        }
                        else if (pGraphic is CAVOutPinGraphic)
                        {
                            ((CAVOutPinGraphic)pGraphic).AddInPinGraphic((CAVInPinGraphic)pTmpGraphic);
                        }
                    }
                }
                m_pCanvas.GetUndoList().StopUndoGroup(false);

                // Runs after every Shift key, even one that moved nothing.
                AdjustWorkspace();
            }
            else
            {
                // The client rect's Bottom is the visible height, which PageUp and PageDown use as
                // the page size.
                RECT workspaceRect;
                GraphicRenderingEngine.GetClientRect(canvasForm.Handle, out workspaceRect);

                switch (e.KeyCode)
                {
                    case Keys.Delete:
                        break;
                    case Keys.F3:
                        break;
                    case Keys.Escape:
                        m_pCanvas.ClearSelectedGraphics();
                        break;
                    case Keys.Tab:
                        // Tab advances the selection through FindNextGraphic, then focuses
                        // whatever is selected afterwards.
                        FindNextGraphic("", 0);
                        if (m_pCanvas.GetSelectedGraphics().Count != 0)
                            pTmpGraphic = m_pCanvas.GetSelectedGraphics().First();
                        break;
                    case Keys.Return:
                        // A function block opens its edit box only when its instance name is
                        // enabled. In monitoring mode only monitoring graphics react: a BOOL one
                        // passes true to SetMonitoringBit when its title reads "False", and others
                        // open the edit box. Outside monitoring, any selection goes to
                        // BoxGraphicShowEditBox, even none.
                        if (pGraphic is CAVFBGraphic)
                        {
                            if (((CAVFBGraphic)pGraphic).IsEnableInstanceName)
                                BoxGraphicShowEditBox(pGraphic, 0, 0);
                        }
                        else if (m_pCanvas.IsMonitoring())
                        {
                            if (pGraphic is CAVMonitoringGraphic pMonitoringGraphic)
                            {
                                if (GetMonitoringType(pMonitoringGraphic).Contains("BOOL"))
                                {
                                    SetMonitoringBit(pMonitoringGraphic.Title == "False");
                                }
                                else
                                    BoxGraphicShowEditBox(pMonitoringGraphic, 0, 0);
                            }
                        }
                        else
                            BoxGraphicShowEditBox(pGraphic, 0, 0);

                        break;
                    case Keys.Up:
                        // Plain arrows with nothing selected start from FindNextGraphic; otherwise
                        // they seek in that direction with mode 0, where Shift+arrows pass 1.
                        if (pGraphic == null)
                            FindNextGraphic("", 0);
                        else
                            pTmpGraphic = pGraphic.SeekSimilarGraphic(COAVGraphicInteractiveElement.DIRECTION_GRAPHIC_UP, 0);
                        break;
                    case Keys.Down:
                        if (pGraphic == null)
                            FindNextGraphic("", 0);
                        else
                            pTmpGraphic = pGraphic.SeekSimilarGraphic(COAVGraphicInteractiveElement.DIRECTION_GRAPHIC_DOWN, 0);
                        break;
                    case Keys.Left:
                        if (pGraphic == null)
                            FindNextGraphic("", 0);
                        else
                            pTmpGraphic = pGraphic.SeekSimilarGraphic(COAVGraphicInteractiveElement.DIRECTION_GRAPHIC_LEFT, 0);
                        break;
                    case Keys.Right:
                        if (pGraphic == null)
                            FindNextGraphic("", 0);
                        else
                            pTmpGraphic = pGraphic.SeekSimilarGraphic(COAVGraphicInteractiveElement.DIRECTION_GRAPHIC_RIGHT, 0);
                        break;
                    case Keys.Prior:
                        // Scrolls by one visible height, e.g. a client area 600 pixels tall moves
                        // 600 up.
                        ShiftVerticalScrollPosition(canvasForm.VerticalScroll, -(int)workspaceRect.Bottom);
                        break;
                    case Keys.Next:
                        ShiftVerticalScrollPosition(canvasForm.VerticalScroll, (int)workspaceRect.Bottom);
                        break;
                    case Keys.F1:
                        KeyPressF1();
                        break;
                    default:
                        break;
			    }
            }
            // Shared exit for the Ctrl, Shift and plain branches: any graphic resolved above is
            // focused.
            if (pTmpGraphic != null)
            {
                FocusGraphic(pTmpGraphic);
            }
	    }

        private void CanvasForm_Resize(object sender, EventArgs e)
        {
            // Every size change re-runs AdjustWorkspace, the same step used after drag scrolling
            // and Shift moves.
            AdjustWorkspace();
        }
    }
}
