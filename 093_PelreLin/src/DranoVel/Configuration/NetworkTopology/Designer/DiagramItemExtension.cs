using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    internal static class DiagramItemExtension
    {
        /// <summary>
        /// A device container whose device carries a controller module (CPU).
        /// </summary>
        public static bool IsCPUContainer(this DiagramContainer container)
        {
            return container.DataContext is NetworkNodeInfo node && node.ControllerModule != null;
        }

        /// <summary>
        /// Sets the font size given in the unit, converted to device-independent pixels (1/96 inch).
        /// </summary>
        public static void SetFontSize(this DiagramItem item, double size, System.Drawing.GraphicsUnit unit)
        {
            switch (unit)
            {
                case System.Drawing.GraphicsUnit.Point: size = size * 96.0 / 72.0; break;
                case System.Drawing.GraphicsUnit.Inch: size *= 96.0; break;
                case System.Drawing.GraphicsUnit.Millimeter: size = size * 96.0 / 25.4; break;
                case System.Drawing.GraphicsUnit.Document: size = size * 96.0 / 300.0; break;
            }
            item.FontSize = size;
        }
    }
}
