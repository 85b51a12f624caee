using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.UIFramework.Modules.Wizard
{
    /// <summary>
    /// A wizard: the page shown above a row of Back, Next, Finish and Close buttons. Its
    /// DataContext is the wizard's view model, whose pages are the DataContexts of the page views.
    /// </summary>
    public class WizardUserControlView : UserControl
    {
        private readonly Dictionary<WizardPageBase, FrameworkElement> pageViews = new Dictionary<WizardPageBase, FrameworkElement>();
        private readonly ContentControl pageHost = new ContentControl();

        public WizardUserControlView(IEnumerable<FrameworkElement> pages)
        {
            var vm = new WizardControlViewViewModel();
            DataContext = vm;
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(WizardControlViewViewModel.SelectedItem))
                {
                    FrameworkElement view;
                    pageHost.Content = vm.SelectedItem != null && pageViews.TryGetValue(vm.SelectedItem, out view) ? view : null;
                }
            };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(Button("Back", vm.BackCommand, "SelectedItem.ShowBack", "SelectedItem.CanBack"));
            buttons.Children.Add(Button("Next", vm.NextCommand, "SelectedItem.ShowNext", "SelectedItem.CanNext"));
            buttons.Children.Add(Button("FinishButtonString", vm.FinishCommand, "SelectedItem.ShowFinish", "SelectedItem.CanFinish"));
            buttons.Children.Add(Button("CloseButtonString", vm.CancelCommand, "SelectedItem.ShowCancel", "SelectedItem.CanCancel"));
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(pageHost);
            Content = panel;

            AddWizardPages(pages);
        }

        private static Button Button(string caption, System.Windows.Input.ICommand command, string visible, string enabled)
        {
            var button = new Button { Command = command, Content = caption };
            if (caption.EndsWith("String"))
            {
                button.SetBinding(ContentProperty, caption);
            }
            button.SetBinding(VisibilityProperty, new Binding(visible) { Converter = new BooleanToVisibilityConverter() });
            button.SetBinding(IsEnabledProperty, enabled);
            return button;
        }

        /// <summary>Adds the pages not yet in the wizard; the first page is shown when none is.</summary>
        public void AddWizardPages(IEnumerable<FrameworkElement> pages)
        {
            var vm = (WizardControlViewViewModel)DataContext;
            foreach (FrameworkElement view in pages ?? Enumerable.Empty<FrameworkElement>())
            {
                var page = view.DataContext as WizardPageBase;
                if (page != null && !pageViews.ContainsKey(page))
                {
                    pageViews.Add(page, view);
                    vm.Pages.Add(page);
                }
            }
            if (vm.SelectedItem == null)
            {
                vm.SelectedItem = vm.Pages.FirstOrDefault();
            }
        }
    }
}
