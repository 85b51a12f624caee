/*
 * Access direction: read, write, or both read and write.
 */
namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
    public enum Access
    {
        Read,
        Write,
        ReadWrite
    }
}
