/*
 * Ends a mouse gesture by clearing the held button, then committing whatever the selector drag
 * prepared during MouseMove. A dragging out-pin hands its in-pins to the nearest out-pin, or drops
 * them when no out-pin is nearest. Otherwise the pressed pin is linked to m_pNearestPinGraphic
 * when no tentative link exists. With the creation tool, it finishes the created graphic and stops
 * the undo group without a state reset. Instance forms that are not monitoring are ignored.
 */
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using System.Linq;
using System.Windows.Forms;
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    /// <summary>
    /// CFC Editor 內部修改作業
    /// </summary>
    partial class CFCKernel
    {
        private void CanvasForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (IsInstanceForm() && !m_pCanvas.IsMonitoring())
                return;

            // Clearing the button first returns MouseMove to hover-only behaviour.
            m_nMouseDown = MouseButtons.None;

            System.Drawing.Point _point = new System.Drawing.Point(e.Location.X, e.Location.Y);
            ViewToCanvasPoint(ref _point);

            if (ToolTypes.ToolSelector == m_nTool)
            {
                if (m_pSelectedGraphic is CAVOutPinGraphic)
                {
                    CAVOutPinGraphic pOutPinGraphic = m_pSelectedGraphic as CAVOutPinGraphic;

                    if (pOutPinGraphic.IsDraging())//如果是拖曳OutPin的狀況下
                    {
                        // The drag was released near another out-pin, so its connections are
                        // transferred there.
                        if (m_pNearestPinGraphic is CAVOutPinGraphic)
                        {
                            CAVOutPinGraphic OutPinGraphic = m_pNearestPinGraphic as CAVOutPinGraphic;

                            //Remove each connection from pOutPinGraphic,changed them to OutPinGraphic
                            foreach (var inPinGraphic in pOutPinGraphic.GetInPinGraphics)
                            {
                                inPinGraphic.SetOutPinGraphic(OutPinGraphic);
                            }

                            //Reset
                            m_pSelectedGraphic = OutPinGraphic;
                            m_pCanvas.ClearSelectedGraphics();
                            m_pCanvas.AddSelectedGraphic(OutPinGraphic);
                        }
                        else
                        {
                            //Remove each connection from pOutPinGraphic
                            foreach (var pin in pOutPinGraphic.GetInPinGraphics)
                            {
                                // The drag was released away from any out-pin, so all of this
                                // pin's connections are removed.
                                pin.SetOutPinGraphic(null);
                            }
                        }
                        // The dragging flag is cleared in both cases, so the next drag starts
                        // fresh.
                        pOutPinGraphic.SetDraging(false);//dragging
                    }
                    else if (m_pSelectedGraphic2 == null && m_pNearestPinGraphic != null
                        && m_pNearestPinGraphic is CAVInPinGraphic)// 建立方塊與方塊之間的連結
                    {
                        // m_pNearestPinGraphic is only set in MouseMove when nothing was selected
                        // and Ctrl was not held. So this link is made only for a plain drag that
                        // ended near a compatible in-pin.
                        CAVInPinGraphic pIP = m_pNearestPinGraphic as CAVInPinGraphic;
                        pIP.SetOutPinGraphic(pOutPinGraphic);
                    }
                }
                else if (m_pSelectedGraphic is CAVInPinGraphic)
                {
                    CAVInPinGraphic pInPinGraphic = m_pSelectedGraphic as CAVInPinGraphic;

                    // This is the mirror of the out-pin case: an in-pin released near an out-pin
                    // takes it as its source.
                    if (m_pSelectedGraphic2 == null && m_pNearestPinGraphic != null
                        && m_pNearestPinGraphic is CAVOutPinGraphic)
                    {
                        CAVOutPinGraphic pOP = m_pNearestPinGraphic as CAVOutPinGraphic;
                        pInPinGraphic.SetOutPinGraphic(pOP);
                    }
                }
            }
            else if (ToolTypes.ToolCreation == m_nTool)
            {
                if (m_pSelectedGraphic2 != null)
                {
                    // The selection is cleared before EndCreation runs on the new graphic.
                    m_pCanvas.ClearSelectedGraphics();
                    m_pSelectedGraphic2.EndCreation();
                }

                // StopUndoGroup(false) closes the undo grouping opened for this creation.
                m_pCanvas.GetUndoList().StopUndoGroup(false);
                
				AdjustButtonEnable();
                return;//Create not need to call ResetAllState, so return.
            }

            // Selector gestures end with a full reset, which discards the per-gesture pointers and
            // flags used above.
            ResetAllState(true, true, true);

            AdjustButtonEnable();
        }
    }
}
