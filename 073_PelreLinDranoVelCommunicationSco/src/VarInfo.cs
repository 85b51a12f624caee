/*
 * Records where a variable comes from, together with its address, data type and comment, and
 * converts between VarSrc_Types values and four display strings.
 */
namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    public struct VarInfo
    {
        /// <summary>
        /// These four strings are the only values the two converters produce and recognize, and
        /// string matching is exact and case-sensitive.
        /// </summary>
        public const string NOT_SPECIFIED = "Not Specified";
        public const string NAMESPACE = "Namespace";
        public const string GLOBALVAR = "Global Variables";
        public const string PROGRAM = "Program";
        /// <summary>
        /// The fields are public and the struct is copied by value, so changing a VarInfo read from
        /// a list alters only that copy.
        /// </summary>
        public string SourceName;
        public string FullVarName;
        public string VarAddr;
        public string VarDataType;
        public string VarComment;

        public VarInfo(string sourceName, string fullVarName, string varAddr, string varDataType, string varComment)
        {
            SourceName = sourceName;
            FullVarName = fullVarName;
            VarAddr = varAddr;
            VarDataType = varDataType;
            VarComment = varComment;
        }

        /// <summary>
        /// Maps each of the four enum values to its constant string; any other value leaves
        /// convertedType as string.Empty, so the result is never null.
        /// </summary>
        public static string CoonvertToSpecificSourceType(VarSrc_Types srcType)
        {
            string convertedType = string.Empty;
            switch (srcType)
            {
                case VarSrc_Types.VST_NotSpecified:
                    {
                        convertedType = NOT_SPECIFIED;
                        break;
                    }
                case VarSrc_Types.VST_Namespace:
                    {
                        convertedType = NAMESPACE;
                        break;
                    }
                case VarSrc_Types.VST_GlobalVarTable:
                    {
                        convertedType = GLOBALVAR;
                        break;
                    }
                case VarSrc_Types.VST_Program:
                    {
                        convertedType = PROGRAM;
                        break;
                    }
            }

            return convertedType;
        }

        /// <summary>
        /// Reverses the method above, but an unrecognized string, including null or different
        /// casing, falls back to VST_GlobalVarTable rather than VST_NotSpecified. For example,
        /// "Program" returns VST_Program while "program" returns VST_GlobalVarTable.
        /// </summary>
        public static VarSrc_Types CoonvertToSpecificSourceTypeEnum(string srcType)
        {
            VarSrc_Types convertedTypeEnum = VarSrc_Types.VST_GlobalVarTable;
            switch (srcType)
            {
                case NOT_SPECIFIED:
                    {
                        convertedTypeEnum = VarSrc_Types.VST_NotSpecified;
                        break;
                    }
                case NAMESPACE:
                    {
                        convertedTypeEnum = VarSrc_Types.VST_Namespace;
                        break;
                    }
                case GLOBALVAR:
                    {
                        convertedTypeEnum = VarSrc_Types.VST_GlobalVarTable;
                        break;
                    }
                case PROGRAM:
                    {
                        convertedTypeEnum = VarSrc_Types.VST_Program;
                        break;
                    }
            }

            return convertedTypeEnum;
        }
    }
}
