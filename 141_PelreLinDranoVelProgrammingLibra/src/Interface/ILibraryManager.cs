/*
 * Declares a manager of one series' libraries, kept in an ordered list that is exposed read-only
 * and changed by add, remove or insert at an index. Lookups can match by namespace support, and
 * two notify calls report modifications.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using System;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface ILibraryManager
    {
        event EventHandler<LibraryModifiedEventArgs> DataModified;

        ILibRepositoryManager LibRepositoryManager { get; }
        string Series { get; set; }
        ReadOnlyObservableCollection<ILibraryObject> Libraries { get; }

        void AddLibrary(ILibraryObject lib);
        void RemoveLibrary(ILibraryObject lib);
        void InsertLibrary(int index, ILibraryObject lib);
        void LibModifiedNotify();

        ILibraryObject FindLibrary(ILibraryObject item, bool IsSupportNameSpace);
        /// <summary>
        /// Returns whether a match exists and also passes the match out through FindLib.
        /// </summary>
        bool CheckLibraryExist(ILibraryObject lib, bool IsSupportNameSpace, out ILibraryObject FindLib);
        void LibraryPropertyChangeNotify(ILibraryObject lib);
}
}
