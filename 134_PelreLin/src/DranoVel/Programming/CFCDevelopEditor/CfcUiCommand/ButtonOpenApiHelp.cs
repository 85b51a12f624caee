/*
 * A button bound to F1 that opens help for the type of the selected function block. It is shown
 * only when the selection is a CAVFBGraphic whose block has no instance name, and clicking it
 * passes that block's TypeName to the view model's InvokeHelp.
 */
using Obledex.GraphicEngine.CFC.UiComponent;
using PelreLin.DranoVel.UIFramework;
using System.Windows.Forms;

// ReSharper disable once CheckNamespace
namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class ButtonOpenApiHelp : AppImpBarSubItemButton
    {
        internal ButtonOpenApiHelp(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            ShortCutKey = Keys.F1;
            Image = GetDrawingImageFromURI("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_InstructionMamual.ico");

            OnButtonClickEvt += (() =>
            {
                var currObj = vModel.CfcContainer.GraphicControl.Designer.SelectedElement;
                if (currObj != null)
                {
                    var blockItem = currObj as CAVFBGraphic;
                    if (blockItem != null)
                    {
                        // Block?.TypeName passes null to InvokeHelp when the block is missing.
                        vModel.InvokeHelp(blockItem.Block?.TypeName);
                    }
                }
            });
        }

        public override bool Visible
        {
            get
            {
                // A null anywhere in the chain, or a selection that is not a CAVFBGraphic, hides
                // the item.
                var currObj = vModel?.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
                if (currObj != null)
                {
                    var blockItem = currObj as CAVFBGraphic;
                    if (blockItem != null)
                    {
                        // A block with a non-empty InstanceName hides the item; a null or empty
                        // one shows it.
                        if (!string.IsNullOrEmpty(blockItem.Block.InstanceName))
                    {
                        return false;
                    }

                        return true;
                    }
                }

                return false;
            }
        }

        public override string Caption => UIFrameworkManager.LanguageManager.GetString("BOP_InstructionMamual");
    }
}
