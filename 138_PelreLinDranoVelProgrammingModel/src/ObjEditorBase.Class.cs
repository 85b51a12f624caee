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
    /// Base of the in-place editors of a network.
    /// </summary>
    public class ObjEditorBase : ObjectSymbolBase
    {
        public ObjEditorBase(long id, string text, bool isEnable)
            : base(id, text, isEnable)
        {
        }

        public ObjEditorBase(Dictionary<int, System.Drawing.Color> colors, long id, string text, bool isEnable)
            : base(id, text, isEnable)
        {
            this.colors = colors;
        }

        /// <summary>
        /// Keys the hosting view passes on while the editor has the focus; editors that act on keys override it.
        /// </summary>
        protected virtual void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
        }
    }
}
