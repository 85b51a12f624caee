using System;

namespace Utils
{
    public static class NumericalStringChecker
    {
        /// <summary>
        /// Throws an ArgumentException unless the text is a whole number from low to high; the
        /// limits in the message are shown in the display format.
        /// </summary>
        public static void IntegerStrValid(string value, int low, int high, string format)
        {
            int number;
            if (!int.TryParse(value, out number) || number < low || number > high)
                throw new ArgumentException(string.Format(UtilsResource.OutOfRange, low.ToString(format), high.ToString(format)));
        }
    }
}
