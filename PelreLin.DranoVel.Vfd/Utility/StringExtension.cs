namespace PelreLin.DranoVel.Vfd
{
    /// <summary>String helpers of the parameter file formats.</summary>
    public static class StringExtension
    {
        /// <summary>The last length characters (the whole text when it is shorter), e.g. "1.01" from "01".</summary>
        public static string Right(this string text, int length)
        {
            if (text == null || length >= text.Length)
                return text;
            return text.Substring(text.Length - length);
        }
    }
}
