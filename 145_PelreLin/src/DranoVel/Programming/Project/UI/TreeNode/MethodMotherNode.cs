/*
 * Groups the methods of one function-block POU under a single tree node and keeps that group in
 * step with the POU's method list and the device connection. The constructor subscribes to the
 * method list, both for this node and for the view manager, and to device property changes. Delete
 * removes those same three handlers before calling the base Delete. Added methods become
 * MethodTreeNodes with a context menu and an editor hook, removed methods are found by GlobalId
 * and taken out, and going online or offline toggles renaming on every child except system default
 * methods.
 */
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.UI.Menu;

using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Security.Models;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.UI.TreeNode
{
    public class MethodMotherNode : ProgramBaseTreeNode
    {
        private MethodManager methodManger;
        private MethodViewManager methodViewManager;
        private POU fbPou;
        private KeyWordManager keyWordManager;
        private DeviceInfoObject deviceInfoObject;
        private ProgrammingProjectFileReader projectFileReader;
        private PlcSecurityData securityData;
        /// <summary>
        /// Passed on to each MethodTreeNode created by this node.
        /// </summary>
        private bool isLibraryBase = false;

        public MethodMotherNode(
            POU fbPou, ProgrammingLibrary libPrjLibrary,
            KeyWordManager keyWordManager,
            MethodViewManager methodViewManager,
            DeviceInfoObject deviceInfoObject,
            ProgrammingProjectFileReader projectFileReader, PlcSecurityData securityData, bool IsLibraryBase = false)
        {
            this.keyWordManager = keyWordManager;
            this.libProjectLibrary = libPrjLibrary;
            this.fbPou = fbPou;
            // The method manager is taken from the POU once; assigning FbPou later does not move
            // the subscriptions to another POU's list.
            methodManger = fbPou.MethodManager;
            this.Key = "PRG_Methods";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Actions.ico", UriKind.RelativeOrAbsolute));
            this.IsEnabled = true;
            this.methodViewManager = methodViewManager;
            this.deviceInfoObject = deviceInfoObject;
            this.projectFileReader = projectFileReader;
            this.securityData = securityData;
            isLibraryBase = IsLibraryBase;
            // Multicast handlers run in subscription order, so this node builds the tree node for
            // a new method before the view manager's handler sees the same change.
            methodManger.MethodList.CollectionChanged += MethodsCollectionChanged;
            methodManger.MethodList.CollectionChanged += methodViewManager.MethodsCollectionChanged;
            deviceInfoObject.PropertyChanged += DeviceInfoObjectPropertyChanged;
        }

        public POU FbPou { get => fbPou; set => fbPou = value; }

        public ProgrammingLibrary libProjectLibrary { get; set; }

        private void DeviceInfoObjectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnline")
            {
                if (deviceInfoObject.IsOnline)
                {
                    // An online device locks renaming; going offline unlocks it again.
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
            foreach (var node in this.Nodes)
            {
                // System default methods are skipped in both directions, so going online or
                // offline never changes their rename state.
                if (node is MethodTreeNode && (((node as MethodTreeNode).Method as POU)?.IsSystemDefault ?? false))
                {
                    continue;
                }
                node.IsEnableRename = enable;
            }
        }

        /// <summary>
        /// Get the method node layer name by id;
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public object GetMethodNodeLayerName(Guid id)
        {
            // Returns null when no child node has the given id.
            var node = GetFirstOrDefaultNode(id);
            return node?.GetTreeNodeLayerDisplayName();
        }

        private bool CanNotEdit()
        {
            // Reports not editable when there is no device info object or the device says so. It
            // is passed to child nodes as a delegate, so the answer is read each time it is needed
            // rather than fixed when the node is created.
            return deviceInfoObject == null || deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// 將一個只有方法是 MethodList 中的項目轉換成 MethodNode 加入到 FbTreeNode
        /// </summary>
        /// <param name="methodList"></param>
        public void AddMethodTreeNodes(IEnumerable<Method> methodList)
        {
            foreach (var m in methodList)
            {
                var methodTreeNode = new MethodTreeNode(m, this.securityData, this.libProjectLibrary, CanNotEdit, this.keyWordManager.IsValidObjectName, this.isLibraryBase);
                var methodMenuViewModel = new MethodNodeMenuViewModel(methodTreeNode, fbPou, deviceInfoObject, projectFileReader);
                // Properties requests from the context menu are forwarded to the view manager's
                // popup.
                methodMenuViewModel.Properties += methodViewManager.OnPopupPouPropertiesView;
                methodTreeNode.ContextMenuViewModel = methodMenuViewModel;
                Nodes.Add(methodTreeNode);
                // The editor receives GetMethodNodeLayerName as a callback so it can ask this node
                // for a method's layer display name by id.
                methodTreeNode.OpenEditor += (Method a) => { methodViewManager.OnProgrammingEditor(a, GetMethodNodeLayerName); };
                methodTreeNode.IsExpanded = true;
            }
        }

        private void MethodsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Reset, Replace and Move actions leave the child
            // nodes unchanged.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.AddMethodTreeNodes(e.NewItems.Cast<Method>());
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Method OldItem in e.OldItems)
                {
                    // Each removed method is read as a POU to get its GlobalId, which is the id
                    // its tree node is looked up by.
                    var method = (POU)OldItem;
                    var nodeWillBeRemoved = GetFirstOrDefaultNode(method.GlobalId);
                    Nodes.Remove(nodeWillBeRemoved);
                }
            }
        }

        public override void Delete()
        {
            // Unsubscribing the same handlers stops the method list and the device object from
            // calling into this node after it is deleted.
            methodManger.MethodList.CollectionChanged -= MethodsCollectionChanged;
            methodManger.MethodList.CollectionChanged -= methodViewManager.MethodsCollectionChanged;
            deviceInfoObject.PropertyChanged -= DeviceInfoObjectPropertyChanged;
            base.Delete();
        }
    }
}
