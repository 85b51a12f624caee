/*
 * Contract for measuring data types in bytes or words and for testing whether a type is bool or a
 * given elementary type. It also finds member offsets in structures and function blocks, resolved
 * against a settable ProgrammingProject, and gives a separate byte size for OPC UA special tags.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
    public interface ITagTypeSizer
    {       
        int GetTypeSizeInBytes(string name, BaseType baseType);
        int GetTypeSizeInBytes(BaseType baseType);
        int GetTypeSizeInWords(BaseType baseType);
        bool IsBoolType(BaseType baseType);
        bool IsKindOfType(BaseType baseType, ElementaryDataType datatype);
        Offset GetOffSet(string name, StructType type, string member);
        Offset GetOffSet(StructType type, string member);
        int GetSpecialTagSupportTypeByteSizeOPCUA(BaseType baseType);
        Offset GetOffSet(POU fb, string member);
        ProgrammingProject ProgrammingProject { get; set; }  
    }
}
