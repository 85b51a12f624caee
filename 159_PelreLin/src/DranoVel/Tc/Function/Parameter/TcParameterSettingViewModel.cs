/*
 * A document panel view model that shows a TcParameterSetting in the UI. It wraps the setting in a
 * ParameterViewModel, passes the hidden-parameter flag through to the setting with change
 * notification, and offers compare and replace commands. ReloadParameterViewModel can swap the
 * ParameterViewModel. OnDispose, which the finalizer also calls, releases it and the command and
 * setting references once.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Tc.GUI;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Linq.Expressions;
using System.Windows.Input;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    public class TcParameterSettingViewModel : TcDocumentPanel
    {
        #region Fields
        private TcParameterSetting parameterSetting;
        private ParameterViewModel parameterViewModel;

        private ITreeNodeItem treeNode;

        private ICommand compareCommand;
        private ICommand replaceSelectedToActualCommand;
        private ICommand replaceAllToActualCommand;

        #endregion Fields

        #region Properties

        public ParameterViewModel ParameterViewModel
        {
            get { return parameterViewModel; }
        }

        /// <summary>
        /// The flag is stored on the setting, not here. PropertyChanged is raised only when the
        /// value actually changes.
        /// </summary>
        public bool AllowShowHiddenParameters
        {
            get
            {
                return parameterSetting.EnableHiddenParameter;
            }
            set
            {
                if (parameterSetting.EnableHiddenParameter != value)
                {
                    parameterSetting.EnableHiddenParameter = value;

                    this.RaisePropertyChanged(()=> this.AllowShowHiddenParameters);
                }
            }
        }

        public ICommand CompareCommand
        {
            // Each command is created on first access and then cached. Its Can...Execute method is
            // called once, at creation time, and its bool result is what is handed to the factory.
            get { return compareCommand ?? (compareCommand = DelegateCommandFactory.Create(OnCompare, CanCompareCommadExecute())); }
        }

        public ICommand ReplaceSelectedToActualCommand
        {
            get { return replaceSelectedToActualCommand ?? (replaceSelectedToActualCommand = DelegateCommandFactory.Create(OnReplaceSelectedToActual, CanReplaceSelectedToActualCommandExecute())); }
        }

        public ICommand ReplaceAllToActualCommand
        {
            get { return replaceAllToActualCommand ?? (replaceAllToActualCommand = DelegateCommandFactory.Create(OnReplaceAllToActual, CanReplaceAllToActualCommandExecute())); }
        }
        #endregion Properties

        #region Constructors and Destructor
        /// <summary>
        /// Key is fixed. ContentId comes from the tree node and is null when no node is given.
        /// </summary>
        public TcParameterSettingViewModel(TcParameterSetting parameterSetting, ITcParameterSettingResource tcResource, ITreeNodeItem treeNode = null)
            : base(tcResource, treeNode)
        {
            this.parameterSetting = parameterSetting;
            
            this.Key = "CMS_PARAMETER_SETTING";
            this.parameterViewModel = new ParameterViewModel(parameterSetting);

            this.treeNode = treeNode;
            this.ContentId = treeNode?.ContentId;
        }

        /// <summary>
        /// The finalizer runs the same OnDispose path as explicit disposal; the disposedValue guard
        /// keeps it from running twice.
        /// </summary>
        ~TcParameterSettingViewModel()
        {
            this.OnDispose();
        }
        #endregion Constructors and Destructor

        #region Public Methods

        /// <summary>
        /// The old ParameterViewModel is disposed before the new one replaces it, and bound views
        /// are told through PropertyChanged. The parameterSetting field is not updated here, so
        /// Compare and Replace keep acting on the setting given to the constructor.
        /// </summary>
        public void ReloadParameterViewModel(TcParameterSetting parameterSetting)
        {
            this.parameterViewModel.Dispose();
            this.parameterViewModel = new DranoVel.Product.Function.Parameter.ParameterViewModel(parameterSetting);

            this.RaisePropertyChanged(() => this.ParameterViewModel);
        }


        protected void OnCompare()
        {
            this.parameterSetting.ShowCompareItemSelectedView();
        }

        protected bool CanCompareCommadExecute()
        {
            return true;
        }

        public void OnReplaceSelectedToActual()
        {
            if (parameterSetting != null)
            {
                parameterSetting.ReplaceSelectedToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true,
                                              "[ParameterSetting]", "parameterSetting is null");
            }
        }
        /// <summary>
        /// Replacing is not allowed while the ParameterViewModel is running continuous updates, or
        /// after it has been released by OnDispose.
        /// </summary>
        public bool CanReplaceSelectedToActualCommandExecute()
        {
            return
                parameterViewModel != null
                && !parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        public void OnReplaceAllToActual()
        {
            if (parameterSetting != null)
            {
                parameterSetting.ReplaceAllToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true,
                                              "[ParameterSetting]", "parameterSetting is null");
            }
        }
        public bool CanReplaceAllToActualCommandExecute()
        {
            return
                parameterViewModel != null
                && !parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        #endregion Public Methods

        #region Overriden Methods

        #region Destructor, Dispose Methods

        private bool disposedValue = false;
        /// <summary>
        /// The disposedValue flag makes repeat calls do nothing. Cached commands are dropped so
        /// that later property reads create new ones. base.OnDispose runs before the flag is set.
        /// </summary>
        protected override void OnDispose()
        {
            if (!this.disposedValue)
            {
                compareCommand = null;
                replaceSelectedToActualCommand = null;
                replaceAllToActualCommand = null;

                if (parameterViewModel != null)
                {
                    parameterViewModel.Dispose();
                    parameterViewModel = null;
                }

                if (parameterSetting != null)
                {
                    parameterSetting = null;
                }

                base.OnDispose();

                this.disposedValue = true;
            }
        }

        #endregion Destructor, Dispose Methods

        #endregion Overriden Methods 
    }
}
