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
    /// Base of the drawn objects that carry a text.
    /// </summary>
    public class ObjectTextBase : ObjectBase, ITextProperty
    {
        protected string text;
        protected Dictionary<int, System.Drawing.Color> colors;

        public virtual string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string ReferenceName { get; set; }

        public bool IsEnable { get; set; }

        public ObjectTextBase() { }

        public ObjectTextBase(Dictionary<int, System.Drawing.Color> colors, long id, string text, bool isEnable)
        {
            this.colors = colors;
            ID = id;
            this.text = text;
            IsEnable = isEnable;
        }

        public virtual void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
