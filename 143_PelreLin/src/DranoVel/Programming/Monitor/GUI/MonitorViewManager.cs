/*
 * Keeps monitor-table documents in step with the project. It builds one MonitorTableView per
 * monitor table, caches it by the table's GlobalId and opens it as a document panel. It also
 * listens to variable notifications from ProjectNotifyCenter, finds every top-level monitor item
 * in all tables whose "Source.Name" path matches the variable, and updates its comment,
 * subcomment, address, name or data type, or removes it. The constructor sets up the
 * subscriptions, and Dispose(true) removes them and sets monitorFunction to null. To add
 * variables, a temporary MonitorTable's view model builds the items, which are then copied into
 * the remembered target table.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.Loop;
using PelreLin.DranoVel.Programming.Modules.Document;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceOption;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.VariableTable;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Monitor = PelreLin.DranoVel.Programming.Monitor;
namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    public class MonitorViewManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// Makes Dispose run its cleanup at most once, whether it is reached from Dispose() or from
        /// the finalizer.
        /// </summary>
        bool _isDisposed = false;

        /// <summary>
        /// GetVariableType compares these strings with the PropertyName of a VariableModified
        /// notification. Any property name not listed here maps to Other, which is then handled
        /// like a data-type change.
        /// </summary>
        const string VariableCommentType = "Comment";
        const string VariableSubCommentType = "SubComment";
        const string VariableAddressType = "Address";
        const string VariableDataType = "DataType";
        const string VariableInitialValueType = "InitialValue";

        /// <summary>
        /// Suffix tried by IniMonitorTableName. OnAddMonitorTable resets it to 0 after each dialog,
        /// so each new search for a default name starts again at MT_Table_0.
        /// </summary>
        int monitorTableNum;

        /// <summary>
        /// Set only through the GetNodeLayerName setter and read by each view's tooltip delegate.
        /// If it is never set, the tooltip is null because of the ?. call.
        /// </summary>
        Func<Guid, Object> getNodeLayerName;

        MonitorFunction monitorFunction;

        /// <summary>
        /// Maps a monitor table's GlobalId to its view, so opening the same table again shows the
        /// existing view instead of building a new one.
        /// </summary>
        ViewCacheSystem viewCache = new ViewCacheSystem();
        /// <summary>
        /// Name of the table that last received added variables. While it is empty or names no
        /// existing table, TryGetSelectedMonitorTable falls back to the first table and stores that
        /// table's name here.
        /// </summary>
        string selectedMonitorTableName = "";

        ProjectNotifyCenter projectNotifyCenter;
        ProgrammingProject programmingProject;

        #endregion

        #region Constructor

        /// <summary>
        /// MonitorTableManager must be non-null, because its list is subscribed at once.
        /// ProjectNotifyCenter may be null; in that case variable changes are simply not tracked.
        /// </summary>
        public MonitorViewManager(MonitorFunction monitorFunction)
        {
            this.monitorFunction = monitorFunction;
            this.monitorFunction.MonitorTableManager.MonitorTableList.CollectionChanged += MonitorTableCollectionChanged;

            projectNotifyCenter = monitorFunction.ProgrammingProjectFunction.ProjectNotifyCenter;
            programmingProject = monitorFunction.ProgrammingProjectFunction.ProgrammingProject;
            if (projectNotifyCenter != null)
            {
                projectNotifyCenter.VariableModified += ProjectNotifyCenter_VariableModified;
                projectNotifyCenter.VarModified += ProjectNotifyCenter_VarModified;
                projectNotifyCenter.VariableDeleted += ProjectNotifyCenter_VariableDeleted;
            }
        }
        #endregion

        #region Destructors

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        ~MonitorViewManager()
        {
            Dispose(false);
        }

        #endregion Destructors

        #region Public Methods

        /// <summary>
        /// Only the view cache is emptied. The subscriptions made in the constructor stay in place
        /// until Dispose.
        /// </summary>
        public void CloseAllView()
        {
            viewCache.ClearCache();
        }

        /// <summary>
        /// Runs the managed cleanup and suppresses the finalizer, since the finalizer would only
        /// repeat the disposed flag.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Write-only. The delegate receives a table's GlobalId and returns the object used as that
        /// table's view tooltip.
        /// </summary>
        public Func<Guid, object> GetNodeLayerName
        {
            set { getNodeLayerName = value; }
        }

        #endregion Public Properties

        #region Public Virtual Methods

        /// <summary>
        /// GetMonitorTable either reuses the cached view or builds a new one, and the result is
        /// handed to the layout manager as a document panel.
        /// </summary>
        public void OnMonitorTable(MonitorTable monitorTable)
        {
            UserControl userControl = GetMonitorTable(monitorTable);
            UIFrameworkManager.LayoutManager.AddDocumentPanel(userControl, true);
        }

        /// <summary>
        /// On a cache hit, the existing view is returned without any rewiring. On a miss, a view
        /// and view model are created and given the project, address and comment managers. The view
        /// model is registered as an observer of the device's monitor adaptor, and the view is
        /// cached under the table's GlobalId. Derived classes may override this method.
        /// </summary>
        public virtual UserControl GetMonitorTable(MonitorTable monitorTable)
        {
            UserControl view = null;

            if (viewCache.CheckIsInCache(monitorTable.GlobalId, out view))
            {
                return view;
            }

            view = new MonitorTableView();

            var vm = new MonitorTableViewModel(monitorFunction.DeviceInfoObject);
            vm.ContentId = monitorTable.GlobalId;
            view.DataContext = vm;
            vm.IsBasicDesigner = true;
            vm.VisibleList = ((object)view as MonitorTableView).VisibleList;
            vm.CommunicationProcessMgr = this.monitorFunction.CommunicationProcessMgr;

            // The weak handler stops monitorFunction's event from keeping the view model alive.
            // Because it reacts to every property change, with no name filter, the view model
            // always picks up the current CommunicationProcessMgr.
            monitorFunction.PropertyChanged += new PropertyChangedEventHandler(new WeakEventHandler<PropertyChangedEventArgs>((s, e) =>
            {
                vm.CommunicationProcessMgr = this.monitorFunction.CommunicationProcessMgr;
            }).Handler);
            vm.ProgrammingProject = monitorFunction.ProgrammingProjectFunction.ProgrammingProject;
            vm.PouTreeNodeManager = monitorFunction.ProgrammingProjectFunction.PouTreeNodeManager;
            vm.VarAddressManager = monitorFunction.ProgrammingProjectFunction.VarAddressManager;
            vm.GlobalVarWorkSheetList = monitorFunction.ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.GlobalVarWorkSheetList;
            vm.PouListCollection = monitorFunction.ProgrammingProjectFunction.ProgrammingProject.PouManager;
            vm.AddressManager = monitorFunction.AddressManager;
            vm.AddressCommentManager = monitorFunction.AddressCommentManager;
            vm.MonitorTable = monitorTable.MonitorItemList;
            vm.EditableObject = (Utility.IEditableObject)monitorTable;
            vm.ProjectCircularChecker = new ProjectCircularChecker();
            vm.VarSubCmtManager = monitorFunction.ProgrammingProjectFunction.ProgrammingProject.VarSubCmtManager;

            vm.UpdateFbItemComment = monitorFunction.MonitorViewManager.UpdateFbItemComment;


            // Lets the view model refresh a function-block child item's comment through this
            // manager's UpdateFbItemComment.
            vm.UpdateFbItemComment = UpdateFbItemComment;

            // The Closed handler below undoes this registration, so a closed view model stops
            // receiving updates from the monitor adaptor.
            monitorFunction.DeviceInfoObject.MonitorAdaptor.RegisterObserver(vm);

            // Closing reverses the setup. The entry leaves the cache, so the next open builds a
            // fresh view. The observer is unregistered, the tooltip delegate that captures
            // monitorTable is dropped, and the view's DisposeMethod runs.
            vm.Closed += new EventHandler(new WeakEventHandler<EventArgs>((s, e) =>
            {
                viewCache.RemoveFromCache(monitorTable.GlobalId);
                monitorFunction.DeviceInfoObject.MonitorAdaptor.RemoveObserver(vm);
                vm.GetToolTip = null;
                (view as MonitorTableView).DisposeMethod();
                GC.Collect();
            }).Handler);

            // The tooltip delegate reads getNodeLayerName each time it is called, so a delegate
            // assigned after the view was built still takes effect.
            vm.GetToolTip = () => { return getNodeLayerName?.Invoke(monitorTable.GlobalId); };
            // Sets the initial online state before the view is first shown and cached.
            vm.UpdateOnlineStatus();
            viewCache.AddIntoCache(monitorTable.GlobalId, view);
            return view;
        }

        /// <summary>
        /// Uses SelectWatchValue, so the converted items stay top-level and are not flattened to
        /// leaves. They are appended to the target table, which is then opened and remembered as
        /// the next target. If the conversion yields no items, nothing is opened. If no table
        /// exists at all, only a warning is shown.
        /// </summary>
        public void OnAddVariableToMonitorTable(List<VariableModel> selectedVars)
        {
            if (TryGetSelectedMonitorTable(out MonitorTable monitorTable))
            {
                var args = new MonitorTableArgs(monitorFunction.MonitorTableManager.MonitorTableList,
                    monitorTable);
                var selectedMonitorItems = GetSelectedMonitorItemsFromView(QuickWatchSupportType.SelectWatchValue, selectedVars, args);
                if (selectedMonitorItems != null && selectedMonitorItems.Any())
                {
                    foreach (var item in selectedMonitorItems)
                    {
                        args.SelectedMonitorTable.MonitorItemList.Add(item);
                    }
                    OnMonitorTable(args.SelectedMonitorTable);
                    selectedMonitorTableName = args.SelectedMonitorTable.Name;
                }
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_WithoutMonitorTable"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), MessageBoxImage.Warning);
            }
        }

        #endregion Public Virtual Methods

        #region Protected Virtual Methods

        /// <summary>
        /// When disposing is false, as on the finalizer path, only the flag is set. Event handlers
        /// are detached only when disposing is true.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (projectNotifyCenter != null)
                {
                    projectNotifyCenter.VariableModified -= ProjectNotifyCenter_VariableModified;
                    projectNotifyCenter.VarModified -= ProjectNotifyCenter_VarModified;
                    projectNotifyCenter.VariableDeleted -= ProjectNotifyCenter_VariableDeleted;
                }
                if (monitorFunction != null)
                {
                    monitorFunction.MonitorTableManager.MonitorTableList.CollectionChanged -= MonitorTableCollectionChanged;
                    // After this, any call that reads monitorFunction throws a
                    // NullReferenceException, so the manager must not be used once it is disposed.
                    monitorFunction = null;
                }
            }
            _isDisposed = true;
        }

        #region

        /// <summary>
        /// Returns false only when the manager or its list is null or empty. Otherwise it returns
        /// the table with the remembered name. If that name no longer exists, it returns the first
        /// table and makes that table the remembered one.
        /// </summary>
        private bool TryGetSelectedMonitorTable(out MonitorTable monitorTable)
        {
            if (monitorFunction.MonitorTableManager?.MonitorTableList?.Any() == true)
            {
                if (monitorFunction.MonitorTableManager.IsMonitorTableExist(selectedMonitorTableName))
                {
                    monitorTable = monitorFunction.MonitorTableManager.MonitorTableList.FirstOrDefault(x => x.Name.Equals(selectedMonitorTableName));
                    return true;
                }
                else
                {
                    monitorTable = monitorFunction.MonitorTableManager.MonitorTableList.FirstOrDefault();
                    selectedMonitorTableName = monitorTable.Name;
                    return true;
                }
            }
            else
            {
                monitorTable = null;
                return false;
            }
        }

        /// <summary>
        /// Opens a modal dialog that proposes a free default name. When a table is added, the first
        /// subscriber closes the window and the second opens the new table through OnMonitorTable.
        /// Cancel just closes the window.
        /// </summary>
        public virtual void OnAddMonitorTable()
        {
            var monitorItemView = new AddItemView();

            var window = new PopupWindowView();
            window.Title = UIFrameworkManager.LanguageManager.GetString("CMS_AddMonitorTable");
            window.CustomContent = monitorItemView;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Owner = Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ResizeMode = ResizeMode.NoResize;
            window.ShowIcon = false;

            var viewModel = new AddMonitorTableViewModel(monitorFunction.MonitorTableManager, IniMonitorTableName());
            monitorItemView.DataContext = viewModel;

            viewModel.AddMonitorTable += (v) => window.Close();
            viewModel.AddMonitorTable += OnMonitorTable;

            viewModel.Cancel += (s, e) =>
            {
                window.Close();
            };

            window.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            // ShowDialog blocks until the window closes, so the counter reset below happens after
            // the table has been added or the dialog cancelled.
            window.ShowDialog();
            monitorTableNum = 0;
        }
        #endregion

        /// <summary>
        /// Converts variables to items through a temporary MonitorTable. Its view and model come
        /// from GetMonitorTable, so they are wired like a real view and cached under the temporary
        /// table's GlobalId. Special and Input return only leaf items; other types return the
        /// top-level items. If an exception occurs, it is logged and the list collected so far is
        /// returned: possibly partial for Special or Input, empty otherwise.
        /// </summary>
        public List<MonitorItem> GetSelectedMonitorItemsFromView(QuickWatchSupportType type,
            List<VariableModel> selectedVars, MonitorTableArgs args = null)
        {
            var monitorItems = new List<MonitorItem>();
            try
            {
                MonitorTable selectedMonitor = new MonitorTable(monitorFunction.ProgrammingProjectFunction.ProgrammingProject);
                var view = this.GetMonitorTable(selectedMonitor);
                MonitorTableViewModel model = view.DataContext as MonitorTableViewModel;
                model.AddMonitorExecuteCore(selectedVars, args);
                if (type == QuickWatchSupportType.Special || type == QuickWatchSupportType.Input)
                {
                    foreach (var monitorItem in selectedMonitor.MonitorItemList)
                    {
                        AddChildMonitorItems(monitorItem, monitorItems);
                    }
                }
                else
                {
                    monitorItems = selectedMonitor.MonitorItemList.ToList();
                }
                // The temporary model is marked closed once its items have been taken.
                model.IsClosed = true;
            }
            catch (Exception ex)
            {
                LogService.Error("GetSelectedMonitorItemsFromView error", ex);
            }

            return monitorItems;
        }

        /// <summary>
        /// Collects leaves depth-first. An item with no children adds itself. A child leaf is added
        /// directly when it has a DataType; otherwise it is passed to the recursive call, which
        /// adds it as a childless item. For example, "arr" with children "arr[0]" and "arr[1]"
        /// yields those two children, not "arr".
        /// </summary>
        private void AddChildMonitorItems(MonitorItem monitorItem, List<MonitorItem> childMonitorItems)
        {
            if (monitorItem.ChildTable.Count == 0)
            {
                childMonitorItems.Add(monitorItem);
                return;
            }
            foreach (var i in monitorItem.ChildTable)
            {
                if (i.ChildTable.Count == 0 && i.DataType != null)
                {
                    childMonitorItems.Add(i);
                }
                else
                {
                    AddChildMonitorItems(i, childMonitorItems);
                }
            }
        }
        #region

        /// <summary>
        /// Searches for the first free "MT_Table_n" name by recursion, starting at the current
        /// counter. With MT_Table_0 and MT_Table_1 present and the counter at 0, it steps to 2 and
        /// returns "MT_Table_2". Gaps are reused: if only MT_Table_1 exists, "MT_Table_0" is
        /// returned. The counter keeps its value until OnAddMonitorTable resets it.
        /// </summary>
        private string IniMonitorTableName()
        {
            var resultMonitors = monitorFunction.MonitorTableManager.MonitorTableList.Where(item => ("MT_Table_" + monitorTableNum) == item.Name);
            string name = string.Empty;

            if (resultMonitors.Count() != 0)
            {
                monitorTableNum++;
                name = IniMonitorTableName();
            }
            else
            {
                name = "MT_Table_" + monitorTableNum;
            }

            return name;
        }

        /// <summary>
        /// Only Remove actions are handled. For each removed table that has a cached view, Close is
        /// called on the view's DataContext when that DataContext is a DocumentPanelViewModel.
        /// Replace and Reset actions are ignored here.
        /// </summary>
        protected virtual void MonitorTableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (MonitorTable i in e.OldItems)
                {
                    UserControl view = null;
                    if (viewCache.CheckIsInCache(i.GlobalId, out view))
                    {
                        (view.DataContext as DocumentPanelViewModel)?.Close();

                    }
                }
            }

        }
        #region Notify于Monitor相关

        /// <summary>
        /// Classifies which variable property changed, so UpdateVariableParameter can choose the
        /// update path.
        /// </summary>
        enum MonitorItemUpdateType//用于添加属性名称的宏
        {
            Comment,
            SubComment,
            Address,
            DataType,
            InitialValue,
            Other
        }
        /// <summary>
        /// For example, "Address" maps to Address, while "Name" or any unlisted property maps to
        /// Other.
        /// </summary>
        private MonitorItemUpdateType GetVariableType(string variableType)
        {
            switch (variableType)
            {
                case VariableCommentType: return MonitorItemUpdateType.Comment;
                case VariableSubCommentType: return MonitorItemUpdateType.SubComment;
                case VariableAddressType: return MonitorItemUpdateType.Address;
                case VariableDataType: return MonitorItemUpdateType.DataType;
                case VariableInitialValueType: return MonitorItemUpdateType.InitialValue;
                default: return MonitorItemUpdateType.Other;
            }
        }

        /// <summary>
        /// InitialValue changes are ignored. DataType and Other share one path: each matching item
        /// is rebuilt from the variable.
        /// </summary>
        private void UpdateVariableParameter(Variable variable, MonitorItemUpdateType variableType)
        {
            switch (variableType)
            {
                case MonitorItemUpdateType.Comment:
                    UpdateVariableComment(variable);
                    break;
                case MonitorItemUpdateType.SubComment:
                    UpdateVariableSubComment(variable, variableType);
                    break;
                case MonitorItemUpdateType.Address:
                    UpdateVariableAddress(variable, variableType);
                    break;
                case MonitorItemUpdateType.InitialValue:
                    break;
                case MonitorItemUpdateType.DataType:
                case MonitorItemUpdateType.Other:
                    UpdateVariableDataType(variable, variableType);
                    break;
            }
        }

        /// <summary>
        /// Unlike the path matching used elsewhere, this only matches a top-level item whose Source
        /// equals the sheet name and whose Name equals the variable name exactly, and only the
        /// first such item per table. When the sheet is a function-block POU, every item in each
        /// table also has its subcomments refreshed.
        /// </summary>
        private void UpdateVariableComment(Variable variable)
        {
            foreach (MonitorTable table in monitorFunction.MonitorTableManager.MonitorTableList)
            {
                MonitorItem monitorItem = table.MonitorItemList
                   .Where(x => x.Source == variable.VarWorkSheetName && x.Name == variable.Name).FirstOrDefault();
                if (monitorItem != null)
                {
                    monitorItem.Comment = variable.Comment;
                }

                if (programmingProject.TryGetFbPouByName(variable.VarWorkSheetName, out POU pou))//table.Source也可以代表Fb
                {
                    foreach (MonitorItem childMonitorItem in table.MonitorItemList)
                    {
                        UpdateChildMonitorItem(childMonitorItem, MonitorItemUpdateType.SubComment);
                    }
                }
            }
        }

        /// <summary>
        /// isOldVariable selects the old sheet and name, which renames need. Only top-level items
        /// of each MonitorItemList are searched, not their ChildTable. Each match gets its
        /// MonitorTable back-reference set, which UpdateVariableDataType and DeleteMonitorItem rely
        /// on. The result is never null; when nothing matches it is empty.
        /// </summary>
        private List<MonitorItem> GetMonitorItemWithSameVariable(Variable variable, bool isOldVariable)
        {
            List<MonitorItem> newMonitorItems = new List<MonitorItem>();

            foreach (var monitorTable in monitorFunction.MonitorTableManager.MonitorTableList)
            {
                // A match is any item whose "Source.Name" path equals the variable's path or
                // starts with it followed by a dot or an index. Items under the variable, such as
                // "PLC_PRG.fb1.x" for variable "fb1" in sheet "PLC_PRG", or array elements such as
                // "PLC_PRG.arr[1]", are collected too.
                var sameItems = monitorTable.MonitorItemList.Where(x => {
                    string monitorItemSource = x.Source + "." + x.Name;
                    string variableName = "";

                    if (isOldVariable)
                    {
                        variableName = variable.OldVarWorkSheetName + "." + variable.OldName;
                    }
                    else
                    {
                        variableName = variable.VarWorkSheetName + "." + variable.Name;
                    }
                    if (monitorItemSource == variableName)
                    {
                        return true;
                    }
                    else if (monitorItemSource.StartsWith(variableName + ".") || monitorItemSource.StartsWith(variableName + "["))
                    {
                        return true;
                    }
                    return false;
                }).ToList();

                if (sameItems != null && sameItems.Any())
                {
                    sameItems.ForEach(x => x.MonitorTable = monitorTable);
                    newMonitorItems.AddRange(sameItems);
                }
            }
            return newMonitorItems;
        }
        /// <summary>
        /// Children are updated before their parent. For SubComment, a node takes the subcomment
        /// lookup result and may then be overwritten by the function-block member comment. For
        /// Address, only leaves are changed: each is looked up by its "Source.Name" path in
        /// VarAddressManager.
        /// </summary>
        private void UpdateChildMonitorItem(MonitorItem monitorItem, MonitorItemUpdateType variableType)
        {
            if (monitorItem.ChildTable.Count > 0)
            {
                monitorItem.ChildTable.ForEach(x => UpdateChildMonitorItem(x, variableType));
                if (variableType == MonitorItemUpdateType.SubComment)
                {
                    monitorItem.Comment = TryGetVarSubCmtInLocalAndGlobal(monitorItem.Source, monitorItem.Name);
                    UpdateFbItemComment(monitorItem);
                }
            }
            else
            {
                if (variableType == MonitorItemUpdateType.SubComment)
                {
                    monitorItem.Comment = TryGetVarSubCmtInLocalAndGlobal(monitorItem.Source, monitorItem.Name);
                    UpdateFbItemComment(monitorItem);
                }
                else if (variableType == MonitorItemUpdateType.Address)
                {
                    string varName = monitorItem.Source + "." + monitorItem.Name;
                    monitorFunction.ProgrammingProjectFunction.VarAddressManager.TryGetVarAddressWithSourceAndVarName(varName, out string address);
                    monitorItem.Address = address;
                }
            }
        }

        /// <summary>
        /// For example, an item with Source "GVL.fb1" and Name "x", where GVL is a global sheet,
        /// looks up variable "fb1". If fb1's type is a function block, the comment of that block's
        /// interface variable "x" is copied to the item. If no member matches, the comment is left
        /// unchanged.
        /// </summary>
        public void UpdateFbItemComment(MonitorItem monitorItem)//用于解决添加了子变量注释，父变量注解没有自动更新
        {
            //如果Source是第一层，那么变量名会显示成全称，这里加以转换，变为没有第一层(GVL/PLC_PRG)的名字。
            string monitorItemSource = monitorItem.Source;
            if (programmingProject.GlobalVarManager.IsVarWorkSheetExist(monitorItemSource.Split('.')[0]))
            {
                monitorItemSource = string.Join(".", monitorItemSource.Split('.').Skip(1));
            }
            if (programmingProject.TryGetVarByName(monitorItemSource, out Variable variable, true) && programmingProject.IsFbDerivedType(variable.DataType)
                && programmingProject.TryGetFbPouByName(variable.DataType.ToString(), out POU pou))
            {
                foreach (var childVariable in pou.PouInterface.GetVarWorkSheet().VariableWorkSheet)
                {
                    if (childVariable.Name == monitorItem.Name)
                    {
                        monitorItem.Comment = childVariable.Comment;
                    }
                }
            }
        }

        /// <summary>
        /// Returns "" when VarSubCmtManager is unavailable. For example, source "PLC_PRG.fb1" with
        /// varName "x" finds no POU of that name, so the POU "PLC_PRG" is looked up and varName
        /// becomes "fb1.x". If no POU is found at all, a null worksheet is passed to the lookup.
        /// </summary>
        public string TryGetVarSubCmtInLocalAndGlobal(string source, string varName)
        {
            string varSubCmt = "";
            POU pou = null;
            if (monitorFunction?.ProgrammingProjectFunction?.ProgrammingProject?.VarSubCmtManager != null)
            {
                if (!monitorFunction.ProgrammingProjectFunction.ProgrammingProject.TryGetPouByName(source, out pou))//如果输入的Source是底层源，就取不到POU，需要把source前项取出来，同时把varName拼接source后项。
                {
                    if (source.Contains('.'))
                    {
                        monitorFunction.ProgrammingProjectFunction.ProgrammingProject.TryGetPouByName(source.Split('.')[0], out pou);
                        varName = source.Substring(source.IndexOf('.') + 1) + '.' + varName;
                    }
                }
                monitorFunction.ProgrammingProjectFunction.ProgrammingProject.VarSubCmtManager
                    .TryGetVarSubCmtInLocalAndGlobal(pou?.GetVarWorkSheet() as LocalVarWorkSheet, varName, out varSubCmt, false, false);
            }
            return varSubCmt;
        }


        /// <summary>
        /// Matches items by the variable's old sheet and old name. An item with children is renamed
        /// together with its whole subtree; a leaf gets its Name and Source rewritten directly.
        /// </summary>
        private void UpdateMonitorItemName(Variable variable)
        {
            List<MonitorItem> monitorItems = GetMonitorItemWithSameVariable(variable, true);
            if (monitorItems != null)
            {
                monitorItems.ForEach(x =>
                {
                    if (x.ChildTable.Count > 0)
                        UpdateChildMonitorItemName(x, variable);
                    else
                    {
                        x.Name = ReplaceSourceWithNewName(x.Name, variable);
                        x.Source = ReplaceSourceWithNewName(x.Source, variable);
                    }
                });
            }
        }


        /// <summary>
        /// Children are renamed before their parent, and both Name and Source are rewritten at
        /// every node.
        /// </summary>
        private void UpdateChildMonitorItemName(MonitorItem monitorItem, Variable variable)
        {
            if (monitorItem.ChildTable.Count > 0)
            {
                monitorItem.ChildTable.ForEach(x => UpdateChildMonitorItemName(x, variable));
                monitorItem.Name = ReplaceSourceWithNewName(monitorItem.Name, variable);
                monitorItem.Source = ReplaceSourceWithNewName(monitorItem.Source, variable);
            }
            else
            {
                monitorItem.Name = ReplaceSourceWithNewName(monitorItem.Name, variable);
                monitorItem.Source = ReplaceSourceWithNewName(monitorItem.Source, variable);
            }
        }

        /// <summary>
        /// Each dot-separated segment that is the old name, or the old name followed by an index, is replaced. For example,
        /// "PLC_PRG.motor1" renamed motor1→pump1 gives "PLC_PRG.pump1".
        /// </summary>
        private string ReplaceSourceWithNewName(string source, Variable variable)
        {
            // An index suffix is kept: "arr[2]" with arr renamed to data gives "data[2]". A
            // segment that only starts with the old name, such as "arr2", is left as it is.
            var sourcePathList = source.Split('.').ToList();
            List<string> newSourcePathList = new List<string>();
            sourcePathList.ForEach(x => {
                if (x == variable.OldName)
                {
                    // Reassigning x only changes the lambda's local copy; the new text reaches the
                    // result through the Add below.
                    x = variable.Name;
                }
                else if (x.StartsWith(variable.OldName + "["))
                {
                    x = variable.Name + x.Substring(variable.OldName.Length);
                }
                newSourcePathList.Add(x);
            });
            return string.Join(".", newSourcePathList);
        }

        /// <summary>
        /// Matches by the variable's current sheet and name, then refreshes subcomments through the
        /// whole subtree of each match.
        /// </summary>
        private void UpdateVariableSubComment(Variable variable, MonitorItemUpdateType variableType)
        {
            List<MonitorItem> monitorItems = GetMonitorItemWithSameVariable(variable, false);
            monitorItems.ForEach(x => UpdateChildMonitorItem(x, variableType));
        }

        /// <summary>
        /// For an item with children, the leaf addresses are refreshed from VarAddressManager
        /// first. Every matched item then takes the variable's own address.
        /// </summary>
        private void UpdateVariableAddress(Variable variable, MonitorItemUpdateType variableType)
        {
            List<MonitorItem> monitorItemsForAddress = GetMonitorItemWithSameVariable(variable, false);
            if (monitorItemsForAddress != null)
            {
                monitorItemsForAddress.ForEach(x =>
                {
                    if (x.ChildTable.Count > 0)
                        UpdateChildMonitorItem(x, variableType);
                    x.Address = variable.Address;
                });
            }
        }

        /// <summary>
        /// Each matched item is replaced in place by a fresh item built from the variable. Child
        /// items and settings such as lock and display format therefore go back to the defaults set
        /// in VariableToMonitorItem.
        /// </summary>
        private void UpdateVariableDataType(Variable variable, MonitorItemUpdateType variableType)
        {
            List<MonitorItem> monitorItems = GetMonitorItemWithSameVariable(variable, false);
            if (monitorItems != null)
            {
                monitorItems.ForEach(x =>
                {
                    var monitorTable = x.MonitorTable;
                    MonitorItem newMonitorItem = VariableToMonitorItem(variable, monitorFunction.ProgrammingProjectFunction.ProgrammingProject.AddressManager, monitorTable);
                    // The index is found before the removal, so Insert puts the new item back in
                    // the same place. For example, an item at index 3 is removed and the new one
                    // is inserted at index 3.
                    var itemIndex = monitorTable.MonitorItemList.FindIndex(y => y == x);

                    if (monitorTable != null && monitorTable.MonitorItemList?.Any() == true)
                    {
                        monitorTable.MonitorItemList.Remove(x);
                        monitorTable.MonitorItemList.Insert(itemIndex, newMonitorItem);
                    }
                });
            }
        }


        /// <summary>
        /// A worksheet-name change that leaves the name empty is ignored. Any other change is
        /// routed by the property name. The sender is expected to be the changed Variable.
        /// </summary>
        private void ProjectNotifyCenter_VariableModified(object sender, VariableModifiedEventArgs e)
        {
            if (e.PropertyName == nameof(Variable.VarWorkSheetName) && (sender as Variable).VarWorkSheetName == "")
            {
                return;
            }
            //修改的项的属性
            MonitorItemUpdateType variableType = GetVariableType(e.PropertyName);
            UpdateVariableParameter(sender as Variable, variableType);

        }

        /// <summary>
        /// The sender Variable carries both its old and its new sheet and name, which the rename
        /// uses to find and rewrite the matching items.
        /// </summary>
        private void ProjectNotifyCenter_VarModified(object sender, VarModifiedEventArgs e)
        {
            //修改的项的属性为名字
            UpdateMonitorItemName(sender as Variable);
        }
        /// <summary>
        /// Builds an unlocked, unchecked item whose display settings are undefined. It is tied to
        /// the given table's UndoableActionManager, so monitorTable must not be null.
        /// </summary>
        public MonitorItem VariableToMonitorItem(Variable variable, AddressManager addressManager, MonitorTable monitorTable)
        {
            MonitorItem newMonitorItem = new MonitorItem(monitorFunction.ProgrammingProjectFunction.ProgrammingProject,monitorTable.UndoableActionManager)
            {
                Name = variable.Name,
                Value = string.Empty,
                Source = variable.VarWorkSheetName,
                SetValue = string.Empty,
            };

            // SizeUnit comes from parsing a non-empty address into an Addressing. An empty address
            // leaves SizeUnit empty.
            if (variable.Address != string.Empty)
            {
                addressManager.ValidateAddressFormat(variable.Address, out Addressing addressing);
                newMonitorItem.SizeUnit = addressing.SizeUnit.ToString();
            }
            else
            {
                newMonitorItem.SizeUnit = string.Empty;
            }

            newMonitorItem.IsLock = false;
            newMonitorItem.IsCheck = false;
            newMonitorItem.ImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/unlock.png";
            newMonitorItem.GlobalId = variable.GlobalId;
            newMonitorItem.DisplayFormat = Utility.Conversion.DisplayFormat.Undefined;
            newMonitorItem.Address = variable.Address;
            newMonitorItem.Comment = variable.Comment;
            newMonitorItem.DataType = variable.DataType;
            newMonitorItem.IsReadOnly = variable.IsReadOnly;
            newMonitorItem.DateTypeIndex = 0;
            newMonitorItem.DisplayBit = Utility.Conversion.DisplayBit.Undefined;

            return newMonitorItem;
        }

        /// <summary>
        /// The sender is the deleted Variable; its current sheet and name are used to find the
        /// items to remove.
        /// </summary>
        private void ProjectNotifyCenter_VariableDeleted(object sender, EventArgs e)
        {
            DeleteMonitorItem(sender as Variable);
        }

        /// <summary>
        /// Matches by the variable's current sheet and name, so a top-level item for the variable
        /// and any top-level items under its path are all removed.
        /// </summary>
        private void DeleteMonitorItem(Variable variable)
        {
            var monitorItems = GetMonitorItemWithSameVariable(variable, false);
            if (monitorItems != null)
            {
                monitorItems.ForEach(x =>
                {
                    var monitorTable = x.MonitorTable;
                    // Each matched item is removed from the table it was found in, including the
                    // items under the variable.
                    if (monitorTable != null && monitorTable.MonitorItemList?.Any() == true)
                    {
                        monitorTable.MonitorItemList.Remove(x);
                    }
                });
            }
        }

        #endregion

        #endregion


        #endregion Protected Virtual Methods
    }
}
