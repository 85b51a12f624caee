using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.UI.Utility.Option;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// LadderCanvasVM, Ladder editor's canvas to provide the canvas for ladder objects.
    /// </summary>
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region Public Events

        /// <summary>
        /// Invoked when need to popup context menu
        /// </summary>
        public event Action<PlacementMode> OnPopupContextMenuEvent;
        /// <summary>
        /// Get when trace is needed
        /// </summary>
        public int PopupContextMenuEventCount
        {
            // Returns 0 instead of throwing when no handler is subscribed, since the event field
            // is null then.
            get { return OnPopupContextMenuEvent != null ? OnPopupContextMenuEvent.GetInvocationList().Length : 0; }
        }
        /// <summary>
        /// Invoked by external module to check address used or not.
        /// </summary>
        public event CheckAutoGenSymbolHandler OnCheckAutoGenSymbolEvent;

        /// <summary>
        /// Get when trace is needed
        /// </summary>
        public int CheckAutoGenSymbolEventCount
        {
            get { return OnCheckAutoGenSymbolEvent != null ? OnCheckAutoGenSymbolEvent.GetInvocationList().Length : 0; }
        }
        /// <summary>
        /// Invoked when need to get ungenerated symbols
        /// </summary>
        public event CheckUnGenSymbolsHandler OnCheckUnGenSymbolsEvent;

        /// <summary>
        /// Get when trace is needed
        /// </summary>
        public int CheckUnGenSymbolsEventCount
        {
            get { return OnCheckUnGenSymbolsEvent != null ? OnCheckUnGenSymbolsEvent.GetInvocationList().Length : 0; }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Option
        /// </summary>
        public ILdEditorOption Option { get; set; }

        /// <summary>
        /// VarNameChecker
        /// </summary>
        public VarNameChecker VarNameChecker { get; set; }

        /// <summary>
        /// KeyWordManager
        /// </summary>
        public KeyWordManager KeyWordManager { get; set; }

        #endregion

        #region Action

        /// <summary>
        /// Clears the operations context menu.
        /// </summary>
        public void OnClearContextMenu()
        {
            operationsContextMenu.Clear();
        }

        #endregion

        #region Area Selection

        private bool IsSelectingArea()
        {
            return isAreaDragInProgressValidation;
        }

        private bool IsSelectedArea()
        {
            return isAreaPreselection;
        }

        /// <summary>
        /// Resizes the area selection shape while dragging.
        /// </summary>
        /// <param name="p"></param>
        private void SelectingArea(System.Windows.Point p)
        {
            if (isAreaDragInProgress && isAreaDragInProgressValidation)
            {
                var item = ActiveAreaSelectionShape;
                // Width and height use absolute differences so dragging up or left still gives a
                // non-negative size, e.g. start (50,40) to (20,10) gives 30 by 30.
                item.Width = Math.Abs(p.X - startAreaPoint.X);
                item.Height = Math.Abs(p.Y - startAreaPoint.Y);
                // The origin is the smaller coordinate on each axis, so the shape always grows
                // from its top-left corner whatever the drag direction.
                item.X = startAreaPoint.X > p.X ? p.X : startAreaPoint.X;
                item.Y = startAreaPoint.Y > p.Y ? p.Y : startAreaPoint.Y;
            }
        }

        /// <summary>
        /// PrecheckStopAreaSelection
        /// </summary>
        /// <returns></returns>
        public bool PrecheckStopAreaSelection()
        {
            if (isAreaDragInProgress && isAreaDragInProgressValidation)
            {
                // Marked as preselected before stopping, so IsSelectedArea reports true even if
                // the canvas data later rejects the rectangle and the shape is hidden.
                isAreaPreselection = true;
                var item = ActiveAreaSelectionShape;
                // The end point is rebuilt from the shape's bottom-right corner, so
                // StopAreaSelection recomputes the same width and height it already holds.
                System.Windows.Point p = new System.Windows.Point(item.X + item.Width, item.Y + item.Height);
                StopAreaSelection(item.NetworkID, p);
            }
            // Returns true whether or not a drag was in progress, so callers cannot use the result
            // to tell if a selection was stopped.
            return true;
        }

        /// <summary>
        /// Finishes the area selection and refreshes the selected area.
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="p"></param>
        private void StopAreaSelection(long networkID, System.Windows.Point p)
        {
            // The drag flag is cleared first so SelectingArea ignores any further mouse moves
            // while the selection is being finalised.
            isAreaDragInProgress = false;
            var item = ActiveAreaSelectionShape;
            item.Width = p.X - item.X;
            item.Height = p.Y - item.Y;

            // The shape is shown before the refresh and hidden again only when the canvas data
            // reports no valid selection for this network.
            ShowActiveAreaSelection();
            if (!GraphicCanvasData.RefreshActiveAreaSelection(networkID, new System.Windows.Rect(item.X, item.Y,
                item.Width, item.Height)))
            {
                HideActiveAreaSelection();
            }
            // The validation flag is cleared last, after the canvas data has been refreshed, so
            // IsSelectingArea stays true until the selection is finished.
            isAreaDragInProgressValidation = false;
        }

        #endregion

        /// <summary>
        /// Initialize option on GraphDock.
        /// </summary>
        /// <param name="option"></param>
        public void InitialToolFeatures(ILdEditorOption option)
        {
            Option = option;
            // The edit rules are copied from the option at this point, so assigning Option later
            // does not update the rules on the canvas data.
            GraphicCanvasData.Rules = option.EditRules;
        }
    }
}
