/*
 * Base view model for a work-mode setup page: it exposes a name and description that raise change
 * notifications for bound controls, and keeps the service's work-mode config dictionary once Init
 * is called. Derived view models override ConfigBack to show a saved XML configuration and
 * ConfigConfirm to check the page; the base versions do nothing and accept.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Configuration.ModuleSetting.Base.Commond;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model.Models;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.MVVM;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base.ViewModels
{
    public class SetupViewModelBase : NotificationObject
    {
        private string workModeName;

        private string workModeDescription;

        /// <summary>
        /// Stays null until Init runs, so derived code must not read it before Init.
        /// </summary>
        private Dictionary<string, ConfigTransModel> workModeConfigTrans;

        public string WorkModeName
        {
            get { return workModeName; }
            // The string passed must match the property name exactly, or bound views will not
            // refresh.
            set { this.workModeName = value; RaisePropertyChanged("WorkModeName"); }
        }

        public string WorkModeDescription
        {
            get { return workModeDescription; }
            set { this.workModeDescription = value; RaisePropertyChanged("WorkModeDescription"); }
        }

        public virtual void Init(ModuleSettingServiceBase service)
        {
            workModeConfigTrans = service.WorkModeConfigTrans;
        }

        #region 配置回显

        /// <summary>
        /// 配置回显
        /// </summary>
        /// <param name="configValue">工作模式配置文件XML内容</param>
        public virtual void ConfigBack(string configValue)
        {

        }
        #endregion


        #region 配置确认
        /// <summary>
        /// 界面配置确认
        /// </summary>
        public virtual bool ConfigConfirm()
        {
            // The base page has nothing to check, so it always accepts; overrides can return false
            // to reject the page's input.
            return true;
        }
        #endregion
    }
}
