/*
 * Draws a non-interactive text label in Tahoma with skin colors. When built with a width limit,
 * SetText trims the text one character at a time until it measures narrower than the limit,
 * appends an ellipsis, and records the full text and whether it was cut.
 */
using Obledex.Diagram.Base.NetworkView;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System.Drawing;
using System.Windows.Forms;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal sealed class DiagramShape_Label : DiagramShape, ISkinChangeable
    {
        #region Private Filed
        /// <summary>
        /// -1 means no width limit; SetText then shows the text unchanged.
        /// </summary>
        private int _textLengthDisplayWidthLimit = -1;
        #endregion

        #region Public Property
        public bool IsTextTooLong { get; private set; }
        public string OriginalText { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        internal DiagramShape_Label(float textSize = 5, FontStyle fontStyle = FontStyle.Regular, int textLengthDisplayWidthLimit = -1)
        {
            _textLengthDisplayWidthLimit = textLengthDisplayWidthLimit;

            this.Position = new PointFloat(0, 0);

            this.CanCopy = false;
            this.CanDelete = false;

            this.CanEdit = false;
            this.CanResize = false;
            this.CanRotate = false;
            this.CanMove = false;
            this.CanSelect = false;
            this.CanAttachConnectorEndPoint = false;
            this.CanAttachConnectorBeginPoint = false;

            this.Appearance.Font = new Font("Tahoma", textSize, fontStyle);
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
            SelectionLayer = UniqueSelectionLayer.NewInstance;
            IsTextTooLong = false;

            #region UnUsed
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderSize = 0;
            #endregion
        }
        #endregion

        #region Public method
        public void ChangeSkin()
        {
            Appearance.ForeColor = AutoColorDefine.FromSkin.TEXT_DEFAULT;
        }
        #endregion

        public void SetText(string text)
        {
            if (_textLengthDisplayWidthLimit == -1)
            {
                // In this path IsTextTooLong keeps its previous value.
                OriginalText = text;
                Content = text;
            }
            else
                Content = GetCutText(text);
        }

        private string GetCutText(string text)
        {
            OriginalText = text;
            // At most 20 characters are trimmed; if the text still does not fit, the
            // 20-times-shortened text is returned with an ellipsis anyway.
            int maxTrys = 20;
            bool recheckFail = false;

            for (int i = 0; i < maxTrys; i++)
            {
                // Only the text is measured, not the ellipsis appended afterwards.
                if (TextRenderer.MeasureText(text, Appearance.Font).Width < _textLengthDisplayWidthLimit)
                {
                    if (recheckFail == false) // we pass first time 
                    {
                        IsTextTooLong = false;
                        return text;
                    }
                    else // we pass after cut
                    {
                        // E.g. text that fits after three trims returns its first Length - 3
                        // characters plus "…" with IsTextTooLong true.
                        IsTextTooLong = true;
                        return text + "…";
                    }
                }

                recheckFail = true;
                IsTextTooLong = true;
                text = text.Substring(0, text.Length - 1);
            }

            return text + "…";
        }
    }
}
