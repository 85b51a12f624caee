/*
 * Describes one variable by name and data type, with flags for structured members and array
 * instances; array bounds and element type are kept as strings.
 */
namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    public struct SimpleVarInfo
    {
        public string VarName;
        public string VarDataType;
        public bool IsStructuredVar;
        public bool HasChildStructuredVar;
        public bool IsArrayInstance;
        public string BeginIndex;
        public string EndIndex;
        public string ArrayMemDataType;

        /// <summary>
        /// Every parameter is optional, so a call with only a name leaves the other strings empty
        /// and the flags false; the struct's default value, by contrast, has null strings.
        /// </summary>
        public SimpleVarInfo(string name = "", string dataType = "", bool isStruct = false, bool hasChild = false, bool isArrayInstance = false, string beginIndex = "", string endIndex = "", string arrayMemDataType = "")
        {
            VarName = name;
            VarDataType = dataType;
            IsStructuredVar = isStruct;
            HasChildStructuredVar = hasChild;
            IsArrayInstance = isArrayInstance;
            BeginIndex = beginIndex;
            EndIndex = endIndex;
            ArrayMemDataType = arrayMemDataType;
        }
    }
}
