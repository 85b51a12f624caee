using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// Import of an exported (.export) document: its global variables, data types and function
    /// blocks are listed to be picked, and the checked ones go into the chosen programming device
    /// (the first one unless another is chosen).
    /// </summary>
    public class ImportViewModel : ViewModelBase
    {
        private readonly XDocument document;
        private readonly ImportFileViewModel fileViewModel;

        public ImportViewModel(IEnumerable<IProgrammingDevice> deviceList, XDocument document)
        {
            this.document = document;
            DeviceList = deviceList.ToList();
            SelectedDevice = DeviceList.FirstOrDefault();
            fileViewModel = new ImportLibraryFileViewNodel(document, false);
            ConfirmCommand = DelegateCommandFactory.Create(OnConfirm, () => SelectedDevice != null && fileViewModel.CheckState);
            CancelCommand = DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty), true);
        }

        public event EventHandler Confirmed;

        public event EventHandler Cancel;

        public List<IProgrammingDevice> DeviceList { get; }

        public IProgrammingDevice SelectedDevice { get; set; }

        /// <summary>The picker of the file's global variables, data types and function blocks.</summary>
        public ImportFileViewModel Picker => fileViewModel;

        /// <summary>The picker's page, made when the dialog first shows it.</summary>
        public object ContentView => contentView ?? (contentView = new ImportFileView { DataContext = fileViewModel });

        private object contentView;

        public ICommand ConfirmCommand { get; }

        public ICommand CancelCommand { get; }

        public void OnConfirm()
        {
            SelectedDevice.ImportToProjectTree(document, fileViewModel.Nodes);
            Confirmed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The import dialog: the picker page of its view model with OK and Cancel.</summary>
    public class ImportView : UserControl
    {
        public ImportView()
        {
            var page = new ContentControl();
            page.SetBinding(ContentControl.ContentProperty, new Binding("ContentView"));
            var ok = new Button { Content = "OK" };
            ok.SetBinding(Button.CommandProperty, new Binding("ConfirmCommand"));
            var cancel = new Button { Content = "Cancel" };
            cancel.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(page);
            Content = root;
        }
    }
}
