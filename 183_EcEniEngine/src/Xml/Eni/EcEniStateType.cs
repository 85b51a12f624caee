namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// <para> Gets and Sets the the slave state type </para>
    /// </summary>
    public enum EcEniStateType
    {
        /// <summary> Switch case for the INIT state. </summary>
        EInit, 
        /// <summary> Switch case for the PREOP state. </summary>
        EPreop, 
        /// <summary> Switch case for the SAFEOP state. </summary>
        ESafeop, 
        /// <summary> Switch case for the OP state. </summary>
        EOp,
        /// <summary> Switch case for the UNKNOWN state. </summary>
        EUnknown, 
    }

    /// <summary>
    /// Class <see cref="EcEniStateTypeHelper"/><para> to get the state as </para>
    /// a string and to parse the string for further settings
    /// </summary>
    public static class EcEniStateTypeHelper
    {
        /// <summary>
        /// Get the help function for dumping the state name
        /// </summary>
        /// <param name="input">State type</param>
        /// <returns>State as a string</returns>
        public static string GetName(this EcEniStateType input)
        {
            switch (input)
            {
                case EcEniStateType.EInit:
                    return "INIT";
                case EcEniStateType.EPreop:
                    return "PREOP";
                case EcEniStateType.ESafeop:
                    return "SAFEOP";
                case EcEniStateType.EOp:
                    return "OP";
                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// Function to parse the state
        /// </summary>
        /// <param name="input">State type of <see cref="EcEniStateType"/></param>
        /// <param name="value">Switch cases as string parameter</param>
        /// <returns>The state type </returns>
        public static EcEniStateType Parse(this EcEniStateType input, string value)
        {
            switch (value)
            {
                case "INIT":
                    return EcEniStateType.EInit;
                case "PREOP":
                    return EcEniStateType.EPreop;
                case "SAFEOP":
                    return EcEniStateType.ESafeop;
                case "OP":
                    return EcEniStateType.EOp;
                default:
                    return EcEniStateType.EUnknown;
            }
        }
    }
}
