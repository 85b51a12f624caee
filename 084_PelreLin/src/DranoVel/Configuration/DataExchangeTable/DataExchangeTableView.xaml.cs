/*
 * A WPF user control whose DataContext holds a DataExchangeTableViewModel. The ViewModel property
 * reads and writes that DataContext. Create builds the control together with a new view model made
 * from the given network info. The static InitialDataExchangeTable passes a list of connected
 * nodes to that view model's own initializer, so callers can refresh a view model without holding
 * the control.
 */
using System.Windows.Controls;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using System.Collections.Generic;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// DataExchangeTableView.xaml 的交互逻辑
    /// </summary>
    public partial class DataExchangeTableView : UserControl
    {
        #region 属性

        /// <summary>
        /// 视图模型实例
        /// </summary>
        public DataExchangeTableViewModel ViewModel
        {
            get
            {
                // The as cast yields null when DataContext is unset or holds another type, so
                // callers of ViewModel must handle null.
                return this.DataContext as DataExchangeTableViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造 DataExchangeTableView
        /// </summary>
        public DataExchangeTableView()
        {
            InitializeComponent();
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 这里可能存在问题，因为需要解耦，但是只能使用值类型传递，必须绑定方法
        /// </summary>
        /// <param name="dataExNetworkInfo"></param>
        /// <returns></returns>
        public static DataExchangeTableView Create(DataExNetworkInfo dataExNetworkInfo)
        {
            var view = new DataExchangeTableView();
            // The view model is written straight to DataContext, the same storage the ViewModel
            // property reads back, so both routes see one instance.
            view.DataContext = new DataExchangeTableViewModel(dataExNetworkInfo);
            return view;
        }

        /// <summary>
        /// 实现中Lazy定位加载需要获取这个方法，但因为网络拓扑模块对通信模块进行校验时需要刷新选中节点通信参数，所以tag页面类实现了该公共方法
        /// </summary>
        /// <param name="viewModel">数据交换表页面ViewModel</param>
        /// <param name="connectedDevModels">已连接的设备节点列表</param>
        public static void InitialDataExchangeTable(DataExchangeTableViewModel viewModel, List<NetworkNodeInfo> connectedDevModels)
        {
            viewModel.InitialDataExchangeTable(connectedDevModels);
        }

        #endregion
    }
}
