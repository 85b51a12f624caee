/*
 * Serves as the library node for a programming project, holding the project and optional library
 * information. Like FolderItem, it subscribes to children as they are added. Key presses from POU
 * items are re-raised through its KeyDownEvent. Double-clicks from items and folders are re-raised
 * through the inherited DoubleClickEvent, still carrying the original item. Removed children are
 * unsubscribed.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using System;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class ProgrammingSyvoNiaProjectItem : PLCLibraryItem
    {
        private ProgrammingProject programmingProject;
        /// <summary>
        /// Not set by the constructor; it stays null until libraryInfomation is assigned.
        /// </summary>
        ILibraryInformation libInfo;
        /// <summary>
        /// </summary>
        /// <param name="programmingProject"></param>
        public ProgrammingSyvoNiaProjectItem(ProgrammingProject programmingProject)
        {
            this.programmingProject = programmingProject;

        }
        public ProgrammingProject ProgrammingProject
        {
            get { return programmingProject; }
        }
        public ILibraryInformation libraryInfomation
        {
            get
            {
                return libInfo;
            }
            set { libInfo = value; }
        }
        /// <summary>
        /// 綁定在library-item-keydown事件上
        /// </summary>
        public event Action<ProgrammingSyvoNiaPouItem, System.Windows.Input.Key> KeyDownEvent;
        /// <summary>
        /// Calls the inherited raiser instead of invoking DoubleClickEvent directly, because C#
        /// only lets an event be invoked from the class that declares it.
        /// </summary>
        private void OnItemDoubleClick(PLCLibraryItem e)
        {
            this.OnDoubleClickHander(e);
        }
        /// <summary>
        /// Only POU items are wired to this handler; DUT and global variable items expose
        /// KeyDownEvent with other item types, so their key presses are not forwarded here.
        /// </summary>
        private void OnItemKeyDown(ProgrammingSyvoNiaPouItem e, System.Windows.Input.Key key)
        {
            if(KeyDownEvent != null)
                KeyDownEvent(e, key);
        }
        /// <summary>
        /// Event Add
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNodeChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object t in e.NewItems)
                {
                    if (t as ProgrammingSyvoNiaPouItem != null)
                    {
                        (t as ProgrammingSyvoNiaPouItem).KeyDownEvent += this.OnItemKeyDown;
                    }
                    if (t as PLCLibraryItem != null)
                    {
                        (t as PLCLibraryItem).DoubleClickEvent += this.OnItemDoubleClick;
                    }
                    // FolderItem is not a PLCLibraryItem, so folders placed directly under the
                    // project need this check to pass double-clicks from their contents upward.
                    if (t as FolderItem != null)
                    {
                        (t as FolderItem).DoubleClickEvent += this.OnItemDoubleClick;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset) {
                // Reset notifications may arrive without OldItems, and in that case nothing is
                // unsubscribed.
                if (e.OldItems != null) {
                    foreach (object t in e.OldItems)
                    {
                        if (t as ProgrammingSyvoNiaPouItem != null)
                        {
                            (t as ProgrammingSyvoNiaPouItem).KeyDownEvent -= this.OnItemKeyDown;
                        }
                        if (t as PLCLibraryItem != null)
                        {
                            (t as PLCLibraryItem).DoubleClickEvent -= this.OnItemDoubleClick;
                        }
                        if (t as FolderItem != null)
                        {
                            (t as FolderItem).DoubleClickEvent -= this.OnItemDoubleClick;
                        }
                    }
                }
            }
        }
    }
}
