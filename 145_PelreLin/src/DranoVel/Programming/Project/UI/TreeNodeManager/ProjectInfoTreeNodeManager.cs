using System;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    /// <summary>
    /// Project info node manager
    /// </summary>
    public class ProjectInfoTreeNodeManager
    {
        #region protected fields
        /// <summary>
        /// Project information tree node
        /// </summary>
        protected ITreeNodeItem projectInfoNode = null;

        /// <summary>
        /// ViewManager
        /// </summary>
        protected ProjectInfoViewManager viewManager = null;

        /// <summary>
        /// Programming device operation holder 
        /// </summary>
        protected DeviceOperationHolder deviceOperationHolder = null;

        /// <summary>
        /// KeyWord Manager
        /// </summary>
        protected KeyWordManager keyWordManager = null;


        /// <summary>
        /// library
        /// </summary>
        private ProgrammingLibrary library;

        #endregion

        #region Public properties

        /// <summary>
        /// Project information tree node
        /// </summary>
        public ITreeNodeItem ProjectInfoNode
        {
            get { return projectInfoNode; }
            set { projectInfoNode = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ProjectInfoTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction, ProgrammingLibrary library)
        {
            // The library is only stored here; no member shown reads it.
            this.library = library;
            viewManager = programmingProjectFunction.ProjectInfoViewManager;
            deviceOperationHolder = programmingProjectFunction.DeviceOperationHolder;
            keyWordManager = programmingProjectFunction.KeyWordManager;
            // The view manager calls back into this method for the layer name, so it depends on
            // AppendLibraryManagerNode having created projectInfoNode first.
            viewManager.GetNodeLayerName = GetProjectInfoNodeLayerName;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Add project information node
        /// </summary>
        /// <param name="baseNode"></param>
        public virtual void AppendLibraryManagerNode(ITreeNodeItem baseNode)
        {
            // A new content ID is made on every append, so the view manager always holds the ID of
            // the most recently built node.
            Guid contentID = Guid.NewGuid();
            projectInfoNode = TreeNodeItem.Create(contentID, "Project Information", "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TaskManager.ico");
            projectInfoNode.Key = "BOP_PRINT_PROJECT_INFORMATION";
            // The node and the view manager must share this ID for the opened view to be matched
            // back to its tree node.
            viewManager.ContentID = contentID; //this is for roaming only
            projectInfoNode.DoubleClick = viewManager.OnProjectInfo;
            baseNode.Nodes.Add(projectInfoNode);
        }

        /// <summary>
        /// Provides a way to overwrite
        /// the return value of the logical node layer name.
        /// </summary>
        /// <returns>The name of the project information node layer.</returns>
        protected virtual object GetProjectInfoNodeLayerName()
        {
            // Throws NullReferenceException if called before AppendLibraryManagerNode has created
            // the node.
            return projectInfoNode.GetTreeNodeLayerDisplayName();
        }
        #endregion
    }
}
