using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Base of the drawn objects that carry a text: it asks the network for variables and for
    /// the number of decimal places it shows.
    /// </summary>
    public class ObjectTextBase : ObjectBase, ITextProperty
    {
        protected internal string text;
        protected Dictionary<int, System.Drawing.Color> colors;

        /// <summary>
        /// The area of an inline text while it is edited; X is infinite while none is set.
        /// </summary>
        public IBoundary InlineBoundary { get; } = new ObjectBase { X = double.PositiveInfinity };

        public virtual string Text
        {
            get { return text; }
            set { text = value; }
        }

        public string ReferenceName { get; set; }

        public bool IsEnable { get; set; }

        public Guid CompilerRefGuid { get; set; }

        public List<BaseType> AcceptVarTypeList { get; set; }

        public Brush Foreground { get; set; }

        /// <summary>
        /// The stroke that the text has when it is not marked; a marked text gets it back.
        /// </summary>
        public Brush DefaultStrok { get; set; }

        public double FontSize { get; set; } = TextPattern.TextHeight;

        public FontWeight FontWeight { get; set; } = FontWeights.Normal;

        public bool IsShowMouseOver { get; set; }

        public int DecimalPlace { get; set; }

        public INumberOfDecimalPlaceEventObject NumberOfDecimalPlaceEventObject { get; set; }

        public event TryGetVarInLocalHandler OnTryGetVarInLocalEvent;
        public event TryGetVarInGlobalHandler OnTryGetVarInGlobalEvent;
        public event GetNumberOfDecimalPlace OnGetNumberOfDecimalPlaceEvent;

        public ObjectTextBase() { }

        public ObjectTextBase(Dictionary<int, System.Drawing.Color> colors, long id, string text, bool isEnable)
        {
            this.colors = colors;
            ID = id;
            this.text = text;
            IsEnable = isEnable;
        }

        public Variable OnTryGetVarInLocalHandler(string varName)
        {
            return OnTryGetVarInLocalEvent?.Invoke(varName);
        }

        public Variable OnTryGetVarInGlobalHandler(string varName)
        {
            return OnTryGetVarInGlobalEvent?.Invoke(varName);
        }

        /// <summary>
        /// The number of decimal places that the network shows; the last known one without a
        /// network.
        /// </summary>
        public int OnGetNumberOfDecimalPlaceHandler()
        {
            if (NumberOfDecimalPlaceEventObject != null)
                return NumberOfDecimalPlaceEventObject.OnGetNumberOfDecimalPlaceHandler();
            return OnGetNumberOfDecimalPlaceEvent?.Invoke() ?? DecimalPlace;
        }

        public virtual void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
        }
    }
}
