/*
 * States for parsing a type declaration, from TYPE_BEGIN through struct or enum elements, arrays
 * and initial values to FINISH; INVALID is first, so the default value is INVALID.
 */
namespace PelreLin.DranoVel.Programming.TextEditor.TextParser.Parser
{
    public enum DutState
   {
        INVALID,

        TYPE_BEGIN,

        TYPE_NAME,

        STRUCT_ENUM_BEGIN,

        ELEMENT_NAME,

        ARRAY_ELEMENT_TYPE,

        BASIC_ELEMENT_TYPE,

        ARRAY_SIZE,

        ARRAY_ELEMENT_END,

        INITIAL_VALUE,

        STRUCT_ENUM_END,

        TYPE_END,

        FINISH
    }
}
