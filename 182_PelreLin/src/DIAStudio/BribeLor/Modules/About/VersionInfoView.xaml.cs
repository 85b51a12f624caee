/*
 * Code-behind for the version-info view. It binds a new VersionInfoViewModel and opens a website
 * from a label click. It also counts clicks on the logo to show or hide hidden named-pipe details.
 */
using PelreLin.DIAStudio.Resources;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DIAStudio.BribeLor.Modules.About
{
    /// <summary>
    /// VersionInfoView 元素集合
    /// </summary>
    public partial class VersionInfoView : UserControl
    {
        /// <summary>
        /// Counts logo clicks toward the next multiple of five. It is reset whenever the hidden
        /// controls are shown or hidden again.
        /// </summary>
        private int mouseDownCounter = 0;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public VersionInfoView()
        {
            this.InitializeComponent();
            this.DataContext = new VersionInfoViewModel();
        }
        #endregion

        #region 点击方法
        /// <summary>
        /// D官网按钮单击事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件对象</param>
        private void WebsiteDELTA_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //打开D官网
            Website.OpenDeltaWebsite((sender as Label).Content.ToString());
        }

        /// <summary>
        /// 鼠标左键在程序logo上连续点击五次可显示所有已连接顯示IPC的命名管道
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件对象</param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDownCounter++;
            // Example: clicks one to four only count. The fifth resets the count and shows the
            // checkbox, and also shows the pipe rows if the checkbox is already checked.
            if (mouseDownCounter % 5 == 0)
            {
                mouseDownCounter = 0;
                this.showIPC_CheckEdit.Visibility = Visibility.Visible;
                if (this.showIPC_CheckEdit.IsChecked == true)
                {
                    this.namePipe1_Title.Visibility = Visibility.Visible;
                    this.namePipe1_Value.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Once the checkbox is shown, the very next click arrives here with a count of one
                // and hides all three controls. The details therefore stay visible only until the
                // next click.
                if (this.showIPC_CheckEdit.Visibility != Visibility.Collapsed)
                {
                    mouseDownCounter = 0;
                    this.namePipe1_Title.Visibility = Visibility.Collapsed;
                    this.namePipe1_Value.Visibility = Visibility.Collapsed;
                    this.showIPC_CheckEdit.Visibility = Visibility.Collapsed;
                }
            }
        }
        #endregion
    }
}
