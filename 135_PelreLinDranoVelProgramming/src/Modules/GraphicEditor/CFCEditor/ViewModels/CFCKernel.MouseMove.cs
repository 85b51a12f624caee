/*
 * Handles pointer motion over the canvas according to the current tool and button. With no button
 * down, it updates the hover cursor, the focus highlight and the hint text. With a button down, it
 * pans, drags the selection on a grid, rubber-band selects, or draws connection lines between
 * pins, snapping to the nearest compatible pin. It shares state with the double-click and mouse-up
 * handlers through m_nMouseDown, the three mouse points, m_pSelectedGraphic, m_pSelectedGraphic2
 * and m_pNearestPinGraphic. MouseUp commits links using the nearest pin and the out-pin dragging
 * flag set here.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    #pragma warning disable 659

    /// <summary>
    /// CFC Editor 內部修改作業
    /// </summary>
    partial class CFCKernel
    {
        private void CanvaForm_MouseMove(object sender, MouseEventArgs e)
        {
            Point _mouseCurrentPoint = new Point(e.Location.X, e.Location.Y);
            // Everything except panning works in canvas coordinates, so the pointer is converted
            // once up front.
            ViewToCanvasPoint(ref _mouseCurrentPoint);

            m_MouseCurrentPoint = _mouseCurrentPoint;

            // No button is held, so this is hover feedback only.
            if ((MouseButtons.None == m_nMouseDown))
            {
                if (ToolTypes.ToolHand == m_nTool || MouseButtons.Middle == m_nMouseDown)
                {
                    canvasForm.Cursor = Cursors.Hand;
                }
                else if (ToolTypes.ToolSelector == m_nTool)
                {
                    int index = 0;

                    CAVGraphic _pFocusGraphic = m_pCanvas.GetHitAVGraphic(new PointF(_mouseCurrentPoint.X, _mouseCurrentPoint.Y), ref index);

                    if (_pFocusGraphic != null)
                    {
                        // A nonzero index means a resize handle was hit, and index % 4 picks the
                        // cursor. For example, 1 or 5 give NWSE, 2 or 6 give NS, 3 or 7 give NESW,
                        // and 4 or 8 give WE.
                        if (index != 0)
                        {
                            if (index % 4 == 1)
                            {
                                canvasForm.Cursor = Cursors.SizeNWSE;
                            }
                            else if (index % 4 == 2)
                            {
                                canvasForm.Cursor = Cursors.SizeNS;
                            }
                            else if (index % 4 == 3)
                            {
                                canvasForm.Cursor = Cursors.SizeNESW;
                            }
                            else
                            {
                                canvasForm.Cursor = Cursors.SizeWE;
                            }
                        }
                        else if (!(_pFocusGraphic is CAVPinGraphic))
                        {
                            // Over a graphic body the move cursor is shown, while over a pin the
                            // cursor is left unchanged.
                            canvasForm.Cursor = Cursors.NoMove2D;
                        }
                    }
                    else
                    {
                        canvasForm.Cursor = Cursors.Default;
                    }

                    // The canvas is repainted only when the hovered graphic changes, rather than
                    // on every move.
                    if (_pFocusGraphic != m_pLastFocusedGraphic)
                    {
                        m_pLastFocusedGraphic = _pFocusGraphic;

                        canvasForm.Invalidate();
                    }

                    ShowHintMsg(_pFocusGraphic);
                }

                // Without a selected graphic the hover update is all that happens; otherwise
                // control continues into the branches below.
                if (m_pSelectedGraphic == null)
                    return;
            }

            if (ToolTypes.ToolHand == m_nTool || MouseButtons.Middle == m_nMouseDown)
            {
                Point mouseCurrentPointInView = new Point(e.Location.X, e.Location.Y);
                
                // Panning uses view coordinates because canvas coordinates shift as the view
                // scrolls. Moving the pointer 10 pixels right lowers the scroll value by 10, so
                // the content follows the pointer.
                SetHorizontalScrollValue(canvasForm.HorizontalScroll, canvasForm.HorizontalScroll.Value - (mouseCurrentPointInView.X - m_LastClientPoint.X));
                
				SetVerticalScrollValue(canvasForm.VerticalScroll, canvasForm.VerticalScroll.Value - (mouseCurrentPointInView.Y - m_LastClientPoint.Y));

				m_LastClientPoint = mouseCurrentPointInView;
            }
            else if (m_pSelectedGraphic != null && !(m_pSelectedGraphic is CAVPinGraphic)) //拖曳選取的方塊、連線
            {
                // An instance form only allows monitoring graphics to be moved.
                if (IsInstanceForm())//如果是實例表單
                {
                    //只允許變數表監控動作
                    if (!(m_pSelectedGraphic is CAVMonitoringGraphic))
                        return;
                }

                // The offset is measured from the last applied point, not the press point, so
                // movement is incremental.
                int offsetX = _mouseCurrentPoint.X - m_MouseLastPoint.X;
                int offsetY = _mouseCurrentPoint.Y - m_MouseLastPoint.Y;
                int gridSize = 16;

                //控制方塊對齊網格
                if (SmoothMotion || (m_pSelectedGraphic is CAVMonitoringGraphic))
                {
                    // Smooth motion and monitoring graphics use a 1-unit grid, so every pixel of
                    // motion moves them.
                    gridSize = 1;
                }

                // Below one grid step nothing moves and m_MouseLastPoint stays put, so small moves
                // accumulate until they reach a step.
                if (Math.Abs(offsetX) >= gridSize || Math.Abs(offsetY) >= gridSize)
                {
                    // Integer division truncates toward zero: with a grid of 16, 37 becomes 32 and
                    // -20 becomes -16. The remainder carries over because the last point advances
                    // only by the snapped amount.
                    offsetX = (offsetX / gridSize) * gridSize;
                    offsetY = (offsetY / gridSize) * gridSize;

                    //查重選取的方塊
                    int gbgX = 999999;
                    // These start as extreme sentinels and end up as the selection's left and top
                    // edges. gbgWidth and gbgHeight actually hold the right and bottom edges, not
                    // sizes.
                    int gbgY = 999999;

                    int gbgWidth = -999999;
                    int gbgHeight = -999999;

                    // Add-on graphics are excluded from the bounds but are still moved with the
                    // rest below.
                    foreach (CAVGraphic item in m_pCanvas.GetSelectedGraphics())
                    {
                        if (!item.IsAddOnGraphic())
                        {
                            if (item.GetFrame().X < gbgX)
                                gbgX = (int)item.GetFrame().X;
                            if (item.GetFrame().Y < gbgY)
                                gbgY = (int)item.GetFrame().Y;
                        }
                        if (!item.IsAddOnGraphic())
                        {
                            if ((item.GetFrame().X + item.GetFrame().Width) > gbgWidth)
                                gbgWidth = (int)(item.GetFrame().X + item.GetFrame().Width);
                            if ((item.GetFrame().Y + item.GetFrame().Height) > gbgHeight)
                                gbgHeight = (int)(item.GetFrame().Y + item.GetFrame().Height);
                        }
                    }

                    //如果移動的方塊已經到Canvas的最左邊
                    if ((gbgX + offsetX) < 0)
                    {
                        // This clamp stays on the grid. With a left edge at 40 and an offset of
                        // -64, the offset becomes -(40/16)*16 = -32, so the edge lands at 8
                        // instead of -24.
                        offsetX = -(gbgX / gridSize) * gridSize;
                    }

                    if ((gbgY + offsetY) < 0)
                    {
                        offsetY = -(gbgY / gridSize) * gridSize;
                    }

                    //Check canvas max size
                    if (!AutoAdjustWorkspace)
                    {
                        //check x
                        if ((gbgWidth + offsetX) > canvasForm.Width)
                        {
                            // With a fixed workspace the right edge is kept within the form width.
                            // For example, a width of 800, a right edge at 790 and an offset of 32
                            // give (10/16)*16 = 0, so there is no horizontal move.
                            offsetX = ((canvasForm.Width - gbgWidth) / gridSize) * gridSize;
                        }

                        //check y
                        if ((gbgHeight + offsetY) > canvasForm.Height)
                        {
                            offsetY = ((canvasForm.Height - gbgHeight) / gridSize) * gridSize;
                        }
                    }

                    // Every selected graphic, add-ons included, shifts by the same clamped offset.
                    foreach (CAVGraphic item in m_pCanvas.GetSelectedGraphics())
                    {
                        item.OffsetFrame(offsetX, offsetY);
                    }

                    //如果要對齊網格，那邊滑鼠移動的點也對齊網格
                    m_MouseLastPoint.X += offsetX;
                    // When an edge clamp shrinks the offset, the last point advances only by what
                    // was applied, so the pointer's overshoot is fed back into later offsets.
                    m_MouseLastPoint.Y += offsetY;
                }
            }
            else if (ToolTypes.ToolSelector == m_nTool)
            {
                //拖曳滑鼠時會產生框選的方型範圍。
                //畫面狀態: 
                //      滑鼠拖曳
                //繪圖效果
                //      顯示選取範圍框
                //      檢查是否有方塊在選取範圍內
                //      如果有符合條是的方塊則反選狀態

                int _x0;
                int _y0;
                int _x1;
                int _y1;

                #region 取得目前滑鼠拖曳的線段範圍

                //有拖曳Start
                _x0 = Math.Min(m_MouseBeginPoint.X, m_MouseLastPoint.X);
                _y0 = Math.Min(m_MouseBeginPoint.Y, m_MouseLastPoint.Y);
                _x1 = Math.Abs(m_MouseBeginPoint.X - m_MouseLastPoint.X);
                _y1 = Math.Abs(m_MouseBeginPoint.Y - m_MouseLastPoint.Y);

                // Both rectangles are normalised with Min and Abs. With a press at (100,100) and
                // the pointer at (60,130), the rectangle is (60,100,40,30).
                RectangleF lastRect = new RectangleF(_x0, _y0, _x1, _y1);
                
				//有拖曳End
                _x0 = Math.Min(m_MouseBeginPoint.X, m_MouseCurrentPoint.X);
                _y0 = Math.Min(m_MouseBeginPoint.Y, m_MouseCurrentPoint.Y);
                _x1 = Math.Abs(m_MouseBeginPoint.X - m_MouseCurrentPoint.X);
                _y1 = Math.Abs(m_MouseBeginPoint.Y - m_MouseCurrentPoint.Y);

                RectangleF curRect = new RectangleF(_x0, _y0, _x1, _y1);

                //取得拖曳線段範圍
                RectangleF unionRect = RectangleF.Union(lastRect, curRect);

                //--從畫布轉換成畫面
                Point unionPtr = new Point();
                unionPtr.X = (int)unionRect.X;
                unionPtr.Y = (int)unionRect.Y;
                CanvasToViewPoint(ref unionPtr);

                #endregion

                // Nothing was pressed, so this is rubber-band selection.
                if (m_pSelectedGraphic == null)
                {
                    List<CAVGraphic> solutionGraphics = null;

                    int j = 0;
                    // GetNextGraphicIter fills the list and advances j on each call until every
                    // graphic has been visited.
                    while (m_pCanvas.GetNextGraphicIter(ref solutionGraphics, ref j))
                    {
                        // Only graphics whose full containment changed between the previous and
                        // current band are toggled. Each crossing of the band edge therefore flips
                        // a graphic once, instead of on every move.
                        if (curRect.Contains(solutionGraphics[j].GetFrame()) != lastRect.Contains(solutionGraphics[j].GetFrame()))
                        {
                            if (!solutionGraphics[j].IsSelected())
                            {
                                // A newly covered graphic is added only if nothing is selected
                                // yet, or if its parent is the same type as the first selected
                                // graphic's parent.
                                if (m_pCanvas.GetSelectedGraphics().Count == 0 || solutionGraphics[j].GetSuperGraphic().GetType() == m_pCanvas.GetSelectedGraphics().First().GetSuperGraphic().GetType())
                                    m_pCanvas.AddSelectedGraphic(solutionGraphics[j]);
                            }
                            else
                            {
                                m_pCanvas.RemoveSelectedGraphic(solutionGraphics[j]);
                            }
                        }
                    }

                    canvasForm.Invalidate();

                    // The current band becomes the "previous" band for the next containment
                    // comparison.
                    m_MouseLastPoint = m_MouseCurrentPoint;
                }
                else
                {
                    // A fresh hit test from the root finds the graphic under the pointer, which is
                    // the candidate end of a connection.
                    CAVGraphic _pFocusGraphic = m_pCanvas.GetRootGraphic().HitTest(new PointF(_mouseCurrentPoint.X, _mouseCurrentPoint.Y), 0);

                    #region 拉線步驟
                    // This runs when the pointer has left the pressed graphic, no tentative link
                    // exists yet, and something is still selected.
                    if (_pFocusGraphic != m_pSelectedGraphic && m_pSelectedGraphic2 == null && m_pCanvas.GetSelectedGraphics().Count != 0)
                    {
                        // && binds tighter than ||, so the selection is cleared when the first
                        // selected graphic is an in-pin without Ctrl held, or an out-pin without
                        // Shift held.
                        if (m_pCanvas.GetSelectedGraphics().First() is CAVInPinGraphic
                            && (Control.ModifierKeys & Keys.Control) != Keys.Control
                            || m_pCanvas.GetSelectedGraphics().First() is CAVOutPinGraphic
                            && (Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                        {
                            m_pCanvas.ClearSelectedGraphics();
                        }
                        else if (m_pSelectedGraphic is CAVInPinGraphic)
                        {
                            CAVInPinGraphic pInPinGraphic = m_pSelectedGraphic as CAVInPinGraphic;

                            // An in-pin that has no source connection has nothing to move, so its
                            // selection is dropped.
                            if (pInPinGraphic.GetOutPinGraphic() == null)
                            {
                                m_pCanvas.ClearSelectedGraphics();
                            }
                        }
                        else if (m_pSelectedGraphic is CAVOutPinGraphic)
                        {
                            CAVOutPinGraphic pOutPinGraphic = m_pSelectedGraphic as CAVOutPinGraphic;

                            // Shift-dragging an out-pin that has links marks it as dragging, so
                            // its connections can be moved onto another out-pin. Without links,
                            // the selection is simply cleared.
                            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                            {
                                if (pOutPinGraphic.GetInPinGraphics.Count == 0)
                                {
                                    m_pCanvas.ClearSelectedGraphics();
                                }
                                else if (_pFocusGraphic != m_pSelectedGraphic)
                                {
                                    pOutPinGraphic.SetDraging(true);

                                    m_pCanvas.ClearSelectedGraphics();
                                }
                            }
                        }
                    }

                    // Unless a tentative link already exists, a graphic under the pointer that
                    // AllowedToLink rejects is treated as if nothing were hovered.
                    if (m_pSelectedGraphic2 == null && (m_pCanvas.GetSelectedGraphics().Count == 0 || m_pSelectedGraphic != m_pCanvas.GetSelectedGraphics().Last()))
                    {
                        //串聯線段判斷
                        if (!AllowedToLink(m_pSelectedGraphic, _pFocusGraphic))
                        {
                            _pFocusGraphic = null;
                        }
                    }

                    PointF _pt = new PointF();
                    // The begin point is moved to the pressed graphic's centre in canvas
                    // coordinates, so the rubber line starts from the middle of the pin.
                    _pt.X = m_pSelectedGraphic.GetFrame().Width / 2;
                    _pt.Y = m_pSelectedGraphic.GetFrame().Height / 2;
                    m_pSelectedGraphic.GraphicToCanvasPoint(ref _pt);

                    m_MouseBeginPoint.X = (int)_pt.X;
                    m_MouseBeginPoint.Y = (int)_pt.Y;

                    //確認鼠標距離Pin最近的距離
                    m_pNearestPinGraphic = null;
                    // The nearest-pin search radius is 50 canvas units. Distances are compared
                    // squared, starting from 2500.
                    int limitRange = 50;

                    // The search runs only when nothing is selected and Ctrl is not held.
                    if (m_pCanvas.GetSelectedGraphics().Count == 0 && !IsContainKey(Keys.Control))
                    {
                        float fNearestPinDistSq = limitRange * limitRange;

                        List<CAVGraphic> solutionGraphics = null;

                        int j = 0;
                        while (m_pCanvas.GetNextGraphicIter(ref solutionGraphics, ref j))
                        {
                            // Graphics whose frame lies more than limitRange + 16 = 66 units from
                            // the pointer on either axis are skipped before any of their pins are
                            // measured.
                            CAVGraphic _pGraphic = solutionGraphics[j];

                            //優化檢查，先檢查是不是很接近box，然後才比較細部的距離單位。

                            if (_pGraphic.GetFrame().X + _pGraphic.GetFrame().Width < m_MouseCurrentPoint.X - (limitRange + 16))
                                continue;
                            if (_pGraphic.GetFrame().X > m_MouseCurrentPoint.X + (limitRange + 16))
                                continue;
                            if (_pGraphic.GetFrame().Y + _pGraphic.GetFrame().Height < m_MouseCurrentPoint.Y - (limitRange + 16))
                                continue;
                            if (_pGraphic.GetFrame().Y > m_MouseCurrentPoint.Y + (limitRange + 16))
                                continue;

                            foreach (CAVGraphic _pPinGraphic in _pGraphic.GetSubGraphics())
                            {
                                // Each sub graphic of a nearby box is a candidate pin, but only if
                                // it could be linked to the pressed graphic.
                                if (AllowedToLink(m_pSelectedGraphic, _pPinGraphic))
                                {
                                    RectangleF frameRect = _pPinGraphic.GetFrame();
                                    PointF _pPinPoint = new PointF(frameRect.Width / 2, frameRect.Height / 2);
                                    _pPinGraphic.GraphicToCanvasPoint(ref _pPinPoint);

                                    float fDx = _pPinPoint.X - m_MouseCurrentPoint.X;
                                    float fDy = _pPinPoint.Y - m_MouseCurrentPoint.Y;
                                    // Squared distance from the pin centre to the pointer. A pin
                                    // 30 right and 40 below gives 2500, which is not strictly less
                                    // than 2500, so a pin exactly 50 away is not picked.
                                    float fDistSq = fDx * fDx + fDy * fDy;

                                    if (fDistSq < fNearestPinDistSq)
                                    {
                                        m_pNearestPinGraphic = _pPinGraphic;
                                        fNearestPinDistSq = fDistSq;
                                    }
                                }
                            }
                        }
                    }
                    #region 如果目前在拉線的步驟
                    // The link is made live while the pointer rests on an acceptable pin.
                    if (m_pSelectedGraphic2 == null && _pFocusGraphic != null)
                    {
                        if (m_pSelectedGraphic is CAVOutPinGraphic)
                        {
                            CAVOutPinGraphic pSrcOutPinGraphic = m_pSelectedGraphic as CAVOutPinGraphic;

                            if (_pFocusGraphic is CAVInPinGraphic)
                            {
                                CAVInPinGraphic pDstInPinGraphic = _pFocusGraphic as CAVInPinGraphic;

                                // A free in-pin is linked to the pressed out-pin at once. With
                                // Ctrl held, m_pSelectedGraphic2 stays null, so the undo branch
                                // below never removes this link.
                                if (!pSrcOutPinGraphic.IsDraging() && pDstInPinGraphic.GetOutPinGraphic() == null)
                                {
                                    pDstInPinGraphic.SetOutPinGraphic(pSrcOutPinGraphic);

                                    if (!IsContainKey(Keys.Control))
                                        m_pSelectedGraphic2 = pDstInPinGraphic;
                                }
                            }
                            else if (_pFocusGraphic is CAVOutPinGraphic)
                            {
                                CAVOutPinGraphic pDstOutPinGraphic = _pFocusGraphic as CAVOutPinGraphic;

                                // While Shift-dragging, landing on another out-pin moves every
                                // in-pin connection to it. That out-pin then becomes the pressed
                                // and only selected graphic.
                                if (pSrcOutPinGraphic.IsDraging())
                                {
                                    //switch connections
                                    foreach (CAVInPinGraphic inPinGraphic in pSrcOutPinGraphic.GetInPinGraphics)
                                    {
                                        inPinGraphic.SetOutPinGraphic(pDstOutPinGraphic);
                                    }

                                    pSrcOutPinGraphic.SetDraging(false);

                                    m_pSelectedGraphic = pDstOutPinGraphic;
                                    m_pCanvas.ClearSelectedGraphics();
                                    m_pCanvas.AddSelectedGraphic(pDstOutPinGraphic);
                                }
                            }
                        }
                        else if (m_pSelectedGraphic is CAVInPinGraphic)
                        {
                            CAVInPinGraphic pSrcInPinGraphic = m_pSelectedGraphic as CAVInPinGraphic;

                            if (_pFocusGraphic is CAVOutPinGraphic)
                            {
                                CAVOutPinGraphic pDstOutPinGraphic = _pFocusGraphic as CAVOutPinGraphic;

                                // An unconnected in-pin is linked to the out-pin under the
                                // pointer, and that out-pin is remembered as the tentative
                                // partner.
                                if (pSrcInPinGraphic.GetOutPinGraphic() == null)
                                {
                                    pSrcInPinGraphic.SetOutPinGraphic(pDstOutPinGraphic);
                                    m_pSelectedGraphic2 = pDstOutPinGraphic;
                                }
                            }
                        }
                    }
                    else if (m_pSelectedGraphic2 != null && _pFocusGraphic != m_pSelectedGraphic2)
                    {
                        // The pointer has left the tentatively linked pin, so the link is removed
                        // on whichever side is the in-pin, and the selection is cleared.
                        if (m_pSelectedGraphic is CAVInPinGraphic)
                        {
                            CAVInPinGraphic inpin = (m_pSelectedGraphic as CAVInPinGraphic);

                            inpin.SetOutPinGraphic(null);
                        }
                        else if (m_pSelectedGraphic2 is CAVInPinGraphic)
                        {
                            CAVInPinGraphic inpin = (m_pSelectedGraphic2 as CAVInPinGraphic);

                            inpin.SetOutPinGraphic(null);
                        }

                        m_pSelectedGraphic2 = null;
                        m_pCanvas.ClearSelectedGraphics();
                    }

                    #endregion

                    if (m_pSelectedGraphic is CAVOutPinGraphic && (m_pSelectedGraphic as CAVOutPinGraphic).IsDraging())
                    {
                        canvasForm.Invalidate();
                    }

                    canvasForm.Invalidate();

                    // Rubber-band and pin drags both store the current point as the last point for
                    // the next move.
                    m_MouseLastPoint = m_MouseCurrentPoint;
                    #endregion
                }
            }
            else if (m_nTool == ToolTypes.ToolCreation && m_pSelectedGraphic2 != null)
            {
                // In creation mode, the graphic being created receives the pointer in canvas
                // coordinates.
                m_pSelectedGraphic2.Creation(new PointF(_mouseCurrentPoint.X, _mouseCurrentPoint.Y));
            }

            if (m_bNeedFinishRightNow)
            {
                // When an immediate finish is requested, the focus rectangle's X and width are
                // zeroed before the full state reset.
                m_CanvasFocusRect.X = 0;
                m_CanvasFocusRect.Width = 0;
				ResetAllState(true, true, true);
            }
        }
    }
}
