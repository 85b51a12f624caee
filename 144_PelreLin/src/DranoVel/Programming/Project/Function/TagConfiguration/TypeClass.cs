/*
 * Classifies types as user-defined, array or enum, and groups POU kinds into structure, function
 * block and union.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
    public enum TypeClass
    {
        Userdef,
        Array,
        Enum
    }

    public enum PouClass
    {
        STRUCTURE,
        FUNCTION_BLOCK,
        UNION
    }
}
