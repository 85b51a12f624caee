using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    /// <summary>
    /// Library node manager
    /// </summary>
    public class LibraryTreeNodeManager
    {
        #region protected fields
        /// <summary>
        /// Library manager tree node
        /// </summary>
        protected ITreeNodeItem libraryManagerNode = null;

        /// <summary>
        /// Library manager
        /// </summary>
        protected ILibraryManager libraryManager = null;

        /// <summary>
        /// ViewManager
        /// </summary>
        protected LibraryViewManager viewManager = null;

        /// <summary>
        /// Programming device operation holder 
        /// </summary>
        protected DeviceOperationHolder deviceOperationHolder = null;

        /// <summary>
        /// KeyWord Manager
        /// </summary>
        protected KeyWordManager keyWordManager = null;
        #endregion

        #region Public properties

        /// <summary>
        /// Library manager tree node
        /// </summary>
        public ITreeNodeItem LibraryManagerNode
        {
            get { return libraryManagerNode; }
            set { libraryManagerNode = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public LibraryTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction)
        {
            libraryManager = programmingProjectFunction.ProgrammingProject.LibraryManager;
            viewManager = programmingProjectFunction.LibraryViewManager;
            deviceOperationHolder = programmingProjectFunction.DeviceOperationHolder;
            keyWordManager = programmingProjectFunction.KeyWordManager;
            // The delegate reads libraryManagerNode, which stays null until
            // AppendLibraryManagerNode runs.
            viewManager.GetNodeLayerName = GetLibraryNodeLayerName;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Add library manager node
        /// </summary>
        /// <param name="baseNode"></param>
        public virtual void AppendLibraryManagerNode(ITreeNodeItem baseNode)
        {
            Guid contentID = Guid.NewGuid();
            libraryManagerNode = TreeNodeItem.Create(contentID, "Library", "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_LibRepository.ico");
            libraryManagerNode.Key = "PRG_LIBRARY_MANAGER";
            // The view manager keeps this ID to connect its library view to this tree node; every
            // append replaces it.
            viewManager.ContentID = contentID; //this is for roaming only
            libraryManagerNode.DoubleClick = viewManager.OnLibraryManager;
            baseNode.Nodes.Add(libraryManagerNode);
        }

        /// <summary>
        /// Provides a way to overwrite
        /// the return value of the logical node layer name.
        /// </summary>
        /// <returns>The name of the library manager note layer.</returns>
        protected virtual object GetLibraryNodeLayerName()
        {
            // Throws NullReferenceException if called before the node has been created.
            return libraryManagerNode.GetTreeNodeLayerDisplayName();
        }
        #endregion
    }
}
