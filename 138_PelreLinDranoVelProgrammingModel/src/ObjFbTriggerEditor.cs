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
    /// Editor of the instance of a function block trigger.
    /// </summary>
    public class ObjFbTriggerEditor : ObjEditorPartBase
    {
        public ObjFbTriggerEditor(long id, string text, bool isEnable)
            : base(id, text, isEnable)
        {
        }
    }
}
