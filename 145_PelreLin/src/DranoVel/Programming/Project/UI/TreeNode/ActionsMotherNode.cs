/*
 * Builds the "Actions" folder under an SFC POU and keeps its child nodes in step with the POU's
 * ActionManager.ActionList. Additions to the list create an ActionTreeNode for each new action,
 * with its context menu, properties popup and editor opening wired to the SfcElementViewManager.
 * Removals drop the child whose ContentId matches the action's GlobalId. The device's IsOnline
 * flag turns renaming of the children off while online and back on while offline.
 */
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Extension;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class ActionsMotherNode : ProgramBaseTreeNode
    {
        private ActionManager actionsData = null;
        private SfcElementViewManager sfcElementViewManager;
        private POU sfcPou = null;
        private KeyWordManager keyWordManager = null;
        private DeviceInfoObject deviceInfoObject = null;
        private ProgrammingProjectFileReader projectFileReader = null;
        private PlcSecurityData securityData = null;

        /// <summary>
        /// No child nodes are made here. Children come only from AddActionTreeNodes, which the Add
        /// branch of the collection handler calls and which callers can also call directly.
        /// </summary>
        public ActionsMotherNode(POU sfcPou, KeyWordManager keyWordManager, SfcElementViewManager sfcElementViewManager, DeviceInfoObject deviceInfoObject, ProgrammingProjectFileReader projectFileReader, PlcSecurityData securityData)
        {
            this.keyWordManager = keyWordManager;
            this.sfcPou = sfcPou;
            this.actionsData = sfcPou.ActionManager;

            this.Key = "PRG_Actions"; ;
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_Actions.ico", System.UriKind.RelativeOrAbsolute));
            this.IsEnabled = true;
            this.sfcElementViewManager = sfcElementViewManager;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;
            this.securityData = securityData;

            // Both handlers stay on the same list, and this node's handler is added first, so it
            // runs before the view manager's handler on each change.
            this.actionsData.ActionList.CollectionChanged += ActionsCollectionChanged;
            this.actionsData.ActionList.CollectionChanged += sfcElementViewManager.ActionCollectionChanged;
            // The handler is wrapped in WeakEventHandler before it is attached to the device
            // object.
            deviceInfoObject.PropertyChanged += new PelreLin.DranoVel.Handler.WeakEventHandler<System.ComponentModel.PropertyChangedEventArgs>(DeviceInfoObjectPropertyChanged).Handler;

        }

        public POU SfcPou
        {
            get
            {
                return sfcPou;
            }
            set
            {
                sfcPou = value;
            }
        }

        /// <summary>
        /// Only IsOnline changes matter here: going online turns renaming off and going offline
        /// turns it back on.
        /// </summary>
        private void DeviceInfoObjectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnline")
            {
                if (this.deviceInfoObject.IsOnline)
                {
                    SetNodeEnableRename(false);
                }
                else
                {
                    SetNodeEnableRename(true);
                }
            }
        }

        private void SetNodeEnableRename(bool enable) 
        {
            // System-default actions are skipped so that going offline does not give them back the
            // rename that EditableSetting took away. Any child that is not an ActionTreeNode is
            // always updated.
            foreach (ITreeNodeItem node in this.Nodes)
            {
                if (node is ActionTreeNode)
                {
                    if ((node as ActionTreeNode).ActionData?.IsSystemDefault ?? false)
                    {
                        continue;
                    }
                }
                node.IsEnableRename = enable;
            }
        }

        /// <summary>
        /// Given to the editor as a callback, so the layer name is looked up each time it is asked
        /// for. An id with no matching child gives null.
        /// </summary>
        public object GetActionNodeLayerName(Guid id)
        {


            var node = GetFirstOrDefaultNode(id);
            return node?.GetTreeNodeLayerDisplayName();

        }
        public void AddActionTreeNodes(IEnumerable<SfcAction> actionList)
        {
            foreach (var action in actionList)
            {
                // Each node gets the keyword manager's name check, and its menu opens the
                // properties popup through the view manager.
                ActionTreeNode actionNode = new ActionTreeNode(action, this.securityData, this.keyWordManager.IsValidObjectName);
                ActionNodeMenuViewModel actionMenuViewModel = new ActionNodeMenuViewModel(actionNode, this.sfcPou, this.deviceInfoObject, this.projectFileReader);
                actionMenuViewModel.Properties += (a) => { sfcElementViewManager.OnPopupActionPropertiesView(a); };
                actionNode.ContextMenuViewModel = actionMenuViewModel;
                this.Nodes.Add(actionNode);

                // The editor receives both the action and this node's lookup method, so it can ask
                // for the node's layer name by id.
                actionNode.OpenEditor += (a) => sfcElementViewManager.OnProgrammingEditor(a, GetActionNodeLayerName);
            }
        }
        private void ActionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AddActionTreeNodes(e.NewItems.Cast<SfcAction>());
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Each removed action's node is found by GlobalId. Replace, Move and Reset
                // notifications are not handled, so they leave the children unchanged.
                foreach (SfcAction action in e.OldItems)
                {
                    var node = this.GetFirstOrDefaultNode(action.GlobalId);
                    this.Nodes.Remove(node);
                }
            }
        }

    }
}
