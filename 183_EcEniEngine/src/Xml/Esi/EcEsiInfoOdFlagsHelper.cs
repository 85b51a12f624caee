using System;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Enum helper methods for EcEsiInfaOdAccess/Category/PdoMapping/AccessRestrictions/SdoAccess/SafetyMapping.
    /// </summary>
    public static class EcEsiInfoOdFlagsHelper
    {
        /// <summary>
        /// Returns the Xml values by OD flag type members.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <returns>Attribute value</returns>
        public static string GetName(this EcEsiInfoOdAccessFlags input)
        {
            switch (input)
            {
                case EcEsiInfoOdAccessFlags.EWo:
                    return "wo";

                case EcEsiInfoOdAccessFlags.ERw:
                    return "rw";

                case EcEsiInfoOdAccessFlags.ERo:
                    return "ro";
                default:
                    // Unknown values are written as "??", which Parse reads back as read-only
                    // rather than the original value.
                    return "??";
            }
        }
        /// <summary>
        /// Returns the OD flag type member by the Xml value.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <param name="value">Attribute value.</param>
        /// <returns>Enum type member</returns>
        public static EcEsiInfoOdAccessFlags Parse(this EcEsiInfoOdAccessFlags input, string value)
        {
            switch (value)
            {
                case "wo":
                    return EcEsiInfoOdAccessFlags.EWo;

                case "rw":
                    return EcEsiInfoOdAccessFlags.ERw;

                default:
                    // Any unknown or null string, including an empty attribute, maps to read-only,
                    // so "ro" needs no case of its own.
                    return EcEsiInfoOdAccessFlags.ERo;
            }
        }
        /// <summary>
        /// Returns the Xml values by OD flag type members.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <returns>Attribute value</returns>
        public static string GetName(this EcEsiInfoOdCategory input)
        {
            switch (input)
            {
                case EcEsiInfoOdCategory.EConditional:
                    return "c";

                case EcEsiInfoOdCategory.EMandatory:
                    return "m";

                case EcEsiInfoOdCategory.EOptional:
                    return "o";
                default:
                    // "??" is not recognised by the Category parser and reads back as optional.
                    return "??";
            }
        }

        /// <summary>
        /// Returns the Xml values by OD flag type members.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <returns>Attribute value</returns>
        public static string GetName(this EcEsiInfoOdSdoAccess input)
        {
            switch (input)
            {
                case EcEsiInfoOdSdoAccess.ECompleteAccess:
                    return "CompleteAccess";
                case EcEsiInfoOdSdoAccess.ESubIndexAccess:
                    return "SubIndexAccess";
            }
            // ENotSet and any other member have no XML name and are written as "??", which Parse
            // maps back to ENotSet.
            return "??";
        }
        /// <summary>
        /// Returns the OD flag type member by the Xml value.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <param name="value">Attribute value.</param>
        /// <returns>Enum type member</returns>
        public static EcEsiInfoOdCategory Parse(this EcEsiInfoOdCategory input, string value)
        {
            // Matching is case-sensitive, unlike the PdoMapping and SafetyMapping parsers; any
            // other value, including null, becomes optional.
            switch (value)
            {
                case "c":
                    return EcEsiInfoOdCategory.EConditional;

                case "m":
                    return EcEsiInfoOdCategory.EMandatory;

                default:
                    return EcEsiInfoOdCategory.EOptional;
            }
        }

        /// <summary>
        /// Returns the OD flag type member by the Xml value.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <param name="value">Attribute value.</param>
        /// <returns>Enum type member</returns>
        public static EcEsiInfoOdSdoAccess Parse(this EcEsiInfoOdSdoAccess input, string value)
        {
            // A null or unknown value maps to ENotSet, distinguishing "not given" from either
            // access mode.
            switch (value)
            {
                case "CompleteAccess":
                    return EcEsiInfoOdSdoAccess.ECompleteAccess;

                case "SubIndexAccess":
                    return EcEsiInfoOdSdoAccess.ESubIndexAccess;

                default:
                    return EcEsiInfoOdSdoAccess.ENotSet;
            }
        }



        /// <summary>
        /// Returns the Xml values by OD flag type members.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <returns>Attribute value</returns>
        public static string GetName(this EcEsiInfoOdPdoMapping input)
        {
            switch (input)
            {
                case EcEsiInfoOdPdoMapping.ETxOrRxPdo:
                    return "tr";

                case EcEsiInfoOdPdoMapping.ERxPdo:
                    return "r";

                case EcEsiInfoOdPdoMapping.ETxPdo:
                    return "t";

                default:
                    // ENone is written as an empty string, which Parse reads back as ENone.
                    return "";
            }
        }
        /// <summary>
        /// Returns the OD flag type member by the Xml value.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <param name="value">Attribute value.</param>
        /// <returns>Enum type member</returns>
        public static EcEsiInfoOdPdoMapping Parse(this EcEsiInfoOdPdoMapping input, string value)
        {
            if (null != value)
            {
                // Matching ignores case and accepts both "tr" and "rt" for the same member;
                // writing always uses "tr", so "rt" does not round-trip literally.
                switch (value.ToLower())
                {
                    case "tr":
                    case "rt":
                        return EcEsiInfoOdPdoMapping.ETxOrRxPdo;
                    case "r":
                        return EcEsiInfoOdPdoMapping.ERxPdo;
                    case "t":
                        return EcEsiInfoOdPdoMapping.ETxPdo;
                    default:
                        return EcEsiInfoOdPdoMapping.ENone;
                }
            }
            return EcEsiInfoOdPdoMapping.ENone;
        }

        /// <summary>
        /// Returns the Xml values by OD flag type members.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <returns>Attribute value</returns>
        public static string GetName(this EcEsiInfoOdSafetyMapping input)
        {
            switch (input)
            {
                case EcEsiInfoOdSafetyMapping.ESafetyInputs:
                    return "si";

                case EcEsiInfoOdSafetyMapping.ESafetyOutputs:
                    return "so";

                case EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput:
                    return "sio";

                case EcEsiInfoOdSafetyMapping.ESafetyParameterSet:
                    return "sp";

                default:
                    // ENone is written as an empty string, which Parse reads back as ENone.
                    return "";
            }
        }

        /// <summary>
        /// Returns the OD flag type member by the Xml value.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <param name="value">Attribute value.</param>
        /// <returns>Enum type member</returns>
        public static EcEsiInfoOdSafetyMapping Parse(this EcEsiInfoOdSafetyMapping input, string value)
        {
            if (null != value)
            {
                // Matching ignores case, so "SI" and "si" both give safety inputs.
                switch (value.ToLower())
                {
                    case "si":
                        return EcEsiInfoOdSafetyMapping.ESafetyInputs;
                    case "so":
                        return EcEsiInfoOdSafetyMapping.ESafetyOutputs;
                    case "sio":
                        return EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput;
                    case "sp":
                        return EcEsiInfoOdSafetyMapping.ESafetyParameterSet;
                    default:
                        return EcEsiInfoOdSafetyMapping.ENone;
                }
            }
            return EcEsiInfoOdSafetyMapping.ENone;
        }

        /// <summary>
        /// Returns the Xml values by OD flag type members.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <returns>Attribute value</returns>
        public static string GetName(this EcEsiInfoOdAccessRestrictions input)
        {
            switch (input)
            {
                case EcEsiInfoOdAccessRestrictions.EPreOp:
                    return "PreOP";
                case EcEsiInfoOdAccessRestrictions.EPreOpSafeOp:
                    return "PreOP_SafeOP";
                case EcEsiInfoOdAccessRestrictions.EPreOpOp:
                    return "PreOP_OP";
                case EcEsiInfoOdAccessRestrictions.ESafeOp:
                    return "SafeOP";
                case EcEsiInfoOdAccessRestrictions.ESafeOpOp:
                    return "SafeOP_OP";
                case EcEsiInfoOdAccessRestrictions.EOp:
                    return "OP";
                default:
                    // "No Restrictions" is a display text, not one of the attribute values; Parse
                    // maps it, like any unknown string, back to ENoRestrictions.
                    return "No Restrictions";
            }
        }
        /// <summary>
        /// Returns the OD flag type member by the Xml value.
        /// </summary>
        /// <param name="input">Enum type input.</param>
        /// <param name="value">Attribute value.</param>
        /// <returns>Enum type member</returns>
        public static EcEsiInfoOdAccessRestrictions Parse(this EcEsiInfoOdAccessRestrictions input, string value)
        {
            // Matching is case-sensitive and exact, so "preop" falls to the default of no
            // restrictions.
            switch (value)
            {
                case "PreOP":
                    return EcEsiInfoOdAccessRestrictions.EPreOp;
                case "PreOP_SafeOP":
                    return EcEsiInfoOdAccessRestrictions.EPreOpSafeOp;
                case "PreOP_OP":
                    return EcEsiInfoOdAccessRestrictions.EPreOpOp; 
                case "SafeOP":
                    return EcEsiInfoOdAccessRestrictions.ESafeOp;
                case "SafeOP_OP":
                    return EcEsiInfoOdAccessRestrictions.ESafeOpOp;
                case "OP":
                    return EcEsiInfoOdAccessRestrictions.EOp;
                default:
                    return EcEsiInfoOdAccessRestrictions.ENoRestrictions;
            }
        }
    }
}
