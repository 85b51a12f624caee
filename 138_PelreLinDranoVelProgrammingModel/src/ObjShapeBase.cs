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
    /// Base of the drawn objects that are a figure (contact, coil, block).
    /// </summary>
    public class ObjShapeBase : ObjectBase, IRendering
    {
        public bool IsBreakPoint { get; set; }

        public virtual void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
