/*
 * Binds context menu actions for one ECAM data item: it forwards them to the device package's
 * dialogs or to the bound editor view model, and gates most commands on one shared enable flag.
 * Undo and redo availability comes from the data's undo manager instead. The constructor
 * subscribes to that manager's property changes so WPF refreshes command states. Dispose
 * unsubscribes and drops the references.
 */
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.DIAStudio.Quamevik.Function.Motion.ContextMenuCommand;
using PelreLin.Designer.Application.Package.ECam;
using SolsaVel.Common.Utility;
using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.Ecam
{
    public class QuamevikECAMTableContextMenu : QuamevikMotionContextMenu, IDisposable
    {
        private DevicePackageECam devicePackageECam;
        private bool isEnable =true;
        private IECamData ecamData;
        private bool disposedValue;
        /// <summary>
        /// Called after Delete removes the data from the package, passing the same data; its bool
        /// result is ignored here.
        /// </summary>
        public Func<IECamData, bool> RemoveECAMDataEvent
        {
            set; get;
        }

        public QuamevikECAMTableContextMenu(DevicePackageECam devicePackageECam, IECamData ecamData)
        {
            this.devicePackageECam = devicePackageECam;
            this.ecamData = ecamData;
            ((PropertyObservable)this.ecamData.UndoRedoManager).PropertyChanged += UndoRedoManager_PropertyChanged;
        }

        private void UndoRedoManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Makes WPF re-run each CanExecute, so the Undo and Redo items refresh whenever the
            // undo stack changes.
            CommandManager.InvalidateRequerySuggested();
        }

        public override void Copy()
        {
        }

        public override void Delete()
        {
            // The package deletes the data first; only then is the owner told through the
            // callback.
            devicePackageECam.DeleteECamData(ecamData);

            RemoveECAMDataEvent?.Invoke(ecamData);
        }

        public override void Export()
        {
            if (devicePackageECam != null)
            {
                devicePackageECam.OpenExportDialog(ecamData);
            }
        }

        public override void Import()
        {
            // Import also needs the package's Manager, while Export checks only the package
            // itself.
            if (devicePackageECam?.Manager != null)
            {
                devicePackageECam.OpenImportDialog(ecamData);
            }
        }

        /// <summary>
        /// Both casts are conditional, so nothing happens unless the data is ECamData bound to the
        /// common editor view model; Undo works the same way.
        /// </summary>
        public override void Redo()
        {
            ((this.ecamData as ECamData)?.BindingControl as ViewModel_XtraUserControl_ECamEditorCommon)?.RedoAction();
        }

        public override void ShowProperty()
        {
            devicePackageECam.OpenECamPropertyDialog(ecamData);
        }

        public override void Undo()
        {
            ((this.ecamData as ECamData)?.BindingControl as ViewModel_XtraUserControl_ECamEditorCommon)?.UndoAction();
        }

        public override bool CanCopy()
        {
            return this.isEnable;
        }

        public override bool CanDelete()
        {
            return this.isEnable;
        }

        public override bool CanExport()
        {
            return this.isEnable;
        }

        public override bool CanImport()
        {
            return this.isEnable;
        }

        /// <summary>
        /// True only while the redo stack holds at least one entry; the enable flag plays no part.
        /// </summary>
        public override bool CanRedo()
        {
            if (this.ecamData.UndoRedoManager.RedoSize() <= 0)
            {
                return false;
            }
            return true;
        }

        public override bool CanShowProperty()
        {
            return this.isEnable;
        }

        /// <summary>
        /// True only while the undo stack holds at least one entry, whatever the enable flag says.
        /// </summary>
        public override bool CanUndo()
        {
            if (this.ecamData.UndoRedoManager.UndoSize() <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enable and Disable set the flag read by CanCopy, CanDelete, CanExport, CanImport and
        /// CanShowProperty.
        /// </summary>
        public override void Enable()
        {
            this.isEnable = true;
        }

        public override void Disable()
        {
            this.isEnable = false;
        }


        #region IDisposable support.
        protected virtual void Dispose(bool disposing)
        {
            // A repeat call does nothing; the unsubscribe reads ecamData, so it must run before
            // the fields are cleared.
            if (!disposedValue)
            {
                ((PropertyObservable)ecamData.UndoRedoManager).PropertyChanged -= UndoRedoManager_PropertyChanged;
                this.devicePackageECam = null;
                this.RemoveECAMDataEvent = null;
                this.ecamData = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose( bool disposing )' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
