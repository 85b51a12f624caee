/*
 * Implements the edit commands of a CFC canvas kernel: debug mode, select all, undo/redo,
 * clipboard copy/paste/cut/delete, auto-arrange, and find, replace and search over box graphics.
 * Most public commands return early when IsInstanceForm() is true, and most reset editor state
 * before changing the canvas selection. Copy writes the selected objects as XML text to the
 * clipboard under CFC_FORMAT, and Paste reads it back and places it at the mouse cursor in canvas
 * coordinates. FindNextGraphic moves the selection to the next matching box, and
 * ReplaceSelectedText and SearchGraphics call it in a loop, using the text of whichever edit box
 * (DevNameEdit or cxMemo1) it has made visible.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.Observer;
using PelreLin.DranoVel.Programming.CFCEditor.Views;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels
{
    partial class CFCKernel : IObserver
    {
        #region api


        private void EnableDebugMode(bool enabled)
        {
            // Nothing happens when no canvas is attached or the requested mode is already active,
            // so repeated calls are harmless.
            if (m_pCanvas == null || enabled == m_pCanvas.IsDebugMode)
            {
                return;
            }
            m_pCanvas.IsDebugMode = enabled;
            // Leaving debug mode also removes every debug graphic from the canvas; entering it
            // adds none here.
            if (!enabled)
            {
                m_pCanvas.RemoveAllDebugGraphics();
            }
        }


        #endregion




        public void SelectAll()
        {
            if (IsInstanceForm())
            {
                return;
            }
            ResetAllState(true, true, true);
            m_pCanvas.ClearSelectedGraphics();
            List<CAVGraphic> pAllGraphic = null;
            int index = 0;
            // GetNextGraphicIter fills the list on its first call and advances index by ref, so
            // each pass adds one graphic until it returns false.
            while (m_pCanvas.GetNextGraphicIter(ref pAllGraphic, ref index))
            {
                m_pCanvas.AddSelectedGraphic(pAllGraphic[index]);
            }

        }

        private void UpdateCurrentVariableStatus(CAVGraphic pGraphic, Pou tpou)
        {

            
        }

        private void CheckAllPinPinMatch(CAVCanvas pCanvas, Pou pPou)
        {

        }

        private void CheckVarGlobalOrLocalOrDefault(CAVCanvas pCanvas, Pou pPou)
        {

        }

        private void UpdateTitles(CAVCanvas pCanvas, string oldTitle, string newTitle, bool isArray)
        {
            // An empty old title means there is nothing to rename; otherwise FB titles are updated
            // first, then variable titles.
            if (oldTitle == "")
            {
                return;
            }
            UpdateFBTitles(pCanvas, oldTitle, newTitle);
            UpdateVariableTitles(pCanvas, oldTitle, newTitle);
        }


        public void Undo()
        {
            if (m_pCanvas.GetUndoList().UndoSize() != 0)
            {
                // Before replaying, a selected graphic whose frame origin X is below -10 is put
                // back at (0,0).
                if (m_pSelectedGraphic != null)
                {
                    if (m_pSelectedGraphic.GetFrameOrigin().X < -10)
                    {
                        m_pSelectedGraphic.SetFrameOrigin(0, 0);
                    }
                }
                ResetAllState(false, true, true);
                // The selection is cleared before the undo list replays, and FB status and
                // workspace bounds are refreshed afterwards; Redo follows the same order.
                m_pCanvas.ClearSelectedGraphics();
                m_pCanvas.GetUndoList().Undo();
                UpdateSelectedFBStatus();
                AdjustWorkspace();
                
            }
        }

        public void Redo()
        {
            if (m_pCanvas.GetUndoList().RedoSize() != 0)
            {
                ResetAllState(false, true, true);
                m_pCanvas.ClearSelectedGraphics();
                m_pCanvas.GetUndoList().Redo();
                UpdateSelectedFBStatus();
                AdjustWorkspace();
            }
        }

        public bool CanCopy()
        {
            if (IsInstanceForm())
            {
                return false;
            }
            // Uses the same conditions as the guards at the top of Copy, so the command is enabled
            // exactly when Copy can act.
            if (m_pCanvas.GetSelectedGraphics().Count == 0)
            {
                return false;
            }
            return true;
        }

        public void Copy()
        {
            if (IsInstanceForm())
            {
                return;
            }
            if (m_pCanvas.GetSelectedGraphics().Count == 0)
            {
                return;
            }

            ResetAllState(true, true, true);
            // Only the first selected graphic is checked: if it is a pin or monitoring graphic,
            // nothing is copied, even when other graphics are selected too.
            if (m_pCanvas.GetSelectedGraphics().First() is CAVPinGraphic)
            {
                return;
            }
            if (m_pCanvas.GetSelectedGraphics().First() is CAVMonitoringGraphic)
            {
                //copy unsupported
                return;
            }

            //Save Selected Graphic
            List<IFBDObject> pSelected = new List<IFBDObject>();
            foreach (CAVGraphic iter in m_pCanvas.GetSelectedGraphics())
            {
                // Only input variables, output variables, FBs and comments are written; any other
                // selected graphic is silently left out of the clipboard.
                if (iter is CAVInVarGraphic ||
                    iter is CAVOutVarGraphic ||
                    iter is CAVFBGraphic ||
                    iter is CAVCommentGraphic)
                {
                    pSelected.Add(iter.GraphObject);
                }
            }

            // Every object appends its XML under a single CFC root element, which Paste later
            // hands to the canvas as xd.Root.
            XElement clipboardNode = new XElement(PLCopenXMLTag.CFC);

            foreach (IFBDObject iter in pSelected)
            {
                iter.AppendXml(clipboardNode);
            }
            System.Windows.Clipboard.SetData(CFC_FORMAT, clipboardNode.ToString());
        }

        public bool CanPaste()
        {
            // Does not look at the clipboard, so Paste can be enabled even when it has no CFC data
            // to insert.
            if (IsInstanceForm())
            {
                return false;
            }
            return true;
        }

        public void Paste()
        {
            if (IsInstanceForm())
            {
                return;
            }
            ResetAllState(true, true, true);

            //Paste Graphic from Clipboard
            if (System.Windows.Clipboard.GetData(CFC_FORMAT) != null)
            {
                XDocument xd = XDocument.Parse(System.Windows.Forms.Clipboard.GetData(CFC_FORMAT).ToString());


                POINT ptCursorPoint;
                // The paste anchor is the mouse position, converted from screen to the canvas
                // window's client area and then to canvas coordinates.
                ptCursorPoint.x = Cursor.Position.X;
                ptCursorPoint.y = Cursor.Position.Y;
                GraphicRenderingEngine.ScreenToClient(canvasForm.Handle, ref ptCursorPoint);
                System.Drawing.Point pt = new System.Drawing.Point(ptCursorPoint.x, ptCursorPoint.y);
                ViewToCanvasPoint(ref pt);
                m_pCanvas.Paste(xd.Root, pt);

                UpdateSelectedFBStatus();
                AdjustWorkspace();

            }
        }

        public void Cut()
        {
            // Delete still runs when Copy stores nothing (for example, when the first selected
            // graphic is a pin), so the selection is removed either way.
            Copy();
            Delete();
        }

        public bool CanCut()
        {
            if (IsInstanceForm())
            {
                return false;
            }
            if (m_pCanvas.GetSelectedGraphics().Count == 0)
            {
                return false;
            }
            return true;
        }

        public bool CanDelete()
        {
            if (IsInstanceForm())
            {
                return false;
            }
            if (m_pCanvas.GetSelectedGraphics().Count == 0)
            {
                return false;
            }
            return true;
        }

        public void Delete()
        {
            if (IsInstanceForm())
            {
                return;
            }
            if (m_pCanvas.GetSelectedGraphics().Count == 0)
            {
                return;
            }
            ResetAllState(true, true, true);

            //Save Undo
            m_pCanvas.GetUndoList().StartUndoGroup();

            //Delete
            foreach (CAVGraphic iter in new List<CAVGraphic>(m_pCanvas.GetSelectedGraphics()))
            {
                // Variables, FBs and free comments are removed from the worksheet's lists. Object
                // comments are detached from their owning graphic only when it exists. Other
                // graphic types are left in place.
                if (iter is CAVInVarGraphic)
                {
                    m_pCanvas.CfcWorkSheet.CfcVariableList.Remove(iter.GraphObject);
                }
                else if (iter is CAVOutVarGraphic)
                {
                    m_pCanvas.CfcWorkSheet.CfcVariableList.Remove(iter.GraphObject);
                }
                else if (iter is CAVFBGraphic)
                {
                    m_pCanvas.CfcWorkSheet.CfcBlockList.Remove(iter.GraphObject as Block);
                }
                else if (iter is CAVFreeCommentGraphic)
                {
                    m_pCanvas.CfcWorkSheet.CfcCommentList.Remove(iter.GraphObject as Comment);
                }
                else if (iter is CAVObjectCommentGraphic)
                {
                    var superParent = iter.GetSuperGraphic();
                    var comment = iter.GraphObject as Comment;
                    if (superParent != null)
                    {
                        superParent.RemoveComment(comment);
                    }
                }
            }
            m_pCanvas.GetUndoList().StopUndoGroup(false);

            AdjustWorkspace();
        }

        public void AutoArrange()
        {
            if (IsInstanceForm())
            {
                return;
            }

            // The canvas does the layout; AdjustWorkspace then updates the workspace to the new
            // positions.
            m_pCanvas.ArrangeGraphics();

            AdjustWorkspace();
        }
      

        private void SelectLinkedFB()
        {
            var selectedGraphics = m_pCanvas.GetSelectedGraphics();
            if (selectedGraphics != null)
            {
                // Each selected graphic passes its links on to SelectLinkedGraphic.
                foreach (CAVGraphic iter in selectedGraphics)
                {
                    SelectLinkedGraphic(iter);
                }
            }
        }

        /// <summary>
        /// Bits of type: 1 matches case-sensitively, 2 allows partial matches (otherwise the title
        /// must have the same length as the search text), 8 allows comment boxes to match text, and
        /// 4 (FIND_DOWN) accepts only boxes that come before the start point.
        /// </summary>
        private bool FindNextGraphic(string str = "", uint type = 0)
        {
            ResetAllState(true, false, true);

            const uint FIND_DOWN = 4;

            //Get Start point
            int nBeginY = 0;
            int nBeginX = 0;
            // Without a selection the start is (0,0), or the fixed large coordinate when bit 4 is
            // set, so every box lies before it; a selection overrides both with its first
            // graphic's canvas origin.
            if ((type & FIND_DOWN) != 0)
            {
                nBeginX = 159984;
                nBeginY = 159984;
            }
            if (m_pCanvas.GetSelectedGraphics().Count != 0)
            {
                PointF pt = new PointF(0f, 0f);
                m_pCanvas.GetSelectedGraphics().First().GraphicToCanvasPoint(ref pt);
                nBeginX = (int)pt.X;
                nBeginY = (int)pt.Y;
            }

            //Find Nearest FB
            CAVBoxGraphic pNearest = null;
            int nMinLength = 99999999;
            bool bSelectedFound = false;
            int nIndex = 0;
            List<CAVGraphic> pAllBoxGraphic = null;
            m_pCanvas.GetAllBoxGraphics(ref pAllBoxGraphic);
            // stop finding
            if (pAllBoxGraphic.Count == 0)
            { 
                return false;
            }
            foreach (var iter in pAllBoxGraphic)
            {
                // The selected box itself is skipped, but it is noted so that a later box at
                // exactly the same position can be picked next.
                if (m_pCanvas.GetSelectedGraphics().Count != 0 && iter == m_pCanvas.GetSelectedGraphics().First())
                {
                    bSelectedFound = true;
                }
                else
                {
                    if (iter is CAVBoxGraphic)
                    {
                        CAVBoxGraphic pBox = (CAVBoxGraphic)iter;
                        string title = pBox.Title;
                        if (iter is CAVFBGraphic)
                        {
                            CAVFBGraphic pFBGraph = (CAVFBGraphic)iter;
                            // Text searches match an FB by its instance name, so an FB whose
                            // instance name is disabled is skipped; an empty search accepts every
                            // box, comments included.
                            if (pFBGraph.IsEnableInstanceName)
                            {
                                title = pFBGraph.InstanceName;
                            }
                            else if (str != "")
                            {
                                continue;
                            }
                        }

                        bool bEqual = true;
                        int nFindPosition = 0;
                        if (str != "")
                        {
                            if ((type & 1) != 0)
                            {
                                nFindPosition = title.IndexOf(str, StringComparison.Ordinal);
                                bEqual = nFindPosition >= 0;
                            }
                            else
                            {
                                // The case-insensitive branch upper-cases both strings, so "motor"
                                // matches "MOTOR"; nFindPosition is where the match starts in the
                                // title.
                                nFindPosition = title.ToUpper().IndexOf(str.ToUpper(), StringComparison.Ordinal);
                                bEqual = nFindPosition >= 0;
                            }
                            if (bEqual && ((type & 2) == 0) && title.Length != str.Length)
                            {
                                bEqual = false;
                            }
                            if (bEqual && ((type & 8) == 0) && (pBox is CAVCommentGraphic))
                            {
                                bEqual = false;
                            }
                        }
                        if (bEqual)
                        {
                            PointF pt = new PointF(0f, 0f);
                            iter.GraphicToCanvasPoint(ref pt);
                            // The distance key puts rows first: for a box 32 units below and 160
                            // units left of the start, it is 32/16*10000 - 160/16 = 20000 - 10 =
                            // 19990, so a lower row always outranks any horizontal offset on the
                            // same row.
                            int nLength = (int)((pt.Y - nBeginY) / 16f * 10000f + (pt.X - nBeginX) / 16f);
                            // A zero key after the selected box has been passed means a box
                            // stacked on the same spot, and it is chosen at once so that repeated
                            // searches step through stacked boxes.
                            if (nLength == 0 && bSelectedFound)
                            {
                                pNearest = pBox;
                                break;
                            }
                            // Keeps the box with the smallest key magnitude that lies on the
                            // chosen side of the start: positive keys (after it) normally,
                            // negative keys (before it) with bit 4.
                            if (Math.Abs(nLength) < Math.Abs(nMinLength))
                            {
                                if ((type & FIND_DOWN) != 0)
                                {
                                    if (nLength < 0)
                                    {
                                        pNearest = pBox;
                                        nMinLength = nLength;
                                        nIndex = nFindPosition;
                                    }
                                }
                                else
                                {
                                    if (nLength > 0)
                                    {
                                        pNearest = pBox;
                                        nMinLength = nLength;
                                        nIndex = nFindPosition;
                                    }
                                }
                            }
                        }

                    }
                }
            }

            if (pNearest != null)
            {
                // The match becomes the only selected graphic, and its edit box opens with the
                // matched text selected for replacement.
                m_pCanvas.ClearSelectedGraphics();
                m_pCanvas.AddSelectedGraphic(pNearest);
                if (str != "")
                {
                    // nIndex is the match position, so the edit box selection starts at the
                    // matched text within the title.
                    BoxGraphicShowEditBox(pNearest, nIndex, str.Length);
                }
                return true;
            }
            else
            {
                // With an empty search and nothing found past the start, the selection is cleared
                // and, unless this search already started from the origin, it repeats from the
                // origin, wrapping to the first box; this call still reports false.
                if (str == "")
                {
                    bool bWrap = m_pCanvas.GetSelectedGraphics().Count != 0 || (type & FIND_DOWN) != 0;
                    m_pCanvas.ClearSelectedGraphics();
                    if (bWrap)
                    {
                        FindNextGraphic();
                    }
                    return false;
                }
            }
            return false;
        }

        private CAVGraphic GetCreationAVGraphic()
        {
            CAVGraphic pGraphic;
            // Always returns a new pen graphic built from the same fixed arguments.
            pGraphic = new CAVPenGraphic(0.0f, 0.0f, 1.0f, 1.0f);

            return pGraphic;
        }

        private void ReplaceSelectedText(string target, string str, bool all, uint type)
        {
            // In replace-all mode the selection is cleared so the following searches start from
            // the beginning of the sheet, and the whole run shares one undo group.
            if (all)
            {
                m_pCanvas.ClearSelectedGraphics();
            }
            m_pCanvas.GetUndoList().StartUndoGroup();



            do
            {
                // The replacement is spliced over the visible edit box's current selection: in
                // "MotorA" with start 5 and length 1, "B" gives "MotorB".
                if (DevNameEdit.Visible)
                {
                    var mSelTabControl = DevNameEdit;
                    mSelTabControl.Text = mSelTabControl.Text.Substring(0, mSelTabControl.SelectionStart) + str + mSelTabControl.Text.Substring(mSelTabControl.SelectionStart + mSelTabControl.SelectionLength);

                }
                else if (cxMemo1.Visible)
                {
                    var mSelTabControl = cxMemo1;
                    mSelTabControl.Text = mSelTabControl.Text.Substring(0, mSelTabControl.SelectionStart) + str + mSelTabControl.Text.Substring(mSelTabControl.SelectionStart + mSelTabControl.SelectionLength);

                }

            }
            while (FindNextGraphic(target, type) && all);
            m_pCanvas.GetUndoList().StopUndoGroup(false);
        }

        private List<SearchCFCItem> SearchGraphics(string str, uint type)
        {
            List<SearchCFCItem> resList = new List<SearchCFCItem>();
            // Clearing the selection makes the first search start from the origin; the loop ends
            // as soon as FindNextGraphic finds no further match.
            m_pCanvas.ClearSelectedGraphics();
            while (FindNextGraphic(str, type))
            {
                // The text recorded for each match is the contents of whichever edit box the
                // search made visible for the matched box.
                if (DevNameEdit.Visible)
                {
                    var mSelTabControl = DevNameEdit;
                    if (m_pCanvas.GetSelectedGraphics().First() is CAVBoxGraphic)
                    {
                        CAVBoxGraphic pBox = (CAVBoxGraphic)m_pCanvas.GetSelectedGraphics().First();
                        resList.Add(new SearchCFCItem(mSelTabControl.Text, pBox));
                    }
                }
                else if (cxMemo1.Visible)
                {
                    var mSelTabControl = cxMemo1;
                    if (m_pCanvas.GetSelectedGraphics().First() is CAVBoxGraphic)
                    {
                        CAVBoxGraphic pBox = (CAVBoxGraphic)m_pCanvas.GetSelectedGraphics().First();
                        resList.Add(new SearchCFCItem(mSelTabControl.Text, pBox));
                    }
                }

            }
            return resList;
        }

        private void FocusGraphic(CAVGraphic pGraphic)
        {
            // Graphics not attached to a canvas are ignored. Otherwise the graphic becomes the
            // only selection and its observers receive CAVG_HASCHANGED.
            if (pGraphic.GetCanvas() != null)
            {
                pGraphic.GetCanvas().ClearSelectedGraphics();
                pGraphic.GetCanvas().AddSelectedGraphic(pGraphic);
                pGraphic.subjectDidChanged(Observer.EventType.CAVG_HASCHANGED);
            }
        }
    }
}
