/*
 * Provides the ladder editor's online-edit toolbar: entering or leaving online-edit mode, and
 * downloading online-edited content. Each action is gated on the current ONLINE_MODE and on what
 * the injected IOnlineEditManager allows. The mode is read from the constructor's delegate at each
 * call, and the canvas view model is resolved through the view delegate whenever it is needed.
 * OnlineEditManager gets no constructor value, so it must be assigned before an action runs in a
 * connected mode. The toolbar list pairs a lazily created OnlineEditStartCommand, whose
 * IsOnlineEdit flag the icon setters switch, with a download command taken from the framework's
 * command manager.
 */
using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.Utility.OnlineEdit;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public class LadderEditorVMOnlineEditFunction : UIViewModelBase, IOnlineEditFunction
    {
        /// <summary>
        /// Created on the first GetOnlineToolBarCommands call and then reused, so the toolbar and
        /// the icon setters act on one instance.
        /// </summary>
        OnlineEditStartCommand onlineEditStartCommand;

        Func<object> getLadderCanvasView;

        Func<ONLINE_MODE> getOnlineStatus;

        #region ICommand
        ICommand _onlineEditStartCommand;

        ICommand _downloadOnlineEditContentCommand;
        #endregion ICommand

        /// <summary>
        /// Injected after construction. OnlineEditStart, OnlineEditEnd and
        /// DownloadOnlineEditContent dereference it whenever the mode test matches.
        /// </summary>
        public IOnlineEditManager OnlineEditManager { get; set; }

        object tootipOnlineEdit = UIFrameworkManager.LanguageManager.GetString("PRG_StartOnlineEdit");

        /// <summary>
        /// The icon is decoded once per instance from a pack URI into this assembly-qualified
        /// resource.
        /// </summary>
        ImageSource iconOnlineEdit = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_StartOnlineEdit.ico"));

        public LadderEditorVMOnlineEditFunction(Func<object> getLadderCanvasView, Func<ONLINE_MODE> getOnlineStatus)
        {
            this.getLadderCanvasView = getLadderCanvasView;
            this.getOnlineStatus = getOnlineStatus;
        }

        public bool OnlineEditStartEnabled
        {
            get
            {
                return GetProperty(() => OnlineEditStartEnabled);
            }

            set
            {
                SetProperty(() => OnlineEditStartEnabled, value);
            }
        }

        public bool OnlineEditEnabled
        {
            get
            {
                return GetProperty(() => OnlineEditEnabled);
            }

            set
            {
                SetProperty(() => OnlineEditEnabled, value);
            }
        }

        public bool OnlineEditFuncVisible
        {
            get
            {
                return GetProperty(() => OnlineEditFuncVisible);
            }

            set
            {
                SetProperty(() => OnlineEditFuncVisible, value);
            }
        }

        public object TootipOnlineEdit
        {
            get
            {
                return tootipOnlineEdit;
            }

            set
            {
                tootipOnlineEdit = value;
                RaisePropertyChanged("TootipOnlineEdit");
            }
        }

        public ImageSource IconOnlineEdit
        {
            get
            {
                return iconOnlineEdit;
            }

            set
            {
                iconOnlineEdit = value;
                RaisePropertyChanged("IconOnlineEdit");
            }
        }

        public IEnumerable<ICommandModel> OnlineToolBarCommands
        {
            get
            {
                return GetOnlineToolBarCommands();
            }
        }

        /// <summary>
        /// Returns a new list on each call, holding exactly two entries: the cached start command
        /// first, then the download command. The download command is looked up by type in the
        /// framework command manager each time.
        /// </summary>
        public IEnumerable<ICommandModel> GetOnlineToolBarCommands()
        {
            var ret = new List<ICommandModel>();

            if (onlineEditStartCommand == null)
            {
                onlineEditStartCommand = new OnlineEditStartCommand();
            }

            var downloadOnlineChangedCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadOnlineEditContentCommand));

            ret.Add(onlineEditStartCommand);
            ret.Add(downloadOnlineChangedCommand);

            return ret;
        }

        private LadderCanvasVM LadderCanvasVM
        {
            get
            {
                // Has no null check. If the delegate returns anything other than a
                // LadderCanvasView, reading DataContext throws, so every caller requires a live
                // canvas view.
                return (getLadderCanvasView() as LadderCanvasView).DataContext as LadderCanvasVM;
            }
        }

        #region ICommand

        public ICommand OnlineEditStartCommand
        {
            get
            {
                return _onlineEditStartCommand ?? (_onlineEditStartCommand = DelegateCommandFactory.Create(OnlineEditStart));
            }
        }

        public ICommand DownloadOnlineEditContentCommand
        {
            get
            {
                return _downloadOnlineEditContentCommand ?? (_downloadOnlineEditContentCommand = DelegateCommandFactory.Create(DownloadOnlineEditContent));
            }
        }
        #endregion ICommand

        /// <summary>
        /// These setters change the toolbar icon state only after GetOnlineToolBarCommands has
        /// created the command. Before that, both do nothing.
        /// </summary>
        public void SetOnlineEditIconToStart()
        {
            if (onlineEditStartCommand != null)
            {
                onlineEditStartCommand.IsOnlineEdit = false;
            }
        }

        public void SetOnlineEditIconToStop()
        {
            if (onlineEditStartCommand != null)
            {
                onlineEditStartCommand.IsOnlineEdit = true;
            }
        }

        /// <summary>
        /// Works as a toggle. In CONNECT_NOT_MODIFY it enters online-edit mode; in
        /// CONNECT_NOT_MODIFY_ONLINE_EDIT it leaves it. Each step happens only when the manager
        /// allows it.
        /// </summary>
        public void OnlineEditStart()
        {
            if (getOnlineStatus() == ONLINE_MODE.CONNECT_NOT_MODIFY)
            {
                if (OnlineEditManager.CanEnterOnlineEditMode)
                {
                    OnlineEditManager.TryEnterOnlineEditMode();
                }
            }
            else if (getOnlineStatus() == ONLINE_MODE.CONNECT_NOT_MODIFY_ONLINE_EDIT)
            {
                if (OnlineEditManager.CanLeaveOnlineEditMode)
                {
                    // Captured once, so the handler lookup, the sync and the modified flag all act
                    // on the same canvas view model.
                    var ladderCanvasVM = LadderCanvasVM;
                    var activeEditorHandler = ladderCanvasVM.OnGetActiveEditorHandler();

                    // The in-place editor's value is committed only if an editor exists and is
                    // visible, and SyncActiveEditorValueToText reports a change. The content is
                    // then marked modified before leaving, so the pending edit is included.
                    if ((activeEditorHandler != null)
                        && (activeEditorHandler.Visibility == Visibility.Visible)
                        && (ladderCanvasVM.SyncActiveEditorValueToText()))
                    {
                        ladderCanvasVM.OnContentModifiedByOperationHandler(true);
                    }

                    OnlineEditManager.LeaveOnlineEditMode();
                }
            }

            // Runs in every mode, even when neither branch matched or the manager refused.
            LadderCanvasVM.OnlineEditStart();
        }

        /// <summary>
        /// Leaves online-edit mode without first syncing a visible in-place editor, unlike the
        /// leave path of OnlineEditStart. It then makes the same canvas OnlineEditStart call.
        /// </summary>
        public void OnlineEditEnd()
        {
            if (getOnlineStatus() == ONLINE_MODE.CONNECT_NOT_MODIFY_ONLINE_EDIT)
            {
                if (OnlineEditManager.CanLeaveOnlineEditMode)
                {
                    OnlineEditManager.LeaveOnlineEditMode();
                }
            }

            LadderCanvasVM.OnlineEditStart();
        }

        public void DownloadOnlineEditContent()
        {
            if (getOnlineStatus() == ONLINE_MODE.CONNECT_NOT_MODIFY_ONLINE_EDIT)
            {
                if (OnlineEditManager.CanStartOnlineChanged)
                {
                    var ladderCanvasVM = LadderCanvasVM;

                    // This path syncs the active editor without checking whether it is visible,
                    // then marks the content modified so the change is part of what
                    // StartOnlineChanged sends.
                    if (ladderCanvasVM.SyncActiveEditorValueToText())
                    {
                        ladderCanvasVM.OnContentModifiedByOperationHandler(true);
                    }

                    OnlineEditManager.StartOnlineChanged();
                }
            }

            // Called whatever the mode and manager state.
            LadderCanvasVM.DownloadOnlineEditContent();
        }
    }
}
