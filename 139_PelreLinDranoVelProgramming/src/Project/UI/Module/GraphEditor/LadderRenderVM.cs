using PelreLin.DranoVel.Framework;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.UI.Controls;
using PelreLin.DranoVel.Programming.Utility.UI.CommonControl;
using PelreLin.DranoVel.UIComponent.ViewModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Print preview entry point for ladder rendering.
    /// </summary>
    public class LadderRenderVM
    {
        #region Print Render

        /// <summary>
        /// Receives the canvas data to preview; the body does nothing with it.
        /// </summary>
        public void OnPrintPreview(GraphicProgCanvasData graphicCanvasData)
        {
        }
        #endregion
    }
}
