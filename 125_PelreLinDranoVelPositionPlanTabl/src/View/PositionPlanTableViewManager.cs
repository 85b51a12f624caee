/*
 * Opens, caches and closes the position plan table editor for one tree node, identified by a guid,
 * and routes navigation requests into it. SetTooltip and SetView return the view cached for that
 * guid, or build one through the PositionPlanTableView getter, which creates the view and its
 * three view models. Both methods wire the view model's Closed event to dispose the view and
 * remove it from the cache. OpenEditorLocation, HandleErrorMessage and Handle_PLC_Password_Error
 * add the view as a document panel, then switch tabs and move to a table item, an error position
 * or the PLC password box. Activation is tracked through view model events, and Dispose detaches
 * those handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.PositionPlanTable.Function;
using PelreLin.DranoVel.PositionPlanTable.Model;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.PositionPlanTable.View
{
    /// <summary>
    /// 此类对应树节点，为树节点树节点中所有功能的主入口
    /// </summary>
    public class PositionPlanTableViewManager:ViewCacheSystem,IErrorMessageHandler, IDisposable
    {
        #region 属性

        /// <summary>
        /// 功能处理类
        /// </summary>
        private PositionPlanTableFunction positionPlanTableFunction;

        /// <summary>
        /// 树节点操作manager
        /// </summary>
        protected ILayoutManager layoutManager;

        /// <summary>
        /// 树节点的数据，与数据交互的接口
        /// </summary>
        private PositionPlanTableManager positionPlanTable;

        /// <summary>
        /// 树节点的view
        /// </summary>
        protected FrameworkElement positionPlanTableManagerView;

        /// <summary>
        /// 树节点名称显示
        /// </summary>
        public Func<object> GetNodeLayerName;

        /// <summary>
        /// 全局变量管理
        /// </summary>
        private GlobalVarManager globalVarManager;

        /// <summary>
        /// 地址库管理
        /// </summary>
        private AddressManager addressManager;

        /// <summary>
        /// 节点ID
        /// </summary>
        private Guid guid;

        /// <summary>
        /// Axis-count setting from the constructor. It is stored on the table manager and passed to
        /// each AxisSettingViewModel and PositionTableViewModel the view getter builds.
        /// </summary>
        private string productAxisNum;

        /// <summary>
        /// 通讯处理管理类
        /// </summary>
        public CommProcessManager CommunicationProcessMgr { get;set; }

        /// <summary>
        /// 位置表的视图模型
        /// </summary>
        private PositionTableViewModel positionTablevm;
        /// <summary>
        /// 保存树节点的View
        /// </summary>
        protected FrameworkElement PositionPlanTableView
        {
            // Each read builds a new view with fresh view models and overwrites
            // positionPlanTableManagerView, positionPlanningTableViewModel and positionTablevm.
            // Both callers read it only when nothing is cached for the guid. The activation
            // handlers and HandleErrorMessage act on whichever view was built last.
            get
            {
                
                positionPlanTableManagerView = new PositionPlanningTableView();
                // The planning, axis-setting and position-table view models all receive the same
                // PositionPlanTableManager instance, so the three tabs work on one data object.
                positionPlanningTableViewModel = new PositionPlanningTableViewModel(globalVarManager,addressManager, (positionPlanTableFunction.DeviceInfoObject));
                positionPlanningTableViewModel.PositionPlanTableManager = positionPlanTable;
                positionPlanTableManagerView.DataContext = positionPlanningTableViewModel;
                positionPlanningTableViewModel.ContentId = guid;
                // Activated and Inactivated flip positionTablevm.IsNotActive. The handlers are
                // wrapped with WeakEventHandler before being attached.
                positionPlanningTableViewModel.Activated += new EventHandler(new WeakEventHandler<EventArgs>(Vm_Activated).Handler);
                positionPlanningTableViewModel.Inactivated += new EventHandler(new WeakEventHandler<EventArgs>(Vm_Inactivated).Handler);
                // The GOTO-position event is subscribed only when the view model reports no
                // handlers yet, so Handle_PLC_Password_Error is not attached a second time.
                if (this.positionPlanningTableViewModel.GotoPositionHandlerCount == 0)
                {
                    this.positionPlanningTableViewModel.OnGotoPositionEvent += new PositionPlanningTableViewModel.GotoPositionHandler(Handle_PLC_Password_Error);
                }
                var vm = new AxisSettingViewModel(productAxisNum);
                vm.PositionPlanTableManager = positionPlanTable;
                (positionPlanTableManagerView as PositionPlanningTableView).getAxisSettingUC().DataContext = vm;

                positionTablevm = new PositionTableViewModel(positionPlanTable,globalVarManager,addressManager, productAxisNum);
                (positionPlanTableManagerView as PositionPlanningTableView).getPositionTableUC().DataContext = positionTablevm;
                positionTablevm.DeviceInfoObject = positionPlanTableFunction.DeviceInfoObject;

                positionPlanningTableViewModel.Key = "MOT_Position_Table";
                
                // The planning view model keeps a reference to the same PositionTableViewModel
                // that the position table control uses as its DataContext.
                positionPlanningTableViewModel.PositionTableViewModel = positionTablevm;
                return positionPlanTableManagerView;

            }
        }

        public PositionPlanTableManager PositionPlanTable
        {
            get { return positionPlanTable; }
        }

        /// <summary>
        /// 节点Id
        /// </summary>
        public object GoalbalId
        {
            get { return guid;}
        }

        #endregion

        /// <summary>
        /// 事件绑定，对功能的响应操作
        /// </summary>
        private void Vm_Inactivated(object sender, EventArgs e)
        {
            if (positionTablevm != null)
                positionTablevm.IsNotActive = true;
        }
        /// <summary>
        /// 事件绑定，对功能的响应操作
        /// </summary>
        private void Vm_Activated(object sender, EventArgs e)
        {
            if (positionTablevm != null)
                positionTablevm.IsNotActive = false;
        }

        /// <summary>
        /// Sets ProductAxisNum on the table manager before any view exists. LanguageChanged is
        /// registered through WeakEventHandler.Register, which gets add and remove lambdas for the
        /// language manager's event and a callback that forwards to this instance's
        /// LanguageChanged.
        /// </summary>
        public PositionPlanTableViewManager(PositionPlanTableFunction positionPlanTableFunction,PositionPlanTableManager positionPlanTable, GlobalVarManager globalVarManager, AddressManager addressManager, Guid guid, string productAxisNum)
        {
            this.positionPlanTableFunction = positionPlanTableFunction;
            layoutManager = UIFrameworkManager.LayoutManager;

            this.positionPlanTable = positionPlanTable;
            this.positionPlanTable.ProductAxisNum = productAxisNum;
            //修改语言
            WeakEventHandler.Register<ILanguageManager, PositionPlanTableViewManager>(UIFrameworkManager.LanguageManager, (source, eventHandler) =>source.LanguageChanged += eventHandler, (source, eventHandler) => source.LanguageChanged -= eventHandler, this, (Listener, sender, eventArgs) => Listener.LanguageChanged(sender, eventArgs));
            this.globalVarManager = globalVarManager;
            this.addressManager = addressManager;
            this.guid = guid;
            this.productAxisNum = productAxisNum;

        }

        /// <summary>
        /// 关闭编辑页面
        /// </summary>
        public void CloseAllView()
        {
            ClearCache();
        }
        
        /// <summary>
        /// 打开并定位到对应位置
        /// </summary>
        public void OpenEditorLocation(ProgramLocation ProgramLocation)
        {
            // Only locations whose SubLocation equals this node's guid are handled. MainLocation
            // is the item number that SetView looks up, and TextOffset is passed on as the group
            // index.
            if (this.guid.Equals(ProgramLocation.SubLocation))
            {
                //注册视图
                layoutManager.AddDocumentPanel(SetView(ProgramLocation.MainLocation,ProgramLocation.TextOffset), true);
            }
        }

        /// <summary>
        /// 树节点双击后触发的事件
        /// </summary>
        public virtual void OnPositionPlanTableManager()
        {
            //注册视图
            layoutManager.AddDocumentPanel(SetTooltip(), true);
        }

        /// <summary>
        /// 修改语言方法
        /// </summary>
        private void LanguageChanged(object sender, EventArgs e)
        {
            //添加视图
            SetTooltip();
        }

        /// <summary>
        /// Returns the editor view for this guid: the cached one if present, otherwise a newly
        /// built and cached view. Its Closed handler disposes the position table model and the
        /// view, removes the cache entry and forces a garbage collection, and its tooltip comes
        /// from GetNodeLayerName.
        /// </summary>
        private FrameworkElement SetTooltip()
        {
            UserControl view=null;

            // A cached view is returned unchanged, so the Closed and GetToolTip wiring below runs
            // only once for each view that is built.
            if (CheckIsInCache(guid, out view))
            {
                return view;
            }

            view = PositionPlanTableView as PositionPlanningTableView;
            AddIntoCache(guid,view);
            var vm = view.DataContext as PositionPlanningTableViewModel;
            // The communication manager is copied when the view is built, so assigning
            // CommunicationProcessMgr later does not reach views that already exist.
            vm.CommunicationProcessMgr = CommunicationProcessMgr;
            vm.Closed += (s, e) => 
            {
                ((view as PositionPlanningTableView).getPositionTableUC()?.DataContext as PositionTableViewModel)?.MethodDispose();
                ((view as PositionPlanningTableView)).Dispose();
                // Once the entry is removed, the next open builds a fresh view.
                this.RemoveFromCache(guid);
                GC.Collect();
            };

            vm.GetToolTip = () =>
            {
                // Yields null while no node-name provider has been assigned.
                return GetNodeLayerName == null ? null : GetNodeLayerName();
            };

            return view;
        }

        /// <summary>
        /// 添加视图
        /// </summary>
        /// <param name="num">哪个选项的编号</param>
        private FrameworkElement SetView(int num,int groupIndex)
        {
            // Both branches select tab index 2, turn the item number into a list type and row, and
            // call MoveToComment. The else branch also builds, caches and wires the view as
            // SetTooltip does, except that its Closed handler does not force a garbage collection.
            UserControl view = null;
            //是否打开了多个页面
            if (CheckIsInCache(guid,out view))
            {
                var v = view as PositionPlanningTableView;
                v.tabControl.SelectedIndex = 2;
                PositionTableView positionTableView = v.PositionTableUC;
                // Example: if num equals the ItemNumber of the second DoubleAxisList entry and no
                // earlier list matches, GetTypeAndIndexByNumber returns {3, 1}, so MoveToComment
                // gets type 3 and index 1.
                int type = GetTypeAndIndexByNumber(num)[0];
                int index = GetTypeAndIndexByNumber(num)[1];
                (positionTableView.DataContext as PositionTableViewModel).MoveToComment(type,index, groupIndex);
                return view;

            }
            else
            {
                view = PositionPlanTableView as PositionPlanningTableView;
                (view as PositionPlanningTableView).tabControl.SelectedIndex = 2;
                PositionTableView positionTableView = (view as PositionPlanningTableView).PositionTableUC;
                int type = GetTypeAndIndexByNumber(num)[0];
                int index = GetTypeAndIndexByNumber(num)[1];
                (positionTableView.DataContext as PositionTableViewModel).MoveToComment(type, index, groupIndex);
                AddIntoCache(guid, view);
                var vm = view.DataContext as PositionPlanningTableViewModel;
                vm.CommunicationProcessMgr = CommunicationProcessMgr;
                vm.Closed += (s, e) =>
                {
                    (positionTableView.DataContext as PositionTableViewModel).MethodDispose();
                    (view as PositionPlanningTableView).Dispose();
                    this.RemoveFromCache(guid);
                };

                vm.GetToolTip = () =>
                {
                    return GetNodeLayerName == null ? null : GetNodeLayerName();
                };
            }

            return view;
        }


        /// <summary>
        /// Searches AxisList, AxisListMuti, DoubleAxisList and DoubleAxisCircleList in that order.
        /// It returns {list code 1 to 4, position in that list} for the first entry whose
        /// ItemNumber equals num. If nothing matches, the array keeps its defaults {0, 0}, so type
        /// 0 and index 0 reach MoveToComment.
        /// </summary>
        private int[] GetTypeAndIndexByNumber(int num)
        {
            int[] arr = new int[2];

            for (int i = 0; i < positionPlanTable.PositionItem.AxisList.Count; i++)
            {
                if (positionPlanTable.PositionItem.AxisList[i].ItemNumber == num)
                {
                    arr[0] = 1;
                    arr[1] = i;
                    return arr;
                }
            }
            for (int i = 0; i < positionPlanTable.PositionItem.AxisListMuti.Count; i++)
            {
                if (positionPlanTable.PositionItem.AxisListMuti[i].ItemNumber == num)
                {
                    arr[0] = 2;
                    arr[1] = i;
                    return arr;
                }
            }
             for (int i = 0; i < positionPlanTable.PositionItem.DoubleAxisList.Count; i++)
            {
                if (positionPlanTable.PositionItem.DoubleAxisList[i].ItemNumber == num)
                {
                    arr[0] = 3;
                    arr[1] = i;
                    return arr;
                }
            }
             for (int i = 0; i < positionPlanTable.PositionItem.DoubleAxisCircleList.Count; i++)
            {
                if (positionPlanTable.PositionItem.DoubleAxisCircleList[i].ItemNumber == num)
                {
                    arr[0] = 4;
                    arr[1] = i;
                    return arr;
                }
            }
            return arr;
        }
        public void HandleErrorMessage(ErrorMessage error)
        {
            // SetTooltip returns the cached view or builds one. The tab switch below uses
            // positionPlanTableManagerView, which holds the view most recently built by the
            // PositionPlanTableView getter.
            UIFrameworkManager.LayoutManager.AddDocumentPanel(SetTooltip(), true);
            
            PositionPlanningTableView view = positionPlanTableManagerView as PositionPlanningTableView;
            if (view != null)
            {
                // Selects tab index 2, the same tab SetView selects before moving within the
                // position table. GotoPosition then moves to the error's location.
                view.tabControl.SelectedIndex = 2;
                view?.PositionTableUC.GotoPosition(error);
            }
        }
        
        public void Handle_PLC_Password_Error()
        {
            // Opens the view the same way as HandleErrorMessage, but selects tab index 1 and
            // focuses the PLC password box. The view getter wires the planning view model's
            // GOTO-position event to this method.
            UIFrameworkManager.LayoutManager.AddDocumentPanel(SetTooltip(), true);
            
            PositionPlanningTableView view = positionPlanTableManagerView as PositionPlanningTableView;
            if (view != null)
            {
                view.tabControl.SelectedIndex = 1;
                view.FocusPlcPassWordTextBox();
            }
        }
        
        
        #region IDispose相关
        private bool disposedValue = false;
        /// <summary>
        /// disposedValue turns repeated calls into no-ops. With disposing true, the method detaches
        /// the view model handlers and clears both view model references, so the activation
        /// handlers then find positionTablevm null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.positionPlanningTableViewModel != null)
                    {
                        this.positionPlanningTableViewModel.Activated -= new EventHandler(Vm_Activated);
                        this.positionPlanningTableViewModel.Inactivated -= new EventHandler(Vm_Inactivated);
                        this.positionPlanningTableViewModel.OnGotoPositionEvent -= new PositionPlanningTableViewModel.GotoPositionHandler(Handle_PLC_Password_Error);
                    }

                    this.positionTablevm = null;
                    this.positionPlanningTableViewModel = null;
                }
                disposedValue = true;
            }
        }
        
        /// <summary>
        /// This is an explicit interface implementation, so Dispose can be called only through an
        /// IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private PositionPlanningTableViewModel positionPlanningTableViewModel;
        #endregion
    }
}
