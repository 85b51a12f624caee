/*
 * Declares a manager that holds a read-only observable list of library repositories, changed
 * through add and remove calls, with an event reporting data changes.
 */
using System;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Interface
{
    public interface ILibRepositoryManager
    {
        event EventHandler<LibraryModifiedEventArgs> DataModified;
        ReadOnlyObservableCollection<ILibraryRepository> LibraryRepositories { get; }
        void AddLibraryRepository(ILibraryRepository repository);
        void RemoveLibraryRepository(ILibraryRepository repository);
    }
}
