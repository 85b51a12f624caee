/*
 * Owns the project's collection of monitor tables, keeps change tracking wired to every table and
 * item in it, and saves and loads the whole set as XML. Adding a table to MonitorTableList
 * subscribes to the table, its item list and each of its items; removing a table unsubscribes and
 * disposes it. Each tracked change raises ProjectModified. LoadFile and LoadXml empty the list one
 * table at a time and rebuild it from MonitorTable elements, whereas PasteFile appends tables
 * without clearing. GetXml and AppendMonitorTableXml produce the matching elements.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.Programming.Monitor.Model
{
    public class MonitorTableManager : IDisposable
    {
        bool _isDisposed;

        /// <summary>
        /// Raised when tables or items are added or removed, when a table's Name or Comment
        /// changes, and when an item's Address, DisplayFormat or DisplayBit changes.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public ProgrammingProject ProgrammingProject { get; private set; }
        public ObservableCollection<MonitorTable> MonitorTableList { get; } =
            new ObservableCollection<MonitorTable>();

        #region Constructor and Finalizer
        
        /// <summary>
        /// Constructor
        /// </summary>
        public MonitorTableManager(ProgrammingProject programmingProject)
        {
            ProgrammingProject = programmingProject;
            // Subscribed in the constructor so that every table added later, including by loading,
            // gets its handlers attached.
            this.MonitorTableList.CollectionChanged += MonitorTableList_CollectionChanged;
        }
        
        /// <summary>
        /// Finalizer
        /// </summary>
        ~MonitorTableManager()
        {
            Dispose(false);
        }
        
        #endregion
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Remove all table
                MonitorTableList.Remove<MonitorTable>(x => true);
                // Unsubscribed only after the tables are removed above, so any Remove
                // notifications from that call still reach the handler that detaches and disposes
                // them.
                this.MonitorTableList.CollectionChanged -= MonitorTableList_CollectionChanged;
                ProjectModified = null;
                ProgrammingProject = null;
            }

            _isDisposed = true;
        }
        
        private void MonitorTableList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // Items already in the table's list, such as those filled by ParseXml before
                    // the table was added, are subscribed here because their Add notifications
                    // fired before this manager watched the list.
                    foreach (var mt in e.NewItems.OfType<MonitorTable>())
                    {
                        mt.PropertyChanged += MonitorTable_PropertyChanged;
                        mt.MonitorItemList.CollectionChanged += MonitorItemList_CollectionChanged;

                        foreach (var mi in mt.MonitorItemList)
                        {
                            mi.PropertyChanged += MonitorItem_PropertyChanged;
                        }
                    }
                    break;
                
                case NotifyCollectionChangedAction.Remove:

                    foreach (var mt in e.OldItems.OfType<MonitorTable>())
                    {
                        mt.PropertyChanged -= MonitorTable_PropertyChanged;
                        mt.MonitorItemList.CollectionChanged -= MonitorItemList_CollectionChanged;

                        foreach (var mi in mt.MonitorItemList)
                        {
                            mi.PropertyChanged -= MonitorItem_PropertyChanged;
                        }
                        
                        // A table taken out of the list is disposed here, which also disposes its
                        // items and empties its item list.
                        mt.Dispose();
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // Replace is handled as a Remove of the old items followed by an Add of the
                    // new ones. Each recursive call raises ProjectModified, so the method returns
                    // instead of raising it a third time.
                    MonitorTableList_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems));
                    MonitorTableList_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems));
                    return;
                
                // Move and Reset end up here: no subscriptions change and no ProjectModified is
                // raised.
                default:
                    return;
            }

            ModifiedInvoke(false);
        }
        
        private void MonitorItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var mi in e.NewItems.OfType<MonitorItem>())
                    {
                        mi.PropertyChanged += MonitorItem_PropertyChanged;
                    }
                    break;
                
                case NotifyCollectionChangedAction.Remove:
                    foreach (var mi in e.OldItems.OfType<MonitorItem>())
                    {
                        mi.PropertyChanged -= MonitorItem_PropertyChanged;
                        // Items removed from a watched table are disposed as well as unsubscribed.
                        mi.Dispose();
                    }
                    break;
                
                case NotifyCollectionChangedAction.Replace:
                    MonitorItemList_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems));
                    MonitorItemList_CollectionChanged(sender, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems));
                    return;

                default:
                    return;
            }

            ModifiedInvoke(false);
        }

        void MonitorTable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Name and Comment count as project changes; other table property notifications
            // are ignored.
            if (e.PropertyName == nameof(MonitorTable.Name) ||
                e.PropertyName == nameof(MonitorTable.Comment))
            {
                ModifiedInvoke(false);
            }
        }

        void MonitorItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ( e.PropertyName == nameof(MonitorItem.Address) ||
                 e.PropertyName == nameof(MonitorItem.DisplayFormat)||
                 e.PropertyName == nameof(MonitorItem.DisplayBit))
            {
                ModifiedInvoke(false);
            }
        }


        public bool IsMonitorTableExist(string name)
        {
            // Compares the given name with every table's current name through EqualsIgnoreCase.
            return MonitorTableList.Any(table => table.Name.EqualsIgnoreCase(name));
        }

        public string GetValidNameWithoutDuplicate(string name)
        {
            // Counts up from 1 until a suffix is free: with Table_1 and Table_2 taken, the name
            // "Table" yields "Table_3". The bare name itself is never returned, even when no table
            // uses it.
            int i = 1;
            for (; IsMonitorTableExist(name + "_" + i); i++)
            {
            }

            return name + "_" + string.Empty + i;
        }
        
        public XElement GetXml()
        {
            // Produces a MonitorTableManager root with one MonitorTable element per table in list
            // order, each carrying a Name attribute plus the attributes and children written by
            // AppendXml.
            var monitorTableManagerXml = new XElement("MonitorTableManager");

            foreach (var monitorTable in MonitorTableList)
            {
                XElement monitorTableXml =
                    new XElement("MonitorTable",
                        new XAttribute("Name", monitorTable.Name));

                monitorTable.AppendXml(monitorTableXml);
                monitorTableManagerXml.Add(monitorTableXml);
            }

            return monitorTableManagerXml;
        }
        
        public void LoadFile(string fileName)
        {
            // Tables are removed from the end one at a time, so each removal raises its own Remove
            // notification, which detaches and disposes the table and raises ProjectModified.
            while (MonitorTableList.Any())
            {
                MonitorTableList.RemoveAt(MonitorTableList.Count - 1);
            }
            
            // Descendants matches MonitorTable elements at any depth, not only direct children of
            // the root.
            var values = XDocument.Load(fileName).Descendants("MonitorTable");
            foreach (var tableXml in values)
            {
                MonitorTable monitorTable = new MonitorTable(ProgrammingProject);
                // Name is set before the table joins the list, so this assignment raises no
                // ProjectModified; a missing Name attribute leaves Name null.
                monitorTable.Name = tableXml.Attribute("Name")?.Value;
                monitorTable.ParseXml(tableXml);
                // Adding the table last lets the Add handler subscribe to the items that ParseXml
                // has already created.
                MonitorTableList.Add(monitorTable);
            }
        }
        
        public void LoadXml(XElement data)
        {
            while (MonitorTableList.Any())
            {
                MonitorTableList.RemoveAt(MonitorTableList.Count - 1);
            }
            
            // Performs the same rebuild as LoadFile, but from an element that is already in
            // memory.
            var values = data.Descendants("MonitorTable");
            
            foreach (var tableXml in values)
            {
                MonitorTable monitorTable = new MonitorTable(ProgrammingProject);
                monitorTable.Name = tableXml.Attribute("Name")?.Value;
                monitorTable.ParseXml(tableXml);
                MonitorTableList.Add(monitorTable);
            }
        }
        
        public XElement AppendMonitorTableXml(string name)
        {
            foreach (MonitorTable monitorTable in MonitorTableList)
            {
                // Uses ordinal, case-sensitive string equality; the first match wins, and null
                // means no table has that name.
                if (name == monitorTable.Name)
                {
                    XElement tableXml = new XElement("MonitorTable",
                        new XAttribute("Name", monitorTable.Name));
                    monitorTable.AppendXml(tableXml);
                    return tableXml;
                }
            }

            return null;
        }

        public void PasteFile(XDocument file)
        {
            // Appends to the existing tables without clearing them or checking names, so a pasted
            // table can share a name with one already present.
            var values = file.Descendants("MonitorTable");
            foreach (var tableXml in values)
            {
                MonitorTable monitorTable = new MonitorTable(ProgrammingProject);
                monitorTable.Name = tableXml.Attribute("Name")?.Value;
                monitorTable.ParseXml(tableXml);
                MonitorTableList.Add(monitorTable);
            }
        }
        
        void ModifiedInvoke(bool state)
        {
            // Every event raised through this manager passes false.
            ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(state));
        }
    }
}
