/*
 * Menu button that sends the name of the selected CFC element to the variable table's monitor
 * table. SelectedText derives that name from the current selection each time it is read. Visible,
 * Enabled and the click handler each read it afresh, so they always follow whatever is selected at
 * that moment. The variable table view model is captured once in the constructor; while it is null
 * the button stays disabled and clicks do nothing.
 */
using System.Windows;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.VariableTable;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonAddVarToMonitorTable : AppImpBarSubItemButton
    {
        #region Member
        /// <summary>
        /// Resolved once in the constructor; stays null when the editor's variable table view is
        /// missing or carries another data context.
        /// </summary>
        private VariableTableViewModel _variableTableViewModel;
        #endregion

        #region private function

        /// <summary>
        /// 取得選取到的參數的名稱
        /// </summary>
        private string SelectedText
        {
            get
            {
                // Stays empty when the selection is neither a variable graphic holding an in/out
                // variable nor a function block with instance naming enabled, and an empty name
                // hides the button.
                string selectedText = string.Empty;

                Dalssoft.DiagramNet.BaseElement baseElm = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                var graphicElm = baseElm as CAVVariableGraphic;
                if (graphicElm != null && graphicElm.GraphObject != null)
                {
                    var inVar = graphicElm.GraphObject as SolsaVel.Programming.CFC.GraphicObject.InVariable;
                    if (inVar != null)
                    {
                        selectedText = inVar.Expression;
                        // A placeholder expression "..." wired to exactly one block pin is
                        // replaced by instance.pin. For example, an in-variable connected to pin
                        // IN of block instance T1 yields "T1.IN". With zero or several
                        // connections, a block without instance naming, or any other expression,
                        // the expression text is used unchanged.
                        if (inVar.ConnectionList.Count == 1)
                        {
                            var blockVar = inVar.ConnectionList[0] as SolsaVel.Programming.CFC.GraphicObject.BlockVariable;
                            var block = blockVar?.ParentBlock;
                            if (block != null && block.IsEnableInstanceName &&
                                inVar.Expression == "..."
                            )
                            {
                                selectedText = $"{block.InstanceName}.{blockVar.FormalParameter}";
                            }
                        }
                    }
                    else
                    {
                        // Output variables follow the same placeholder rule as input variables
                        // above.
                        var outVar = graphicElm.GraphObject as SolsaVel.Programming.CFC.GraphicObject.OutVariable;
                        if (outVar != null)
                        {
                            selectedText = outVar.Expression;
                            if (outVar.ConnectionList.Count == 1)
                            {
                                var blockVar = outVar.ConnectionList[0] as SolsaVel.Programming.CFC.GraphicObject.BlockVariable;
                                var block = blockVar?.ParentBlock;
                                if (block != null && block.IsEnableInstanceName &&
                                    outVar.Expression == "..."
                                )
                                {
                                    selectedText = $"{block.InstanceName}.{blockVar.FormalParameter}";
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A selected function block yields its bare instance name, and only when
                    // instance naming is enabled.
                    var fbElm = baseElm as CAVFBGraphic;
                    if (fbElm != null && fbElm.Block != null && fbElm.Block.IsEnableInstanceName)
                    {
                        selectedText = fbElm.Block.InstanceName;
                    }
                }

                return selectedText;
            }
        }
        #endregion

        #region Constructor
        internal ButtonAddVarToMonitorTable(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // Both casts use as, so a view or data context of another type leaves the field null
            // instead of throwing.
            _variableTableViewModel = (vModel?.VariableTableView as VariableTableView)?.DataContext as VariableTableViewModel;

            this.Image = GetDrawingImageFromURI(IconPath.GetCommissionPath("Monitor/CMS_MonitorTable"));


            this.OnButtonClickEvt += () =>
            {
                // The null-conditional skips the call when no view model was found.
                _variableTableViewModel?.TryAddVarToMonitorTable(SelectedText);
            };
        }
        #endregion

        #region Property

        /// <summary>
        /// False when no view model exists; otherwise the view model decides whether this name can
        /// be added.
        /// </summary>
        public override bool Enabled => _variableTableViewModel?.CanAddVarToMonitorTable(SelectedText) ?? false;

        public override bool Visible => !string.IsNullOrEmpty(SelectedText);

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_AddWatchToMonitorTable");
            }
        }


        #endregion

        #region Public function

        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion
    }
}
