namespace PelreLin.DranoVel.Programming.Utility
{
    /// <summary>
    /// The four basic C# access levels; combined levels such as protected internal have no member.
    /// </summary>
    public enum AccessSpecifier
    {
        PUBLIC,
        PRIVATE,
        PROTECTED,
        INTERNAL,
        Global,
        Local,
        // added for 123 (a data type of a library, opened read-only)
        ACCESS_SPECIFIER_LIBRARY
    }
}
