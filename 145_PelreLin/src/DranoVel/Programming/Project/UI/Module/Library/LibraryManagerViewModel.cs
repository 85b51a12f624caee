/*
 * Runs a library manager panel. At construction it builds three child views: a library list, a
 * tree of the selected library's items, and a content area with documentation and a web help page.
 * It wires their selection events back to its own handlers. Toolbar commands open modal popup
 * dialogs to add, replace, switch placeholder or sync libraries. The dialog callbacks reload
 * libraries from file through the shared reader, update the library manager, notify it of the
 * change and reselect the result in the list. Selecting a library writes a generated help HTML
 * file and points the web view at it. Each library item gets either an editor-opening handler or a
 * "no source" warning, depending on whether its library is compiled.
 */
using PelreLin.DranoVel.EventArg;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library;
using PelreLin.DranoVel.Programming.Project.UI.Module.Library.View;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library
{
    /// <summary>
    /// Implements ICommandRerouter so that GetCommandHandler can map the toolbar's framework
    /// command objects to handlers built around this view model.
    /// </summary>
    public class LibraryManagerViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        #region DCPParameter

        /// <summary>
        /// Passed unchanged to the add, placeholder and repository dialogs.
        /// </summary>
        private List<String> Series;
        #endregion

        private ICommand addLibraryCommand;
        private ICommand deleteLibraryCommand;
        private ICommand updateLibHelpCommand;
        private ICommand libraryRepositoryCommand;
        private ICommand placeHolderCommand;
        /// <summary>
        /// Starts as true, but the constructor overwrites it with IsShowNamespace. It drives
        /// FindLibrary matching in the Replace path and is handed to the add and placeholder
        /// dialogs.
        /// </summary>
        private bool isSupportNameSpace = true;

        private ILibraryManager libraryManager;
        private LibraryListView libraryListView;
        private LibraryListViewModel libraryListViewModel;
        private LibraryView libraryView;
        private LibraryViewModel libraryViewModel;
        private LibraryContentView libraryContentView;
        private LibraryContentViewModel libraryContentViewModel;

        private ProgrammingLibraryReader programmingLibraryReader;
        private DeviceInfoObject deviceInfoObject;
        private ProgrammingProjectFunction programmingFunction;
        public Func<ProgrammingLibrary> RefreshGraphtHandler;
        /// <summary>
        /// Invoked once for every library read or reload, and its result is passed to the library
        /// reader as the project to load into.
        /// </summary>
        private Func<ProgrammingProject> createProgrammingProject;

        public LibraryManagerViewModel(ProgrammingProjectFunction programmingFunction, Func<ProgrammingProject> createProgrammingProject, List<String> Series,
            DeviceInfoObject deviceInfoObject, bool IsShowNamespace)
        {
            this.Series = Series;
            this.programmingFunction = programmingFunction;
            this.libraryManager = programmingFunction.ProgrammingProject.LibraryManager;
            this.programmingLibraryReader = programmingFunction.ProgrammingLibraryReader;
            this.createProgrammingProject = createProgrammingProject;
            this.deviceInfoObject = deviceInfoObject;
            // Registers DeviceDataChanged so that a change to the device's CanNotEdit property
            // reaches IsEnabled bindings.
            deviceInfoObject.WeekRegisterEvent(DeviceDataChanged);
            libraryListView = new LibraryListView(this.libraryManager, IsShowNamespace);
            // The list view creates its own view model from the manager and namespace flag; the
            // cast recovers it so its click event can be hooked.
            libraryListViewModel = libraryListView.DataContext as LibraryListViewModel;
            libraryListViewModel.ClickCurrentLibraryObject += LibraryListViewModel_ClickCurrentLibraryObject;
            // Runs after the list view model exists and before any user click, so items of
            // libraries already installed get their open-editor handlers up front.
            checkLibraryItemBindingOpenEditorEven();

            libraryView = new LibraryView();
            // Unlike the list view, these two views receive their view models here; the field is
            // then read back from DataContext.
            libraryView.DataContext = new LibraryViewModel(libraryManager);
            libraryViewModel = libraryView.DataContext as LibraryViewModel;
            libraryViewModel.ClickCurrentLibraryItem += LibraryViewModel_ClickCurrentLibraryItem;

            libraryContentView = new LibraryContentView();
            libraryContentView.DataContext = new LibraryContentViewModel(programmingFunction.DutBuilder);
            libraryContentViewModel = libraryContentView.DataContext as LibraryContentViewModel;

            // The list view already received IsShowNamespace directly; this copy serves the
            // dialogs and replacement lookups.
            this.isSupportNameSpace = IsShowNamespace;
        }
        /// <summary>
        /// Inverse of the device's CanNotEdit; DeviceDataChanged raises the change notification for
        /// it.
        /// </summary>
        public Boolean IsEnabled => !deviceInfoObject.CanNotEdit;

        /// <summary>
        /// A fresh list of command view models is built on every read of this property.
        /// </summary>
        public IEnumerable<ICommandModel> ToolBarCommands => this.CreateToolBarCommands();

        public LibraryListView LibraryListView { get => libraryListView; set => libraryListView = value; }
        /// <summary>
        /// Exposes the list view model; SetActivedLibItem uses it to change the list selection.
        /// </summary>
        public LibraryListViewModel LibraryListViewMode { get => libraryListViewModel; set => libraryListViewModel = value; }
        public LibraryView LibraryView { get => libraryView; set => libraryView = value; }
        public LibraryContentView LibraryContentView { get => libraryContentView; set => libraryContentView = value; }

        public ICommand LibraryRepositoryCommand
        {
            // Created on first access and cached afterwards. Its can-execute check always returns
            // true, so the command stays enabled.
            get { return this.libraryRepositoryCommand ?? (this.libraryRepositoryCommand = DelegateCommandFactory.Create(this.LibraryRepositoryExecute, this.CanLibraryRepositoryExecute)); }
        }
        /// <summary>
        /// Opens the modal repository dialog, sharing the list and library view models with it.
        /// Cancel only closes the window; the sync work is done in the Closed handler.
        /// </summary>
        private void LibraryRepositoryExecute()
        {
            LibraryRepositoryView view = new LibraryRepositoryView();
            LibraryRepositoryViewModel vm = new LibraryRepositoryViewModel(libraryManager, libraryListViewModel, libraryViewModel, Series);
            view.DataContext = vm;
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString(nameof(PelreLin.DranoVel.Programming.Project.Properties.Resources.PRG_LIBRARY_REPOSITORY));
            popupWindowView.CustomContent = view;
            popupWindowView.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            popupWindowView.Owner = System.Windows.Application.Current.MainWindow;
            popupWindowView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            popupWindowView.ResizeMode = System.Windows.ResizeMode.NoResize;
            popupWindowView.ShowIcon = false;
            vm.Cancel += (s, e) =>
            {
                popupWindowView.Close();
            };
            // Closed fires for Cancel and for closing through the window frame alike, so the sync
            // list is applied and the manager notified on every exit path.
            popupWindowView.Closed += (s, e) =>
            {
                UpdateNonSycLibrary(vm.SyncLibraryList);
                libraryManager?.LibModifiedNotify();
            };
            // ShowDialog blocks until the window closes, so by the time this method returns the
            // Closed handler has already run.
            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Reloads each library the repository dialog synced and rebinds its items. It then enables
        /// the library and notifies the manager. A null list does nothing.
        /// </summary>
        private void UpdateNonSycLibrary(List<ILibraryObject> list)
        {
            if (list != null)
            {
                bool IsReSelectLib = false;
                foreach (ILibraryObject lib in list)
                {
                    // Refreshes the existing library object's information from its file rather
                    // than creating a new object, so references held by the list stay valid.
                    programmingLibraryReader.UpdateInfoFromFile(lib as ProgrammingLibrary, createProgrammingProject.Invoke());

                    // The outer loop sets the handler on top-level items; BindingOpenEditorEven
                    // sets it on every descendant, because it walks only the given item's
                    // children.
                    if (lib.IsCompiled)
                    {
                        foreach (LibraryItem item in lib.Nodes)
                        {
                            BindingOpenEditorEven(item, lib.IsCompiled);
                            item.DoubleClick = NodeDoubleClick;
                        }
                    }
                    else
                    {
                        foreach (LibraryItem item in lib.Nodes)
                        {
                            BindingOpenEditorEven(item, lib.IsCompiled);
                            item.OpenEditor += OpenEditor;
                        }
                    }
                    (lib as ProgrammingLibrary).IsEnabled = true;
                    libraryManager.LibraryPropertyChangeNotify(lib as ProgrammingLibrary);
                    // A reloaded library counts as the current selection when namespace, name and
                    // version all match. For example, a selected library with namespace "NS", name
                    // "Lib" and version "1.0.0" matches a synced library with the same three
                    // values.
                    if (libraryListViewModel.SelectedLibraryObject != null &&
                        libraryListViewModel.SelectedLibraryObject.NameSpace == lib.NameSpace &&
                        libraryListViewModel.SelectedLibraryObject.Name == lib.Name &&
                        libraryListViewModel.SelectedLibraryObject.Version == lib.Version)
                    {
                        IsReSelectLib = true;
                    }

                }
                // The check runs once after the loop, so the detail panels refresh a single time
                // even if several synced libraries matched.
                if (IsReSelectLib)
                    LibraryListViewModel_ClickCurrentLibraryObject(libraryListViewModel.SelectedLibraryObject);
            }
        }
        /// <summary>
        /// For each installed library, finds the first top-level item without an open-editor
        /// binding. It then lets programmingFunction bind the whole library, and the break skips
        /// that library's remaining items.
        /// </summary>
        void checkLibraryItemBindingOpenEditorEven()
        {
            foreach (ILibraryObject lib in libraryManager.Libraries)
            {
                foreach (ILibraryItem item in lib.Nodes)
                {
                    if (!(item as LibraryDeveloper.Base.LibraryItem).isBindingOpenEditor())
                    {
                        programmingFunction.BindingOpenEditorEven(lib);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Recursively attaches handlers to every descendant of the given item, but not to the item
        /// itself. Grandchildren are handled before their parent. For example, with A → B → C, a
        /// call on A recurses into B, sets C, then sets B. Compiled libraries get the DoubleClick
        /// warning; others get OpenEditor added.
        /// </summary>
        private void BindingOpenEditorEven(LibraryItem lib, bool IsCompiled)
        {
            if (IsCompiled)
            {
                foreach (LibraryItem item in lib.Nodes)
                {
                    if (item.Nodes.Count > 0)
                    {
                        BindingOpenEditorEven(item, IsCompiled);
                    }
                    item.DoubleClick = NodeDoubleClick;
                }

            }
            else
            {
                foreach (LibraryItem item in lib.Nodes)
                {
                    if (item.Nodes.Count > 0)
                    {
                        BindingOpenEditorEven(item, IsCompiled);
                    }
                    item.OpenEditor += OpenEditor;
                }
            }
        }
        /// <summary>
        /// Dispatches on the runtime type: data types open the DUT editor and POUs open the
        /// programming editor. Any other content is ignored.
        /// </summary>
        private void OpenEditor(object content)
        {
            if (content is PelreLin.DranoVel.Tag.DataType)
            {
                programmingFunction.DutViewManager.OnOpenDutEditor(content as PelreLin.DranoVel.Tag.DataType);
            }
            else if (content is PelreLin.DranoVel.Programming.Project.Type.POU)
            {
                programmingFunction.PouViewManager.OnProgrammingEditor(content as PelreLin.DranoVel.Programming.Project.Type.POU);
            }
        }

        private Boolean CanLibraryRepositoryExecute()
        {
            return true;
        }
        public ICommand AddLibraryCommand
        {
            get { return this.addLibraryCommand ?? (this.addLibraryCommand = DelegateCommandFactory.Create(this.AddLibraryExecute, this.CanAddLibraryExecute)); }
        }

        /// <summary>
        /// Shows the add-library dialog, which has three outcomes. Cancel closes it. Confirmed
        /// reads and appends a new library. Replace swaps an installed library for the chosen file
        /// while keeping its uninstall lock and POU flags.
        /// </summary>
        private void AddLibraryExecute()
        {
            AddLibraryView addLibraryView = new AddLibraryView();
            // The ?. chain passes null as the current library information when libProjectLibrary
            // is not a Library.
            AddLibraryViewModel vm = new AddLibraryViewModel(libraryManager, this.Series, (programmingFunction.PouTreeNodeManager.libProjectLibrary as PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library)?.Information as LibraryInformation, deviceInfoObject);
            addLibraryView.DataContext = vm;
            vm.IsSupportNameSpace = isSupportNameSpace;
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString(nameof(PelreLin.DranoVel.Programming.Project.Properties.Resources.PRG_ADD_NEW_LIBRARY));
            popupWindowView.CustomContent = addLibraryView;
            popupWindowView.Owner = System.Windows.Application.Current.MainWindow;
            popupWindowView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            popupWindowView.ResizeMode = System.Windows.ResizeMode.NoResize;
            popupWindowView.ShowIcon = false;
            popupWindowView.Width = 1000;
            popupWindowView.Height = 500;
            vm.Cancel += (s, e) =>
            {
                popupWindowView.Close();
            };
            vm.Confirmed += (s, e) =>
            {
                popupWindowView.Close();
                ILibraryObject selectLib = (s as AddLibraryViewModel).SelectedItem;
                // The chosen item must also be an ILibraryInformation, because its FilePath is
                // what the reader loads.
                ProgrammingLibrary lib = programmingLibraryReader.ReadFromFile((selectLib as ILibraryInformation).FilePath, createProgrammingProject.Invoke(), libraryManager.LibRepositoryManager);

                libraryManager?.AddLibrary(lib);
                libraryManager?.LibModifiedNotify();
                // Setting the list selection after adding makes the new library the selected one
                // and drives the list's click handling.
                libraryListViewModel.SelectedLibraryObject = lib;
            };
            vm.Replace += (s, e) =>
            {
                popupWindowView.Close();
                ILibraryObject libinformation = (s as AddLibraryViewModel).SelectedItem;
                // Looks up the installed counterpart of the chosen library, using the same
                // namespace-matching setting as the rest of the panel.
                ILibraryObject replaceLibrary = this.libraryManager?.FindLibrary(libinformation, isSupportNameSpace);

                libraryManager?.RemoveLibrary(replaceLibrary);
                ProgrammingLibrary lib = programmingLibraryReader.ReadFromFile((libinformation as ILibraryInformation).FilePath, createProgrammingProject.Invoke(), libraryManager.LibRepositoryManager);
                lib.CanNotUninstall = (replaceLibrary as ILibraryInformation).CanNotUninstall;
                // Runs before AddLibrary so the new library's POUs already carry the old flags
                // when the manager sees it.
                copyProperty(replaceLibrary as ProgrammingLibrary, lib);
                libraryManager?.AddLibrary(lib);
                libraryListViewModel.SelectedLibraryObject = lib;
                libraryManager?.LibModifiedNotify();
            };
            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Copies four per-POU flags from the old library to the new one. It matches POUs by name
        /// within the same kind: program to program, function block to function block, function to
        /// function. POUs present in only one library are left as they are. If either library is
        /// null, nothing happens.
        /// </summary>
        void copyProperty(ProgrammingLibrary oldLib, ProgrammingLibrary newLib)
        {
            if (oldLib == null || newLib == null)
                return;
            foreach (var item in oldLib.Project.PouManager.GetProgramPouList())
            {
                PelreLin.DranoVel.Programming.Project.Type.POU pou = null;
                // A program named X in the old library only matches a program named X in the new
                // one, not a function or function block of that name.
                if (newLib.Project.TryGetPouByName(item.Name, out pou))
                {
                    pou.ForeverLock = item.ForeverLock;
                    pou.IsDeltaLib = item.IsDeltaLib;
                    pou.IsEnableRename = item.IsEnableRename;
                    pou.IsReadOnly = item.IsReadOnly;
                }
            }
            foreach (var item in oldLib.Project.PouManager.GetFbPouList())
            {
                PelreLin.DranoVel.Programming.Project.Type.POU pou = null;
                if (newLib.Project.TryGetFbPouByName(item.Name, out pou))
                {
                    pou.ForeverLock = item.ForeverLock;
                    pou.IsDeltaLib = item.IsDeltaLib;
                    pou.IsEnableRename = item.IsEnableRename;
                    pou.IsReadOnly = item.IsReadOnly;
                }
            }
            foreach (var item in oldLib.Project.PouManager.GetFunctionPouList())
            {
                PelreLin.DranoVel.Programming.Project.Type.POU pou = null;
                if (newLib.Project.TryGetFuncPouByName(item.Name, out pou))
                {
                    pou.ForeverLock = item.ForeverLock;
                    pou.IsDeltaLib = item.IsDeltaLib;
                    pou.IsEnableRename = item.IsEnableRename;
                    pou.IsReadOnly = item.IsReadOnly;
                }
            }
        }
        private Boolean CanAddLibraryExecute()
        {
            return true;
        }

        public ICommand PlaceHolderCommand
        {
            get { return this.placeHolderCommand ?? (this.placeHolderCommand = DelegateCommandFactory.Create(this.AddPlaceHolderExecute, this.CanPlaceHolderExecute)); }
        }

        /// <summary>
        /// Shows the placeholder dialog. On confirm, each selected entry is swapped in through
        /// RefreshSelectLibrary with the entry key's SelectAction, and the manager and list are
        /// refreshed once at the end. If SelectLibrarys is null, confirm closes the dialog without
        /// any refresh.
        /// </summary>
        private void AddPlaceHolderExecute()
        {
            PlaceHolderView placeHolderView = new PlaceHolderView();
            PlaceHolderViewModel vm = new PlaceHolderViewModel(libraryManager, isSupportNameSpace, Series);
            placeHolderView.DataContext = vm;
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString(nameof(PelreLin.DranoVel.Programming.Project.Properties.Resources.BOP_PLACEHOLDER));
            popupWindowView.CustomContent = placeHolderView;
            popupWindowView.Owner = System.Windows.Application.Current.MainWindow;
            popupWindowView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            popupWindowView.ResizeMode = System.Windows.ResizeMode.NoResize;
            popupWindowView.ShowIcon = false;
            popupWindowView.Width = 1000;
            popupWindowView.Height = 500;
            vm.Cancel += (s, e) =>
            {
                popupWindowView.Close();
            };
            vm.Confirmed += (s, e) =>
            {
                popupWindowView.Close();
                if ((s as PlaceHolderViewModel).SelectLibrarys != null)
                {
                    foreach (var item in (s as PlaceHolderViewModel).SelectLibrarys)
                    {
                        // The select flag is true only when exactly one entry was chosen; with
                        // several entries the list selection is not moved to each one.
                        RefreshSelectLibrary(item.Value, item.Key.SelectAction, (s as PlaceHolderViewModel).SelectLibrarys.Count == 1);
                    }
                    libraryManager?.LibModifiedNotify();
                    libraryListViewModel.RefreshLibraryList();
                }
            };
            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Replaces the first installed library whose Title and Company equal the selection's with
        /// a library read from the selection's file, keeping its list position and uninstall lock.
        /// IsDefault is true only for the Install action. If no installed library matches, nothing
        /// changes.
        /// </summary>
        private void RefreshSelectLibrary(ILibraryObject SelectLibrary, ActionFlag selectAction, bool IsSeelct)
        {
            ILibraryObject replaceLibrary = this.libraryManager?.Libraries.FirstOrDefault(libItem => libItem.Title.Equals(SelectLibrary.Title) &&
            libItem.Company.Equals(SelectLibrary.Company));
            if (replaceLibrary != null)
            {
                // The index is captured before removal. Libraries.IndexOf yields an int, the ?.
                // makes it nullable, and the ?? turns a null manager into -1. For example,
                // replacing B in [A, B, C] gives index 1; after removal the list is [A, C], and
                // inserting at 1 restores [A, B', C].
                int? lastIndex = this.libraryManager?.Libraries.IndexOf(replaceLibrary) ?? -1;
                libraryManager?.RemoveLibrary(replaceLibrary);
                ILibraryObject libinformation = SelectLibrary;
                ProgrammingLibrary lib = programmingLibraryReader.ReadFromFile((libinformation as ILibraryInformation).FilePath, createProgrammingProject.Invoke(), libraryManager.LibRepositoryManager);
                if (selectAction == ActionFlag.Install)
                    lib.IsDefault = true;
                else
                    lib.IsDefault = false;
                lib.CanNotUninstall = (replaceLibrary as ILibraryInformation).CanNotUninstall;
                // A -1 index falls back to appending at the end.
                if (lastIndex != null && lastIndex != -1)
                {
                    this.libraryManager?.InsertLibrary((int)lastIndex, lib);
                }
                else
                {
                    libraryManager?.AddLibrary(lib);
                }
                if (IsSeelct)
                    libraryListViewModel.SelectedLibraryObject = lib;
            }
        }

        private Boolean CanPlaceHolderExecute()
        {
            return true;
        }


        /// <summary>
        /// Items of compiled libraries have no source to edit, so a double-click shows this warning
        /// box instead of opening an editor.
        /// </summary>
        private void NodeDoubleClick()
        {
            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(nameof(PelreLin.DranoVel.Programming.Project.Properties.Resources.PRG_LIB_NO_SOURCE_CODE_AVAIABLE_FOR_OBJECT)),
                   UIFrameworkManager.LanguageManager.GetString(nameof(PelreLin.DranoVel.Programming.UI.Utility.Properties.Resources.EPT_DialogBoxWarning)),
                   null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
        }

        public ICommand UpdateLibHelpCommand
        {
            get { return this.updateLibHelpCommand ?? (this.updateLibHelpCommand = DelegateCommandFactory.Create(this.UpdateLibHelpExecute, this.CanUpdateLibHelpExecute)); }
        }

        /// <summary>
        /// Delegates help installation for the selected library to the list view model; the
        /// can-execute check disables the command when nothing is selected.
        /// </summary>
        private void UpdateLibHelpExecute()
        {
            if (libraryListViewModel.SelectedLibraryObject != null)
            {
                libraryListViewModel.OnInstallHelp(libraryListViewModel.SelectedLibraryObject);
            }
        }
        private Boolean CanUpdateLibHelpExecute()
        {
            return (libraryListViewModel.SelectedLibraryObject != null);
        }
        public ICommand DeleteLibraryCommand
        {
            get { return this.deleteLibraryCommand ?? (this.deleteLibraryCommand = DelegateCommandFactory.Create(this.DeleteLibraryExecute, this.CanDeleteLibraryExecute)); }
        }

        /// <summary>
        /// The list view model performs the deletion. If no selection remains afterwards, the item
        /// tree and documentation comment are cleared here because no click event refreshes them.
        /// </summary>
        private void DeleteLibraryExecute()
        {
            libraryListViewModel.DeleteLibrary();
            if (libraryListViewModel.SelectedLibraryObject == null)
            {
                libraryViewModel.ClearLibraryObject();
                DocumentationViewModel viewModel = libraryContentViewModel.DocumentationView.DataContext as DocumentationViewModel;
                viewModel.Comment = string.Empty;
            }
        }

        private Boolean CanDeleteLibraryExecute()
        {
            return (libraryListViewModel.SelectedLibraryObject != null);
        }

        /// <summary>
        /// Fetches the framework's shared command view models by type. The list order is the
        /// toolbar order: add, delete, help, placeholder, repository.
        /// </summary>
        private IEnumerable<ICommandModel> CreateToolBarCommands()
        {
            CommandViewModel addLibrary = UIFrameworkManager.CommandManager.GetCommand(typeof(AddLibraryCommand));
            CommandViewModel deleteLibrary = UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteLibraryCommand));
            CommandViewModel updateLibHelpDevExpress = UIFrameworkManager.CommandManager.GetCommand(typeof(UpdateLibHelpCommand));
            CommandViewModel placeHolder = UIFrameworkManager.CommandManager.GetCommand(typeof(PlaceHolderCommand));
            CommandViewModel libraryRepository = UIFrameworkManager.CommandManager.GetCommand(typeof(LibraryRepositoryCommand));
            return new List<ICommandModel>
            {
                addLibrary,
                deleteLibrary,
                updateLibHelpDevExpress,
                placeHolder,
                libraryRepository
            };
        }


        /// <summary>
        /// Each call builds a new handler bound to this view model. A command matching none of the
        /// five types returns null.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler resultHandler = null;
            if (command is PelreLin.DranoVel.Programming.UI.Utility.Command.AddLibraryCommand)
            {
                resultHandler = new AddLibraryCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.Programming.UI.Utility.Command.DeleteLibraryCommand)
            {
                resultHandler = new DeleteLibraryCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.Programming.UI.Utility.Command.UpdateLibHelpCommand)
            {
                resultHandler = new UpdateLibHelpCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.Programming.UI.Utility.Command.LibraryRepositoryCommand)
            {
                resultHandler = new LibraryRepositoryCommandHandler(this);
            }
            if (command is PelreLin.DranoVel.Programming.UI.Utility.Command.PlaceHolderCommand)
            {
                resultHandler = new PlaceHolderCommandHandler(this);
            }
            return resultHandler;
        }

        /// <summary>
        /// A null library resolves to help.html in the temp folder, which GetTempPath returns with
        /// a trailing separator. A library with a file path resolves to a LibImages folder beside
        /// its file, created if missing; for example, C:\Libs\Foo.lib gives
        /// C:\Libs\LibImages\help.html. A library without a path gives an empty string.
        /// </summary>
        private string getHelpPath(LibraryDeveloper.Base.Library obj)
        {
            if (obj == null)
                return Path.GetTempPath() + "help.html";
            if (!string.IsNullOrEmpty(obj.FilePath))
            {
                String path = Path.GetDirectoryName(obj.FilePath) + @"\LibImages";
                if (!PelreLin.DranoVel.IO.File.IsExist_Folder(path))
                {
                    PelreLin.DranoVel.IO.Directory.CreateDirectory(path);
                }
                return path + @"\help.html";
            }
            return "";

        }
        /// <summary>
        /// Renders a library's company, title, namespace, author, comment and placeholder, together
        /// with its display name and version, into markdown help text. For null it writes empty
        /// content. The text is saved as UTF-8 without a BOM at getHelpPath's location.
        /// </summary>
        private void GenerateLibInfoHelp(LibraryDeveloper.Base.Library obj)
        {
            string helpContent = "";
            if (obj != null)
            {
                MarkdownUtil.MarkdownPrjInfo prjInfo = new MarkdownUtil.MarkdownPrjInfo();
                prjInfo.strCompany = obj.Company;
                prjInfo.strTitle = obj.Title;
                prjInfo.strNameSpace = obj.NameSpace;
                prjInfo.strPrjAuthor = obj.Author;
                prjInfo.strComment = obj.Comment;
                prjInfo.strplaceHolder = obj.PlaceHolder;
                helpContent = MarkdownUtil.MarkdownGetLibInfo((obj as LibraryBase).DisplayName, obj.Version, prjInfo);
            }
            PelreLin.DranoVel.IO.File.WriteFile(getHelpPath(obj), helpContent, PelreLin.DranoVel.IO.File.Encode.Utf8NoBOM);

        }

        /// <summary>
        /// With no library, writes and shows an empty help page. For an enabled library, it shows
        /// its items, clears the documentation comment, regenerates the help file and reloads the
        /// web page. A disabled library leaves every panel unchanged.
        /// </summary>
        private void LibraryListViewModel_ClickCurrentLibraryObject(LibraryDeveloper.Base.Library obj)
        {
            if (obj == null)
            {
                GenerateLibInfoHelp(null);
                (libraryContentViewModel.WebControlView.DataContext as WebControlViewModel).UpdaePage(getHelpPath(obj));
            }
            else if (obj.IsEnabled)
            {
                libraryViewModel.ShowLibraryItem(obj);
                DocumentationViewModel viewModel = libraryContentViewModel.DocumentationView.DataContext as DocumentationViewModel;
                viewModel.Comment = string.Empty;
                GenerateLibInfoHelp(obj);
                (libraryContentViewModel.WebControlView.DataContext as WebControlViewModel).UpdaePage(getHelpPath(obj));
            }
        }

        /// <summary>
        /// Parses "Namespace.Name" and selects both the library and its matching top-level item.
        /// Only the first two dot-separated parts are used, so "Std.Timer.Extra" yields namespace
        /// "Std" and name "Timer". A null value or one without a dot returns at once.
        /// </summary>
        public void SetActivedLibItem(String strLib)
        {
            string nameSpace = string.Empty;
            string name = string.Empty;
            if (strLib != null && strLib.Contains("."))
            {
                var arr = strLib.Split('.');
                nameSpace = arr[0];
                name = arr[1];
            }
            else
                return;
            var libs = libraryManager.Libraries.Where(lib => lib.NameSpace == nameSpace);
            if (libs.Count() > 0)
            {
                foreach (LibraryDeveloper.Base.Library lib in libs)
                {
                    foreach (var node in lib.Nodes)
                    {
                        // Only top-level nodes are compared; the first match across the
                        // namespace's libraries wins and ends the search.
                        if (node.Name == name)
                        {
                            LibraryListViewMode.SelectedLibraryObject = lib;
                            PelreLin.DranoVel.Programming.Project.UI.TreeNode.LibraryItemLayout obj = new PelreLin.DranoVel.Programming.Project.UI.TreeNode.LibraryItemLayout("", node as LibraryBase);
                            libraryViewModel.SelectedLibraryItem = obj;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the clicked item's content together with the library currently selected in the
        /// list.
        /// </summary>
        private void LibraryViewModel_ClickCurrentLibraryItem(LibraryDeveloper.Base.LibraryBase obj)
        {
            libraryContentViewModel.ShowLibraryItemContent(libraryListViewModel.SelectedLibraryObject, obj);
        }

        /// <summary>
        /// Only a CanNotEdit change is relayed, and it is relayed as an IsEnabled change; other
        /// device property changes are ignored.
        /// </summary>
        private void DeviceDataChanged(Object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(deviceInfoObject.CanNotEdit))
            {
                RaisePropertyChanged(nameof(IsEnabled));
            }

        }
    }
}
