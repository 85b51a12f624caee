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
    /// The caption before the comment of a network.
    /// </summary>
    public class ObjNetworkComment : ObjectTextBase
    {
        public ObjNetworkComment(Dictionary<int, System.Drawing.Color> colors, long id, double x, double y, double width, double height, string text)
            : base(colors, id, text, true)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
