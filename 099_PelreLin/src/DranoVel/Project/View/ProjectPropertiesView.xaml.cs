/*
 * Code-behind for the project properties dialog. It exposes its view model as a ViewModel
 * dependency property so XAML can bind to it, and on OK it moves keyboard focus onto the clicked
 * button.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Project.View
{
    /// <summary>
    /// ProjectPropertiesView.xaml 的互動邏輯
    /// </summary>
    public partial class ProjectPropertiesView : UserControl
    {
        /// <summary>
        /// The property is registered with no default metadata, so its value is null until a caller
        /// sets ViewModel.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(ProjectPropertiesViewModel), typeof(ProjectPropertiesView));

        /// <summary>
        /// 獲取或設置窗體的數據模型
        /// </summary>
        public ProjectPropertiesViewModel ViewModel
        {
            get
            {
                return GetValue(ViewModelProperty) as ProjectPropertiesViewModel;
            }
            set
            {
                SetValue(ViewModelProperty, value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectPropertiesView"/> class.
        /// </summary>
        public ProjectPropertiesView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 確定按鈕響應方法
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            var defaultButton = sender as System.Windows.UIElement;
            // When the button takes focus, the editing control loses it, so any binding that
            // updates on lost focus writes its pending text to the view model.
            if (defaultButton != null && defaultButton != null && defaultButton.Focusable && !defaultButton.IsFocused)
            {
                defaultButton.Focus();
            }
        }
    }
}
