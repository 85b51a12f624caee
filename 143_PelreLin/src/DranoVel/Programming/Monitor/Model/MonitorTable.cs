/*
 * Holds one monitor table (its name, comment, display settings and an observable list of monitor
 * items) and converts it to and from XML. AppendXml writes the Synchronization and FloatCount
 * attributes and each item's own XML onto an element the caller creates. ParseXml reverses that,
 * disposing and replacing the current items. Items built during parsing share the table's
 * UndoableActionManager, which is created on first access if none was assigned. Disposing the
 * table disposes every item and empties the list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.Programming.Monitor.Model
{
    public class MonitorTable : NotifyPropertyChanged, PelreLin.DranoVel.Programming.Utility.IEditableObject, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Set once the first Dispose call completes, so later calls return at once.
        /// </summary>
        bool _isDisposed;
        /// <summary>
        /// Written as the Synchronization attribute; parsing overwrites it only when that attribute
        /// holds a valid bool.
        /// </summary>
        public bool IsSynchronization { get; set; } = true;

        public Guid GlobalId
        {
            get => globalId; set => globalId = value;
        }

        private string name = String.Empty;
        private Guid globalId = Guid.NewGuid();
        private UndoableActionManager undoActionManager;
        private string comment;
        private ObservableCollection < MonitorItem> monitorItemList = new ObservableCollection<MonitorItem>();

        /// <summary>
        /// Monitor table comment.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
                RaisePropertyChanged(nameof(Comment));
            }
        }

        /// <summary>
        /// Monitor table name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// True if this is a system default monitor table.
        /// </summary>
        public bool IsSystemDefault { get; set; }

        /// <summary>
        /// True if rename is supported.
        /// </summary>
        public bool IsEnableRename { get; set; } = true;

        /// <summary>
        /// True if monitor table is hidden.
        /// </summary>
        public bool IsHidden { get; set; }
        
        /// <summary>
        /// Decimal part bits.
        /// </summary>
        public int FloatCount { get; set; } = 3;

        /// <summary>
        /// The setter swaps the list instance without moving handlers, so anything subscribed to
        /// the old list's CollectionChanged keeps watching the old one.
        /// </summary>
        public ObservableCollection<MonitorItem> MonitorItemList
        {
            get => monitorItemList; set => monitorItemList = value;
        }

        public ProgrammingProject ProgrammingProject { get; set; }

        public UndoableActionManager UndoableActionManager
        {
            get
            {
                // Created lazily so that items parsed in ParseXml always receive a non-null
                // manager.
                if (undoActionManager == null)
                {
                    undoActionManager = new UndoableActionManager();
                }

                return undoActionManager;
            }
            
            set
            {
                if (undoActionManager != value)
                {
                    undoActionManager = value;
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MonitorTable(ProgrammingProject programmingProject)
        {
            InitialEditSetting();

            ProgrammingProject = programmingProject;
        }

        ~MonitorTable()
        {
            Dispose(false);
        }

        public void AppendXml(XElement source)
        {
            // These attribute names must match the ones ParseXml reads back; FloatCount uses the
            // property name in both places.
            XAttribute synchronizationAttribute = new XAttribute("Synchronization", IsSynchronization);
            source.Add(synchronizationAttribute);

            XAttribute floatCountAttribute = new XAttribute(nameof(FloatCount), FloatCount);
            source.Add(floatCountAttribute);
            
            foreach (var monitorItem in monitorItemList)
            {
                monitorItem.AppendXml(source);
            }
        }
        
        public void ParseXml(XElement source)
        {
            // Existing items are disposed before the list is cleared, so parsing replaces the
            // items rather than appending to them.
            foreach (var monitorItem in MonitorItemList)
            {
                monitorItem.Dispose();
            }

            MonitorItemList.Clear();
            bool isSynchronization = false;
            int floatCount = -1;

            // When the attribute is missing or is not a valid bool, IsSynchronization keeps its
            // current value; for example "yes" fails TryParse and leaves it unchanged.
            if (source.Attribute("Synchronization") != null &&
                bool.TryParse(source.Attribute("Synchronization")?.Value, out isSynchronization))
            {
                IsSynchronization = isSynchronization;
            }

            // FloatCount follows the same rule: a missing attribute or "abc" leaves the current
            // value (default 3), while a parsed value such as "-2" is taken as is.
            if (source.Attribute(nameof(FloatCount)) != null && 
                int.TryParse(source.Attribute(nameof(FloatCount))?.Value, out floatCount))
            {
                FloatCount = floatCount;
            }

            // Every direct child element is treated as a monitor item, whatever its name.
            var monitorItemElements = source.Elements().Select(x => x);
            for (int i = 0; i < monitorItemElements.Count(); i++)
            {
                // Each item gets this table's project and undo manager, so all items of the table
                // share one undo history.
                MonitorItem addAdress = new MonitorItem(ProgrammingProject, UndoableActionManager);
                addAdress.ParseXml(monitorItemElements.ElementAt(i));
                MonitorItemList.Add(addAdress);
            }
        }

        void InitialEditSetting()
        {
            IsSystemDefault = false;
        }

        #region Implement IDisposable interface

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When disposing is false (the finalizer path), only the flag is set and managed objects
        /// are left untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                DetachPropertyChanged();
                
                // Items are disposed before Clear, so that none is left undisposed once the list
                // is emptied.
                foreach (var monitorItem in MonitorItemList)
                {
                    monitorItem.Dispose();
                }
                
                MonitorItemList.Clear();
            }

            _isDisposed = true;
        }

        #endregion
    }
}
