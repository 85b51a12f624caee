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
    /// Arrow of a block that shows where a dragged block may be dropped.
    /// </summary>
    public class ObjHitDirection : ObjectBase, IRendering
    {
        public event IsDragDropLibraryDataHandler OnIsDragDropLibraryDataEvent;
        public event IsAllowHitOnDirectionArrowHandler OnIsAllowHitOnDirectionArrowEvent;
        public event HitOnArrowHandler OnHitOnArrowEvent;

        public ObjHitDirection(long id, HIT_TYPE hitType)
        {
            ID = id;
            HitType = hitType;
            ObjectType = OBJECT_TYPE.OBJ_HIT_DIRECTION;
        }

        /// <summary>
        /// A drag left the arrow: it loses its highlight.
        /// </summary>
        public void DragLeave()
        {
            Fill = ColorPattern.HitArrowFill;
        }

        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
