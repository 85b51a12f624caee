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
    /// The head of a network: its number.
    /// </summary>
    public class ObjNetworkHead : ObjectBase, IRendering
    {
        /// <summary>The number of the network, shown in the head.</summary>
        public long Number { get; set; }

        public bool IsBookmark { get; set; }

        public ObjNetworkHead(Dictionary<int, System.Drawing.Color> colors, long id, double x, double y, double width, double height)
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
