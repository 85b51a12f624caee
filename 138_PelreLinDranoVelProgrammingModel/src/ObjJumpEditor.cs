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
    /// Editor of the label that a jump goes to.
    /// </summary>
    public class ObjJumpEditor : ObjEditorPartBase
    {
        public string DefaultText { get; set; }

        public ObjJumpEditor(long id, string text, string defaultText, bool isEnable)
            : base(id, text, isEnable)
        {
            DefaultText = defaultText;
        }
    }
}
