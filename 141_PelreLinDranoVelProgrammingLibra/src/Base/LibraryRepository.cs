/*
 * Keeps a named repository of library objects in an observable list that is exposed only through a
 * read-only wrapper over the same list. Libraries come in either as ready objects or by path
 * through the loader passed to the constructor, and they leave by removal. Name and RootFolder
 * raise change notifications for bindings.
 */
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using GalaSoft.MvvmLight;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Base
{
    public class LibraryRepository : ObservableObject, ILibraryRepository
    {
        private ILibraryLoader libraryLoader;
        private string name;
        private string rootFolder;
        private ObservableCollection<ILibraryObject> libraries = new ObservableCollection<ILibraryObject>();
        /// <summary>
        /// Wraps the libraries list rather than copying it, so every add or remove there shows up
        /// through Libraries.
        /// </summary>
        private ReadOnlyObservableCollection<ILibraryObject> readOnlyLibraries;

        public LibraryRepository(ILibraryLoader libraryLoader = null)
        {
            this.libraryLoader = libraryLoader;
            // The wrapper is built once, so Libraries always hands out this same instance.
            this.readOnlyLibraries = new ReadOnlyObservableCollection<ILibraryObject>(this.libraries);
        }

        public ReadOnlyObservableCollection<ILibraryObject> Libraries => this.readOnlyLibraries;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; RaisePropertyChanged(nameof(this.Name)); }
        }

        public string RootFolder
        {
            get { return this.rootFolder; }
            set { this.rootFolder = value; RaisePropertyChanged(nameof(this.RootFolder)); }
        }

        /// <summary>
        /// Returns the library's own FilePath; RootFolder plays no part in it.
        /// </summary>
        string ILibraryRepository.GetLibFilePath(ILibraryObject lib)
        {
            return lib.FilePath;
        }

        void ILibraryRepository.InstallLibrary(ILibraryObject library)
        {
            // There is no duplicate check, so the same library can be added twice.
            this.libraries.Add(library);
        }

        void ILibraryRepository.UninstallLibrary(ILibraryObject library)
        {
            // Removes the first matching entry; if the library is absent, nothing changes.
            this.libraries.Remove(library);

        }

        ILibraryObject ILibraryRepository.InstallLibrary(string stPath, bool bOverwrite)
        {
            // A null from the loader is not added; with bOverwrite, entries with the same
            // file path are replaced by the newly loaded library.
            var lib = this.libraryLoader.LoadLibrary(stPath);
            if (lib == null)
                return null;
            if (bOverwrite)
            {
                // Walks backwards so that RemoveAt never shifts an index that has not been visited
                // yet: with paths [A,B,A] and a new A, i=2 and i=0 are removed, leaving [B], and
                // the add then gives [B,A].
                for (int i = this.libraries.Count - 1; i >= 0; i--)
                {
                    if (string.Equals(this.libraries[i]?.FilePath, lib.FilePath))
                        this.libraries.RemoveAt(i);
                }
            }
            this.libraries.Add(lib);
            return lib;
        }
    }
}
