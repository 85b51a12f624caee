namespace PelreLin.DranoVel.Programming.Utility.Function
{
    using System.Globalization;
    using PelreLin.DranoVel.Resources;

    /// <summary>
    /// The static manul utility.
    /// </summary>
    public static class ManualUtility
    {
        /// <summary>
        /// Open the manual.
        /// </summary>
        /// <param name="resourcePath">The resource path.</param>
        /// <param name="filename">The file name.</param>
        /// <param name="productSuffixName">The product suffix name.</param>
        /// <param name="culture">The culture information.</param>
        public static void OpenManul(string resourcePath, string filename, string productSuffixName, CultureInfo culture)
        {
            // A non-empty suffix is joined with a trailing underscore, so "Help" plus "AS" becomes
            // "Help" + "AS_".
            if (productSuffixName != string.Empty)
            {
                productSuffixName += "_";
                Manual.OpenManul(resourcePath, filename + productSuffixName, "", culture);
            }
            else
            {
                Manual.OpenManul(resourcePath, filename, "", culture);
            }
        }

        /// <summary>
        /// Get the manual URL by topic.
        /// </summary>
        /// <param name="resourcePath">The resource path.</param>
        /// <param name="filename">The file name.</param>
        /// <param name="productSuffixName">The product suffix name.</param>
        /// <param name="keyword">The keyword.</param>
        /// <param name="culture">The culture information.</param>
        /// <returns>Return the url.</returns>
        public static string GetManulUrlByTopic(string resourcePath, string filename, string productSuffixName, string keyword, CultureInfo culture)
        {
            // Unlike the other methods, this one always appends the underscore, even for an empty
            // suffix, so "Help" plus "" becomes "Help_".
            productSuffixName += "_";
            filename += productSuffixName;
            var manualPath = Manual.GetCombineExistManualPath(resourcePath, filename, culture);
            // Builds a compiled-help topic link of the form "Ms-its:<path>::/<keyword>".
            return "Ms-its:" + manualPath + "::/" + keyword;
        }

        /// <summary>
        /// Open the manual by topic.
        /// </summary>
        /// <param name="resourcePath">The resource path.</param>
        /// <param name="filename">The file name.</param>
        /// <param name="productSuffixName">The product suffix name.</param>
        /// <param name="keyword">The keyword.</param>
        /// <param name="culture">The culture information.</param>
        /// <param name="isPrograming">The value indicates whether this method is called by Programing.</param>
        public static void OpenManulByTopic(string resourcePath, string filename, string productSuffixName, string keyword, CultureInfo culture, bool isPrograming = true)
        {
            // Same suffix rule as OpenManul: an underscore is added only when the suffix is
            // non-empty.
            if (productSuffixName != string.Empty)
            {
                productSuffixName += "_";
                Manual.OpenManulByTopic(resourcePath, filename + productSuffixName, keyword, culture, isPrograming);
            }
            else
            {
                Manual.OpenManulByTopic(resourcePath, filename, keyword, culture, isPrograming);
            }
        }

        /// <summary>
        /// Get the Webbrowser path by Webbrowser
        /// </summary>
        /// <param name="resourcePath">The resource path.</param>
        /// <param name="filename">The file name.</param>
        /// <param name="productSuffixName">The product suffix name.</param>
        /// <param name="keyword">The keyword.</param>
        /// <param name="culture">The culture information.</param>
        /// <returns>The Webbrowser path.</returns>
        public static string GetManualWebbrowserPathByTopic(string resourcePath, string filename, string productSuffixName, string keyword, CultureInfo culture)
        {
            return Manual.GetManualWebbrowserPathByTopic(resourcePath, filename, productSuffixName, keyword, culture);
        }

        /// <summary>
        /// Indicate whether object type is a valid basic instruction.
        /// </summary>
        /// <param name="objType">The object type.</param>
        /// <returns>True: is a valid basic instruction; False: not is a valid basic instruction.</returns>
        public static bool IsValidBasicInstruction(GraphicDefition.OBJECT_TYPE objType)
        {
            bool isValid = false;
            // Any object type not listed falls through and stays false.
            switch (objType)
            {
                case GraphicDefition.OBJECT_TYPE.OBJECT_CONTACT:
                case GraphicDefition.OBJECT_TYPE.OBJECT_COIL:
                case GraphicDefition.OBJECT_TYPE.OBJECT_TRIGGER:
                case GraphicDefition.OBJECT_TYPE.OBJECT_FB_TRIGGER:
                    isValid = true;
                    break;
            }

            return isValid;
        }

        /// <summary>
        /// Gets the product suffix.
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <returns>The product suffix.</returns>
        public static string GetProductSuffix(string productType)
        {
            // A null input gives null, and a blank input gives an empty string; both are returned
            // as they are.
            string productSuffix = productType?.Trim();
            if (!string.IsNullOrEmpty(productSuffix))
            {
                // The prefix tests are case-sensitive. Unmatched types are returned trimmed but
                // otherwise unchanged.
                if (productSuffix.StartsWith("AS"))
                {
                    productSuffix = "AS";
                }
                else if (productSuffix.StartsWith("VFD") || productSuffix.StartsWith("MPD") || productSuffix.StartsWith("VP3000"))
                {
                    productSuffix = "VFD";
                }
                else if (productSuffix.StartsWith("DVP"))
                {
                    // The ES3 check takes the untrimmed input and needs an exact match, so "
                    // DVP-ES3" with surrounding spaces maps to "DVP".
                    if (IsDvpEs3Series(productType))
                    {
                        productSuffix = "DVP_ES3_Series";
                    }
                    else
                    {
                        productSuffix = "DVP";
                    }
                }
            }

            return productSuffix;
        }

        /// <summary>
        /// Indicate whether the product type is a DVP ES3 series.
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <returns>True: is DVP ES3 series; False: is not DVP ES3 series.</returns>
        public static bool IsDvpEs3Series(string productType)
        {
            if (productType == "DVP-ES3" || productType == "DVP-EX3" || productType == "DVP-SV3" || productType == "DVP-SX3" || productType == "DVP-ES3(TEC)")
            {
                return true;
            }
            return false;
        }
    }
}
