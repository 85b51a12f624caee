/*
 * Backs the ladder editor's network toolbar. It exposes commands, localized tooltips and bindable
 * flags, and forwards every network operation to the LadderCanvasVM behind the current canvas
 * view. Both constructor delegates are stored and called on demand, so the canvas view model is
 * looked up again on each action instead of being held. Commands are created lazily and cached,
 * each wrapping one of the On... methods. The show-comment flag pushes its new value to the canvas
 * through its SetProperty change callback.
 */
using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public class LadderEditorVMNetworkFunction : ViewModelBase
    {
        /// <summary>
        /// Each tooltip is built once, at field initialization, from a localized label and the key
        /// gesture text joined by a single space. It therefore stays in the language that was
        /// active when the instance was created, unless a caller replaces it through the matching
        /// property setter.
        /// </summary>
        object tootipInsertNetworkUnder = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_InsertNetworkUnder"),
                                        " ", LadderEditorKeyGesture.AddNetworkUnderString);

        object tootipInsertNetworkAbove = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_InsertNetworkOver"),
                                          " ", LadderEditorKeyGesture.AddNetworkAboveString);

        object tootipShowHideNetworkComment = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_ShowHideNetworks"),
                                           " ", LadderEditorKeyGesture.ShowHideAllNWCommentString);

        object tooltipEnableDisableNetworks = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_EnableDisableNetworks"),
                                              " ", LadderEditorKeyGesture.ToggleSelectedNetworksString);

        object tooltipEnableAllNetworks = string.Concat(UIFrameworkManager.LanguageManager.GetString("PRG_EnableAllNetworks"),
                                              " ", LadderEditorKeyGesture.ToggleAllNetworksString);

        /// <summary>
        /// Returns the current canvas view. It is called on every LadderCanvasVM access, so a view
        /// swapped in later is picked up without rebuilding this object.
        /// </summary>
        Func<object> getLadderCanvasView;

        Func<ONLINE_MODE> getOnlineStatus;

        #region ICommand
        ICommand _addNetworkUnderCommand;

        ICommand _addNetworkAboveCommand;

        ICommand _enableDisableCommand;

        ICommand _toggleAllCommand;
        #endregion ICommand

        #region Constructor
        public LadderEditorVMNetworkFunction(Func<object> getLadderCanvasView, Func<ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
            // Goes through the property setter, so the initial false takes the same SetProperty
            // path, including its change callback, as a value set from the UI.
            IsShowNetworkComment = false;
        }
        #endregion Constructor

        #region Property
        /// <summary>
        /// Reads the delegate on each access, so the result always reflects the connection state at
        /// that moment.
        /// </summary>
        private ONLINE_MODE OnlineMode
        {
            get
            {
                return getOnlineStatus();
            }
        }

        /// <summary>
        /// Yields null when the delegate returns something other than a LadderCanvasView or the
        /// view's DataContext is not a LadderCanvasVM. The methods in the Function region
        /// dereference the result directly, so they need a live canvas view model.
        /// </summary>
        private LadderCanvasVM LadderCanvasVM
        {
            get
            {
                var ladderView = getLadderCanvasView() as LadderCanvasView;

                return ladderView?.DataContext as LadderCanvasVM;
            }
        }

        /// <summary>
        /// The third SetProperty argument is the change callback. It forwards the new flag to the
        /// canvas, so binding this property is enough to show or hide all network comments.
        /// </summary>
        public bool IsShowNetworkComment
        {
            get
            {
                return GetProperty(() => IsShowNetworkComment);
            }

            set
            {
                SetProperty(() => IsShowNetworkComment, value, OnShowHideAllNetworksComment);
            }
        }

        public object TootipInsertNetworkUnder
        {
            get
            {
                return tootipInsertNetworkUnder;
            }

            set
            {
                tootipInsertNetworkUnder = value;
                RaisePropertyChanged("TootipInsertNetworkUnder");
            }
        }

        public object TootipInsertNetworkAbove
        {
            get
            {
                return tootipInsertNetworkAbove;
            }

            set
            {
                tootipInsertNetworkAbove = value;
                RaisePropertyChanged("TootipInsertNetworkAbove");
            }
        }

        public object TootipShowHideNetworkComment
        {
            get
            {
                return tootipShowHideNetworkComment;
            }

            set
            {
                tootipShowHideNetworkComment = value;
                RaisePropertyChanged("TootipShowHideNetworkComment");
            }
        }

        public object TooltipEnableDisableNetworks
        {
            get
            {
                return tooltipEnableDisableNetworks;
            }

            set
            {
                tooltipEnableDisableNetworks = value;
                RaisePropertyChanged("TooltipEnableDisableNetworks");
            }
        }

        public object TooltipEnableAllNetworks
        {
            get
            {
                return tooltipEnableAllNetworks;
            }

            set
            {
                tooltipEnableAllNetworks = value;
                RaisePropertyChanged("TooltipEnableAllNetworks");
            }
        }
        #endregion Property

        #region ICommand
        public ICommand AddNetworkUnderCommand
        {
            get
            {
                // Built on first read and cached, so every binding receives the same ICommand
                // instance. The same lazy pattern applies to the other three commands.
                return _addNetworkUnderCommand ?? (_addNetworkUnderCommand = DelegateCommandFactory.Create(OnAddNetworkUnder));
            }
        }

        public ICommand AddNetworkAboveCommand
        {
            get
            {
                return _addNetworkAboveCommand ?? (_addNetworkAboveCommand = DelegateCommandFactory.Create(OnAddNetworkAbove));
            }
        }

        public ICommand EnableDisableCommand
        {
            get
            {
                return _enableDisableCommand ?? (_enableDisableCommand = DelegateCommandFactory.Create(OnEnableDisableNetwork));
            }
        }

        public ICommand ToggleAllCommand
        {
            get
            {
                return _toggleAllCommand ?? (_toggleAllCommand = DelegateCommandFactory.Create(OnToggleAllNetworks));
            }
        }
        #endregion ICommand

        /// <summary>
        /// Plain bindable flags with no side effects. They only store the value and raise change
        /// notification for the view.
        /// </summary>
        public bool NetworkOperationVisible
        {
            get
            {
                return GetProperty(() => NetworkOperationVisible);
            }

            set
            {
                SetProperty(() => NetworkOperationVisible, value);
            }
        }

        public bool NetworkOperationEnabled
        {
            get
            {
                return GetProperty(() => NetworkOperationEnabled);
            }

            set
            {
                SetProperty(() => NetworkOperationEnabled, value);
            }
        }

        public bool NetworkStateOperationEnabled
        {
            get
            {
                return GetProperty(() => NetworkStateOperationEnabled);
            }

            set
            {
                SetProperty(() => NetworkStateOperationEnabled, value);
            }
        }

        #region Function
        public void OnAddNetworkUnder()
        {
            // The first argument is true for the "under" variant and false for the "above"
            // variant; the second argument is false in both. OnFocus is then called on the same
            // canvas view model after the network is added.
            LadderCanvasVM.OnAddNetwork(true, false);
            LadderCanvasVM.OnFocus();
        }

        public void OnAddNetworkAbove()
        {
            LadderCanvasVM.OnAddNetwork(false, false);
            LadderCanvasVM.OnFocus();
        }

        public void OnShowHideAllNetworksComment()
        {
            // Passes the value the property already holds, so when this runs from the setter's
            // callback the canvas receives the new state.
            LadderCanvasVM.OnShowHideAllNetworksComment(IsShowNetworkComment);
        }

        public void OnEnableDisableNetwork() 
        {
            LadderCanvasVM.OnEnableDisableNetwork();
        }

        /// <summary>
        /// Has no command wrapper in this class, so it is reached only by calling it directly.
        /// </summary>
        public void SelectAllNetworks()
        {
            LadderCanvasVM.SelectAllNetworks();
        }

        public void OnToggleAllNetworks()
        {
            // Unlike OnEnableDisableNetwork, this is exposed through ToggleAllCommand, and its
            // tooltip advertises the toggle-all key gesture.
            LadderCanvasVM.OnToggleAllNetworks();
        }
        #endregion Function
    }
}
