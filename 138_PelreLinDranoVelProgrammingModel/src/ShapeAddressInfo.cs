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
    /// Shape of an address or variable text.
    /// </summary>
    public class ShapeAddressInfo : ShapeTextBase
    {
        public ShapeAddressInfo(IRendering renderingObj)
            : base(renderingObj)
        {
        }
    }
}
