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
    /// Editor of the title of a network.
    /// </summary>
    public class ObjNetworkTitleEditor : ObjEditorPartBase
    {
        public ObjNetworkTitleEditor(Dictionary<int, System.Drawing.Color> colors, long id, double x, double y, double width, double height, bool isEnable)
            : base(colors, id, string.Empty, isEnable)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }
}
