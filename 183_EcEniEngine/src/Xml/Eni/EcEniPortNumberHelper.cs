namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// Extension class for EcEniPortNumber
    /// </summary>
    public static class EcEniPortNumberHelper
    {
        /// <summary>
        /// Get the port name as character;
        /// </summary>
        /// <param name="input">The port number</param>
        /// <returns>The character</returns>
        public static string GetName(this EcEniPortNumber input)
        {
            switch (input)
            {
                case EcEniPortNumber.EPortA:
                    return "A";
                case EcEniPortNumber.EPortB:
                    return "B";
                case EcEniPortNumber.EPortC:
                    return "C";
                case EcEniPortNumber.EPortD:
                    return "D";
                default:
                    // EPortUndef and any other value give "Undef".
                    return "Undef";
            }
        }


        /// <summary>
        /// Parse port number from string
        /// </summary>
        /// <param name="input">The string</param>
        /// <param name="value">The string</param>
        /// <returns>The port number</returns>
        public static EcEniPortNumber Parse(this EcEniPortNumber input, string value)
        {
            // Matching is exact and case-sensitive: "a", " A" or null all give EPortUndef.
            EcEniPortNumber result = EcEniPortNumber.EPortUndef;

            // The receiver value is ignored; it is only there so Parse can be called as an
            // extension.
            switch (value)
            {
                case "A":
                    result = EcEniPortNumber.EPortA;
                    break;
                case "B":
                    result = EcEniPortNumber.EPortB;
                    break;
                case "C":
                    result = EcEniPortNumber.EPortC;
                    break;
                case "D":
                    result = EcEniPortNumber.EPortD;
                    break;
            }

            return result;
        }
    }
}
