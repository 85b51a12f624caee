/*
 * Declares one read-write comment text, shared by library items and library information.
 */
namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface IComment
    {
        string Comment { get; set; }
    }
}
