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
    /// Shape of a drop arrow.
    /// </summary>
    public class ShapeHitDirection : ShapeBase
    {
        public ShapeHitDirection(IRendering renderingObj)
            : base(renderingObj)
        {
        }

        public void DragLeave()
        {
            (RenderingObj as ObjHitDirection)?.DragLeave();
            InvalidateVisual();
        }
        public event IsAllowHitOnArrowHandler OnIsAllowHitOnDirectionArrowEvent;
        public int IsAllowHitOnDirectionArrowEventCount => OnIsAllowHitOnDirectionArrowEvent?.GetInvocationList().Length ?? 0;
    }
}
