using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The mark that folds the comment of a network.
    /// </summary>
    public class ObjNetworkCommentFolding : ObjectBase, IRendering
    {
        /// <summary>The network (or its comment) is folded.</summary>
        public bool IsFoldingIn { get; set; }

        public ObjNetworkCommentFolding(long id, double x, double y, double width, double height)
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
