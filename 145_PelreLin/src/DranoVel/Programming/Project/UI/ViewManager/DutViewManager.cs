/*
 * Opens, caches and closes the editor panels for a project's DataType objects (DUTs), and shows
 * the modal popups that add a DUT or edit its properties. Editors are cached by each DUT's
 * GlobalId: GetProgrammingEditor returns a cached view or builds one with GetDutEditor, and the
 * view model's Closed event drops it again. Error messages and program locations are routed to an
 * editor, which is docked and, given an offset and length, moved to that text. Removing a DUT from
 * the project's list closes its open editor.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.DataType;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    using PelreLin.DranoVel.Programming.Utility.Debug;
    using PelreLin.DranoVel.Programming.Utility.Error;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;
    using Module;

    public partial class DutViewManager : IErrorMessageHandler
    {
        /// <summary>
        /// Supplies the project whose DUT list, library manager and keyword manager the methods
        /// here read.
        /// </summary>
        protected ProgrammingProjectFunction programmingFunction;
        /// <summary>
        /// Maps a DUT's GlobalId to its editor; entries are added in GetProgrammingEditor and
        /// removed when that editor's view model raises Closed.
        /// </summary>
        private ViewCacheSystem viewCache = new ViewCacheSystem();
        /// <summary>
        /// Set through GetNodeLayerName; if it is never set, editor tooltips resolve to null.
        /// </summary>
        private Func<Guid, object> getNodeLayerName;
        public bool IsStandardProject { get; set; } = true;
        private VarTypeParser varTypeParser;
        private IErrorClickEventManager errorClickEventManager;

        public DutViewManager(ProgrammingProjectFunction programmingFunction, IErrorClickEventManager errorClickEventManager)
        {
            this.programmingFunction = programmingFunction;
            this.varTypeParser = programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser;
            this.errorClickEventManager = errorClickEventManager;
            // Subscribing here lets deleting a DUT from the project close its editor; see
            // DutCollectionChanged.
            this.programmingFunction.ProgrammingProject.DutManager.DataTypeList.CollectionChanged += DutCollectionChanged;
        }

        #region public
        public bool CanShowNamespaceIntelliSense { get; set; } = false;

        public Func<Guid, object> GetNodeLayerName { set { getNodeLayerName = value; } }

        public bool CheckIsViewExisted(Guid id)
        {
            UserControl view = null;
            return viewCache.CheckIsInCache(id, out view);
        }

        public void OpenEditorAtProgramLocation(ProgramLocation location)
        {
            // If no DUT matches the location's source name, nothing opens and IsSuccess keeps its
            // earlier value.
            if (this.programmingFunction.ProgrammingProject.TryGetDut(location.SourceName, out DataType dut))
            {
                var programmingEditor = this.GetProgrammingEditor(dut);
                var dutViewMode = programmingEditor.DataContext as DUTViewModel;
                // The lambda reads the field when it runs, so a resolver set after opening is
                // still used.
                dutViewMode.GetToolTip = () => { return this.getNodeLayerName?.Invoke(dut.GlobalId); };
                // IsSuccess reports whether the panel was docked; the text jump that follows is
                // skipped when there is no textual editor.
                location.IsSuccess = UIFrameworkManager.LayoutManager.AddDocumentPanel(programmingEditor, true);
                (dutViewMode.TextualEditor?.DataContext as DutTextViewModel)?.JumpToText(location.MainLocation, location.TextOffset, location.TextLength);
            }
        }

        public void CloseAllView()
        {
            this.viewCache.ClearCache();
        }

        #endregion

        #region protected

        /// <summary>
        /// Returns one editor per GlobalId, so opening the same DUT again brings back the same view
        /// and its state.
        /// </summary>
        protected virtual UserControl GetProgrammingEditor(DataType dut)
        {
            UserControl editor = null;
            if (this.viewCache.CheckIsInCache(dut.GlobalId, out editor))
            {
                return editor;
            }
            else
            {
                // A new editor is set to leave the cache when its view model closes, so a later
                // open builds a fresh one instead of reusing a closed view.
                editor = GetDutEditor(dut);

                (editor.DataContext as DUTViewModel).Closed += (s, e) =>
                {
                    this.viewCache.RemoveFromCache(dut.GlobalId);
                };
                this.viewCache.AddIntoCache(dut.GlobalId, editor);
                return editor;
            }
        }

        #endregion

        #region implement IErrorMessageHandler
        /// <summary>
        /// The error's namespace decides whether the named DUT is looked up in the project or in a
        /// library.
        /// </summary>
        public void HandleErrorMessage(ErrorMessage error)
        {
            this.OnOpenDutEditorByName(error.Source, error.Offset, error.Length, error.NameSpace);
        }
        #endregion implement IErrorMessageHandler

        #region private
        /// <summary>
        /// An empty namespace searches the project's own DUTs; otherwise each library with a
        /// matching namespace is searched, or, if compiled, a warning is shown. Names compare
        /// case-insensitively and every match is opened, so duplicate names open several editors.
        /// With a namespace but no library manager, nothing happens.
        /// </summary>
        private void OnOpenDutEditorByName(string name, int? offset, int? length, string nameSapce)
        {
            if (string.IsNullOrEmpty(nameSapce))
            {
                foreach (var dut in programmingFunction.ProgrammingProject.DutManager.DataTypeList)
                {
                    if (dut.Name.EqualsIgnoreCase(name))
                    {
                        this.OnOpenDutEditor(dut, offset, length);
                    }
                }
            }
            else if (programmingFunction.ProgrammingProject.LibraryManager != null)
            {
                foreach (var library in programmingFunction.ProgrammingProject.LibraryManager.ProgrammingLibraryList)
                {
                    if (library.NameSpace.EqualsIgnoreCase(nameSapce))
                    {
                        if (!library.IsCompiled)
                        {
                            foreach (var dut in library.Project.DutManager.DataTypeList)
                            {
                                if (dut.Name.EqualsIgnoreCase(name))
                                {
                                    this.OnOpenDutEditor(dut, offset, length);
                                }
                            }
                        }
                        else
                        {
                            this.NodeDoubleClick();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the localized warning used when a compiled library has no source to open.
        /// </summary>
        private void NodeDoubleClick()
        {
            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_LIB_NO_SOURCE_CODE_AVAIABLE_FOR_OBJECT"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), null, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Default);
        }

        /// <summary>
        /// Hosts the add-DUT form in a fixed-size modal popup centered on the main window.
        /// </summary>
        public void OnAddNewDutView()
        {
            AddDUTView addDutView = new AddDUTView();
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_AddDUT");
            popupWindowView.CustomContent = addDutView;
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.Owner = Application.Current.MainWindow;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindowView.ShowIcon = false;

            AddDUTViewModel viewModel = new AddDUTViewModel(programmingFunction.ProgrammingProject,programmingFunction.KeyWordManager);
            addDutView.DataContext = viewModel;
            // AddDut handlers run in subscription order: the popup closes first, then the new
            // DUT's editor opens.
            viewModel.AddDut += x =>
            {
                popupWindowView.Close();
            };
            viewModel.AddDut += OnOpenDutEditor;
            viewModel.Cancel += () =>
            {
                popupWindowView.Close();
            };
            popupWindowView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            // Blocks until one of the handlers above closes the window.
            popupWindowView.ShowDialog();
        }

        public void OnOpenDutEditor(DataType dut)
        {
            var programmingEditor = this.GetDutEditor(dut);
            UIFrameworkManager.LayoutManager.AddDocumentPanel(programmingEditor ,true);
        }

        /// <summary>
        /// Same modal setup as OnAddNewDutView, around the properties form of one DUT.
        /// </summary>
        public virtual void OnPopupDutPropertiesView(DataType dut, ProgrammingLibrary libPrjLibrary)
        {
            DutPropertiesView dutPropertiesView = new DutPropertiesView();
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES");
            popupWindowView.CustomContent = dutPropertiesView;
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.Owner = Application.Current.MainWindow;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindowView.ShowIcon = false;

            DutPropertiesViewModel viewModel = new DutPropertiesViewModel(dut, programmingFunction.ProgrammingProject, programmingFunction.KeyWordManager, libPrjLibrary);
            viewModel.IsStandardProject = this.IsStandardProject;
            dutPropertiesView.DataContext = viewModel;
            viewModel.Confirmed += (s, e) =>
            {
                popupWindowView.Close();
            };
            viewModel.Cancel += (s, e) =>
            {
                popupWindowView.Close();
            };
            viewModel.Apply += (s, e) =>
            {
            };
            popupWindowView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Docks the DUT's editor and, when both offset and length are given, switches it to text
        /// view and selects that range.
        /// </summary>
        public virtual void OnOpenDutEditor(DataType dut, int? offset, int? length)
        {
            // Must be checked before GetProgrammingEditor, which caches a new view; checking
            // afterwards would always report true.
            var viewExist = this.CheckIsViewExisted(dut.GlobalId);
            UserControl view = this.GetProgrammingEditor(dut);
            UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);

            RoutedEventHandler loadedAction = (s, e) =>
            {
                // Both are read with Value, so the block is entered only when both are present.
                if (offset.HasValue && length.HasValue)
                {
                    var dutViewModel = view.DataContext as DUTViewModel;
                    dutViewModel.ViewStatus = ViewType.Text;
                    (dutViewModel.TextualEditor.DataContext as TextEditorVM).SelectText(offset.Value, length.Value);
                }
            };

            if (viewExist)
            {
                // A cached view may already be loaded, so the selection is applied at once instead
                // of waiting for Loaded.
                loadedAction?.Invoke(null, null);
            }
            else
            {
                // A new view gets the selection on its first Loaded; the second handler then
                // detaches it, so later Loaded events, for example after re-docking, do not select
                // the text again.
                view.Loaded += loadedAction;
                view.Loaded += (s, e) =>
                {
                    view.Loaded -= loadedAction;
                };
            }
        }

        /// <summary>
        /// Only Remove actions are handled: each removed DUT with a cached editor has that editor's
        /// panel closed.
        /// </summary>
        protected virtual void DutCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (DataType toBeRemovedDut in e.OldItems)
                {
                    if (viewCache.CheckIsInCache(toBeRemovedDut.GlobalId, out UserControl view))
                    {
                        (view.DataContext as DocumentPanelViewModel).Close();
                    }
                }
            }
        }

        #endregion

    }
}
