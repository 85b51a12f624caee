using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library.View;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library
{
    /// <summary>
    /// Libraries of the repositories that may be added to the project: those of the device's
    /// series (all when no series is given), not the library project itself.
    /// </summary>
    public class AddLibraryViewModel : ViewModelBase
    {
        readonly ILibraryManager libraryManager;

        public AddLibraryViewModel(ILibraryManager libraryManager, List<string> series, LibraryInformation ownLibrary, DeviceInfoObject deviceInfoObject)
        {
            this.libraryManager = libraryManager;
            var all = libraryManager?.LibRepositoryManager?.LibraryRepositories?.SelectMany(r => r.Libraries) ?? Enumerable.Empty<ILibraryObject>();
            Libraries = new ObservableCollection<ILibraryObject>(all.Where(l =>
                (series == null || series.Count == 0 || series.Contains(l.Series)) &&
                !(ownLibrary != null && l.Title == ownLibrary.Title && l.Company == ownLibrary.Company)));
        }

        /// <summary>Raised when the selected library is not yet in the project.</summary>
        public event EventHandler Confirmed;
        /// <summary>Raised when a library of the same name is already in the project and is to be replaced.</summary>
        public event EventHandler Replace;
        public event EventHandler Cancel;

        public bool IsSupportNameSpace { get; set; }

        public ObservableCollection<ILibraryObject> Libraries { get; }

        public ILibraryObject SelectedItem { get; set; }

        public ICommand ConfirmCommand => DelegateCommandFactory.Create(OnConfirm, () => SelectedItem != null);

        public ICommand CancelCommand => DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty));

        public void OnConfirm()
        {
            if (libraryManager != null && libraryManager.CheckLibraryExist(SelectedItem, IsSupportNameSpace, out ILibraryObject _))
                Replace?.Invoke(this, EventArgs.Empty);
            else
                Confirmed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>One library of the project and the repository versions it may be switched to.</summary>
    public class PlaceHolderItem
    {
        public ILibraryObject Library { get; set; }

        public List<ILibraryObject> Versions { get; set; }

        public ILibraryObject SelectedVersion { get; set; }

        public ActionFlag SelectAction { get; set; } = ActionFlag.Default;
    }

    /// <summary>
    /// Placeholders of the project's libraries: for each library, the versions of the same title
    /// and company in the repositories; on confirm, the libraries given another version.
    /// </summary>
    public class PlaceHolderViewModel : ViewModelBase
    {
        public PlaceHolderViewModel(ILibraryManager libraryManager, bool isSupportNameSpace, List<string> series)
        {
            var repository = libraryManager?.LibRepositoryManager?.LibraryRepositories?.SelectMany(r => r.Libraries).ToList() ?? new List<ILibraryObject>();
            Items = new ObservableCollection<PlaceHolderItem>((libraryManager?.Libraries ?? Enumerable.Empty<ILibraryObject>()).Select(lib => new PlaceHolderItem
            {
                Library = lib,
                SelectedVersion = lib,
                Versions = repository.Where(r => r.Title == lib.Title && r.Company == lib.Company).ToList()
            }));
        }

        public event EventHandler Confirmed;
        public event EventHandler Cancel;

        public ObservableCollection<PlaceHolderItem> Items { get; }

        /// <summary>Set on confirm: each library given another version, with that version.</summary>
        public Dictionary<PlaceHolderItem, ILibraryObject> SelectLibrarys { get; private set; }

        public ICommand ConfirmCommand => DelegateCommandFactory.Create(OnConfirm);

        public ICommand CancelCommand => DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty));

        public void OnConfirm()
        {
            SelectLibrarys = Items.Where(i => i.SelectedVersion != null && i.SelectedVersion != i.Library)
                                  .ToDictionary(i => i, i => i.SelectedVersion);
            Confirmed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>List of the libraries of the model's Libraries (or Items) with OK and Cancel.</summary>
    public class LibraryDialogView : UserControl
    {
        public LibraryDialogView(string listProperty, string selectedProperty)
        {
            var panel = new DockPanel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            DockPanel.SetDock(buttons, Dock.Bottom);
            var ok = new Button { Content = "OK", MinWidth = 75, IsDefault = true };
            ok.SetBinding(Button.CommandProperty, new Binding("ConfirmCommand"));
            var cancel = new Button { Content = "Cancel", MinWidth = 75, IsCancel = true };
            cancel.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);
            var list = new ListBox { DisplayMemberPath = listProperty == "Items" ? "Library.Title" : "Title" };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(listProperty));
            if (selectedProperty != null)
                list.SetBinding(Selector.SelectedItemProperty, new Binding(selectedProperty));
            panel.Children.Add(list);
            Content = panel;
        }
    }

    public class AddLibraryView : LibraryDialogView
    {
        public AddLibraryView() : base(nameof(AddLibraryViewModel.Libraries), nameof(AddLibraryViewModel.SelectedItem)) { }
    }

    public class PlaceHolderView : LibraryDialogView
    {
        public PlaceHolderView() : base(nameof(PlaceHolderViewModel.Items), null) { }
    }
}
