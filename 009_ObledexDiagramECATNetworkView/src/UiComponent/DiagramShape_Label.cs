/*
 * Shows fixed, non-interactive Tahoma text in the skin's device-name colour, with an optional
 * pixel width limit. SetText stores the full text in OrginalText. When a limit is set, it shortens
 * the displayed Content with GetCutText and records the result in IsTextTooLong. ChangeSkin only
 * resets the text colour.
 */
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using System.Drawing;
using System.Windows.Forms;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal sealed class DiagramShape_Label : DiagramShape, ISkinChangeable
    {
        /// <summary>
        /// -1 means no width limit. Any other value is a pixel width checked against TextRenderer
        /// measurements.
        /// </summary>
        private int _textLengthDisplayWidthLimit = -1;
        internal DiagramShape_Label(float textSize = 5, FontStyle fontStyle = FontStyle.Regular, int textLengthDisplayWidthLimit = -1)
        {
            _textLengthDisplayWidthLimit = textLengthDisplayWidthLimit;
            Position = new PointFloat(0, 0);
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
            this.Appearance.ForeColor = AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
            this.SelectionLayer = Base.NetworkView.UniqueSelectionLayer.NewInstance;

            IsTextTooLong = false;

            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            this.Appearance.BorderSize = 0;
        }

        public bool IsTextTooLong { get; private set; }

        public string OrginalText { get; private set; }

        public void ChangeSkin()
        {
            this.Appearance.ForeColor = AutoColorDefine.FromSkin.ECAT_DEVICE_NAME_COLOR;
        }

        /// <summary>
        /// With no limit, the text is shown as given and IsTextTooLong is not touched, so it keeps
        /// its last value.
        /// </summary>
        public void SetText(string text)
        {
            if (_textLengthDisplayWidthLimit == -1)
            {
                OrginalText = text;
                this.Content = text;
                return;
            }
            this.Content = GetCutText(text);
        }

        /// <summary>
        /// Measures the text in the current font and drops one trailing character per pass, for at
        /// most 20 passes. If the text fits at once, it is returned unchanged. If it fits after
        /// trimming, "…" is appended. For example, text that fits after 3 passes comes back as its
        /// first Length-3 characters plus "…". After 20 passes it is returned with "…" whether or
        /// not it fits.
        /// </summary>
        private string GetCutText(string text)
        {
            OrginalText = text;
            int loopCnt = 20;
            bool isCutStart = false;
            for (int idx = 0; idx < loopCnt; idx++)
            {
                Size textSize = TextRenderer.MeasureText(text, this.Appearance.Font);
                // The check is strict, so a width equal to the limit still counts as too wide.
                if (textSize.Width < _textLengthDisplayWidthLimit)
                {
                    if (!isCutStart)
                    {
                        IsTextTooLong = false;
                        return text;
                    }
                    IsTextTooLong = true;
                    return text + "…";
                }
                {
                    isCutStart = true;
                    IsTextTooLong = true;
                    text = text.Substring(0, text.Length - 1);
                }
            }
            return text + "…";
        }
    }
}
