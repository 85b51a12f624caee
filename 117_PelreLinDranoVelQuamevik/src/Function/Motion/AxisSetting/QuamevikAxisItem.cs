/*
 * Represents one axis node in the device's motion tree and keeps three things in step: the tree
 * node, the axis settings held by its adapter, and a PLC variable that the axes variable manager
 * creates and removes. The constructor wires events so that a double-click opens an editor
 * document, the context menu's remove request runs RemoveAxisItem, and renames of the device or of
 * the axis identifier refresh the node, the variable name and the editor title. Enable and Disable
 * attach and detach the double-click and context menu without losing the editor, and Dispose
 * undoes the constructor's subscriptions once.
 */
namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    using PelreLin.Component.Common.Utils.Error;
    using PelreLin.DranoVel.AxisComponentAdapter;
    using PelreLin.DranoVel.CommonComponentAdapter;
    using PelreLin.DranoVel.ComponentContainer;
    using PelreLin.DranoVel.ComponentContainer.View;
    using PelreLin.DranoVel.ComponentContainer.ViewModel;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DIAStudio.Quamevik.Function.Motion.AxisSetting;
    using PelreLin.Designer.Application.Package.Axis;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Component.Common.Utils.Interface;
    using PelreLin.Component.Common.UI;

    public class QuamevikAxisItem : QuamevikNodeBase, IQuamevikAxisItem
    {
        #region Member
        private IQuamevikAxisSettingResource axisResource;
        private UIFramework.Modules.TreeView.ITreeNodeItem axisChildNode;
        private QuamevikAxisItemContextMenu axisItemContextMenu;
        private FrameworkElement axisItemView;
        private IAxisAdapter axisItemAdapter;
        private DevicePackageAxis axisPackage;
        private QuamevikAxesVarManager axesVarManager;
        private bool disposedValue;
        private readonly string VariableType = "MC.AXIS_REF";
        #endregion
        #region Attributes
        /// <summary>
        /// The editor is built once, on first read, and then reused. Every later open or retitle
        /// works on the same view and its AxisContainerViewModel, which is bound to the adapter and
        /// tagged with the tree node's content id.
        /// </summary>
        protected FrameworkElement AxisItemView
        {
            get
            {
                if (this.axisItemView == null)
                {
                    this.axisItemView = new ContainerView();
                    var viewModel = new AxisContainerViewModel(this.axisItemAdapter);
                    viewModel.ContentId = this.NodeContentId;
                    this.axisItemView.DataContext = viewModel;
                }

                return this.axisItemView;
            }
        }

        public string ItemName { get; private set; }

        public object NodeContentId { get; private set; }

        public uint AxesID { get; set; }

        public Func<IQuamevikAxisItem, bool> RemoveAxisItemEvent { get; set; }

        public PelreLin.Component.Motion.Axis.Model.IAxisSetting AxisItemData { get; private set; }
        public Variable Variable { get; private set; }

        #endregion
        /// <summary>
        /// axisChildNode and axisItemAdapter are dereferenced here, so neither may be null.
        /// AxisItemData and axisPackage are taken from the adapter at construction and are not
        /// refreshed later.
        /// </summary>
        public QuamevikAxisItem(
            IQuamevikAxisSettingResource axisResource,
            UIFramework.Modules.TreeView.ITreeNodeItem axisChildNode,
            QuamevikAxisItemAdapter axisItemAdapter,
            QuamevikAxesVarManager axesVarManager) : base(axisResource)
        {
            this.axisResource = axisResource;
            this.axisChildNode = axisChildNode;
            this.NodeContentId = axisChildNode.ContentId;
            this.axisItemAdapter = axisItemAdapter;
            this.AxisItemData = axisItemAdapter.AxisItemData;
            this.axisPackage = axisItemAdapter.AxisPackage;
            this.axesVarManager = axesVarManager;
            // The context menu gets the axis package and this item, and its remove request is
            // routed back to RemoveAxisItem.
            this.axisItemContextMenu = new QuamevikAxisItemContextMenu(axisItemAdapter.AxisPackage, this);
            this.axisItemContextMenu.RemoveAxisItemEvent += this.RemoveAxisItem;
            this.axisChildNode.ContextMenuViewModel = new QuamevikAxisItemContextMenuViewModel(this.axisItemContextMenu);
            this.axisChildNode.DoubleClick += this.OpenAxisItemView;

            // 跟隨MSX裝置名稱
            this.axisResource.DeviceNameChanged += this.QuamevikDevice_DeviceNameChanged;
            // Identifier renames flow into IdentifierName_PropertyChanged, which renames both the
            // PLC variable and the tree node.
            this.AxisItemData.IdentifierName.PropertyChanged += IdentifierName_PropertyChanged;

        }

        /// <summary>
        /// Runs only once, guarded by disposedValue. Each subscription made in the constructor is
        /// removed before its reference is dropped, so the node, device resource and identifier no
        /// longer call into a disposed item.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (axisChildNode != null)
                {
                    this.axisChildNode.DoubleClick -= this.OpenAxisItemView;
                    this.axisChildNode = null;
                }

                if (this.axisResource != null)
                {
                    this.axisResource.DeviceNameChanged -= this.QuamevikDevice_DeviceNameChanged;
                    this.axisResource = null;
                }

                if (this.AxisItemData?.IdentifierName != null)
                {
                    this.AxisItemData.IdentifierName.PropertyChanged -= IdentifierName_PropertyChanged;
                    this.AxisItemData = null;
                }

                // The editor's view model is closed and then disposed, unlike Disable, which only
                // closes it.
                if (this.AxisItemView != null)
                {
                    if (this.AxisItemView.DataContext is AxisContainerViewModel viewModel)
                    {
                        viewModel.Close();
                        viewModel.Dispose();
                        viewModel = null;
                    }
                }

                if (this.axisItemContextMenu != null)
                {
                    this.axisItemContextMenu.RemoveAxisItemEvent -= this.RemoveAxisItem;
                    this.axisItemContextMenu.Dispose();
                    this.axisItemContextMenu = null;
                }

                if (this.axisItemAdapter != null)
                {
                    this.axisItemAdapter?.Dispose();
                    this.axisItemAdapter = null;
                }

                // Clearing the callback drops this item's link to the owner that removes it from
                // the tree.
                this.RemoveAxisItemEvent = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法中
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The view model is created without a title, so ReloadDisplayName runs after the panel is
        /// added to give the document its device-and-node title.
        /// </summary>
        public void OpenAxisItemView()
        {
            UIFrameworkManager.LayoutManager.AddDocumentPanel(this.AxisItemView, true);
            this.ReloadDisplayName();
        }

        /// <summary>
        /// The variable is named after the current identifier. When the manager returns null,
        /// Variable keeps its previous value and the method returns false.
        /// </summary>
        public bool AddAxisVariable(PelreLin.Plc.Corner.Motion.Axis.Model.CornerAxisType axistype)
        {
            var ok = false;
            string varName = this.AxisItemData.IdentifierName.RString;

            var tagdata = this.axesVarManager.AddAxisVariable(varName, axistype);
            if (tagdata != null)
            {
                this.Variable = tagdata;
                ok = true;
            }
            return ok;
        }

        private void RemoveVariable()
        {
            this.axesVarManager.RemoveAxisVariable(Variable);
        }
        /// <summary>
        /// Acts on this item, not on the axisItem argument. The order is fixed: the axis group is
        /// deleted from the package, then the variable is removed, then the owner is asked to drop
        /// this item, and the owner's answer is returned.
        /// </summary>
        public bool RemoveAxisItem(IQuamevikAxisItem axisItem)
        {
            this.axisPackage.DeleteAxisGroup(this.AxisItemData);
            this.RemoveVariable();
            return this.RemoveAxisItemEvent(this);
        }

        private void QuamevikDevice_DeviceNameChanged(object sender, EventArgs e)
        {
            this.ReloadDisplayName();
        }

        /// <summary>
        /// Only ReferenceString senders are handled; any other sender changes nothing. The variable
        /// is renamed before the node so that the variable name keeps matching the axis identifier.
        /// </summary>
        private void IdentifierName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string newName = null;
            if (sender is global::SolsaVel.Common.Utility.ReferenceString refStr)
            {
                newName = refStr.RString;

                if (this.Variable != null)
                {
                    this.Variable.Name = newName;
                }
                this.ReloadDisplayName(newName);
            }
        }

        /// <summary>
        /// A non-empty name is pushed to the tree node's EditName. A null name, as used for device
        /// renames and for opening the editor, only recomputes the editor title.
        /// </summary>
        private void ReloadDisplayName(string newName = null)
        {
            //不方便直接使用this.ItemName，因為只有load file的時候才會更新this.ItemName
            if (!string.IsNullOrEmpty(newName))
            {
                this.axisChildNode.EditName = newName;
            }
            // Uses the field, not AxisItemView, so a rename does not create the editor. The title
            // is the device name, "_" and the node display name; for example "QUAMEVIK1" and "X_Axis"
            // give "QUAMEVIK1_X_Axis".
            if (this.axisItemView != null)
            {
                if (this.axisItemView.DataContext is AxisContainerViewModel viewModel)
                {
                    viewModel.DisplayName = this.axisResource.DeviceName + "_" + this.axisChildNode.DisplayName;
                }
            }
        }

        /// <summary>
        /// 當Variable type有變動
        /// </summary>
        /// <param name="axistype"></param>
        /// <returns></returns>
        public bool DataPropertyChange(PelreLin.Plc.Corner.Motion.Axis.Model.CornerAxisType axistype)
        {
            var oldtype = this.AxisItemData.AxisType;
            return this.axesVarManager.ChangeVariableType(this.Variable, axistype);
        }
        /// <summary>
        /// Must alternate with Disable, because each extra call adds another double-click handler
        /// and the editor would then open once per handler.
        /// </summary>
        public void Enable()
        {
            this.axisChildNode.DoubleClick += this.OpenAxisItemView;
            this.axisItemContextMenu.Enable();
        }

        /// <summary>
        /// Does nothing when the adapter's view is not an IUserControl or has no view model.
        /// Otherwise that view model moves focus to the field the error refers to.
        /// </summary>
        public void SetFocusByErrorItem(IErrorItem errorItem)
        {
            var adapter = this.axisItemAdapter.View as IUserControl;
            if (adapter is IUserControl)
            {
                var viewModel = adapter.GetViewModel();
                viewModel?.SetFocusOnError(errorItem);
            }
        }
        /// <summary>
        /// Only closes the editor's view model without disposing it, so a later Enable and
        /// double-click reuses the same view.
        /// </summary>
        public void Disable()
        {
            this.axisChildNode.DoubleClick -= this.OpenAxisItemView;
            this.axisItemContextMenu.Disable();

            if (this.axisItemView != null)
            {
                if (this.axisItemView.DataContext is AxisContainerViewModel viewModel)
                {
                    viewModel.Close();
                }
            }
        }
    }
}
