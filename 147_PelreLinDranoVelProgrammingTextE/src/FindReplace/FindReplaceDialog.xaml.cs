/*
 * Defines the find/replace window plus helper types. SearchInfo holds one hit with its line text
 * reduced to a single line, and SearchResultEventArgs carries a list of hits. Two converters turn
 * the manager's SearchScope enum and booleans into integers for bindings. The window binds to the
 * FindReplaceMgr passed in, forwards each button click to it, and closes on Escape.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;

namespace PelreLin.DranoVel.Programming.TextEditor.FindReplace
{
    public class SearchResultEventArgs
    {
        /// <summary>
        /// The given list is stored by reference, so later changes by its owner show through
        /// Results.
        /// </summary>
        public SearchResultEventArgs(List<SearchInfo> results)
        {
            Results = results;
        }

        public List<SearchInfo> Results { get; set; }
    }

    public class SearchInfo
    {
        public SearchInfo(string filePath, int line, string lineText, string keyword)
        {
            FilePath = filePath;
            Line = line;
            // Stripping both \n and \r keeps each hit on one display line; for example "a =
            // 1;\r\n" becomes "a = 1;", and null text stays null.
            lineText = lineText?.Replace("\n", string.Empty);
            lineText = lineText?.Replace("\r", string.Empty);
            LineText = lineText;
            Keyword = keyword;
        }

        public string FilePath { get; set; }

        public int Line { get; set; }

        public string LineText { get; set; }

        public string Keyword { get; set; }
    }

    /// <summary>
    /// Convert unboxes the value as int, which works when SearchScope's underlying type is int;
    /// ConvertBack turns that int back into the enum.
    /// </summary>
    public sealed class SearchScopeToInt : IValueConverter
    {
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value;
        }

        object IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (FindReplaceMgr.SearchScope)value;
        }
    }

    /// <summary>
    /// true becomes 1 and false becomes 0; any non-bool input makes the cast throw, and ConvertBack
    /// is unsupported.
    /// </summary>
    public sealed class BoolToInt : IValueConverter
    {
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        object IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    ///     Interaction logic for FindReplaceDialog.xaml
    /// </summary>
    public partial class FindReplaceDialog : Window
    {
        private FindReplaceMgr searchManager;

        public FindReplaceDialog(FindReplaceMgr mgr)
        {
            // The manager becomes DataContext before InitializeComponent, so the XAML bindings
            // resolve against it as they are created.
            DataContext = searchManager = mgr;
            InitializeComponent();
        }

        private void FindNextClick(object sender, RoutedEventArgs e)
        {
            searchManager.FindNext(false);
        }

        private void FindAllClick(object sender, RoutedEventArgs e)
        {
            searchManager.FindAll(false);
        }

        private void ReplaceClick(object sender, RoutedEventArgs e)
        {
            searchManager.Replace();
        }

        private void ReplaceAllClick(object sender, RoutedEventArgs e)
        {
            // ReplaceAll is passed true, while FindNext and FindAll get false; FindReplaceMgr
            // interprets these flags.
            searchManager.ReplaceAll(true);
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Escape is acted on; other keys pass through, since e.Handled is never set.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.Close();
            }
        }
    }
}
