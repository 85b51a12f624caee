/*
 * Backs the program upload disable tab: a yes/no choice, a confirm button and a status text. Both
 * choices start as null, meaning nothing is selected, and a PropertyChanged handler on this object
 * enables the confirm button as soon as either choice is non-null. Confirming clears both choices,
 * which disables the button again through the same handler, and sets the status to the fixed
 * English text Set. OnRefresh resets the status to Not Set and raises RefreshHandler.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using System;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.ComponentModel;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public class ProgramUploadDisableViewModel : UIViewModelBase, ITabItemViewModel
    {

        public object ContentId
        {
            // Returns a fresh Guid on every read, so no two reads give the same id.
            get { return Guid.NewGuid(); }
        }
        public object Content
        {
            get { return new DranoVel.Security.UI.Views.ProgramUploadDisableView(); }
        }

        public string Description
        {
            get { return GetProperty(() => Description); }
            set
            {
                SetProperty(() => Description, value);
            }
        }
        /// <summary>
        /// null means this option has not been chosen; the confirm button's enabled state is
        /// derived from this value and IsSelectedNo.
        /// </summary>
        public bool? IsSelectedYes
        {
            get { return GetProperty(() => IsSelectedYes); }
            set
            {
                SetProperty(() => IsSelectedYes, value);
            }
        }

        public bool? IsSelectedNo
        {
            get { return GetProperty(() => IsSelectedNo); }
            set
            {
                SetProperty(() => IsSelectedNo, value);
            }
        }

        public bool IsEnabledConfirmBtn
        {
            get { return GetProperty(() => IsEnabledConfirmBtn); }
            set
            {
                SetProperty(() => IsEnabledConfirmBtn, value);
            }
        }
        /// <summary>
        /// Holds plain display text rather than a language key, so it is not translated.
        /// </summary>
        public string StatusMessage
        {
            get { return GetProperty(() => StatusMessage); }
            set
            {
                SetProperty(() => StatusMessage, value);
            }
        }

        #region Command

        private ICommand confirmCommand;

        public event EventHandler RefreshHandler;


        private bool disposedValue = false;

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get
            {
                return confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm, true));
            }
        }
        #endregion

        public ProgramUploadDisableViewModel()
        {
            this.StatusMessage = "Not Set";
            this.IsSelectedYes = null;
            this.IsSelectedNo = null;
            // Removing the handler first keeps it attached at most once.
            this.PropertyChanged -= ProgramUploadDisableViewModel_PropertyChanged;
            this.PropertyChanged += ProgramUploadDisableViewModel_PropertyChanged;
            
        }
        public void OnRefresh()
        {
            this.StatusMessage = "Not Set";
            RefreshHandler?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// Each null assignment re-runs the PropertyChanged handler, so after both have run
        /// IsEnabledConfirmBtn is false.
        /// </summary>
        public void OnConfirm()
        {
            this.IsSelectedYes = null;
            this.IsSelectedNo = null;
            this.StatusMessage = "Set";
        }

        /// <summary>
        /// Reacts only to the two choice properties. The handler's own IsEnabledConfirmBtn change
        /// comes back through the default branch and is ignored, so no loop forms.
        /// </summary>
        private void ProgramUploadDisableViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IsSelectedYes):
                case nameof(IsSelectedNo):
                    if(IsSelectedYes != null || IsSelectedNo != null)
                    {
                        this.IsEnabledConfirmBtn = true;
                    }
                    else
                    {
                        this.IsEnabledConfirmBtn = false;
                    }
                    break;
                default: break;
            }
        }
        private void UpdateDescription(string msg)
        {
            Description = msg;
        }
        #region IDisposable Support

        /// <summary>
        /// Detaches the PropertyChanged handler whatever the value of disposing, and only on the
        /// first call.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.PropertyChanged -= ProgramUploadDisableViewModel_PropertyChanged;
                disposedValue = true;
            }
        }
        ~ProgramUploadDisableViewModel()
        {
            Dispose(false);
        }
        #endregion
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
