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
    /// Shape of an online object: its value while monitoring.
    /// </summary>
    public class ShapeOnlineObjBase : ShapeTextBase
    {
        public ShapeOnlineObjBase(IRendering renderingObj)
            : base(renderingObj)
        {
        }
    }
}
