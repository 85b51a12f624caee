/*
 * Presents one parameter setting as a document panel. The constructor wraps the setting in a
 * ParameterViewModel, fixes the panel key and takes the content id from the optional tree node.
 * The hidden-parameter switch reads and writes the setting's EnableHiddenParameter flag directly,
 * and the Compare command forwards to the setting's comparison view. ReloadParameterViewModel
 * swaps in a fresh ParameterViewModel when the setting's contents must be shown anew.
 */
using PelreLin.DranoVel.Quamevik.GUI;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Input;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// Document panel for one QuamevikParameterSetting. Its toolbar and parameter list both bind to
    /// ParameterViewModel.
    /// </summary>
    public class QuamevikParameterSettingViewModel : QuamevikDocumentPanel
    {
        private QuamevikParameterSetting parameterSetting;
        private ParameterViewModel parameterViewModel;

        private ITreeNodeItem treeNode;

        public ParameterViewModel ParameterViewModel
        {
            get { return parameterViewModel; }
        }

        /// <summary>
        /// A change notification is raised only when the flag really changes, so assigning the same
        /// value twice notifies once.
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

                    this.RaisePropertyChanged(() => this.AllowShowHiddenParameters);
                }
            }
        }

        #region Command

        private ICommand compareCommand;

        /// <summary>
        /// Gets the Compare Command.
        /// </summary>
        public ICommand CompareCommand
        {
            get
            {
                // Built once on first access; CanCompareCommadExecute runs only at that moment,
                // and its result goes to the factory as a plain value.
                return this.compareCommand
                       ?? (this.compareCommand = DelegateCommandFactory.Create(this.OnCompare, this.CanCompareCommadExecute()));
            }
        }


        #endregion

        public QuamevikParameterSettingViewModel(QuamevikParameterSetting parameterSetting, IQuamevikParameterSettingResource quamevikResource, ITreeNodeItem treeNode = null)
            : base(quamevikResource, treeNode)
        {
            this.parameterSetting = parameterSetting;
            this.Key = "CMS_PARAMETER_SETTING";
            this.parameterViewModel = new ParameterViewModel(parameterSetting);

            this.treeNode = treeNode;
            // Without a tree node the content id is null.
            this.ContentId = treeNode?.ContentId;
        }
        ~QuamevikParameterSettingViewModel()
        {
            Dispose();
        }

        public void ReloadParameterViewModel(QuamevikParameterSetting parameterSetting)
        {
            // The old view model is disposed before it is replaced, and the notification lets
            // bindings move to the new instance. The parameterSetting field is left unchanged, so
            // the hidden-parameter flag and Compare still use the setting given to the
            // constructor.
            this.parameterViewModel.Dispose();
            this.parameterViewModel = new ParameterViewModel(parameterSetting);

            this.RaisePropertyChanged(() => this.ParameterViewModel);
        }

        #region Event Handler

        protected void OnCompare()
        {
            parameterSetting.ShowCompareItemSelectedView();
        }

        protected bool CanCompareCommadExecute()
        {
            return true;
        }

        #endregion
    }
}
