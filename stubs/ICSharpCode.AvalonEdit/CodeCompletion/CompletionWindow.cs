// Stand-in for AvalonEdit (product fork): the completion popup of a text area, its list (with the fork's "no items"
// entry) and the fork's filter buttons.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public class CompletionWindow : Window
    {
        public CompletionWindow(TextArea textArea)
            : this(textArea, null, null, null)
        {
        }

        public CompletionWindow(TextArea textArea, FilterButtonVisibility filterButtonVisibility, CompletionFilterOption completionFilterOption)
            : this(textArea, filterButtonVisibility, completionFilterOption, null)
        {
        }

        public CompletionWindow(TextArea textArea, FilterButtonVisibility filterButtonVisibility, CompletionFilterOption completionFilterOption, Window parentWindow)
        {
            TextArea = textArea ?? throw new ArgumentNullException(nameof(textArea));
            FilterButtonVisibility = filterButtonVisibility ?? new FilterButtonVisibility(false, false, false, false, false, false, false);
            CompletionFilterOption = completionFilterOption ?? new CompletionFilterOption();
            if (parentWindow != null)
            {
                Owner = parentWindow;
            }
            StartOffset = EndOffset = textArea.Caret.Offset;
            WindowStyle = WindowStyle.None;
            ShowActivated = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = CompletionList;
        }

        public TextArea TextArea { get; }

        public CompletionList CompletionList { get; } = new CompletionList();

        public FilterButtonVisibility FilterButtonVisibility { get; }

        public CompletionFilterOption CompletionFilterOption { get; }

        /// <summary>The document range the chosen entry replaces.</summary>
        public int StartOffset { get; set; }

        public int EndOffset { get; set; }
    }

    /// <summary>The entries of a completion window; NoItemsData is shown in their place when there are none.</summary>
    public class CompletionList
    {
        public IList<ICompletionData> CompletionData { get; } = new ObservableCollection<ICompletionData>();

        /// <summary>Product fork: the entries shown when CompletionData is empty.</summary>
        public IList<ICompletionData> NoItemsData { get; } = new ObservableCollection<ICompletionData>();

        public ICompletionData SelectedItem { get; set; }

        /// <summary>Product fork: true (the "no items" entries are shown) when data has no entries.</summary>
        public bool IsShowNoItems(IList<ICompletionData> data)
        {
            return data == null || data.Count == 0;
        }

        /// <summary>Selects the first entry that starts with text (case-insensitive), else none.</summary>
        public void SelectItem(string text)
        {
            SelectedItem = string.IsNullOrEmpty(text)
                ? null
                : CompletionData.FirstOrDefault(x => x.Text != null && x.Text.StartsWith(text, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>Product fork: which filter buttons the completion window shows.</summary>
    public class FilterButtonVisibility
    {
        public FilterButtonVisibility(bool enableNamespaceButton, bool enableParameterHintsButton, bool enableCompletionButton,
            bool enableFindButton, bool enableFreeBlockButton, bool enableMoveButton, bool enableExtraFuncButton,
            bool enableForcingButton = false, bool enableHardwareInformationButton = false, bool enableMonitoringValueButton = false)
        {
            EnableNamespaceButton = enableNamespaceButton;
            EnableParameterHintsButton = enableParameterHintsButton;
            EnableCompletionButton = enableCompletionButton;
            EnableFindButton = enableFindButton;
            EnableFreeBlockButton = enableFreeBlockButton;
            EnableMoveButton = enableMoveButton;
            EnableExtraFuncButton = enableExtraFuncButton;
            EnableForcingButton = enableForcingButton;
            EnableHardwareInformationButton = enableHardwareInformationButton;
            EnableMonitoringValueButton = enableMonitoringValueButton;
        }

        public bool EnableNamespaceButton { get; }
        public bool EnableParameterHintsButton { get; }
        public bool EnableCompletionButton { get; }
        public bool EnableFindButton { get; }
        public bool EnableFreeBlockButton { get; }
        public bool EnableMoveButton { get; }
        public bool EnableExtraFuncButton { get; }
        public bool EnableForcingButton { get; }
        public bool EnableHardwareInformationButton { get; }
        public bool EnableMonitoringValueButton { get; }
    }

    /// <summary>Product fork: the filter the user chose in the completion window (none: all entries).</summary>
    public class CompletionFilterOption
    {
    }
}
