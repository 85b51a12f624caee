/*
 * Shows a settings dialog for the selected controller module, backed by a FuncCardBaseViewModel
 * and owned by the application's main window. Every close runs the view model's revert routine.
 * After loading, a view model that implements ICloseable can close the window by raising
 * RequestClose. When a combo box selection changes, the handler searches the port list's rows and,
 * depending on the card chosen in the second row, locks or unlocks the first row's combo.
 */
using PelreLin.DranoVel.Configuration.CommonModel.Helpers;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DIAStudio.Configuration.ModuleSetting.Base
{
    /// <summary>
    /// FuncCardBaseView.xaml 的交互逻辑
    /// </summary>
    public partial class FuncCardBaseView : DXWindow, IDisposable
    {
        private FuncCardBaseViewModel funcCardBaseVM;
        public FuncCardBaseView(IControllerModuleBase selModule)
        {
            InitializeComponent();
            // Dispose releases the instance held in this field, not whatever DataContext holds at
            // that time.
            funcCardBaseVM = new FuncCardBaseViewModel(selModule);
            this.DataContext = funcCardBaseVM;
            this.Owner = Application.Current.MainWindow;
            // This also runs when the close comes from RequestClose.
            this.Closing += ((s, e) => (this.DataContext as FuncCardBaseViewModel).OnCancelBtnClick_RevertData());
            Loaded += (s, e) =>
            {
                if (this.DataContext is ICloseable)
                {
                    (this.DataContext as ICloseable).RequestClose += (_, __) => this.Close();
                }
            };
        }

        #region IDisposable Support
        private bool disposedValue = false; // 要检测冗余调用

        protected virtual void Dispose(bool disposing)
        {
            // Later Dispose calls do nothing, so the view model is disposed at most once.
            if (!disposedValue)
            {
                if (funcCardBaseVM != null)
                {
                    funcCardBaseVM.Dispose();
                    funcCardBaseVM = null;
                }

                this.disposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
        }
        #endregion

        private void cmbList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections that are not function cards, such as a cleared selection, change nothing.
            if (!((sender as ComboBox).SelectedItem is IFunctionCardBase))
                return;
            ListView FunctionCardListView = Helper.FindChild<ListView>(FunctionCardListPanel, "funcPortInfoList");
            List<ListViewItem> ListItemlist1 = new List<ListViewItem>();
            // Only realized ListViewItem containers are gathered, and the search does not look
            // inside an item once it finds one.
            FindVisualChild(FunctionCardListView, ref ListItemlist1);
            // Needs at least two realized rows; with fewer, there is no slot pair to adjust.
            if (ListItemlist1.Count < 2)
            {
                return;
            }
            // If the card in row 1 has a ModuleName in FuncCardNeed2SlotList, the row 0 combo is
            // disabled and reset to index 0. Otherwise row 0 is enabled again.
            ComboBox cb = Helper.FindChild<ComboBox>(ListItemlist1[0], "cmbList");
            ComboBox func = Helper.FindChild<ComboBox>(ListItemlist1[1], "cmbList");
            if (func == null)
            {
                return;
            }
            if (!(func.SelectedItem is IFunctionCardBase funcBaseInfo))
            {
                return;
            }
            string funcCardId = funcBaseInfo.ModuleName;
            if (!string.IsNullOrEmpty(funcCardId) && FuncCardPortInfo.FuncCardNeed2SlotList.Contains(funcCardId))
            {
                cb.IsEnabled = false;
                cb.SelectedIndex = 0;
            }
            else
            {
                cb.IsEnabled = true;
            }
        }
        private void FindVisualChild(DependencyObject obj, ref List<ListViewItem> children)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is ListViewItem)
                    children.Add((ListViewItem)child);
                else
                    FindVisualChild(child, ref children);
            }
        }
    }
}
