/*
 * Non-interactive composite of a small icon followed by a text label, with a transparent,
 * borderless container and every edit, move and select permission turned off. Setting Text
 * re-estimates the label width from the text, then resizes the container and centers the icon
 * vertically. Skin changes are forwarded to the label so its text color follows the theme.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;

namespace Obledex.Diagram.Base.DeviceView
{
    public sealed class DiagramContainer_IconLabel : DiagramContainer, ISkinChangeable
    {
        #region ----- Field -----

        private DiagramImage      _icon;
        private DiagramShape_Label _label;

        #endregion

        #region ----- Constructor -----

        /// <summary>
        /// The icon is added before the label, and UpdateSize places the label after the icon's
        /// width.
        /// </summary>
        public DiagramContainer_IconLabel(Image icon)
        {
            InitializeComponents(icon);

            this.Items.Add(_icon);
            this.Items.Add(_label);
        }
        #endregion

        #region ----- Public Method -----

        /// <summary>
        /// Write-only property. Each assignment recalculates the layout through UpdateSize.
        /// </summary>
        public string Text
        {
            set
            {
                _label.Content = value;
                UpdateSize();
            }
        }

        public Color TextForeColor
        {
            set
            {
				_label.Appearance.ForeColor = value;
            }
        }

        public void SetLabelColor(Color color)
        {
			_label.Appearance.ForeColor = color;
        }
        #endregion

        #region ----- SkinChangeable Methods -----

        public void ChangeSkin()
        {
            _label.ChangeSkin();
        }
    
        #endregion

        #region ----- Private Method -----

        /// <summary>
        /// The label is built first because the icon's size is derived from the label font. With
        /// the 6pt label font, the icon becomes a 7.2 by 7.2 square.
        /// </summary>
        private void InitializeComponents(Image icon)
        {
            _label = GetDiagramLabel();
            _icon = GetDiagramImage(icon, _label.Appearance.Font);

            CanCopy                      = false;
            CanDelete                    = false;
            CanEdit                      = false;
            CanResize                    = false;
            CanRotate                    = false;
            CanMove                      = false;
            CanSelect                    = false;
            CanAttachConnectorEndPoint   = false;
            CanAttachConnectorBeginPoint = false;
            this.Appearance.BorderSize   = 0;
            this.Appearance.BackColor    = AutoColorDefine.FromSkin.TRANSPARENT;
        }

        private DiagramImage GetDiagramImage(Image img,Font labelFont)
        {
            return new DiagramImage
            {
                Image = img,
                StretchMode = StretchMode.Uniform,
                Width = (float)(labelFont.Size*1.2),
                Height = (float)(labelFont.Size*1.2),
                Padding = new Padding(0),
                MinSize = new SizeF(1, 1),
                CanCopy = false,
                CanDelete = false,
                CanEdit = false,
                CanResize = false,
                CanRotate = false,
                CanMove = false,
                CanSelect = false,
                CanAttachConnectorEndPoint = false,
                CanAttachConnectorBeginPoint = false,
                Appearance = {BorderSize = 0}
            };
        }

        private DiagramShape_Label GetDiagramLabel()
        {
            var label = new DiagramShape_Label
            {
                Padding = new Padding(0),
                CanCopy = false,
                CanDelete = false,
                CanEdit = false,
                CanResize = false,
                CanRotate = false,
                CanMove = false,
                CanSelect = false,
                CanAttachConnectorEndPoint = false,
                CanAttachConnectorBeginPoint = false,
            };

            label.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            label.Appearance.BorderSize = 0;
            label.Appearance.BorderColor = Color.Transparent;
            label.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            // Overrides the 7pt default from DiagramShape_Label with 6pt, which also sets the icon
            // size in GetDiagramImage.
            label.Appearance.Font = new Font(DeviceViewBase.GetFontFamilyForDrawing(), 6);
            return label;

        }

        /// <summary>
        /// The width is a per-character estimate. After stripping m, A, space and parentheses, text
        /// that is not Cyrillic and holds only the listed Latin letters, colons, spaces and digits
        /// uses the font size per character. For example, at 6pt "Port 1" gives 6 × 6 = 36. Other
        /// text, such as text with a hyphen or CJK characters, uses the larger of font size and
        /// font height. The length still counts the stripped characters. The final label height is
        /// 10 plus twice the border plus 3, which is 13 with border 0.
        /// </summary>
        private void UpdateSize()
        {
            int size = (int)_label.Appearance.Font.Size;
            string[] exceptionCharacters = { "m", "A", " ", "(", ")" };
            string word = _label.Content.ReplaceAll(exceptionCharacters, string.Empty);

            if (!IsCyrillic(word) &&
                !Regex.IsMatch(word, @"^[a-ln-zB-Z: 0-9]*$"))
            {
                size = (int)Math.Max(_label.Appearance.Font.Size, _label.Appearance.Font.Height);
            }

            _label.Width = size * _label.Content.Length;
            _label.Height = size.LogicalToDeviceUnits() + _label.Appearance.BorderSize * 2 + 3;
            _label.Height = 10 + _label.Appearance.BorderSize * 2 + 3;
            _label.X = _icon.X + _icon.Width + SpaceIconAndText;
            _label.Y = 0;

            // The container spans icon, gap and label. With height 13 and a 7.2 icon, the icon's Y
            // is (13 − 7.2) / 2 + 1 = 3.9.
            Width  =  _icon.Width + SpaceIconAndText + _label.Width;
            Height = _label.Height;
            _icon.X = 1;
            _icon.Y = (Height - _icon.Height) / 2f + 1f;
        }

        /// <summary>
        /// True if any character in the text is Cyrillic, not only if all of them are.
        /// </summary>
        private bool IsCyrillic(string textInput)
        {
            if (Regex.IsMatch(textInput, @"\p{IsCyrillic}"))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region ----- Define Variable -----

        /// <summary>
        /// Horizontal gap between icon and label, in diagram units.
        /// </summary>
        static readonly int SpaceIconAndText = 3;

        #endregion

    }
}
