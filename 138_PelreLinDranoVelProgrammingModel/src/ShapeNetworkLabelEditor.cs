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
    /// Shape of the label editor of a network.
    /// </summary>
    public class ShapeNetworkLabelEditor : ShapeNetworkEditorBase
    {
        public ShapeNetworkLabelEditor(IRendering renderingObj)
            : base(renderingObj)
        {
        }
        public event System.EventHandler OnEmptyLabelEvent;
        public int EmptyLabelEventCount => OnEmptyLabelEvent?.GetInvocationList().Length ?? 0;
    }
}
