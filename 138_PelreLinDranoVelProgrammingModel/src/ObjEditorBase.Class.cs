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
    /// Base of the in-place editors of a network.
    /// </summary>
    public class ObjEditorBase : ObjectTextBase
    {
    }
}
