using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DIAStudio.Programming.Address.Edit;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// Call DisplayFormatConverter to provide function.
    /// </summary>
    public class DisplayFormatFunction : DisplayFormatConverter
    {
        #region Constructor

        /// <summary>
        /// Set format and bit first, then you can call Convert() or ConvertBack().
        /// </summary>
        public DisplayFormatFunction(EditDisplayFormat currentFormat, EditDisplayBit currentBit)
        {
            // These hold only until Convert reads the format and width from values[1] and
            // values[2], so those slots must carry them too.
            this.currentFormat = currentFormat;
            this.currentBit = currentBit;
        }

        #endregion Constructor

        #region Functions

        /// <summary>
        /// Convert value by input format, bit and value.
        /// </summary>
        public string Convert(object[] values)
        {
            // Convert does not use the target type, parameter or culture, so null is passed for
            // each.
            return Convert(values, null, null, null).ToString();
        }

        /// <summary>
        /// Convert value to Base system value.
        /// </summary>
        public string ConvertBack(string value)
        {
            // Three target types are passed because ConvertBack fills three slots. Only the first,
            // the decimal string, is returned.
            return ConvertBack(value, new System.Type[] { typeof(object), typeof(object), typeof(object) }, null, null)[0].ToString();
        }

        #endregion Functions
    }
}
