/*
 * Opens, tracks and closes four docked address panels (register usage, register comment,
 * assignment list and address edit), and the modal popups that add a comment. Each panel is built
 * the first time its protected property is read, and that property also wires the panel's view
 * model events. The view model's Closed handler clears the backing field, so the next read builds
 * a new panel. The public open methods pass these panels to the layout manager. ProgramModified
 * and CloseAllView act only on panels whose fields are already set. The comment panel's view model
 * raises the add-comment popups, which relay update and single-page events back to that panel
 * through the ViewManager handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address.View.Module;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Undo;
using DevExpress.Xpf.Core.Internal;

namespace PelreLin.DranoVel.Programming.Address.View.Function
{
    public class AddressViewManager
    {
        #region Variables

        /// <summary>
        /// Holds every manager and the device info object that the panels and popups are built
        /// from; it is set once in the constructor.
        /// </summary>
        protected AddressFunction addressFunction;
        /// <summary>
        /// Backing fields for the panels that are built on first use. Null means the panel has not
        /// been built yet or has closed; the Closed handler wired in each property sets its field
        /// back to null.
        /// </summary>
        private FrameworkElement registerUsageView;
        private FrameworkElement registerCommentView;
        private FrameworkElement assignmentListView;
        private FrameworkElement addressEditView;

        /// <summary>
        /// Tooltip providers supplied from outside. Each GetToolTip closure calls them with ?., so
        /// a provider that was never set yields a null tooltip.
        /// </summary>
        private Func<object> getAddressCommentNodeLayerName;
        private Func<object> getAddressUsageNodeLayerName;
        private Func<object> getAddressEditNodeLayerName;

        /// <summary>
        /// Delegate from ReflectionHelper that writes the non-public instance field named isClosing
        /// on a DXWindow. It is built once for each manager instance.
        /// </summary>
        protected Action<DevExpress.Xpf.Core.DXWindow, bool> set_IsClosing = ReflectionHelper.CreateFieldSetter<DevExpress.Xpf.Core.DXWindow, bool>(typeof(DevExpress.Xpf.Core.DXWindow), "isClosing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        #endregion Variables

        public AddressViewManager(AddressFunction addressFunction)
        {
            this.addressFunction = addressFunction;
        }

#region Event Handler
        /// <summary>
        /// The body runs through a blocking Dispatcher.Invoke, so the UI work happens on the
        /// application's UI thread wherever the event is raised.
        /// </summary>
        public void ProgramModified(object sender, ProjectModifiedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => {
                // This checks the field, not the property, so a program change never builds the
                // usage panel. An open panel is only flagged with IsNeedRefresh; it is not
                // refreshed here.
                if (registerUsageView != null)
                {
                    AddressUsageViewModel addressUsageViewModel = RegisterUsageView.DataContext as AddressUsageViewModel;
                    if (addressUsageViewModel != null)
                    {
                        addressUsageViewModel.IsNeedRefresh = true;
                    }
                }
            });
        }
        #endregion

        /// <summary>
        /// Close opened register view
        /// </summary>
        public void CloseAllView()
        {
            // Each open panel is closed through its view model. The usage, comment and assignment
            // fields are not set to null here; the Closed handlers wired in their properties do
            // that.
            if(registerUsageView != null)
            {
                (registerUsageView.DataContext as DocumentPanelViewModel).Close();
            }
            if (registerCommentView != null)
            {
                (registerCommentView.DataContext as DocumentPanelViewModel).Close();
            }
            if (assignmentListView != null)
            {
                (assignmentListView.DataContext as DocumentPanelViewModel).Close();
            }

            // The edit panel's DataContext is detached before Close so that the view no longer
            // holds the view model while it closes, and the field is also cleared here.
            if (addressEditView != null)
            {
                // If the DataContext is already null, as DisposeRegisterEdit leaves it, the Close
                // call is skipped.
                if (addressEditView.DataContext != null)
                {
                    DocumentPanelViewModel addressEditViewModel = addressEditView.DataContext as DocumentPanelViewModel;
                    addressEditView.DataContext = null;
                    addressEditViewModel.Close();
                }
                addressEditView = null;
            }
        }

        /// <summary>
        /// Event raised when Register Assignment
        /// </summary>
        public virtual void OnRegisterAssignment()
        {
            // Reading AssignmentListView builds the panel on first use. While the panel stays
            // open, later calls pass the same instance again.
            UIFrameworkManager.LayoutManager.AddDocumentPanel(AssignmentListView, true);
        }

        /// <summary>
        /// Event raised when Register Comment
        /// </summary>
        public virtual void OnRegisterComment()
        {
            // Reading RegisterCommentView builds the comment panel and wires its popup events on
            // first use.
            UIFrameworkManager.LayoutManager.AddDocumentPanel(RegisterCommentView, true);
        }

        /// <summary>
        /// Event raised when Register Usage
        /// </summary>
        public virtual void OnRegisterUsage(string MoveTo = "")
        {
            // A null MoveTo throws here, while the empty default passes through. The uppercased
            // text, after PreRemoveModifier, is used only for validation; for example "abc"
            // becomes "ABC".
            string moveToRegister = MoveTo.ToUpper();

            // Reading RegisterUsageView here builds the usage panel if needed, before it is added
            // to the layout.
            moveToRegister = (RegisterUsageView.DataContext as AddressUsageViewModel).PreRemoveModifier(moveToRegister);

            Addressing addressInfo;
            // For a valid address, its Location becomes LastSelectedUsage before the panel is
            // shown. Text that fails validation leaves the previous LastSelectedUsage unchanged.
            if (addressFunction.AddressManager.ValidateAddressFormat(moveToRegister, out addressInfo))
            {
                addressFunction.AddressUsageManager.LastSelectedUsage = addressInfo.Location;
            }

            UIFrameworkManager.LayoutManager.AddDocumentPanel(RegisterUsageView, true);

            // For move to current register, if register usage already loaded
            if (MoveTo != "" && RegisterUsageView != null)
            {
                // Invoking at Background priority lets pending higher-priority dispatcher work,
                // such as layout of the panel just added, run first. MoveToRegister receives the
                // original MoveTo, not the uppercased text.
                Application.Current.Dispatcher.Invoke(
                    () => {
                        (RegisterUsageView.DataContext as AddressUsageViewModel)?.MoveToRegister(MoveTo, true);
                    },
                    System.Windows.Threading.DispatcherPriority.Background
                );
            }
        }

        /// <summary>
        /// Event raised when Address Edit
        /// </summary>
        public virtual void OnAddressEdit()
        {
            // Reading AddressEditView builds the edit panel and wires its transfer and closing
            // events on first use.
            UIFrameworkManager.LayoutManager.AddDocumentPanel(AddressEditView, true);
        }

        #region Properties

        /// <summary>
        /// To get treenode layout name (address <--> treenode)
        /// </summary>
        public Func<object> GetAddressCommentNodeLayerName
        {
            // These setters are write-only. Each GetToolTip closure reads its field at call time,
            // so a provider can be set or replaced after its panel exists.
            set
            {
                getAddressCommentNodeLayerName = value;
            }
        }

        /// <summary>
        /// To get treenode layout name (address <--> treenode)
        /// </summary>
        public Func<object> GetAddressUsageNodeLayerName
        {
            set
            {
                getAddressUsageNodeLayerName = value;
            }
        }

        /// <summary>
        /// To get treenode layout name (address <--> treenode)
        /// </summary>
        public Func<object> GetAddressEditNodeLayerName
        {
            set
            {
                getAddressEditNodeLayerName = value;
            }
        }

        /// <summary>
        /// Builds the comment panel from four managers in addressFunction. The code expects the
        /// view to set its own DataContext to an AddressCommentViewModel, and the Key string
        /// identifies the panel to the view model.
        /// </summary>
        protected FrameworkElement RegisterCommentView
        {
            get
            {
                if (registerCommentView == null)
                {
                    registerCommentView = new AddressCommentView(this.addressFunction.AddressManager, this.addressFunction.AddressCommentManager, this.addressFunction.RegCmtImportManager, this.addressFunction.RegCmtCopyManager);
                    AddressCommentViewModel viewModel = (registerCommentView.DataContext as AddressCommentViewModel);
                    viewModel.DeviceInfoObject = this.addressFunction.DeviceInfoObject;
                    viewModel.Key = "PRG_Register_Comment";
                    // These two events open the add-comment popups below. Closed unsubscribes
                    // them, so a closed view model no longer calls into this manager.
                    viewModel.AddAddressComment += OnPopUpAddAddressCommentView;
                    viewModel.AddAddressKeyboardComment += OnPopUpAddAddressCommentKeyboardView;
                    viewModel.GetToolTip = () =>
                    {
                        return getAddressCommentNodeLayerName?.Invoke();
                    };
                    viewModel.Closed += (s, e) =>
                    {
                        viewModel.AddAddressComment -= OnPopUpAddAddressCommentView;
                        viewModel.AddAddressKeyboardComment -= OnPopUpAddAddressCommentKeyboardView;
                        registerCommentView = null;
                    };
                }

                return registerCommentView;
            }
        }
        /// <summary>
        /// The edit panel is built from the address manager and the edit manager, and it is cached
        /// in addressEditView until Closed clears it.
        /// </summary>
        protected FrameworkElement AddressEditView
        {
            get
            {
                if (addressEditView == null)
                {
                    addressEditView = new AddressEditView(this.addressFunction.AddressManager, this.addressFunction.AddressEditManager);
                    
                    AddressEditViewModel addressEditViewModel = addressEditView.DataContext as AddressEditViewModel;
                    // Transfer requests go to the virtual OnPopUpAddressEditTransferView, whose
                    // body is empty in this class.
                    addressEditViewModel.AddressEditUpDownload += this.OnPopUpAddressEditTransferView;
                    // OnClosing runs DisposeRegisterEdit, which detaches the DataContext;
                    // CloseAllView then skips Close when it finds that DataContext null.
                    addressEditViewModel.OnClosing += this.DisposeRegisterEdit;
                    addressEditViewModel.DeviceInfoObject = this.addressFunction.DeviceInfoObject;
                    addressEditViewModel.Key = "PRG_Address_Edit";
                    addressEditViewModel.GetToolTip = () =>
                    {
                        return getAddressEditNodeLayerName?.Invoke();
                    };
                    // This handler clears addressEditView, so closing the edit panel makes the
                    // next edit access build a new edit panel.
                    addressEditViewModel.Closed += (s, e) =>
                    {
                        addressEditView = null;
                    };
                }

                return addressEditView;
            }
        }

        protected FrameworkElement RegisterUsageView
        {
            get
            {
                if (registerUsageView == null)
                {
                    // The usage panel is built from the address manager and the usage manager;
                    // OnRegisterUsage reads its view model before the panel is added to the
                    // layout.
                    registerUsageView = new AddressUsageView(this.addressFunction.AddressManager, this.addressFunction.AddressUsageManager);
                    AddressUsageViewModel viewModel = (registerUsageView.DataContext as AddressUsageViewModel);
                    viewModel.DeviceInfoObject = this.addressFunction.DeviceInfoObject;
                    viewModel.Key = "PRG_RegisterUsage";
                    viewModel.GetToolTip = () =>
                    {
                        return getAddressUsageNodeLayerName?.Invoke();
                    };

                    // The field is cleared before NotifyManagerClosedEvent, so this manager no
                    // longer returns the closing panel while the usage manager is told of the
                    // close.
                    viewModel.Closed += (s, e) =>
                    {
                        registerUsageView = null;

                        // Notify Address Usage Manager that address usage view is close
                        // Prepare for destroy
                        viewModel.NotifyManagerClosedEvent();
                    };
                }

                return registerUsageView;
            }
        }

        protected FrameworkElement AssignmentListView
        {
            get
            {
                if (assignmentListView == null)
                {
                    // The assignment panel takes no managers; only the device info and Key are set
                    // on its view model.
                    assignmentListView = new AssignmentListView();
                    AssignmentListViewModel viewModel = (assignmentListView.DataContext as AssignmentListViewModel);
                    viewModel.DeviceInfoObject = this.addressFunction.DeviceInfoObject;
                    viewModel.Key = "BOP_Assignment";
                    viewModel.Closed += (s, e) =>
                    {
                        assignmentListView = null;
                    };
                }

                return assignmentListView;
            }
        }

        #endregion

        /// <summary>
        /// Shows a modal, non-resizable popup sized to its content, centered on screen and owned by
        /// the main window. The call blocks until the popup closes.
        /// </summary>
        private void OnPopUpAddAddressCommentView(string selectedLocation, UndoableActionManager undoableActionManager)
        {

            AddAddressCommentView addAddressCommentView = new AddAddressCommentView(this.addressFunction.AddressManager);
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADDRESS_ADD_COMMENT");
            popupWindowView.CustomContent = addAddressCommentView;
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);

            // The field is read directly, so the comment panel must already exist. It does when
            // the comment view model raises this event, because that view model unsubscribes these
            // events on Closed.
            AddressCommentViewModel addressCommentViewModel = (registerCommentView.DataContext as AddressCommentViewModel);
            AddAddressCommentViewModel addAddressCommentViewModel = new AddAddressCommentViewModel(selectedLocation, this.addressFunction.AddressManager, this.addressFunction.AddressCommentManager, this.addressFunction.AddressCommentManager.AddressCommentCollectionList);
            addAddressCommentViewModel.UndoActionManager = undoableActionManager;
            addAddressCommentView.DataContext = addAddressCommentViewModel;

            // Each of the four relays is attached only while its event has no subscribers, which
            // keeps this manager to a single subscription per event.
            if (addAddressCommentViewModel.BeginUpdateEventCount == 0)
            {
                addAddressCommentViewModel.BeginUpdateEvent += ViewManager_BeginUpdateEvent;
            }
            if (addAddressCommentViewModel.EndUpdateEventCount == 0)
            {
                addAddressCommentViewModel.EndUpdateEvent += ViewManager_EndUpdateEvent;
            }
            if (addAddressCommentViewModel.SetupSingleAddressPageEventCount == 0)
            {
                addAddressCommentViewModel.SetupSingleAddressPageEvent += ViewManager_SetupSingleAddressPageEvent;
            }
            if (addAddressCommentViewModel.UnSetupSingleAddressPageEventCount == 0)
            {
                addAddressCommentViewModel.UnSetupSingleAddressPageEvent += ViewManager_UnSetupSingleAddressPageEvent;
            }

            // Cancel detaches whichever relays are attached, then closes the popup.
            addAddressCommentViewModel.Cancel += () =>
            {
                if (addAddressCommentViewModel.BeginUpdateEventCount > 0)
                {
                    addAddressCommentViewModel.BeginUpdateEvent -= ViewManager_BeginUpdateEvent;
                }
                if (addAddressCommentViewModel.EndUpdateEventCount > 0)
                {
                    addAddressCommentViewModel.EndUpdateEvent -= ViewManager_EndUpdateEvent;
                }
                if (addAddressCommentViewModel.SetupSingleAddressPageEventCount > 0)
                {
                    addAddressCommentViewModel.SetupSingleAddressPageEvent -= ViewManager_SetupSingleAddressPageEvent;
                }
                if (addAddressCommentViewModel.UnSetupSingleAddressPageEventCount > 0)
                {
                    addAddressCommentViewModel.UnSetupSingleAddressPageEvent -= ViewManager_UnSetupSingleAddressPageEvent;
                }
                popupWindowView.Close();
            };

            // Handlers run in the order they were added, so the popup closes before the comment
            // panel moves to the new item through MoveCurrentItem.
            addAddressCommentViewModel.AddAddressComment += (x, y) =>
            {
                popupWindowView.Close();
            };

            addAddressCommentViewModel.AddAddressComment += addressCommentViewModel.MoveCurrentItem;

            popupWindowView.ShowIcon = false;
            // ShowDialog returns only after Cancel or AddAddressComment closes the window.
            popupWindowView.ShowDialog();
        }
        /// <summary>
        /// Follows the same flow as OnPopUpAddAddressCommentView, except that the new view model
        /// also receives keyboardValue.
        /// </summary>
        private void OnPopUpAddAddressCommentKeyboardView(string selectedLocation, string keyboardValue, UndoableActionManager undoableActionManager)
        {

            AddAddressCommentView addAddressCommentView = new AddAddressCommentView(this.addressFunction.AddressManager);
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADDRESS_ADD_COMMENT");
            popupWindowView.CustomContent = addAddressCommentView;
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popupWindowView.Owner = Window.GetWindow(Application.Current.MainWindow);

            AddressCommentViewModel addressCommentViewModel = (registerCommentView.DataContext as AddressCommentViewModel);
            AddAddressCommentViewModel addAddressCommentViewModel = new AddAddressCommentViewModel(selectedLocation, keyboardValue, this.addressFunction.AddressManager, this.addressFunction.AddressCommentManager, this.addressFunction.AddressCommentManager.AddressCommentCollectionList);
            addAddressCommentViewModel.UndoActionManager = undoableActionManager;
            addAddressCommentView.DataContext = addAddressCommentViewModel;

            if (addAddressCommentViewModel.BeginUpdateEventCount == 0)
            {
                addAddressCommentViewModel.BeginUpdateEvent += ViewManager_BeginUpdateEvent;
            }
            if (addAddressCommentViewModel.EndUpdateEventCount == 0)
            {
                addAddressCommentViewModel.EndUpdateEvent += ViewManager_EndUpdateEvent;
            }
            if (addAddressCommentViewModel.SetupSingleAddressPageEventCount == 0)
            {
                addAddressCommentViewModel.SetupSingleAddressPageEvent += ViewManager_SetupSingleAddressPageEvent;
            }
            if (addAddressCommentViewModel.UnSetupSingleAddressPageEventCount == 0)
            {
                addAddressCommentViewModel.UnSetupSingleAddressPageEvent += ViewManager_UnSetupSingleAddressPageEvent;
            }

            addAddressCommentViewModel.Cancel += () =>
            {
                if (addAddressCommentViewModel.BeginUpdateEventCount > 0)
                {
                    addAddressCommentViewModel.BeginUpdateEvent -= ViewManager_BeginUpdateEvent;
                }
                if (addAddressCommentViewModel.EndUpdateEventCount > 0)
                {
                    addAddressCommentViewModel.EndUpdateEvent -= ViewManager_EndUpdateEvent;
                }
                if (addAddressCommentViewModel.SetupSingleAddressPageEventCount > 0)
                {
                    addAddressCommentViewModel.SetupSingleAddressPageEvent -= ViewManager_SetupSingleAddressPageEvent;
                }
                if (addAddressCommentViewModel.UnSetupSingleAddressPageEventCount > 0)
                {
                    addAddressCommentViewModel.UnSetupSingleAddressPageEvent -= ViewManager_UnSetupSingleAddressPageEvent;
                }
                popupWindowView.Close();
            };

            addAddressCommentViewModel.AddAddressComment += (x, y) =>
            {
                popupWindowView.Close();
            };

            addAddressCommentViewModel.AddAddressComment += addressCommentViewModel.MoveCurrentItem;

            popupWindowView.ShowIcon = false;
            popupWindowView.ShowDialog();
        }

        /// <summary>
        /// Virtual hook with an empty body. In this class an AddressEditUpDownload request has no
        /// effect unless a derived class overrides it.
        /// </summary>
        public virtual void OnPopUpAddressEditTransferView(AddressEditGridViewModel gridViewModel, UndoableActionManager undoActionManager)
        {
            
        }

        /// <summary>
        /// Forwards to the comment view's handler with null event args. Reading RegisterCommentView
        /// builds a new panel if the field has been cleared.
        /// </summary>
        private void ViewManager_BeginUpdateEvent(object sender, EventArgs e)
        {
            (this.RegisterCommentView as AddressCommentView).BeginUpdateHandler(sender, null);
        }

        /// <summary>
        /// This is the counterpart of ViewManager_BeginUpdateEvent and forwards to EndUpdateHandler
        /// in the same way.
        /// </summary>
        private void ViewManager_EndUpdateEvent(object sender, EventArgs e)
        {
            (this.RegisterCommentView as AddressCommentView).EndUpdateHandler(sender, null);
        }

        /// <summary>
        /// Replaces AddressCommentList on every collection whose Location equals
        /// AddressInfoLocation, using case-sensitive ordinal string equality. The loop does not
        /// stop at the first match, so two collections at the same location both receive the list.
        /// It returns true if at least one collection matched.
        /// </summary>
        private bool SyncToAddressCommentManagerModel(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            bool result = false;
            foreach (AddressCommentCollection addressCommentCollection in this.addressFunction.AddressCommentManager.AddressCommentCollectionList)
            {
                if (addressCommentCollection.AddressInfo.Location == AddressInfoLocation)
                {
                    addressCommentCollection.AddressCommentList = addressCommentList;
                    result = true;
                }
            }

            return result;
        }

        private void ViewManager_SetupSingleAddressPageEvent(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            // The manager's model is updated before the view builds the page. The sync result is
            // not checked, so a location with no matching collection still reaches the view.
            SyncToAddressCommentManagerModel(AddressInfoLocation, addressCommentList);
            (RegisterCommentView.DataContext as AddressCommentViewModel)?.SetupSingleAddressPage(AddressInfoLocation, addressCommentList);
        }


        /// <summary>
        /// Only the view tears the page down; the manager keeps the AddressCommentList it was given
        /// during setup.
        /// </summary>
        private void ViewManager_UnSetupSingleAddressPageEvent(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            (RegisterCommentView.DataContext as AddressCommentViewModel)?.UnSetupSingleAddressPage(AddressInfoLocation, addressCommentList);
        }

        /// <summary>
        /// Called from the edit view model's OnClosing. While addressEditView is still set, the
        /// property returns that open panel, and its DataContext is detached.
        /// </summary>
        private void DisposeRegisterEdit()
        {
            AddressEditView.DataContext = null;
        }
    }
}
