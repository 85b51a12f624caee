using System;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager
{
    /// <summary>
    /// Task node manager
    /// </summary>
    public class TaskTreeNodeManager
    {
        #region protected fields
        /// <summary>
        /// Task manager tree node
        /// </summary>
        protected ITreeNodeItem taskManagerNode = null;

        /// <summary>
        /// Programming task manager 
        /// </summary>
        protected TaskManager taskManager = null;

        /// <summary>
        /// ViewManager
        /// </summary>
        protected TaskViewManager viewManager = null;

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
        /// Task manager tree node
        /// </summary>
        public ITreeNodeItem TaskManagerNode
        {
            get { return taskManagerNode; }
            set { taskManagerNode = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public TaskTreeNodeManager(ProgrammingProjectFunction programmingProjectFunction)
        {
            taskManager = programmingProjectFunction.ProgrammingProject.TaskManager;
            viewManager = programmingProjectFunction.TaskViewManager;
            deviceOperationHolder = programmingProjectFunction.DeviceOperationHolder;
            keyWordManager = programmingProjectFunction.KeyWordManager;
            // The delegate reads taskManagerNode, which stays null until AppendTaskManagerNode
            // runs.
            viewManager.GetNodeLayerName = GetTaskNodeLayerName;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Add Task manager node
        /// </summary>
        /// <param name="baseNode"></param>
        public virtual void AppendTaskManagerNode(ITreeNodeItem baseNode)
        {
            Guid contentID = Guid.NewGuid();
            taskManagerNode = TreeNodeItem.Create(contentID,"TaskManager", "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TaskManager.ico");
            taskManagerNode.Key = "PRG_TaskManager";
            // The node and the view manager share this ID so the opened task view can be tied to
            // its tree node.
            viewManager.ContentID = contentID; //this is for roaming only
            taskManagerNode.DoubleClick = viewManager.OnTaskManager;
            baseNode.Nodes.Add(taskManagerNode);

            // The context menu is set after the node is already in the tree, so for a short time
            // the node has no menu.
            taskManagerNode.ContextMenuViewModel = new TaskManagerNodeMenuViewModel(taskManagerNode, deviceOperationHolder);
        }

        /// <summary>
        /// Provides a way to overwrite
        /// the return value of the logical node layer name.
        /// </summary>
        /// <returns>The name of the task manager note layer.</returns>
        protected virtual object GetTaskNodeLayerName()
        {
            // Throws NullReferenceException if the view manager asks before AppendTaskManagerNode
            // has run.
            return taskManagerNode.GetTreeNodeLayerDisplayName();
        }
        #endregion
    }
}
