/*
 * Menu button that opens the variable table at the variable behind the selected CFC element, and
 * supplies the resolution logic that the Find All References button reuses. CanGoToVariableTable
 * turns the selection into an expression and asks the view model whether it is a global or a local
 * variable. Enabled calls it and stores the results in the fields the click handler passes on.
 * Visible shows the button for any variable graphic, or any function block with instance naming,
 * even when that lookup would fail.
 */
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonGoToVariableTable : AppImpBarSubItemButton
    {
        #region Constructor

        internal ButtonGoToVariableTable(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            string progDir = IconPath.ProgrammingDir;
            this.Image = BitmapImageToBitmap(new BitmapImage(new Uri($"{progDir}PRG_GoToVariableTable.ico")));
            this.OnButtonClickEvt += () =>
            {
                vModel.GoToVariableTable(_localGlobalVar, _isGlobalVar);
            };
        }


        #endregion

        #region Attribute

        /// <summary>
        /// Set on each Enabled read; a click sends whatever the most recent read found.
        /// </summary>
        Variable _localGlobalVar;
        bool _isGlobalVar = true;
        #endregion

        public override bool Enabled
        {
            get
            {
                return CanGoToVariableTable(out _localGlobalVar, out _isGlobalVar);
            }
        }

        public override bool Visible
        {
            get
            {
                Dalssoft.DiagramNet.BaseElement baseElm = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (baseElm != null)
                {
                    var blElm = baseElm as CAVFBGraphic;
                    // Any variable graphic counts here, even one whose object is neither an input
                    // nor an output variable, while a function block needs instance naming
                    // enabled.
                    if (baseElm is CAVVariableGraphic ||
                        (blElm != null && blElm.Block != null && blElm.Block.IsEnableInstanceName))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_GoToVariableTable");

        #region Internal function

        /// <summary>
        /// 確認是否可以前往變數表
        /// </summary>
        internal bool CanGoToVariableTable(out Variable myVariable, out bool isGlobalVariable)
        {
            // Both outputs are reset first, so every return path, including the early exit on no
            // selection, leaves them defined.
            myVariable = null;
            isGlobalVariable = false;
            Dalssoft.DiagramNet.BaseElement baseElm = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
            if (baseElm == null)
                return false;

            // Stays empty if the selection yields no expression; the view model call below still
            // runs with it.
            string selectedVar = string.Empty;

            var graphicElm = baseElm as CAVVariableGraphic;
            if (graphicElm != null && graphicElm.GraphObject != null)
            {
                // Unlike the monitor-table button, a placeholder expression is not expanded to
                // instance.pin; the raw expression text is used.
                var inVar = graphicElm.GraphObject as SolsaVel.Programming.CFC.GraphicObject.InVariable;
                if (inVar != null)
                {
                    selectedVar = inVar.Expression;
                }
                else
                {
                    var outVar = graphicElm.GraphObject as SolsaVel.Programming.CFC.GraphicObject.OutVariable;
                    if (outVar != null)
                    {
                        selectedVar = outVar.Expression;
                    }
                }
            }
            else
            {
                // A function block contributes its instance name, so the instance itself is looked
                // up as a variable.
                var fbElm = baseElm as CAVFBGraphic;
                if (fbElm != null && fbElm.Block != null && fbElm.Block.IsEnableInstanceName)
                    selectedVar = fbElm.Block.InstanceName;
            }

            // The view model fills both out parameters, and its return value becomes Enabled.
            return vModel.IsExpressionGlobalOrLocalVar(selectedVar, out isGlobalVariable, out myVariable);
        }
        #endregion
    }
}
