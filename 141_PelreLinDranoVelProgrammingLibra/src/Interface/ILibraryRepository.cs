/*
 * Declares a named repository rooted at a folder, holding libraries read through a read-only
 * collection, installed from a path or as objects, and uninstalled.
 */
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface ILibraryRepository
    {
        string Name { get; set; }
        string RootFolder { get; set; }
        string GetLibFilePath(ILibraryObject lib);
        ReadOnlyObservableCollection<ILibraryObject> Libraries { get; }
        /// <summary>
        /// Returns the installed library; LibraryRepository returns null when loading fails.
        /// </summary>
        ILibraryObject InstallLibrary(string stPath, bool bOverwrite);
        void InstallLibrary(ILibraryObject library);
        void UninstallLibrary(ILibraryObject library);
    }
}
