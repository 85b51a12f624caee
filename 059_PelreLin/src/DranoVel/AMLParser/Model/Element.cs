/*
 * Element kinds numbered 0 to 2, named like the ElementType strings that AmlWriter checks.
 */
namespace PelreLin.DranoVel.AMLParser.Model
{
    public enum Element
    {
        Project = 0,
        Group = 1,
        Device = 2
    }
}
