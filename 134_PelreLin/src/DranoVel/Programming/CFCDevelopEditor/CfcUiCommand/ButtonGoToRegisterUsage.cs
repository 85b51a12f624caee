/*
 * Menu button that jumps to the register usage of the variable in a selected in/out variable
 * graphic. Reading Enabled resolves the variable name, looks up its address and stores it in
 * _varAddress. The click handler then passes that field to the view model, so a click uses the
 * address found by the most recent Enabled read. Visibility follows the Go To Variable Table
 * button.
 */
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.GraphicObject;
using PelreLin.DranoVel.Programming.UI.Utility.Resource;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonGoToRegisterUsage : AppImpBarSubItemButton
    {
        #region Constructor

        internal ButtonGoToRegisterUsage(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            string progDir = IconPath.ProgrammingDir;
            this.Image = BitmapImageToBitmap(new BitmapImage(new Uri($"{progDir}PRG_GoToVariableTable.ico")));
            this.OnButtonClickEvt += () =>
            {
                vModel.GoToRegisterUsageExecute(_varAddress);
            };
        }


        #endregion

        #region Attribute
        /// <summary>
        /// Overwritten through the out parameter of the lookup in Enabled on every read that gets
        /// that far.
        /// </summary>
        string _varAddress = string.Empty;
        #endregion

        public override bool Enabled
        {
            get
            {
                string myVarName = string.Empty;
                Dalssoft.DiagramNet.BaseElement baseElm = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                CAVVariableGraphic graphicElm = baseElm as CAVVariableGraphic;
                if (graphicElm != null && graphicElm.GraphObject != null)
                {
                    var inVar = graphicElm.GraphObject as SolsaVel.Programming.CFC.GraphicObject.InVariable;
                    if (inVar != null)
                    {
                        myVarName = inVar.Expression;

                        // An input variable wired to any label pin disables the button; the cast
                        // expects each connection to be a block variable.
                        if (inVar.ConnectionList.Count > 0)
                        {
                            foreach (SolsaVel.Programming.CFC.GraphicObject.IPinBase onePin in inVar.ConnectionList)
                            {
                                if ((onePin as SolsaVel.Programming.CFC.GraphicObject.BlockVariable).IsLabelPin)
                                    return false;
                            }
                        }
                    }
                    else
                    {
                        var outVar = graphicElm.GraphObject as SolsaVel.Programming.CFC.GraphicObject.OutVariable;
                        if (outVar != null)
                        {
                            myVarName = outVar.Expression;
                        }
                    }
                }

                // Empty names, and names the view model treats as a default variable string, stop
                // here before any address lookup. A selected function block always stops here,
                // because it leaves the name empty.
                if (string.IsNullOrEmpty(myVarName) || vModel.IsDefaultVariableString(myVarName))
                    return false;


                // The name is looked up within the FB instance when one is set, otherwise within
                // the POU. For example, instance "Motor1" and variable "Start" are looked up as
                // the pair (Motor1, Start).
                string blockName = vModel.FbInstance != null ? vModel.FbInstance.Name : vModel.Pou.Name;
                return vModel.VarAddressManager.TryGetRegisterUsageAddress(blockName, myVarName, out _varAddress);
            }
        }

        public override bool Visible
        {
            get
            {
                return vModel.UiCommandManager.BtnGoToVariableTable.Visible;
            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_GoToRegisterUsage");
    }
}
