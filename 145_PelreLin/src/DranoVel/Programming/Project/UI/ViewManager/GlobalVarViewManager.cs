/*
 * Opens, caches and closes the editor panels for global-variable worksheets and shows the popups
 * that add a worksheet or edit its properties. Each editor is built once by GetGlobalVarEditor and
 * stored in viewCache under the worksheet's GlobalId. Every open path first asks the cache whether
 * the editor already exists, because a cached editor can move to a row at once while a new one
 * must wait for its Loaded event. Removing a worksheet from the project's list, or calling
 * CloseGlobalVarView, closes its cached editor through its view model.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Error;
using System.Windows;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.VariableTable;
using System.Windows.Controls;
using System.Collections.Specialized;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Utility.Debug;

namespace PelreLin.DranoVel.Programming.Project.UI.ViewManager
{
    public class GlobalVarViewManager : IErrorMessageHandler
    {
        protected ProgrammingProjectFunction programmingFunction;
        protected AddressFunction addressFunction;
        /// <summary>
        /// Maps a worksheet GlobalId to its editor control; entries are added in GetGlobalVarEditor
        /// and removed when the editor's view model raises Closed.
        /// </summary>
        private ViewCacheSystem viewCache = new ViewCacheSystem();

        public GlobalVarViewManager(ProgrammingProjectFunction programmingFunction, AddressFunction addressFunction)
        {
            this.programmingFunction = programmingFunction;
            this.addressFunction = addressFunction;

            // From here on, removing a worksheet from the project closes its open editor (see
            // GlobalVarWorkSheetCollectionChanged).
            programmingFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList.CollectionChanged += GlobalVarWorkSheetCollectionChanged;
        }

        /// <summary>
        /// Read each time an editor asks for its tooltip, so a value set after editors were created
        /// still takes effect.
        /// </summary>
        private Func<Guid, object> getNodeLayerName = null;
        public Func<Guid, object> GetNodeLayerName
        {
            set
            {
                this.getNodeLayerName = value;
            }
        }

        /// <summary>
        /// These three are copied into each view model when its editor is built, so an editor
        /// created before they are set keeps the earlier value.
        /// </summary>
        public Action<List<VariableModel>> AddVariableToMonitorTableDelegate { get; set; }
        public Action<List<VariableModel>> AddVariableToDataTracerDelegate { get; set; }
        public Action<List<VariableModel>> AddVariableToDataLoggerDelegate { get; set; }

        /// <summary>
        /// 關閉所有GlobalVar View。
        /// </summary>
        public void CloseAllView()
        {
            // Later opens will not find an earlier editor in the cache, so GetGlobalVarEditor
            // builds it again through the factory.
            this.viewCache.ClearCache();
        }
        public void HandleErrorMessage(ErrorMessage error)
        {
            // A missing line number becomes 0.
            OnGlobalVarEditorByName(error.Source, error.Line.GetValueOrDefault());
        }
        /// <summary>
        /// 可依照名稱開啟GlobalVarView
        /// </summary>
        /// <param name="name">global var名稱</param>
        public virtual void OnGlobalVarEditorByName(string name, int line)
        {
            // The match ignores case and the loop does not stop at the first hit, so every
            // worksheet whose name matches is opened.
            foreach (var workSheet in programmingFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                if (workSheet.Name.EqualsIgnoreCase(name))
                {
                    OnGlobalVarEditor(workSheet, line);
                }
            }
        }

        /// <summary>
        /// Same search as the overload above, but it selects a row by member name instead of by
        /// line.
        /// </summary>
        public virtual void OnGlobalVarEditorByName(ProgramLocation programLocation)
        {
            foreach (var workSheet in programmingFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList)
            {
                if (workSheet.Name.EqualsIgnoreCase(programLocation.SourceName))
                {
                    OnGlobalVarEditor(workSheet, programLocation.MemberName);
                }
            }
        }

        /// <summary>
        /// 打開GlobalVarTable。
        /// </summary>
        /// <param name="workSheet">要打開GlobalVarTable。</param>
        public virtual void OnGlobalVarEditor(GlobalVarWorkSheet workSheet)
        {
            // Adds the cached editor if there is one, otherwise a newly built one, as a document
            // panel.
            UIFrameworkManager.LayoutManager.AddDocumentPanel(GetGlobalVarEditor(workSheet), true);
        }

        public virtual void OnGlobalVarEditor(GlobalVarWorkSheet workSheet, int line)
        {
            //確認是否有用過快取
            var isCached = viewCache.CheckIsInCache(workSheet.GlobalId, out UserControl view);
            view = GetGlobalVarEditor(workSheet);

            //取得GlobalVarEditor位置
            VariableTableViewModel vm = view.DataContext as VariableTableViewModel;
            UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
            // Moving to the row needs the editor's rows to exist, so a new editor does it only
            // once it has loaded.
            RoutedEventHandler loadedAction = new RoutedEventHandler((s, e) =>
            {
                vm.SetCurrentRowByLine(line);
            });
            if (isCached)
                loadedAction?.Invoke(null, null);
            else
            {
                view.Loaded += loadedAction;
                // After the first Loaded event, loadedAction is detached, so later reloads (such
                // as switching tabs) do not jump back to this line.
                view.Loaded += (s, e) =>
                {
                    view.Loaded -= loadedAction;
                };
            }
        }
        public void OnGlobalVarEditor(GlobalVarWorkSheet workSheet, string varName)
        {
            //確認是否有用過快取
            var isCached = viewCache.CheckIsInCache(workSheet.GlobalId, out UserControl view);
            // Unlike the line overload, a cached editor is used directly here and
            // GetGlobalVarEditor is not called.
            if (!isCached)
                view = GetGlobalVarEditor(workSheet);

            if (view != null)
            {
                VariableTableViewModel vm = view.DataContext as VariableTableViewModel;
                UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
                // A cached editor is already loaded, so the row is selected at once; a new one
                // waits for Loaded as in the line overload.
                if (isCached)
                    vm?.TrySetCurrentRowByVarName(varName);
                else
                {
                    RoutedEventHandler loadedAction = new RoutedEventHandler((s, e) =>
                    {
                        vm?.TrySetCurrentRowByVarName(varName);
                    });
                    view.Loaded += loadedAction;

                    // Detaches loadedAction after the first load, so the row is selected only
                    // once.
                    view.Loaded += (s, e) =>
                    {
                        view.Loaded -= loadedAction;
                    };
                }
            }
        }
        /// <summary>
        /// 打開globalvar的內容顯示。
        /// </summary>
        /// <param name="globalVarWorkSheet">要打開的globalvar內容。</param>
        public virtual void OnPopupGlobalVarTablePropertiesView(GlobalVarWorkSheet globalVarWorkSheet)
        {
            GlobalVarWorkSheetPropertiesView view = new GlobalVarWorkSheetPropertiesView();
            PopupWindowView popupView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_PROPERTIES"),
                CustomContent = view,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };

            // The view model gets the project and keyword manager, which it can use to check the
            // worksheet's new settings.
            GlobalVarWorkSheetPropertiesViewModel viewModel = new GlobalVarWorkSheetPropertiesViewModel(globalVarWorkSheet, programmingFunction.ProgrammingProject, programmingFunction.KeyWordManager);
            view.DataContext = viewModel;

            // Confirm and Cancel both just close the dialog; any change is applied by the view
            // model itself.
            viewModel.Confirmed += (s, e) =>
            {
                popupView.Close();
            };
            viewModel.Cancel += (s, e) =>
            {
                popupView.Close();
            };

            // Key presses in the dialog go to the view model, which decides what they do.
            popupView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };

            // Modal: this call returns only after Confirmed, Cancel or the user closes the window.
            popupView.ShowDialog();
        }
        /// <summary>
        /// 頁面內新增globalvar的workSheet。
        /// </summary>
        public virtual void OnAddGlobalVarWorkSheet()
        {
            AddItemView view = new AddItemView();
            PopupWindowView popupView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("PRG_AddGlobalVarTable"),
                CustomContent = view,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false
            };

            AddGlobalVarWorkSheetViewModel viewModel = new AddGlobalVarWorkSheetViewModel(programmingFunction.ProgrammingProject, programmingFunction.KeyWordManager);
            view.DataContext = viewModel;

            // Handlers run in the order they were added: the dialog closes first, then the new
            // worksheet opens in an editor.
            viewModel.AddGlobalVarWorkSheet += (v) =>
            {
                popupView.Close();
            };
            // The event passes only the worksheet, so the one-argument OnGlobalVarEditor overload
            // is used.
            viewModel.AddGlobalVarWorkSheet += OnGlobalVarEditor;
            viewModel.Cancel += (s, e) =>
            {
                popupView.Close();
            };

            popupView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };

            popupView.ShowDialog();
        }

        protected virtual UserControl GetGlobalVarEditor(GlobalVarWorkSheet workSheet)
        {
            // Returns the existing editor for this worksheet so that no worksheet ever has two
            // editor instances.
            if (viewCache.CheckIsInCache(workSheet.GlobalId, out UserControl view))
                return view;

            var addressManager = this.addressFunction.AddressManager;
            // The factory gets the project's managers, readers and checkers so the table can
            // parse, check and address variables; the address usage manager is passed as null when
            // no usage scanner exists.
            var variableTableView = VariableTableViewFactory.Create(
                programmingFunction.IsLibraryProject,
                programmingFunction.VariableOptionManager,
                workSheet,
                programmingFunction.ProgrammingProject.GlobalVarManager,
                programmingFunction.ProgrammingProject.PouManager,
                programmingFunction.ProgrammingProject.DutManager,
                addressManager,
                programmingFunction.VarTypeChecker,
                programmingFunction.ProgrammingProjectFileReader.VariableReader,
                programmingFunction.KeyWordManager,
                programmingFunction.DeviceInfoObject,
                programmingFunction.CsvImportManager,
                programmingFunction.ImportSearchTagManager,
                programmingFunction.ProjectNotifyCenter,
                programmingFunction.ProgrammingProject.ProgrammingFactory.VarTypeParser,
                programmingFunction.ProgrammingProject.LibraryManager as ILibraryManager,
                programmingFunction.ProgrammingProject,
                programmingFunction.AllocationUnitList,
                programmingFunction.AddressUsageScanManager?.AddressUsageManager,
                programmingFunction.VarAddressManager,
                programmingFunction.ProgrammingProject.VarSubCmtManager);
            var viewModel = variableTableView.DataContext as VariableTableViewModel;
            viewModel.DeviceInfoObject = programmingFunction.DeviceInfoObject;
            viewModel.EditableObject = workSheet;
            // The view model takes the worksheet's GlobalId as its ContentId, the same key
            // viewCache uses.
            viewModel.ContentId = workSheet.GlobalId;
            viewModel.AddVariableToMonitorTableDelegate = this.AddVariableToMonitorTableDelegate;
            viewModel.AddVariableToDataTracerDelegate = this.AddVariableToDataTracerDelegate;
            viewModel.AddVariableToDataLoggerDelegate = this.AddVariableToDataLoggerDelegate;
            // A weak handler, so the view model's event does not keep this manager alive just for
            // this subscription; closing the panel frees its cache slot and the next open builds a
            // new editor.
            viewModel.Closed += new WeakEventHandler<EventArgs>((s, e) =>
            {
                viewCache.RemoveFromCache(workSheet.GlobalId);
            }).Handler;
            // The editor is cached before it is returned, so the open methods that ran the cache
            // check earlier see it as new only this once.
            viewCache.AddIntoCache(workSheet.GlobalId, variableTableView);
            // The tooltip is worked out each time it is asked for, from the worksheet's GlobalId
            // through getNodeLayerName; it is null while no function is set.
            viewModel.GetToolTip = () => { return this.getNodeLayerName?.Invoke(workSheet.GlobalId); };

            return variableTableView;
        }

        protected void GlobalVarWorkSheetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only removals are handled; adds, moves and replacements leave the open editors as
            // they are.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                //關閉已開啟視窗
                foreach (GlobalVarWorkSheet workSheet in e.OldItems)
                {
                    UserControl view = null;
                    // A removed worksheet with no open editor is skipped; an open one is closed
                    // through its DocumentPanelViewModel.
                    if (viewCache.CheckIsInCache(workSheet.GlobalId, out view))
                    {
                        (view.DataContext as DocumentPanelViewModel).Close();
                    }
                }
            }
        }

        /// <summary>
        /// Closes the editor for one worksheet by GlobalId; if no editor for it is cached, nothing
        /// happens.
        /// </summary>
        public void CloseGlobalVarView(Guid globalId)
        {
            UserControl view;
            if (viewCache.CheckIsInCache(globalId, out view))
            {
                (view.DataContext as DocumentPanelViewModel).Close();
            }
        }
    }
}
