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
    /// The variable or address text of a symbol.
    /// </summary>
    public class ObjAddressInfo : ObjectSymbolBase
    {
        public ObjAddressInfo(long id, string text, bool isEnable)
            : base(id, text, isEnable)
        {
        }
    }
}
