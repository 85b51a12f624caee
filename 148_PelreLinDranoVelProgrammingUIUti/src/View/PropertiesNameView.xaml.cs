/*
 * Code-behind for a name-editing control. On load it focuses and selects the text in
 * PropertiesName, then renders a help preview. The text of textBox goes through
 * MarkdownUtil.MarkdownGetPropertiesName, the result is written to an HTML file, and wbPrivew
 * shows that file. The file path comes from the PropertiesNameViewModel held in DataContext.
 * txtKeyUp repeats the rendering on each key release. Shift+Enter in a text box inserts a line
 * break instead of getting the default Enter handling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// PropertiesNameView.xaml 的互動邏輯
    /// </summary>
    public partial class PropertiesNameView : UserControl
    {
        #region 建構子
        /// <summary>
        /// PropertiesNameView建構子
        /// </summary>
        public PropertiesNameView()
        {
            InitializeComponent();

            // Focus, selection and the help rendering run on Loaded rather than in the
            // constructor, because the named elements must be in the visual tree and DataContext
            // must be set for getHelpPath to find the view model.
            this.Loaded += this.PropertiesNameView_Loaded;
            
        }

        private void PropertiesNameView_Loaded(object sender, RoutedEventArgs e)
        {
            // 焦點移到 PropertiesName裡面
            this.PropertiesName.Focus();

            // 將已經輸入的文字選起來，讓使用者可以直接修改
            this.PropertiesName.SelectAll();

            ConvertMarkDownToHelp();
        }
        #endregion
        #region TextBox_PreviewKeyDown
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Shift+Enter is intercepted; a plain Enter is left unhandled and falls through
            // to normal handling.
            if (e.Key == Key.Return)
            {

                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // The selection, or the caret position when nothing is selected, is replaced
                    // with "\n" and the caret is moved just past it. For example, caret 5 with no
                    // selection gives a line break at index 5 and caret 6. Setting Handled stops
                    // the TextBox from acting on the key itself.
                    int caret = (sender as TextBox).SelectionStart;
                    (sender as TextBox).SelectedText = "\n";
                    (sender as TextBox).CaretIndex = caret + 1;
                    e.Handled = true;   //使用SHIFT+ENTER不進行任何動作
                }
            }
        }
       
        #endregion
        #region ButtonInfo_Click
        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            ComboBox.IsPopupOpen = true;
        }
        #endregion
        #region  ComboBox_LostFocus
        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region 取得說明網址
        /// <summary>
        /// Returns "" when DataContext is not a PropertiesNameViewModel, which
        /// ConvertMarkDownToHelp treats as a signal to skip rendering. An empty HelpPath falls back
        /// to help.html in the user's temp folder.
        /// </summary>
        private string getHelpPath()
        {
            var viewModel = this.DataContext as PropertiesNameViewModel;

            if (viewModel == null)
            {
                return "";
            }

            if (viewModel.HelpPath == "")
            {
                return System.IO.Path.GetTempPath() + "help.html";
            }

            return viewModel.HelpPath;
        }
        #endregion
        #region 轉換為說明網址
        private void ConvertMarkDownToHelp()
        {
            string htmlfile = getHelpPath();

            if (htmlfile == "")
            {
                return;
            }
            
            var viewModel = this.DataContext as PropertiesNameViewModel;

            if (viewModel == null)
            {
                return;
            }

            var markmow = textBox.Text;

            var result = Function.MarkdownUtil.MarkdownGetPropertiesName(markmow);

            // The file is overwritten on every call and then reloaded by path, so the browser
            // shows the latest conversion of the current text.
            System.IO.File.WriteAllText(htmlfile, result, System.Text.Encoding.UTF8);
            
            wbPrivew.Navigate(new Uri(htmlfile));
           
        }
        #endregion
        #region 內容改變會觸發
        private void txtKeyUp(object sender, KeyEventArgs e)
        {
            ConvertMarkDownToHelp();
        }
        #endregion
    }
}
