/*
 * A base sub-menu item that keeps the editor view model passed at construction, reads its
 * Controller on each access to pController, and turns a resource URI into a drawing image through
 * ImageAndHotkeyConverter.
 */
using Obledex.GraphicEngine.CFC;
using Obledex.GraphicEngine.CFC.UIMenuItem;
using System.Drawing;
using PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class AppImpBarSubItemMenu : TBarSubItemMenu
    {
        protected CFCEditViewModel vModel;

        internal AppImpBarSubItemMenu(CFCEditViewModel cfcViewModel)
        {
            vModel = cfcViewModel;
        }

        protected Controller pController
        {
            get { return vModel.Controller; }
        }
        protected Image GetDrawingImageFromURI(string uri)
        {
            return ImageAndHotkeyConverter.GetDrawingImageFromURI(uri);
        }
    }
}
