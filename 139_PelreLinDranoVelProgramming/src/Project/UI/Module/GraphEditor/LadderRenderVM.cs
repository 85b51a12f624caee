/*
 * Holds a print-preview handler for ladder canvas data; its body is empty, so calling it has no
 * effect.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Model;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class LadderRenderVM
    {
        #region Print Render

        public void OnPrintPreview(GraphicProgCanvasData graphicCanvasData)
        {
        }
        #endregion
    }
}
