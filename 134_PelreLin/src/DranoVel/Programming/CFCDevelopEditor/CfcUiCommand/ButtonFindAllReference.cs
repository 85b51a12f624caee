/*
 * Menu button that runs a cross-reference search for the variable behind the selected CFC element.
 * It borrows its logic from the Go To Variable Table button: Visible mirrors that button. Reading
 * Enabled asks that button to resolve the variable and its global flag into this class's fields,
 * which the click handler later passes on. A click therefore uses whatever the most recent Enabled
 * read stored.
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
    internal class ButtonFindAllReference : AppImpBarSubItemButton
    {
        #region Constructor
        internal ButtonFindAllReference(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            string progDir = IconPath.ProgrammingDir;
            this.Image = BitmapImageToBitmap(new BitmapImage(new Uri($"{progDir}PRG_CrossReference.ico")));
            this.OnButtonClickEvt += () =>
            {
                vModel.CrossReferenceExecute(_localGlobalVar, _isGlobalVar);
            };
        }


        #endregion

        #region Attribute
        /// <summary>
        /// Filled as a side effect of Enabled; before the first read the variable is null and the
        /// global flag is true.
        /// </summary>
        Variable _localGlobalVar;
        bool _isGlobalVar = true;
        #endregion


        public override bool Enabled
        {
            get
            {
                var btnGoToVarialbeTable = vModel.UiCommandManager.BtnGoToVariableTable as ButtonGoToVariableTable;
                // If the other button is missing, the call is short-circuited, so Enabled is false
                // and both fields keep their previous values.
                return btnGoToVarialbeTable != null && btnGoToVarialbeTable.CanGoToVariableTable(out _localGlobalVar, out _isGlobalVar);
            }
        }

        public override bool Visible
        {
            get
            {
                return vModel.UiCommandManager.BtnGoToVariableTable.Visible;
            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("PRG_FindReference");
    }
}
