/*
 * Lets a split button on the ladder editor's toolbar be dragged as a programming command. A
 * left-button move outside the main-button area starts a WPF drag-drop that carries the button
 * item, and LadderEditorVM shows the allowed insertion arrows for as long as the drag lasts.
 * OnLoaded hands off to the shared loaded handler and refreshes the inline ST overstrike mode.
 * OnUnloaded detaches the three preview mouse handlers. The IsDraggingAlready flag, which each
 * mouse-down resets, stops a move during an active drag from starting a second one.
 */
using DevExpress.Utils.Extensions;
using DevExpress.Xpf.Bars;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    partial class CustomBarSplitButtonItemLinkControl : BarSplitButtonItemLinkControl
    {
        UIElement editorUI = null;
        /// <summary>
        /// Set before DoDragDrop, which blocks until the drop or cancel, so MouseMove events raised
        /// during the drag return early. It is cleared again once the drag returns or is skipped.
        /// </summary>
        private bool IsDraggingAlready = false;

        public CustomBarSplitButtonItemLinkControl(BarSplitButtonItemLink link) : base(link)
        {
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            this.CustomBarButtonItemLinkControl_Loaded(sender, e);

            (DataContext as LadderEditorVM)?.UpdateInlineStOverstrikeMode();
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            base.OnUnloaded(sender, e);

            // Detaching here pairs with whatever subscribed these handlers at load; removing a
            // handler that was never added has no effect.
            this.PreviewMouseLeftButtonDown -= this.MouseDown_EventHandler;
            this.PreviewMouseLeftButtonUp -= this.MouseUp_EventHandler;
            this.PreviewMouseMove -= this.MouseMove_EventHandler;
        }

        private void MouseDown_EventHandler(object sender, MouseButtonEventArgs e)
        {
            this.IsDraggingAlready = false;
        }

        private void MouseUp_EventHandler(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// True when the pointer lies above the origin of the element used for GetPosition by less
        /// than one control height. Example: with ActualHeight 30, Y = -12 gives true, while Y =
        /// -40 or Y = 5 gives false.
        /// </summary>
        private bool IsToolMainButton(CustomBarSplitButtonItemLinkControl splitBtnCtrl, Point clickPos)
        {
            if (System.Math.Sign(clickPos.Y) < 0 && Math.Abs(clickPos.Y) < splitBtnCtrl.ActualHeight)
                return true;

            return false;
        }

        private void MouseMove_EventHandler(object sender, MouseEventArgs e)
        {
            if (IsDraggingAlready)
                return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var tmpBtn = sender as CustomBarSplitButtonItemLinkControl;

                var clickPos = e.GetPosition(this.editorUI);

                if (false == IsToolMainButton(tmpBtn, clickPos))
                {
                    IsDraggingAlready = true;

                    string srcName = "";
                    BarButtonItem tmpBarBtn = null;

                    BarSplitButtonItem tmpBarSplitBtn = (sender as CustomBarSplitButtonItemLinkControl).ButtonItem as BarSplitButtonItem; ;

                    // No drag starts while the split button's drop-down is open; the move is only
                    // marked handled.
                    if (false == (sender as CustomBarSplitButtonItemLinkControl).IsPopupOpen)
                    {
                        // The button's Content text is the key the view model uses to look up both
                        // the insert direction and the command type.
                        srcName = tmpBarSplitBtn.Content.ToString();
                        tmpBarBtn = tmpBarSplitBtn;

                        var tmpVM = this.DataContext as LadderEditorVM;

                        var tmpInsertDir = tmpVM.GetInsertDirection(srcName);
                        var tmpCmdType = tmpVM.GetDraggingCommandType(srcName);

                        // Only compare-left and series insertions pass the direction to
                        // ShowAllowedDraggingArrow; every other direction calls the overload
                        // without it.
                        if (tmpInsertDir == INSERT_DIRECTION.INSERT_COMPARE_LEFT || tmpInsertDir == INSERT_DIRECTION.INSERT_SERIES)
                            tmpVM.ShowAllowedDraggingArrow(tmpCmdType, tmpInsertDir);
                        else
                            tmpVM.ShowAllowedDraggingArrow(tmpCmdType);

                        // Drop targets read the button item under the "ProgrammingCommand" format,
                        // and Copy is the only effect offered.
                        DataObject dragData = new DataObject("ProgrammingCommand", tmpBarBtn);
                        DragDrop.DoDragDrop(tmpBarBtn, dragData, DragDropEffects.Copy);

                        e.Handled = true;

                        // Runs after DoDragDrop returns, that is after the drop or cancel, so the
                        // arrows stay visible for the whole drag.
                        tmpVM.HideAllDraggingArrow(true);
                    }
                    else
                    {
                        this.IsDraggingAlready = false;
                        e.Handled = true;
                    }

                    this.IsDraggingAlready = false;
                    return;
                }

                // The pointer is inside the main-button area, so no drag starts and the event is
                // left unhandled for normal button behaviour.
                this.IsDraggingAlready = false;
                e.Handled = false;
            }

        }
    }
}
