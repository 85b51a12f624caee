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
    /// An area of a block that takes hits of one kind.
    /// </summary>
    public class ObjHitRect : ObjectBase, IRendering
    {
        public ObjHitRect(long id, HIT_TYPE hitType)
        {
            ID = id;
            HitType = hitType;
        }

        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
