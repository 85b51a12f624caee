/*
 * Keeps an ordered, observable set of library objects behind a read-only view, forwards that set's
 * change notifications and raises a separate DataModified event when callers report edits. Callers
 * change the set through the add, insert and remove methods and look entries up either by
 * namespace or by title plus company. Disposal disposes each held library that implements
 * IDisposable, and only the first call has an effect.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Event;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.Base
{
    public class LibraryManager : ObservableObject, ILibraryManager, IDisposable
    {
        string series;

        ObservableCollection<ILibraryObject> libraries = new ObservableCollection<ILibraryObject>();

        List<String> dependencies = new List<String>();

        ILibRepositoryManager libRepositoryManager;

        ReadOnlyObservableCollection<ILibraryObject> readOnlyLibraries;

        public event EventHandler<LibraryModifiedEventArgs> DataModified;
        protected bool _isDisposed;

        public LibraryManager(ILibRepositoryManager libRepositoryManager)
        {
            this.libRepositoryManager = libRepositoryManager;

            // The wrapper reads the live collection, so Libraries shows later adds and removes
            // without being rebuilt.
            readOnlyLibraries = new ReadOnlyObservableCollection<ILibraryObject>(libraries);

            // The inner collection, not this manager, is passed on as sender, so subscribers
            // should not rely on sender being the manager.
            libraries.CollectionChanged += (s, e) => CollectionChanged?.Invoke(s, e);
        }

        ~LibraryManager()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing, so libraries are not disposed twice.
            if (_isDisposed)
            {
                return;
            }

            // The finalizer body is empty, so libraries are disposed only through an explicit
            // Dispose call.
            if (disposing)
            {
                foreach (var library in libraries)
                    (library as IDisposable)?.Dispose();

            }

            _isDisposed = true;
        }

        #region ILibraryManager

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        public ReadOnlyObservableCollection<ILibraryObject> Libraries
        {
            get { return readOnlyLibraries; }
        }

        public LibraryManager Parent { set; get; }

        public List<string> DependenciesInfo
        {
            get { return dependencies; }
        }

        public ILibRepositoryManager LibRepositoryManager
        {
            get { return libRepositoryManager; }
        }

        /// <summary>
        /// As an explicit interface member it is reachable only through an ILibraryManager
        /// reference, and it raises PropertyChanged even when the value is unchanged.
        /// </summary>
        string ILibraryManager.Series
        {
            set { series = value; RaisePropertyChanged("Series"); }
            get { return series; }
        }

        public virtual void LibModifiedNotify()
        {
            // Sends this manager and true, whereas LibraryPropertyChangeNotify sends the library
            // itself and false.
            DataModified?.Invoke(this, new LibraryModifiedEventArgs(true));
        }
        public virtual void AddLibrary(ILibraryObject lib)
        {
            libraries.Add(lib);
        }

        public virtual void RemoveLibrary(ILibraryObject lib)
        {
            // Removes only the first equal element and does nothing if the library is absent.
            libraries.Remove(lib);
        }

        public virtual void InsertLibrary(int index, ILibraryObject lib)
        {
            // The index must lie between 0 and Count inclusive, or the collection throws
            // ArgumentOutOfRangeException.
            libraries.Insert(index, lib);
        }

        /// <summary>
        /// Returns the first match in collection order, or null if none matches. With namespace
        /// support two entries sharing a NameSpace resolve to the earlier one; otherwise both Title
        /// and Company must be equal.
        /// </summary>
        public virtual ILibraryObject FindLibrary(ILibraryObject lib, bool IsSupportNameSpace)
        {
            ILibraryObject FindLib = null;
            if (IsSupportNameSpace)
            {
                var query = from data in libraries where data.NameSpace == lib.NameSpace select data;
                if (query.Count() > 0)
                    FindLib = query.ElementAt(0);
            }
            else
            {
                var query = from data in libraries where data.Title == lib.Title && data.Company == lib.Company select data;
                if (query.Count() > 0)
                    FindLib = query.ElementAt(0);
            }

            return FindLib;
        }

        /// <summary>
        /// Uses the same matching as FindLibrary, and FindLib is null whenever the result is false.
        /// </summary>
        public bool CheckLibraryExist(ILibraryObject lib, bool IsSupportNameSpace, out ILibraryObject FindLib)
        {
            if(IsSupportNameSpace)
            {
                var query = from data in libraries where data.NameSpace == lib.NameSpace select data;
                if (query.Count() > 0)
                    FindLib = query.First();
                else
                    FindLib = null;

                return query.Count() > 0 ? true : false;
            }
            else
            {
                var query = from data in libraries where data.Title == lib.Title && data.Company == lib.Company select data;
                if (query.Count() > 0)
                    FindLib = query.First();
                else
                    FindLib = null;
                return query.Count() > 0 ? true : false;
            }
        }

        public void LibraryPropertyChangeNotify(ILibraryObject lib)
        {
            DataModified?.Invoke(lib, new LibraryModifiedEventArgs(false));
        }

        #endregion
    }
}
