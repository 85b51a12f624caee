/*
 * User control for choosing a CSV file to import. The constructor builds the localized label for
 * the append-and-replace check box. The browse button opens a file dialog limited to .csv and
 * copies the chosen path into the text box. OK and Cancel set the DialogResult of the hosting
 * window, which is only looked up in Loaded, so before that, or with no hosting Window, they do
 * nothing.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable
{
    /// <summary>
    /// ImportSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class ImportSettingView : UserControl
    {
        private Window _parent;
        public ImportSettingView()
        {
            InitializeComponent();

            // The localized format text has its placeholder filled with the localized column-name
            // text.
            string AppenAndReplace = string.Format(UIFrameworkManager.LanguageManager.GetString("BOP_IMPORT_REPLACE_FORMAT_TEXT"), UIFrameworkManager.LanguageManager.GetString("BOP_COLUMN_NAME"));
            appenAndReplaceCheck.Content = AppenAndReplace;
        }


        private void OpenPathButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "CSV Files (*.csv)|*.csv";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FilePathTextEdit.Text = ofd.FileName;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (_parent != null)
            {
                // Setting DialogResult on a window opened with ShowDialog closes it and returns
                // this value to the caller.
                _parent.DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (_parent != null)
            {
                _parent.DialogResult = false;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _parent = Window.GetWindow(this);
        }
    }
}
