/*
 * Handles a double-click on the canvas by recording where it happened and, with the selector tool,
 * opening an inline edit box on the box graphic under the pointer. In monitoring mode a monitored
 * BOOL value is toggled instead. The handler returns early for an instance form that is not
 * monitoring, or when ResetAllState(true, true, false) reports failure. The view point and the
 * canvas point it stores seed the same fields that MouseMove and MouseUp read later.
 */
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using System;
using System.Windows.Forms;
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    /// <summary>
    /// CFC Editor 內部修改作業
    /// </summary>
    partial class CFCKernel
    {
        private void CanvasForm_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The flag is raised before any early return, so it is set even when the double-click
            // ends up doing nothing.
            m_bDblClick = true;

            if (IsInstanceForm() && !m_pCanvas.IsMonitoring())
                return;

            if (!ResetAllState(true, true, false))
                return;

            ResetFocus();

            // Kept in view coordinates because the hand-tool panning in MouseMove measures pointer
            // travel in view space against this point.
            m_LastClientPoint = new System.Drawing.Point(e.Location.X, e.Location.Y);

            System.Drawing.Point _point = new System.Drawing.Point(e.Location.X, e.Location.Y);
            // From here on the position is in canvas coordinates, and the begin, last and current
            // mouse points all restart from it.
            ViewToCanvasPoint(ref _point);

            m_MouseCurrentPoint = m_MouseLastPoint = m_MouseBeginPoint = _point;
            m_nMouseDown = e.Button;

            // The hand tool or the middle button only changes the cursor here; nothing is edited.
            if (ToolTypes.ToolHand == m_nTool || MouseButtons.Middle == m_nMouseDown)
            {
                canvasForm.Cursor = Cursors.Hand;
            }
            else if (ToolTypes.ToolSelector == m_nTool)
            {
                int index = 0;
                // The hit part index is filled in but not needed for editing.
                m_pSelectedGraphic = m_pCanvas.GetHitAVGraphic(new System.Drawing.PointF(_point.X, _point.Y), ref index);
                
				// Holding Ctrl or Shift disables editing, and only box graphics can be edited.
				if ((!IsContainKey(Keys.Control) && !IsContainKey(Keys.Shift)) && (m_pSelectedGraphic is CAVBoxGraphic))
                {
                    CAVBoxGraphic _pBox = (CAVBoxGraphic)m_pSelectedGraphic;
                    if (_pBox is CAVFBGraphic)
                    {
                        CAVFBGraphic _pFBBox = (CAVFBGraphic)_pBox;
                        // When the instance name is shown, the edit box opens only if the click
                        // lies above the frame's top edge, where the name is drawn. A click inside
                        // the frame just resets state and returns.
                        if (_pFBBox.IsEnableInstanceName)
                        {
                            ResetAllState(true, true, true);
                            if (m_MouseBeginPoint.Y < _pFBBox.GetFrame().Y)//當點在名稱區塊
                            {
                                BoxGraphicShowEditBox(_pBox, 0, 0);//不論何種盒子都需要進行開啟EditBox的動作
                            }
                            return;
                        }
                        else if (_pBox.GetFrame().Height == 16)
                        {
                            // A function-block frame exactly 16 units high opens the edit box
                            // wherever it is clicked.
                            ResetAllState(true, true, true);
                            BoxGraphicShowEditBox(_pBox, 0, 0);
                            return;
                        }
                    }
                    else//Parameter、Event、CFCBox
                    {
                        // State is fully reset, with the third flag true, before choosing between
                        // monitoring and normal editing.
                        ResetAllState(true, true, true);

                        //If it is monitoring
                        if (m_pCanvas.IsMonitoring())
                        {

                            if (m_pSelectedGraphic is CAVMonitoringGraphic)
                            {
                                CAVMonitoringGraphic pMonGraphic = m_pSelectedGraphic as CAVMonitoringGraphic;
                                // BOOL values are toggled: a title of "False" writes true, and any
                                // other title writes false. Other types get an edit box for typing
                                // a value.
                                if (GetMonitoringType(pMonGraphic).Equals("BOOL"))
                                {
                                    SetMonitoringBit(pMonGraphic.Title == "False");
                                }
                                else
                                {
                                    BoxGraphicShowEditBox(pMonGraphic, 0, 0);
                                }
                            }
                            else if (m_pCanvas.IsOnlineEditing)
                            {
                                // While monitoring, a box that is not a monitoring graphic can be
                                // edited only during online editing.
                                BoxGraphicShowEditBox(_pBox, 0, 0);
                            }
                        }
                        else
                        {
                            BoxGraphicShowEditBox(_pBox, 0, 0);
                        }
                    }
                }
            }
        }
    }
}
