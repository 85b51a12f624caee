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
    /// Inline text of a block (an ST expression inside a ladder network).
    /// </summary>
    public class ObjInlineText : ObjectTextBase
    {
        public ObjInlineText(Dictionary<int, System.Drawing.Color> colors, long id, string text, bool isEnable)
            : base(colors, id, text, isEnable)
        {
        }
    }
}
