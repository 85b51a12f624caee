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
    /// Editor of the variable of a coil.
    /// </summary>
    public class ObjCoilEditor : ObjEditorPartBase
    {
        public bool IsTransition { get; set; }

        public ObjCoilEditor(long id, string text, bool isEnable, bool isTransition)
            : base(id, text, isEnable)
        {
            IsTransition = isTransition;
        }
    }
}
