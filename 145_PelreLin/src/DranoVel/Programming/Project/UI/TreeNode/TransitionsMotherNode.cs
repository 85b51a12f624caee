/*
 * Acts as the "Transitions" folder node of an SFC POU and keeps its children in step with that
 * POU's TransitionManager.TransitionList. Added transitions become TransitionTreeNode children,
 * each with a context menu, a language icon and an editor-opening handler. Removed transitions are
 * found by GlobalId and their nodes dropped. The constructor creates no children, so nodes appear
 * only through AddTransitionTreeNodes, either from the collection handler or from a direct call
 * since the method is public. The device's IsOnline state toggles renaming for the child nodes.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.Menu;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class TransitionsMotherNode : ProgramBaseTreeNode
    {
        private TransitionManager            transitionsData;
        private SfcElementViewManager        sfcElementViewManager;
        private POU                          sfcPou;
        private KeyWordManager               keyWordManager;
        private DeviceInfoObject             deviceInfoObject;
        private ProgrammingProjectFileReader projectFileReader;
        private PlcSecurityData              securityData;

        public TransitionsMotherNode(POU sfcPou,
                                   KeyWordManager keyWordManager,
                                   SfcElementViewManager sfcElementViewManager,
                                   DeviceInfoObject deviceInfoObject,
                                   ProgrammingProjectFileReader projectFileReader,
                                   PlcSecurityData securityData)
        {
            this.keyWordManager = keyWordManager;
            this.sfcPou = sfcPou;
            this.transitionsData = sfcPou.TransitionManager;

            this.Key = "PRG_Transitions";
            this.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Transitions.ico", UriKind.RelativeOrAbsolute));
            this.IsEnabled = true;
            this.sfcElementViewManager = sfcElementViewManager;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;
            this.securityData = securityData;
            // Both handlers are attached to the same collection, this node's first, so on each
            // change the tree updates before sfcElementViewManager is notified.
            this.transitionsData.TransitionList.CollectionChanged += this.TransitionsCollectionChanged;
            this.transitionsData.TransitionList.CollectionChanged += sfcElementViewManager.TransitionCollectionChanged;

            // The handler is wrapped in WeakEventHandler instead of being attached to
            // deviceInfoObject directly.
            this.deviceInfoObject.PropertyChanged += new PropertyChangedEventHandler(new WeakEventHandler<PropertyChangedEventArgs>(DeviceInfoObjectPropertyChanged).Handler);
        }

        public POU SfcPou
        {
            get { return this.sfcPou; }
            set { this.sfcPou = value; }
        }

        #region Private
        private void DeviceInfoObjectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsOnline changes matter: going online disables renaming and going offline
            // enables it.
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
            // Every child gets the new flag except TransitionTreeNodes whose transition is system
            // default, which stay non-renamable. A null TransitionData falls to false through ??
            // and is not skipped.
            foreach (var node in this.Nodes)
            {
                if (node is TransitionTreeNode)
                {
                    if ((node as TransitionTreeNode).TransitionData?.IsSystemDefault ?? false)
                    {
                        continue;
                    }
                }

                node.IsEnableRename = enable;
            }
        }

        /// <summary>
        /// Maps LD, SFC, CFC and ST to their icons, and any other language gives a null glyph; the
        /// method is virtual so a subclass can replace the mapping.
        /// </summary>
        protected virtual BitmapImage GetIcon(ProgrammingLanguage language)
        {
            if (language == ProgrammingLanguage.LD)
            {
                return new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeLD.ico", UriKind.RelativeOrAbsolute));
            }
            else if (language == ProgrammingLanguage.SFC)
            {
                return new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeSFC.ico", UriKind.RelativeOrAbsolute));
            }
            else if (language == ProgrammingLanguage.CFC)
            {
                return new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeCFC.ico", UriKind.RelativeOrAbsolute));
            }
            else if (language == ProgrammingLanguage.ST)
            {
                return new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_activeST.ico", UriKind.RelativeOrAbsolute));
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region HeartBeat

        /// <summary>
        /// 取得 右側區域的名稱 。例如：在SFC EDITOR 的案例： "PRG_SFC/STEP3"
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public object GetTransitionNodeLayerName(Guid id)
        {
            // Looks up the child by id and returns null when no node matches.
            ITreeNodeItem node = this.GetFirstOrDefaultNode(id);
            return node?.GetTreeNodeLayerDisplayName();
        }

        public void AddTransitionTreeNodes(System.Collections.Generic.IEnumerable<Transition> transList)
        {
            foreach (var item in transList)
            {
                // The keyword manager's IsValidObjectName becomes the node's rename validator,
                // used as the last check in EditName.
                var node = new TransitionTreeNode(item, this.securityData, this.keyWordManager.IsValidObjectName);
                var nodeMenuModel = new TransitionNodeMenuViewModel(node, this.sfcPou, this.deviceInfoObject, this.projectFileReader);
                // The menu's Properties event is routed to the view manager's properties popup.
                nodeMenuModel.Properties += sfcElementViewManager.OnPopupTransPropertiesView;
                node.Glyph = GetIcon(item.CodeLanguage);
                node.ContextMenuViewModel = nodeMenuModel;
                this.Nodes.Add(node);

                // The editor is opened through the view manager with GetTransitionNodeLayerName as
                // a callback, so the editor can resolve the node's layer display name from its id.
                node.OpenEditor += (t) =>
                {
                    sfcElementViewManager.OnProgrammingEditor(t, GetTransitionNodeLayerName);
                };

            }
        }

        private void TransitionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled, so Replace, Move and Reset actions leave the child
            // nodes unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.AddTransitionTreeNodes(e.NewItems.Cast<Transition>());
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Transition tran in e.OldItems)
                {
                    // The lookup uses the transition's GlobalId, the same value each
                    // TransitionTreeNode stores as its ContentId in its constructor.
                    var transitionNodeItem = this.GetFirstOrDefaultNode(tran.GlobalId);
                    this.Nodes.Remove(transitionNodeItem);
                }
            }
        }

        private object GetDutNodeLayerName(Guid id)  //  取得 右側區域的名稱 。例如：在SFC EDITOR 的案例： "PRG_SFC/STEP3"
        {
            ITreeNodeItem node = this.GetFirstOrDefaultNode(id);
            return node?.GetTreeNodeLayerDisplayName();
        }
        #endregion

        private void DoubleClickEvent_Transition(Transition t)
        {
            sfcElementViewManager.OnProgrammingEditor(t, GetTransitionNodeLayerName);

        }
    }
}
