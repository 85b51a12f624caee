/*
 * Keeps one shared, observable list of library repositories for the whole application, exported
 * through MEF as ILibRepositoryManager with a shared creation policy so every importer gets the
 * same instance. Readers see the list only through a read-only wrapper, while adds and removes go
 * through explicit interface methods, so callers must hold an ILibRepositoryManager reference to
 * change it. DetachProject resets both the list and the event subscribers.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Base
{
    [Export(typeof(ILibRepositoryManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LibRepositoryManager:ILibRepositoryManager , IDetachProject
    {
         private ObservableCollection<ILibraryRepository> repositories = 
            new ObservableCollection<ILibraryRepository>();
        private ReadOnlyObservableCollection<ILibraryRepository> readOnlyRepositories;


        public LibRepositoryManager()
        {
            // The wrapper is built once and reflects every later change to repositories,
            // forwarding its collection-changed notifications to bound views.
            readOnlyRepositories = new ReadOnlyObservableCollection<ILibraryRepository>(repositories);
        }

        public void DetachProject()
        {
            repositories.Clear();
            // Assigning null inside the class drops every handler attached to DataModified.
            DataModified = null;
        }


        public ReadOnlyObservableCollection<ILibraryRepository> LibraryRepositories
        {
            get
            {
                return readOnlyRepositories;
            }
        }


        public event EventHandler<LibraryModifiedEventArgs> DataModified = null;


        void ILibRepositoryManager.AddLibraryRepository(ILibraryRepository repository)
        {
            repositories.Add(repository);
        }

        void ILibRepositoryManager.RemoveLibraryRepository(ILibraryRepository repository)
        {
            // Remove deletes only the first matching entry and silently does nothing when the
            // repository is absent.
            repositories.Remove(repository);
        }
    }
}
