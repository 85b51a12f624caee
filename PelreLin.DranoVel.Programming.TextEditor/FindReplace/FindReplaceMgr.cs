using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.TextEditor.FindReplace
{
    /// <summary>
    /// Find and replace in one editor (through its IEditor adapter): the find dialog's model and
    /// the F3 / Shift+F3 / Ctrl+F3 commands of the text views.
    /// </summary>
    public class FindReplaceMgr : INotifyPropertyChanged
    {
        /// <summary>Where a search looks; this manager searches the current editor.</summary>
        public enum SearchScope
        {
            CurrentDocument,
            AllDocuments,
        }

        /// <summary>F3: the next match.</summary>
        public static readonly RoutedCommand FindNextCommand = new RoutedCommand("FindNext", typeof(FindReplaceMgr),
            new InputGestureCollection { new KeyGesture(Key.F3) });

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised by FindAll with every match in the editor.</summary>
        public event EventHandler<SearchResultEventArgs> SearchResultEvent;

        private string textToFind = string.Empty;
        private string replacementText = string.Empty;
        private FindReplaceDialog dialog;
        private ICommand findPreviousCommand;
        private ICommand immdeiateFindCommand;

        /// <summary>The editor's adapter, as EditorFactory.Create gives it.</summary>
        public object CurrentEditor { get; set; }

        public string TextToFind
        {
            get { return textToFind; }
            set { textToFind = value ?? string.Empty; OnPropertyChanged(nameof(TextToFind)); }
        }

        public string ReplacementText
        {
            get { return replacementText; }
            set { replacementText = value ?? string.Empty; OnPropertyChanged(nameof(ReplacementText)); }
        }

        public bool CaseSensitive { get; set; }

        public bool WholeWord { get; set; }

        /// <summary>TextToFind is a regular expression, and ReplacementText may name its groups.</summary>
        public bool UseRegEx { get; set; }

        public bool SearchUp { get; set; }

        public SearchScope SearchIn { get; set; } = SearchScope.CurrentDocument;

        public CommandBinding FindNextBinding => new CommandBinding(FindNextCommand, (s, e) => FindNext(false));

        /// <summary>Shift+F3: the match before the selection.</summary>
        public ICommand FindPreviousCommand => findPreviousCommand ?? (findPreviousCommand = DelegateCommandFactory.Create(() => FindNext(true), true));

        /// <summary>Ctrl+F3: searches for the selected text at once.</summary>
        public ICommand ImmdeiateFindCommand => immdeiateFindCommand ?? (immdeiateFindCommand = DelegateCommandFactory.Create(FindSelection, true));

        private IEditor Editor => EditorFactory.UnBoxing(CurrentEditor);

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private Regex GetRegex(bool invertDirection)
        {
            if (string.IsNullOrEmpty(TextToFind))
            {
                return null;
            }
            string pattern = UseRegEx ? TextToFind : Regex.Escape(TextToFind);
            if (WholeWord)
            {
                pattern = @"\b" + pattern + @"\b";
            }
            var options = CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase;
            if (SearchUp ^ invertDirection)
            {
                options |= RegexOptions.RightToLeft;
            }
            try
            {
                return new Regex(pattern, options);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Selects the next match after the selection (before it when searching up, or when
        /// invertDirection is set), wrapping round at the end of the text.
        /// </summary>
        public bool FindNext(bool invertDirection)
        {
            var editor = Editor;
            var regex = GetRegex(invertDirection);
            if (editor == null || regex == null)
            {
                return false;
            }
            string text = editor.Text ?? string.Empty;
            bool backwards = regex.RightToLeft;
            int start = backwards ? editor.SelectionStart : editor.SelectionStart + editor.SelectionLength;
            Match match = regex.Match(text, Math.Max(0, Math.Min(start, text.Length)));
            if (!match.Success)
            {
                match = regex.Match(text, backwards ? text.Length : 0);
            }
            if (!match.Success)
            {
                return false;
            }
            editor.Select(match.Index, match.Length);
            return true;
        }

        /// <summary>
        /// Reports every match with its line (1-based) through SearchResultEvent.
        /// </summary>
        public List<SearchInfo> FindAll(bool invertDirection)
        {
            var results = new List<SearchInfo>();
            var editor = Editor;
            var regex = GetRegex(false);
            if (editor != null && regex != null)
            {
                string text = editor.Text ?? string.Empty;
                foreach (Match match in regex.Matches(text))
                {
                    int lineStart = text.LastIndexOf('\n', Math.Max(0, match.Index - 1)) + 1;
                    if (match.Index == 0)
                    {
                        lineStart = 0;
                    }
                    int lineEnd = text.IndexOf('\n', match.Index);
                    string lineText = text.Substring(lineStart, (lineEnd < 0 ? text.Length : lineEnd) - lineStart);
                    int line = text.Take(match.Index).Count(c => c == '\n') + 1;
                    results.Add(new SearchInfo(string.Empty, line, lineText, TextToFind));
                }
                if (invertDirection)
                {
                    results.Reverse();
                }
            }
            SearchResultEvent?.Invoke(this, new SearchResultEventArgs(results));
            return results;
        }

        /// <summary>
        /// Replaces the selection when it is one whole match, then selects the next match.
        /// </summary>
        public bool Replace()
        {
            var editor = Editor;
            var regex = GetRegex(false);
            if (editor == null || regex == null)
            {
                return false;
            }
            bool replaced = false;
            string selected = editor.SelectedText ?? string.Empty;
            Match match = regex.Match(selected);
            if (selected.Length > 0 && match.Success && match.Index == 0 && match.Length == selected.Length)
            {
                editor.Replace(editor.SelectionStart, editor.SelectionLength, UseRegEx ? match.Result(ReplacementText) : ReplacementText);
                replaced = true;
            }
            FindNext(false);
            return replaced;
        }

        /// <summary>
        /// Replaces every match as one change; with askBefore the user confirms first. Returns the
        /// number of replacements.
        /// </summary>
        public int ReplaceAll(bool askBefore)
        {
            var editor = Editor;
            var regex = GetRegex(false);
            if (editor == null || regex == null)
            {
                return 0;
            }
            var matches = regex.Matches(editor.Text ?? string.Empty).Cast<Match>().ToList();
            if (matches.Count == 0)
            {
                return 0;
            }
            if (askBefore && MessageBox.Show("Replace all " + matches.Count + " occurrences of \"" + TextToFind + "\"?",
                    "Replace All", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return 0;
            }
            editor.BeginChange();
            try
            {
                // From the end, so the offsets of the matches not yet replaced stay valid.
                for (int i = matches.Count - 1; i >= 0; i--)
                {
                    var match = matches[i];
                    editor.Replace(match.Index, match.Length, UseRegEx ? match.Result(ReplacementText) : ReplacementText);
                }
            }
            finally
            {
                editor.EndChange();
            }
            return matches.Count;
        }

        private void FindSelection()
        {
            var selected = Editor?.SelectedText;
            if (!string.IsNullOrEmpty(selected))
            {
                TextToFind = selected;
            }
            FindNext(false);
        }

        /// <summary>Opens the find dialog on this manager.</summary>
        public void ShowAsFind()
        {
            if (dialog == null)
            {
                dialog = new FindReplaceDialog(this);
                dialog.Closed += (s, e) => dialog = null;
            }
            dialog.Show();
            dialog.Activate();
        }

        /// <summary>Closes the find dialog if it is open.</summary>
        public void CloseWindow()
        {
            dialog?.Close();
            dialog = null;
        }
    }
}
