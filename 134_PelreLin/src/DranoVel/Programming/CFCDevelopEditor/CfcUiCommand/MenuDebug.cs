/*
 * Builds the Debug submenu of the CFC editor from eight button items that share the menu's view
 * model. The constructor creates the items and adds them in one list, which fixes their order in
 * the menu, and also keeps each item in a read-only property. The submenu's Visible lets it appear
 * only for a selected function-block graphic on an online device outside online editing. Each
 * child item's Enabled and Visible add their own state checks.
 */
using Obledex.GraphicEngine.CFC.UIMenuItem;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class MenuDebug : AppImpBarSubItemMenu
    {
        internal MenuDebug(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // Every button receives the same vModel, so all items read one shared device and POU
            // state.
            BtnStartDebugMode = new ButtonStartDebugMode(vModel);
            BtnSetOrResetBreakPoint = new ButtonSetOrResetBreakPoint(vModel);
            BtnClearAllBreakPoint = new ButtonClearAllBreakpoint(vModel);
            BtnNextBreakpoint = new ButtonNextBreakpoint(vModel);
            BtnStepOver = new ButtonStepOver(vModel);
            BtnTraceInto = new ButtonTraceInto(vModel);
            BtnContinueRun = new ButtonContinueRun(vModel);
            BtnStopContinueRun = new ButtonStopContinueRun(vModel);
            // The list order is the display order: the debug-mode toggle first, then the
            // breakpoint actions, stepping, and the continue-run pair.
            this.AddMenuItemRange(new List<IMenuItem>() {
                BtnStartDebugMode ,
                BtnSetOrResetBreakPoint,
                BtnClearAllBreakPoint,
                BtnNextBreakpoint,
                BtnStepOver,
                BtnTraceInto,
                BtnContinueRun,
                BtnStopContinueRun
            });
        }
        public override string Caption
        {
            get
            {
                return UIFramework.UIFrameworkManager.LanguageManager.GetString("PRG_DEBUG");
            }
        }
        public override bool Visible
        {
            get
            {
                // GraphicControl is null-conditional, so a missing control yields a null selection
                // and the hidden branch below.
                var selectedElement = vModel.CfcContainer.GraphicControl?.Designer.SelectedElement;
                // The submenu appears only for a selected function-block graphic on an online
                // device outside online editing. Without a DeviceInfoObject the submenu is hidden.
                if (selectedElement == null ||
                    !(selectedElement is Obledex.GraphicEngine.CFC.UiComponent.CAVFBGraphic) ||
                    vModel.DeviceInfoObject == null ||
                    !vModel.DeviceInfoObject.IsOnline ||
                    vModel.DeviceInfoObject.IsOnlineEditMode)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Getter-only properties assigned once in the constructor, giving other code direct access
        /// to individual items after construction.
        /// </summary>
        internal IMenuItem BtnStartDebugMode { get; }
        internal IMenuItem BtnSetOrResetBreakPoint { get; }
        internal IMenuItem BtnClearAllBreakPoint { get; }
        internal IMenuItem BtnNextBreakpoint { get; }
        internal IMenuItem BtnStepOver { get; }
        internal IMenuItem BtnTraceInto { get; }
        internal IMenuItem BtnContinueRun { get; }
        internal IMenuItem BtnStopContinueRun { get; }
    }
}
