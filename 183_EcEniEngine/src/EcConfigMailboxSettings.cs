#region Header
using System.Xml.XPath;
#endregion Header

namespace EcEniEngine
{
    /// <summary>Internal helper functions to handle the port number type.</summary>
    internal static class EcPortNumberHelper
    {
        /// <summary>Internal helper function to get the name of the port number from enum.</summary>
        /// <param name="input">port number</param>
        /// <returns>Returns string with port name.</returns>
        public static string GetName(this EcPortNumber input)
        {
            switch (input)
            {
                case EcPortNumber.EPortA: return "A";
                case EcPortNumber.EPortB: return "B";
                case EcPortNumber.EPortC: return "C";
                case EcPortNumber.EPortD: return "D";
                // Any value outside A to D, including EPortUndef, is written as "Undef".
                default: return "Undef";
            }
        }

        /// <summary>Internal helper function to parse the name of the port number.</summary>
        /// <param name="input">port number</param>
        /// <param name="value">port name</param>
        /// <returns>Returns EtherCAT port number enum</returns>
        public static EcPortNumber Parse(this EcPortNumber input, string value)
        {
            EcPortNumber ret = EcPortNumber.EPortUndef;
            switch (value)
            {
                case "A": ret = EcPortNumber.EPortA; break;
                case "B": ret = EcPortNumber.EPortB; break;
                case "C": ret = EcPortNumber.EPortC; break;
                case "D": ret = EcPortNumber.EPortD; break;
            }
            return ret;
        }
    }
}
