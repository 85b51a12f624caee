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
        /// <summary>
        /// The area that is highlighted when the hit area takes the focus.
        /// </summary>
        public event System.Windows.Input.MouseButtonEventHandler OnObjHitSelectEvent;
        public event IsDragDropLibraryDataHandler OnIsDragDropLibraryDataEvent;
        public event IsAllowHitOnArrowHandler OnIsAllowHitOnRectArrowEvent;
        public event HitOnArrowHandler OnHitOnArrowEvent;
        public event StartVerticalLineHandler OnStartVerticalLineEvent;
        public event EventHandler OnStopVerticalLineEvent;
        public event EventHandler OnShowAllowedHoverRectByVerticalLineEvent;
        public event HideAllDraggingArrowHandler OnHideAllDraggingArrowEvent;
        public event ConnectVerticalLineHandler OnConnectVerticalLineEvent;

        public ObjHitRect(long id, HIT_TYPE hitType)
        {
            ID = id;
            HitType = hitType;
            ObjectType = OBJECT_TYPE.OBJECT_HIT_RECT;
        }

        /// <summary>
        /// A drag left the area: it loses its hover look.
        /// </summary>
        public void DragLeave()
        {
            Fill = InactiveFillBrush();
        }

        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
