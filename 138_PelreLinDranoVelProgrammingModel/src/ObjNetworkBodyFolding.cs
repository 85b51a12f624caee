using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The folding mark of a network.
    /// </summary>
    public class ObjNetworkBodyFolding : ObjectBase, IRendering
    {
        /// <summary>The network (or its comment) is folded.</summary>
        public bool IsFoldingIn { get; set; }

        public ObjNetworkBodyFolding(Dictionary<int, System.Drawing.Color> colors, long id, double x, double y, double width, double height)
        {
            ID = id;
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
