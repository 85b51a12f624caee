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
    /// In-place text editor of a network.
    /// </summary>
    public class ObjCommonEditor : ObjEditorBase
    {
    }
}
