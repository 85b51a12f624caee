/*
 * Base combo box elements that hand the graphic parameters and undo list to subclasses, plus a
 * variable variant that shows numeric text rounded to the configured decimal places and draws it
 * with a brush chosen on each draw.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using SolsaVel.Programming.CFC.UndoManager;
using Dalssoft.DiagramNet;
using SolsaVel.Programming.CFC.GraphicObject;
using System;
using System.Drawing;
using System.Linq;

namespace Obledex.GraphicEngine.CFC.UiComponent.Elements
{
    /// <summary>
    /// Provides a element in the form of a combobox
    /// </summary>
    internal abstract class CAVComboBoxElement : ComboBoxElement
    {
        #region Constructors

        internal CAVComboBoxElement(GraphicParameters gParam, IUndoListAdd undoListAdd, int top, int left, int width, int height) :
            base(null, top, left, width, height)
        {
            bParam = gParam;
            pUndoListAdd = undoListAdd;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Read by DisplayedText for DisplayDecimalPlace; when null, text is shown unchanged.
        /// </summary>
        protected GraphicParameters bParam;
        /// <summary>
        /// Undo list that subclasses add entries to when the text changes; subclasses check it for
        /// null.
        /// </summary>
        protected IUndoListAdd pUndoListAdd;
        #endregion
    }

    /// <summary>
    /// Provides a element in the form of a combobox
    /// </summary>
    internal abstract class CAVVariableComboBoxElement : CAVComboBoxElement
    {
        #region Constructors
        internal CAVVariableComboBoxElement(GraphicParameters gParam, IUndoListAdd undoListAdd, int top, int left, int width, int height) : 
            base(gParam, undoListAdd, top, left, width, height)
        {
        }
        #endregion

        #region Properties
        public virtual string DisplayedText
        {
            get
            {
                string text = this.Text;
                // Any exception while parsing or rounding leaves the original text.
                try
                {
                    if (bParam != null)
                    {
                        // A negative setting turns rounding off.
                        int displayNumber = bParam.DisplayDecimalPlace.Value;
                        if (displayNumber >= 0)
                        {
                            int intResult;
                            // Integers and text containing a comma are left as they are; other
                            // text that parses as a number in invariant culture is rounded and
                            // padded to exactly displayNumber decimals, e.g. "3.14159" with 2
                            // gives "3.14" and "2.5" with 2 gives "2.50".
                            if (!int.TryParse(text, out intResult) && text.IndexOf(",") == -1)
                            {
                                double result;
                                if (double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
                                {
                                    text = Math.Round(Convert.ToDecimal(text, System.Globalization.CultureInfo.InvariantCulture), displayNumber).ToString("F" + displayNumber.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

	            return text;
            }
        }
	    #endregion

        #region Methods
        public override void Draw(Graphics g)
        {
            string text = DisplayedText;  

            // Blank text draws nothing.
            if(string.IsNullOrWhiteSpace(text))
                return;

            Rectangle r = this.GetUnsignedRectangle();
            Brush brush;
            // An external brush source is asked on each draw; otherwise the foreground brush is
            // created once and cached in _brush.
            if (_externalTextBrushSourceFunc != null)
            {
                var (tempBrush, isTemp) = _externalTextBrushSourceFunc(this, r);
                brush = tempBrush;
            }
            else
            {
                if (_brush == null)
                {
                    _brush = GetBrushForeColor(r);
                }
                brush = _brush;
            }

            g.DrawString(text, font, brush, r, format);
        }
        #endregion
    }
}
