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
    /// A line of a branch: vertical line or its horizontal parts.
    /// </summary>
    public class ObjBranchLine : ObjectBase, IRendering, IFoldingProperty
    {
        public bool IsEnable { get; set; }

        /// <summary>
        /// The short line after the end of a branch that links it on.
        /// </summary>
        public bool IsShowSuffixLine { get; set; }

        /// <summary>
        /// Whether the part of the line below a folded network shows.
        /// </summary>
        public Visibility FoldingOutVisibility { get; set; }

        /// <summary>
        /// The area of the line that takes hits: the line widened to BRANCH_HITLINE_HEIGHT.
        /// </summary>
        public Rect HitRect
        {
            get
            {
                double width = Math.Max(Width, BlockSize.BRANCH_HITLINE_HEIGHT);
                double height = Math.Max(Height, BlockSize.BRANCH_HITLINE_HEIGHT);
                return new Rect(X - (width - Width) / 2, Y - (height - Height) / 2, width, height);
            }
        }

        public ObjBranchLine(long id, HIT_TYPE hitType, bool isEnable)
        {
            ID = id;
            HitType = hitType;
            ObjectType = OBJECT_TYPE.OBJ_BRANCH;
            IsEnable = isEnable;
        }

        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
