/*
 * Serves as the base tree node for library manager entries. It turns the base node's DoubleClick
 * into a DoubleClickEvent that carries the item itself. It reports a fixed drag-and-drop data
 * format equal to FolderItem's, so both kinds of node are treated alike when dragged. Subclasses
 * wrap a project object and add their own naming and key handling.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;

namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    public class PLCLibraryItem : DIATreeNodeItem , ILibraryNodeItem
    {
        public event Action<PLCLibraryItem> DoubleClickEvent;
        /// <summary>
        /// for UI 使用區別用的
        /// </summary>
        public const string DATA_FORMATE = "LibraryItem";
        /// <summary>
        /// Defaults to this base type rather than the runtime type, so a subclass reports
        /// typeof(PLCLibraryItem) unless NodeType is set or overridden.
        /// </summary>
        private object datatype = typeof(PLCLibraryItem);

        public PLCLibraryItem()
        {
            // Hooked in the constructor, so every instance, including each subclass, raises
            // DoubleClickEvent when its tree node is double-clicked.
            this.DoubleClick += OnDoubleClick;
        }
        #region Override
        public override object NodeType
        {
            get { return datatype; }
            set { datatype = value; }
        }
        /// <summary>
        /// 表示此item，給UI畫面拖拉時使用
        /// </summary>
        public override string Data_Formate
        {
            get
            {
                return DATA_FORMATE;
            }
            set
            {
                base.Data_Formate = value;
            }
        }

        #endregion
        #region 實作interface
        public string Version { get; set; }

        public string Author { get; set; }

        public string Comment { get; set; }

        public string FilePath { 
            get;
            set; }
        #endregion
        private void OnDoubleClick()
        {
            if (DoubleClickEvent != null)
                DoubleClickEvent(this);
        }
        /// <summary>
        /// event
        /// </summary>
        /// <param name="item"></param>
        public void OnDoubleClickHander(PLCLibraryItem item)
        {
            // Public so that parent nodes can raise this item's DoubleClickEvent with a child
            // item, passing that child up the tree unchanged.
            if(DoubleClickEvent != null)
                DoubleClickEvent(item);
        }
        #region 實作介面
        string ILibraryNodeItem.Series
        {
            get
            {
                return base.Series;
            }
            set
            {
                base.Series = value;
            }
        }
        #endregion
    }
}
