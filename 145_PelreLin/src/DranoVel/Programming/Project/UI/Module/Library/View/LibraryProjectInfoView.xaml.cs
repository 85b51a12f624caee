/*
 * Code-behind for a library project info form whose DataContext is expected to be a
 * LibraryProjectInfoViewModel; handlers that need it return early otherwise. On load and on each
 * key-up, it rebuilds a help page from the current text-box values through MarkdownUtil. It writes
 * the page to LibImages\\help.html under the view model's FilePath and shows it in the wbSample
 * browser. It also validates the namespace and company inputs through DevExpress validation
 * events.
 */
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.UIFramework;
using DevExpress.XtraEditors.DXErrorProvider;
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using IdentifierPattern = PelreLin.DranoVel.Programming.Utility.StringPattern.IdentifierPattern;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    public partial class LibraryProjectInfoView : UserControl
    {

        /// <summary>
        /// Set to 0 in the constructor and never changed here, so each load sets TabSelectedIndex
        /// to 0.
        /// </summary>
        int tableIndex;

        public LibraryProjectInfoView()
        {
            InitializeComponent();
            tableIndex = 0;

            Loaded += AddMonitorItemView_Loaded;
        }

        /// <summary>
        /// For a FilePath of "C:\\Prj" this returns "C:\\Prj\\LibImages\\help.html", creating
        /// LibImages first if it is missing. It returns an empty string when there is no view
        /// model.
        /// </summary>
        private string getHelpPath()
        {
            LibraryProjectInfoViewModel viewModelBase = this.DataContext as LibraryProjectInfoViewModel;

            if (viewModelBase == null)
            {
                return "";
            }
            string path = viewModelBase.FilePath + "\\LibImages";
            if (!IO.File.IsExist_Folder(path))
            {
                IO.Directory.CreateDirectory(path);
            }
            path += "\\help.html";
            return path;
        }

        private void ConvertMarkDownToHelp()
        {
            LibraryProjectInfoViewModel viewModelBase = this.DataContext as LibraryProjectInfoViewModel;

            if (viewModelBase == null)
            {
                return;
            }

            // Values are read from the text boxes at call time, so the page reflects what is
            // typed, including all four version parts.
            MarkdownUtil.MarkdownPrjInfo prjInfo = new MarkdownUtil.MarkdownPrjInfo
            {
                strCompany = libInfoCompanyTextBox.Text,
                strTitle = libInfoTitleTextBox.Text,
                strVersion1 = libInfoVersionTextBox_1.Text,
                strVersion2 = libInfoVersionTextBox_2.Text,
                strVersion3 = libInfoVersionTextBox_3.Text,
                strVersion4 = libInfoVersionTextBox_4.Text,
                strNameSpace = libInfoNameSpaceTextBox.Text,
                strplaceHolder = libInfoPlaceHolderTextBox.Text,
                strPrjAuthor = libInfoAuthorTextBox.Text,
                strComment = libInfoCommentTextBox.Text
            };
            // The view model's IsCollapsedNameSpace flag is passed to the page builder along with
            // the field values.
            string file = MarkdownUtil.MarkdownGetProjectInfo(prjInfo, viewModelBase.IsCollapsedNameSpace);
            // The file is written before Navigate, so the browser loads the page just generated.
            IO.File.WriteFile(getHelpPath(), file, IO.File.Encode.UTF8);
            wbSample.Navigate(new Uri(getHelpPath()));
        }

        private void txtKeyUp(object sender, KeyEventArgs e)
        {
            // Every key-up regenerates and reloads the whole page, not only the changed field.
            this.ConvertMarkDownToHelp();
        }

        private void wbSample_Navigating(object sender, NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// The preview is generated before the view-model check; with a null DataContext,
        /// ConvertMarkDownToHelp returns early without generating it.
        /// </summary>
        private void AddMonitorItemView_Loaded(object sender, RoutedEventArgs e)
        {
            this.ConvertMarkDownToHelp();
            LibraryProjectInfoViewModel viewModelBase = this.DataContext as LibraryProjectInfoViewModel;

            if (viewModelBase == null)
            {
                return;
            }
            // Runs only after the preview attempt and only when a view model is present.
            viewModelBase.TabSelectedIndex = this.tableIndex;
        }

        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            LibraryProjectInfoViewModel viewModelBase = this.DataContext as LibraryProjectInfoViewModel;

            if (viewModelBase == null)
            {
                return;
            }
        }

        /// <summary>
        /// Places the caret after the last character with nothing selected, and marks the event
        /// handled.
        /// </summary>
        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            TextBox textBox;
            textBox = e.OriginalSource as TextBox;
            if (textBox == null)
            {
                return;
            }
            textBox.SelectionStart = textBox.Text.Length;
            textBox.SelectionLength = 0;
            e.Handled = true;
        }

        /// <summary>
        /// First resets the view model's IsValid to true. A non-empty value must match the
        /// multi-language identifier pattern, stay under the length limit, and pass the view
        /// model's IsValideObjectName; any failure gives LIB_Error_Object_Name_Invalid. A null or
        /// empty value gives BOP_ERROR_1_PROJECT_NULL. Each failure sets both the view model's
        /// IsValid and e.IsValid to false with a Critical error. Without a view model, e is left
        /// untouched.
        /// </summary>
        private void libInfoNameSpaceTextBox_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            LibraryProjectInfoViewModel viewModelBase = this.DataContext as LibraryProjectInfoViewModel;
            if (viewModelBase != null)
            {
                viewModelBase.IsValid = true;

                if (e.Value != null && e.Value.ToString() != string.Empty)
                {
                    //Check ObjectName Pattern , and check ObjectName not Exist
                    if (IdentifierPattern.IsValidMultiLangIdentifier(e.Value as string) && IdentifierPattern.IsLengthUnderLimit(e.Value as string))
                    {
                        if (!viewModelBase.IsValideObjectName(e.Value as string))
                        {
                            viewModelBase.IsValid = false;
                            e.IsValid = false;
                            e.ErrorType = ErrorType.Critical;
                            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("LIB_Error_Object_Name_Invalid");
                            return;
                        }
                    }
                    else
                    {
                        viewModelBase.IsValid = false;
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("LIB_Error_Object_Name_Invalid");
                        return;
                    }
                }
                else
                {
                    //Check ObjectName is Null
                    if (null == e.Value || (null != e.Value && string.IsNullOrEmpty(e.Value.ToString())))
                    {
                        viewModelBase.IsValid = false;
                        e.IsValid = false;
                        e.ErrorType = ErrorType.Critical;
                        e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("BOP_ERROR_1_PROJECT_NULL");
                    }
                }
            }         
        }
        /// <summary>
        /// A null value, or one with no invalid file-name characters, leaves e as it was. A value
        /// such as "A:B" on Windows fails with PRG_VAR_SPECIAL_CHARACTERS_VIOLATION and marks the
        /// event handled.
        /// </summary>
        private void LibInfoCompanyTextBox_OnValidate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            if (e.Value is not null)
            {
                bool isInValidName = IsInValidNameWithSpecialCharacters(e.Value.ToString());
                if (isInValidName)
                {

                    e.IsValid = false;
                    e.ErrorType = ErrorType.Critical;
                    e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
                    e.Handled = true;

                }
            }
        }
        /// <summary>
        /// Returns true at the first character that Path.GetInvalidFileNameChars reports, so an
        /// empty string returns false.
        /// </summary>
        private bool IsInValidNameWithSpecialCharacters(string name)
        {

            foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
            {
                if (name.Contains(invalidFileNameChar.ToString()))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
