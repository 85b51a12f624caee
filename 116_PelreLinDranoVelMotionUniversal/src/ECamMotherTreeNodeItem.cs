using System;
using System.Linq;
using System.Windows.Input;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using PelreLin.Component.Motion.ECam.Model.Interface;
using PelreLin.DranoVel.Motion.Universal.Commands;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows.Media.Imaging;
using PelreLin.Component.Common.UI;

namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>
    /// Defines the <see cref="ECam"/> motion mother tree node item.
    /// </summary>
    public class ECamMotherTreeNodeItem : MotionTreeNodeItem
    {
        /// <summary>The function.</summary>
        private readonly ECamAppImpFuncObject _function = null;

        /// <summary>The value is disposed.</summary>
        private bool _isDisposed = false;

        /// <summary>The variable subcomment manager.</summary>
        private readonly VarSubCmtManager _variableSubCommentManager = null;

        #region properties

        /// <summary>
        /// Gets the <see cref="ECam"/> service.
        /// </summary>
        public IECamService ECamService { get; }

        /// <summary>
        /// Gets a value indicating whether a paste operation is enabled on this node.
        /// </summary>
        public override bool EnablePaste => true;

        /// <summary>
        /// Tree view manager passed in by the creator; it is only stored here.
        /// </summary>
        public ITreeViewManager TreeViewManager { get; }
        #endregion properties

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ECamMotherTreeNodeItem"/> class.
        /// </summary>
        /// <param name="service">The <see cref="ECam "/> service.</param>
        /// <param name="function">The <see cref="ECam "/> function.</param>
        public ECamMotherTreeNodeItem(IECamService service, ECamAppImpFuncObject function, ITreeViewManager treeViewManager)
            : this(service, function, variableSubCommentManager: null, treeViewManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECamMotherTreeNodeItem"/> class.
        /// </summary>
        /// <param name="service">The <see cref="ECam"/> service.</param>
        /// <param name="function">The <see cref="ECam"/> function.</param>
        /// <param name="variableSubCommentManager">The variable subcomment manager.</param>
        public ECamMotherTreeNodeItem(IECamService service, ECamAppImpFuncObject function, VarSubCmtManager variableSubCommentManager, ITreeViewManager treeViewManager)
        {
            this.ECamService = service;
            _function = function;
            _variableSubCommentManager = variableSubCommentManager;
            this.TreeViewManager = treeViewManager;

            // Relative pack URI into another assembly; the image resource must exist there or
            // loading fails.
            this.Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_ECAM_128x128.png", UriKind.Relative));
            this.IsEnabled = true;
            this.Key = "MOT_ECAM";
            this.CommandHandlerMap[typeof(PasteCommand)] = new ECamPasteCommandHandler(this);

            //CONTEXT MENU
            this.ContextMenuViewModel = new ContextMenuViewModel();
            // The add entry has an empty caption and is labelled through its key.
            this.ContextMenuViewModel.ContextMenuCommands.Add(new CommandViewModel("", new ECamAddNodeCommand(this), null)
            {
                Glyph = new BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_AddAxis.png", UriKind.Relative)),
                IsEnabled = true,
                Key = "BOP_ADD"
            });
            this.ContextMenuViewModel.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));

            // Detached in Dispose; otherwise the function keeps this node alive.
            _function.InformDataChangeEvent += this.OnInformDataChangeEvent;
        }


        #endregion constructors

        #region methods

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Releases the unmanaged resources used by the item and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed == true)
                return;

            if (disposing == true)
            {
                _function.InformDataChangeEvent -= this.OnInformDataChangeEvent;
            }

            _isDisposed = true;
            // The base class runs after this node's own release, also when disposing is false.
            base.Dispose(disposing);
        }

        private void OnInformDataChangeEvent(IDataChangeAction obj)
        {
            if (obj is IECamChangedAction act)
            {
                // Only identifier renames resync node names and variables; every cam change still
                // raises the device notification below.
                if (act.GetAction() == ECamActionType.ChangeIdentifierName)
                {
                    foreach (var node in this.Nodes.OfType<ECamTreeNodeItem>())
                    {
                        // Runs once per child node, so it is cleared again for each node.
                        _variableSubCommentManager?.CleanVarSubCmtCache();

                        string name = node.Item.Value.IdentifierName.RString;
                        // Node name format is "identifier (id)", for example "Cam_A (3)"; the
                        // panel title prefixes the device name.
                        string nodename = $"{name} ({node.Item.Value.Id.Value})";
                        // Node name and title are only written when they differ, so unchanged
                        // nodes raise no update.
                        if (node.EditName != nodename)
                        {
                            node.EditName = nodename;
                            node.Item.ViewModel.DisplayName = $"{node.Parent.ECamService.Device.Name} {nodename}";
                        }

                        Variable var = node.Item.Variable;
                        if(var != null)
                        {
                            // Renaming the variable flags it for refactoring so references to the
                            // old name can follow.
                            if (var.Name != name)
                            {
                                var.IsNeedRefactoringRename = true;
                                var.Name = name;
                            }
                            // The initial value is always reset to the profile id, even when the
                            // name is unchanged.
                            var.InitialValue = new SimpleValue() { Value = node.Item.Value.Id.Value.ToString() };
                        }
                    }
                    this.Refresh();
                }
                this.ECamService.Device.OnDataChanged("ECam"
                                                        , PelreLin.DranoVel.Product.Function.SourceId.Motion);

                // Asks the command system to re-evaluate enabled states after the change.
                CommandManager.InvalidateRequerySuggested();
            }

        }


        #endregion methods
    }
}
