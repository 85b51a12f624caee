/*
 * Holds font settings (key, item name, family, name and size) as a bindable view model. Each
 * setter raises a property-change notification only when the new value differs from the stored
 * one. The class is exported through MEF with a shared creation policy, so importers within one
 * container receive the same instance.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(FontWorkSheet))]
    public class FontWorkSheet : ViewModelBase
    {
        protected int fontKey;

        protected FontFamily font;

        protected string fontItemName = string.Empty;

        protected string fontName = string.Empty;

        /// <summary>
        /// The size starts at TextPattern.StdTextHeight narrowed to float, which is 10 with the
        /// current static value.
        /// </summary>
        protected float fontSize = (float)TextPattern.StdTextHeight;

        public FontWorkSheet()
        {
        }

        public void Dispose()
        {
        }

        public int FontKey
        {
            get => fontKey;
            set
            {
                if (fontKey != value)
                {
                    fontKey = value;
                    RaisePropertyChanged("FontKey");
                }
            }
        }

        public string FontItemName
        {
            get => fontItemName;
            set
            {
                if (fontItemName != value)
                {
                    fontItemName = value;
                    RaisePropertyChanged("FontItemName");
                }
            }
        }

        /// <summary>
        /// This is System.Drawing's FontFamily, not the WPF FontFamily used by TextPattern.
        /// </summary>
        public FontFamily Font
        {
            get => font;
            set
            {
                if (font != value)
                {
                    font = value;
                    RaisePropertyChanged("Font");
                }
            }
        }

        public string FontName
        {
            get => fontName;
            set
            {
                if (fontName != value)
                {
                    fontName = value;
                    RaisePropertyChanged("FontName");
                }
            }
        }

        public float FontSize
        {
            get => fontSize;
            set
            {
                if (fontSize != value)
                {
                    fontSize = value;
                    RaisePropertyChanged("FontSize");
                }
            }
        }
    }
}
