/*
 * Code-behind for the parameter picker. Create wraps a ParamInfo in a new ParameterListViewModel
 * and sets it as DataContext. ViewModel reads it back.
 */
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Project;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// ParameterListView.xaml 的互動邏輯
    /// </summary>
    public partial class ParameterListView : UserControl
    {

        /// <summary>
        /// Returns null when DataContext is not a ParameterListViewModel.
        /// </summary>
        public ParameterListViewModel ViewModel
        {
            get
            {
                return this.DataContext as ParameterListViewModel;
            }
        }

        public ParameterListView()
        {          
            InitializeComponent();
        }

        /// <summary>
        /// This is the path that builds a picker bound to the given parameter's value list. Callers
        /// subscribe to the view model's events after Create.
        /// </summary>
        public static ParameterListView Create(ParamInfo ParamInfoAddr)
        {
           ParameterListView view = new ParameterListView();
            ParameterListViewModel viewmodel = new ParameterListViewModel(ParamInfoAddr);
            view.DataContext = viewmodel;
            return view; 
        }
    }
}
