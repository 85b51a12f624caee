using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.BribeLor.Modules.Shell.Views
{
    /// <summary>A docked panel of the shell around its view model; a list when given the path of its items.</summary>
    public abstract class PanelView : UserControl
    {
        protected PanelView(object viewModel, string itemsPath)
        {
            DataContext = viewModel;
            if (itemsPath != null)
            {
                ListBox list = new ListBox();
                list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
                Content = list;
            }
        }
    }

    public class ErrorListView : PanelView
    {
        public ErrorListView(IErrorListManager errorListManager, ILanguageManager languageManager)
            : base(new ErrorListViewModel(errorListManager, languageManager), "FilteredItems")
        {
        }
    }

    /// <summary>The search results panel; the shell fills it through ISearchResult.</summary>
    public class SearchResultsView : PanelView, ISearchResult
    {
        private readonly SearchResultsViewModel viewModel;

        public SearchResultsView(ILanguageManager languageManager)
            : base(new SearchResultsViewModel(languageManager), "ResultItems")
        {
            viewModel = (SearchResultsViewModel)DataContext;
        }

        public string FindText { get { return viewModel.FindText; } set { viewModel.FindText = value; } }

        public string ReplaceText { get { return viewModel.ReplaceText; } set { viewModel.ReplaceText = value; } }

        public FindReplaceActionMode ActionMode { get { return viewModel.ActionMode; } set { viewModel.ActionMode = value; } }

        public IFindResultInfo SelectedItem => viewModel.SelectedItem;

        public IEnumerable<IFindResultInfo> ResultItems => viewModel.ResultItems;

        public void AddItems(IEnumerable<IFindResultInfo> items)
        {
            viewModel.ResultItems.AddRange(items);
        }

        public void Clear()
        {
            viewModel.ResultItems.Clear();
        }
    }

    /// <summary>The find and replace panel; its buttons run the view model's commands, which call the shell's actions.</summary>
    public class FindReplaceView : PanelView
    {
        private readonly FindReplaceViewModel viewModel;

        public FindReplaceView(ILanguageManager languageManager)
            : base(new FindReplaceViewModel(), null)
        {
            viewModel = (FindReplaceViewModel)DataContext;
            StackPanel panel = new StackPanel();
            foreach (string path in new[] { "FindAllCommand", "ReplaceCommand", "ReplaceAllCommand" })
            {
                Button button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                panel.Children.Add(button);
            }
            Content = panel;
        }

        public Action<IFindReplaceInfo> OnFindAllClick { get { return viewModel.OnFindAllClick; } set { viewModel.OnFindAllClick = value; } }

        public Action<IFindReplaceInfo> OnFindNextClick { get { return viewModel.OnFindNextClick; } set { viewModel.OnFindNextClick = value; } }

        public Action<IFindReplaceInfo> OnReplaceAllClick { get { return viewModel.OnReplaceAllClick; } set { viewModel.OnReplaceAllClick = value; } }

        public Action<IFindReplaceInfo> OnReplaceClick { get { return viewModel.OnReplaceClick; } set { viewModel.OnReplaceClick = value; } }
    }

    /// <summary>The options dialog: the option pages of the option manager.</summary>
    public class OptionView : PanelView
    {
        private readonly OptionViewModel viewModel;

        public OptionView(IEnumerable<IOptionEditorViewModel> options)
            : base(new OptionViewModel(options), null)
        {
            viewModel = (OptionViewModel)DataContext;
            DockPanel panel = new DockPanel();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (string path in new[] { "OkCommand", "CancelCommand", "DefaultCommand" })
            {
                Button button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                buttons.Children.Add(button);
            }
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            TreeView pages = new TreeView();
            pages.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Pages"));
            panel.Children.Add(pages);
            Content = panel;
        }

        public event EventHandler OkClicked
        {
            add { viewModel.OkClicked += value; }
            remove { viewModel.OkClicked -= value; }
        }

        public event EventHandler Canceled
        {
            add { viewModel.Canceled += value; }
            remove { viewModel.Canceled -= value; }
        }
    }

    /// <summary>The view model of a panel that shows one object (SelectedObject).</summary>
    public class ObjectPanelViewModel : LayoutPanelViewModel
    {
        private readonly LayoutPanelPosition position;
        private object selectedObject;

        public ObjectPanelViewModel(string key, LayoutPanelPosition position)
        {
            Key = key;
            this.position = position;
        }

        public object SelectedObject
        {
            get { return selectedObject; }
            set { selectedObject = value; RaisePropertyChanged(nameof(SelectedObject)); }
        }

        protected override LayoutPanelPosition WorkspaceName => position;
    }

    public class PropertiesView : PanelView
    {
        public PropertiesView()
            : base(new ObjectPanelViewModel("BOP_PROPERTIES", LayoutPanelPosition.Right), null)
        {
            ContentControl content = new ContentControl();
            content.SetBinding(ContentControl.ContentProperty, new Binding("SelectedObject"));
            Content = content;
        }
    }

    public class OnlineStatusView : PanelView
    {
        public OnlineStatusView()
            : base(new ObjectPanelViewModel("BOP_ONLINESTATUS", LayoutPanelPosition.Bottom), null)
        {
            ContentControl content = new ContentControl();
            content.SetBinding(ContentControl.ContentProperty, new Binding("SelectedObject"));
            Content = content;
        }
    }

    /// <summary>
    /// The set-register panel on its view model's Model: the register, its value, the data size and
    /// display format, the history, and write, reset and cancel.
    /// </summary>
    public class SetRegisterValueView : PanelView
    {
        public SetRegisterValueView(SetRegisterWrappedModel model)
            : base(new SetRegisterValueViewModel { Model = model }, null)
        {
            StackPanel fields = new StackPanel { Orientation = Orientation.Horizontal };
            fields.Children.Add(NewTextBox("Model.SetRegisterModel.RegisterDisplayName"));
            fields.Children.Add(NewTextBox("Model.SetRegisterModel.PresentValue"));
            fields.Children.Add(NewComboBox("Model.DisplayBitList", "Model.DisplayBitSelectedItem"));
            fields.Children.Add(NewComboBox("Model.DisplayFormatList", "Model.DisplayFormatSelectedItem"));
            Button write = NewButton("Write", written =>
            {
                if (written.TryGetInvocationListConfirmed())
                {
                    written.OnConfirmed(written.SetRegisterModel);
                }
                else
                {
                    written.WriteRegister(written.SetRegisterModel);
                }
            });
            write.SetBinding(IsEnabledProperty, new Binding("Model.CanConfirmed"));
            fields.Children.Add(write);
            fields.Children.Add(NewButton("Reset", reseted => reseted.OnReseted(EventArgs.Empty)));
            fields.Children.Add(NewButton("Cancel", canceled => canceled.OnCanceled(EventArgs.Empty)));
            ListBox history = new ListBox();
            history.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Model.HistoryItemsSource"));
            history.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("Model.HistorySelectedItem"));
            history.DisplayMemberPath = "RegisterDisplayName";
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(fields, Dock.Top);
            panel.Children.Add(fields);
            panel.Children.Add(history);
            Content = panel;
        }

        private static TextBox NewTextBox(string path)
        {
            TextBox text = new TextBox { Width = 120 };
            text.SetBinding(TextBox.TextProperty, new Binding(path));
            return text;
        }

        private static ComboBox NewComboBox(string itemsPath, string selectedPath)
        {
            ComboBox choice = new ComboBox { Width = 100 };
            choice.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
            choice.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(selectedPath));
            return choice;
        }

        /// <summary>A button that runs the action on the model the panel shows at the click.</summary>
        private Button NewButton(string text, Action<SetRegisterWrappedModel> action)
        {
            Button button = new Button { Content = text };
            button.Click += (s, e) =>
            {
                SetRegisterWrappedModel shown = (DataContext as SetRegisterValueViewModel)?.Model;
                if (shown != null)
                {
                    action(shown);
                }
            };
            return button;
        }
    }

    /// <summary>
    /// The break point panel: the debug tool bar, the online task choice, the break points and
    /// the delete of the selected one.
    /// </summary>
    public class BreakPointView : PanelView
    {
        public BreakPointView()
            : base(new BreakPointViewModel(), null)
        {
            FrameworkElementFactory commandButton = new FrameworkElementFactory(typeof(Button));
            commandButton.SetBinding(ContentControl.ContentProperty, new Binding("DisplayName"));
            commandButton.SetBinding(Button.CommandProperty, new Binding("Command"));
            ItemsControl toolBar = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = commandButton } };
            toolBar.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(StackPanel)));
            toolBar.ItemsPanel.VisualTree.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            toolBar.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ToolBarCommands"));
            ComboBox tasks = new ComboBox { Width = 120 };
            tasks.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TaskList"));
            tasks.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedTask"));
            tasks.SetBinding(IsEnabledProperty, new Binding("CanTaskSwitching"));
            Button delete = new Button { Content = "Delete" };
            delete.SetBinding(Button.CommandProperty, new Binding("DeleteSelectedItemCommand"));
            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(toolBar);
            bar.Children.Add(tasks);
            bar.Children.Add(delete);
            ListBox breakPoints = new ListBox();
            breakPoints.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("BreakPointCollection.SourceItems"));
            breakPoints.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("BreakPointCollection.SelectedItem"));
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            panel.Children.Add(bar);
            panel.Children.Add(breakPoints);
            Content = panel;
        }
    }
}
