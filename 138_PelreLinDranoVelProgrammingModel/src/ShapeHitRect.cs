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
    /// Shape of a hit area.
    /// </summary>
    public class ShapeHitRect : ShapeBase
    {
        public ShapeHitRect(IRendering renderingObj)
            : base(renderingObj)
        {
        }

        public void DragLeave()
        {
            (RenderingObj as ObjHitRect)?.DragLeave();
            InvalidateVisual();
        }

        /// <summary>
        /// Clears the hover fill of the hit area, as the mouse leaving it does.
        /// </summary>
        public void OnMouseLeave()
        {
            ObjectBase obj = RenderingObj as ObjectBase;
            if (obj != null)
            {
                obj.Fill = obj.InactiveFillBrush();
            }
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            ObjectBase obj = RenderingObj as ObjectBase;
            if (obj != null)
            {
                obj.Fill = obj.ActiveFillBrush();
                InvalidateVisual();
            }
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            OnMouseLeave();
            InvalidateVisual();
        }
        public event System.Windows.Input.MouseButtonEventHandler OnObjHitSelectEvent;
        public event ConnectVerticalLineHandler OnConnectVerticalLineEvent;
        public event HideAllDraggingArrowHandler OnHideAllDraggingArrowEvent;
        public event IsAllowHitOnArrowHandler OnIsAllowHitOnRectArrowEvent;
        public int ObjHitSelectEventCount => OnObjHitSelectEvent?.GetInvocationList().Length ?? 0;
        public int ConnectVerticalLineCount => OnConnectVerticalLineEvent?.GetInvocationList().Length ?? 0;
        public int HideAllDraggingArrowCount => OnHideAllDraggingArrowEvent?.GetInvocationList().Length ?? 0;
        public int IsAllowHitOnRectArrowEventCount => OnIsAllowHitOnRectArrowEvent?.GetInvocationList().Length ?? 0;
    }
}
