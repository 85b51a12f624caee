/*
 * Drives the module picker dialog. The constructor fills the tree with toolbox items from the
 * manager's main rack. Selecting an item enables OK only for a product item that has both a class
 * code and a product code. OK creates a module from the selected product's class code, code and
 * latest version, and adds it to the currently selected rack. OK, Cancel and Escape all end in
 * OnRequestClose, which detaches the selection listener and raises RequestClose so the window
 * closes.
 */
using System;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework;
using System.Windows;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Model;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.API;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    /// <summary>
    /// 模块选择列表 视图模型
    /// </summary>
    public class ModuleListToolBoxViewModel : ToolBoxUseTreeStruct, ICloseable
    {
        #region 初始化视图模型
        /// <summary>
        /// Backing field for ToolBoxView; it stays null until the first read.
        /// </summary>
        FrameworkElement toolBoxView;
        /// <summary>
        /// Built on first read with a fresh ToolBoxManager and then cached, so every later read
        /// returns the same view.
        /// </summary>
        public FrameworkElement ToolBoxView 
        {
            get
            {
                if(this.toolBoxView==null)
                {
                    var vm = new UIFramework.Modules.ToolBox.ToolBoxViewModel(new ToolBoxManager());
                    this.toolBoxView = new ToolBoxView(vm)
                                        {
                                            IsToolboxPreviewVisible = true,
                                            IsWebBrowserVisible = true,
                                        };
                }
                return toolBoxView;
            }
        }
        /// <summary>
        /// The manager whose main rack supplies the list and whose selected rack receives the new
        /// module.
        /// </summary>
        ModuleSettingManager moduleManager;
        /// <summary>
        /// 更改目标(替换所有)
        /// </summary>
        public bool IsReplaceAllChecked
        {
            get
            {
                return GetProperty(() => IsReplaceAllChecked);
            }
            set
            {
                SetProperty(() => IsReplaceAllChecked, value);
            }
        }
        /// <summary>
        /// 模块是否被替换
        /// </summary>
        public bool IsModuleReplaced
        {
            get
            {
                return GetProperty(() => IsModuleReplaced);
            }
            set
            {
                SetProperty(() => IsModuleReplaced, value);
            }
        }
        /// <summary>
        /// OK按钮是否可用
        /// </summary>
        public bool IsEnableOKButton
        {
            get
            {
                return GetProperty(() => IsEnableOKButton);
            }
            set
            {
                SetProperty(() => IsEnableOKButton, value);
            }
        }

        /// <summary>
        /// A null item list from the main rack leaves the tree empty. The PropertyChanged listener
        /// is attached last and removed again in OnRequestClose.
        /// </summary>
        public ModuleListToolBoxViewModel(string key,ModuleSettingManager moduleManager,IModule selectModule,bool toBeReplaced) : base (key)
        {
            this.moduleManager = moduleManager;
            var lst = moduleManager.MainRack.GetToolboxItems();
            if(lst!=null)
            {
                AddNodes(lst);
            }
            this.PropertyChanged += ModuleListToolBoxViewModel_PropertyChanged;
        }

        /// <summary>
        /// Recomputes IsEnableOKButton whenever SelectedItem changes. A null selection disables it.
        /// A ProductListToolBoxItem enables it only when ProductClassCode and ProductCode are both
        /// non-empty. Any other item type leaves the previous value. Example: a product with a
        /// class code set but an empty product code gives false.
        /// </summary>
        private void ModuleListToolBoxViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItem")
            {
                if (this.SelectedItem == null)
                {
                    this.IsEnableOKButton = false;
                }
                else
                {      
                    var item = this.SelectedItem as ProductListToolBoxItem;
                    if(item!=null)
                    {
                        if (string.IsNullOrEmpty(item.ProductClassCode) || string.IsNullOrEmpty(item.ProductCode))
                        {
                            this.IsEnableOKButton = false;
                        }
                        else
                        {
                            this.IsEnableOKButton = true;
                        }

                    }
                }
                
            }
               
        }
        #endregion
        /// <summary>
        /// Raised only by OnRequestClose; ModuleListToolBoxView closes the window when it is
        /// raised.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;
        #region 按键控制

        private ICommand onOKCommand;
        public ICommand OKCommand
        {
            get
            {
                // Each command is created on its first read and reused after that, unless a setter
                // replaces it.
                return onOKCommand?? (onOKCommand = DelegateCommandFactory.Create<object>(OnOKBtnClick, true));
            }
            set
            {
                onOKCommand = value;
            }
        }
        private ICommand onCancelCommand;
        /// <summary>
        /// 取消按钮命令
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return onCancelCommand ?? (onCancelCommand = DelegateCommandFactory.Create<object>(OnCancelBtnClick, true));
            }
            set
            {
                onCancelCommand = value;
            }
        }
        private ICommand onEscapeKeyCommand;
        /// <summary>
        /// Esc键按下命令
        /// </summary>
        public ICommand OnEscapeKeyCommand
        {
            get
            {
                return onEscapeKeyCommand ?? (onEscapeKeyCommand = DelegateCommandFactory.Create<object>(OnEscapeKeyClick, true));
            }
            set
            {
                onEscapeKeyCommand = value;
            }
        }
        /// <summary>
        /// Unsubscribing first means later selection changes no longer update IsEnableOKButton.
        /// </summary>
        private void OnRequestClose()
        {
            this.PropertyChanged -= ModuleListToolBoxViewModel_PropertyChanged;
            this.RequestClose?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// OK closes the dialog whether or not anything was added; a module is added only when the
        /// selection is a ProductListToolBoxItem.
        /// </summary>
        private void OnOKBtnClick(object obj)
        {
            if (this.SelectedItem != null)
            {
                var sItem = this.SelectedItem as ProductListToolBoxItem;
                if(sItem!=null)
                {
                    AddorReplaceModule(sItem.ProductClassCode, sItem.ProductCode, sItem.LastestVersion);
                }
                
            }
            OnRequestClose();
        }
        private void OnCancelBtnClick(object obj)
        {
            OnRequestClose();
        }
        private void OnEscapeKeyClick(object obj)
        {
            OnRequestClose();
        }
        #endregion

        #region 添加或替换模块
        private void AddorReplaceModule(string productClassCode, string productCode, string version)
        {
            // When IsModuleReplaced is set, close is requested first, and creating and adding the
            // module still follow.
            if (this.IsModuleReplaced)
            {
                OnRequestClose();
            }
            try
            {
                // The module is created from its class code, product code and version. A null
                // result adds nothing. Any exception from creating or adding is caught and
                // discarded, so OnOKBtnClick still goes on to close the dialog.
                IModule addModule = HWCommonAPI.CreateModuleByDDF(productClassCode,productCode,version);
                if (addModule == null)
                {
                    return;
                }
                moduleManager.SelectRack.AddModule(addModule);
            }
            catch(Exception)
            {

            }
            
            

        }
        #endregion 
    }
}
