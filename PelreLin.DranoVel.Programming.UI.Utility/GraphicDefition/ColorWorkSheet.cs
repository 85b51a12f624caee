using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Utility.GraphicDefition
{
    /// <summary>
    /// One row of a colour table: the colour's key (an ENUM_LD_COLOR or ENUM_TEXTEDITOR_COLOR
    /// value), its names and the colour.
    /// </summary>
    public class ColorWorkSheet : ViewModelBase
    {
        protected int colorKey;

        protected string colorItemName = string.Empty;

        protected string colorName = string.Empty;

        protected System.Drawing.Color color;

        public int ColorKey
        {
            get => colorKey;
            set
            {
                if (colorKey != value)
                {
                    colorKey = value;
                    RaisePropertyChanged("ColorKey");
                }
            }
        }

        /// <summary>
        /// The name shown in the table, in the current language.
        /// </summary>
        public string ColorItemName
        {
            get => colorItemName;
            set
            {
                if (colorItemName != value)
                {
                    colorItemName = value;
                    RaisePropertyChanged("ColorItemName");
                }
            }
        }

        /// <summary>
        /// The member name of the key.
        /// </summary>
        public string ColorName
        {
            get => colorName;
            set
            {
                if (colorName != value)
                {
                    colorName = value;
                    RaisePropertyChanged("ColorName");
                }
            }
        }

        public System.Drawing.Color Color
        {
            get => color;
            set
            {
                if (color != value)
                {
                    color = value;
                    RaisePropertyChanged("Color");
                }
            }
        }
    }
}
