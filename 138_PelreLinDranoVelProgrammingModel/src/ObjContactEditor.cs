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
    /// Editor of the variable of a contact.
    /// </summary>
    public class ObjContactEditor : ObjEditorPartBase
    {
        public ObjContactEditor(long id, string text, bool isEnable)
            : base(id, text, isEnable)
        {
        }
    }
}
