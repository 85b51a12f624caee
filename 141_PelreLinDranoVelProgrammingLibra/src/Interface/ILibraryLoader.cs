/*
 * Turns a file path into a library object; LibraryRepository adds the result unless it is null.
 */
namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface ILibraryLoader
    {
        ILibraryObject LoadLibrary(string filePath);
    }
}
