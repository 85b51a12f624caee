/*
 * Describes a repository entry by its title, company, version and file path, all settable.
 */
namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface ILibRepositoryItem
    {
        string Title { get; set; }

        string Company { get; set; }

        string Version { get; set; }

        string FilePath { get; set; }
    }
}
