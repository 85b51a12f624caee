/*
 * Base for the controller behind one action tab. It holds the task item, a bindable list of
 * VM_Model rows, the tab's group and action texts and an Information status string. The
 * constructor subscribes to the task item's cancel flag. When that flag turns true, Information
 * becomes the action text followed by the localized cancel word. ImplementResult tells a caller
 * whether the task's outcome may be applied, and two static helpers check and warn about a
 * module's DDF version.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Language;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs
{
    public abstract class ViewControllerBase : PropertyObservable, IImplement
    {
        public TaskItem TaskItem { get; protected set; }

        protected readonly ActionDialogDelegates ActionDelegates;

        protected Guid _nodeId;
        protected bool _setDefaultParameter;
        /// <summary>
        /// Optional extra check that ImplementResult runs only after a true Result. Null means no
        /// extra check is made.
        /// </summary>
        protected Func<bool> _implementResult;
        private string _information;

        public string Information
        {
            get => _information;
            set
            {
                // An empty sub-item list, or one where no sub-item has a cancel flag object,
                // clears the text. Otherwise the new value is kept only if no flag is true. For
                // example, with flags false and true the value is ignored and the cancel message
                // stays. The change event is raised in every case.
                if (true == TaskItem.TaskSubItemList.All(x => null == x.IsTaskCanceled))
                {
                    _information = string.Empty;
                }
                else if (false == TaskItem.TaskSubItemList.Any(x => true == x.IsTaskCanceled.Value))
                {
                    _information = value;
                }

                OnPropertyChanged("Information");
            }
        }

        public string GroupText { get; protected set; }
        public string ActionText { get; protected set; }
        public object VM_ModelList { get; protected set; }

        public bool AllowSelect { get; protected set; }

        public abstract object GetViewModelList();

        public ViewControllerBase(Guid? nodeId, TaskItem taskItem, ActionDialogDelegates actionDialogDelegates)
        {
            TaskItem = taskItem;
            VM_ModelList = new BindingListEx<VM_Model>();
            // nodeId must not be null, because Nullable.Value throws InvalidOperationException
            // otherwise.
            _nodeId = nodeId.Value;
            AllowSelect = true;
            TaskItem.IsTaskCanceled.PropertyChanged += IsTaskCanceled_PropertyChanged;
            ActionDelegates = actionDialogDelegates;
        }

        /// <summary>
        /// Acts only when the flag becomes true. It writes the backing field directly so that the
        /// setter's sub-item checks cannot throw away the cancel message.
        /// </summary>
        private void IsTaskCanceled_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (false == TaskItem.IsTaskCanceled.Value)
            {
                return;
            }

            _information = ActionText + ": " + Common.Cancel;
            OnPropertyChanged("Information");
        }

        /// <summary>
        /// No Result counts as success and false counts as failure. True defers to _implementResult
        /// when one is set, and counts as success otherwise.
        /// </summary>
        public bool ImplementResult()
        {
            if (false == TaskItem.Result.HasValue)
            {
                return true;
            }

            if (false == TaskItem.Result.Value)
            {
                return false;
            }

            if (null == _implementResult)
            {
                return true;
            }
            else
            {
                return _implementResult.Invoke();
            }
        }

        /// <summary>
        /// Each string must contain a dotted triple of two-digit fields, matched anywhere in the
        /// string. Otherwise the result is false. The whole strings are then compared with
        /// string.Compare. For example, firmware "01.10.00" against current "01.09.05" compares
        /// positive, so the method returns true.
        /// </summary>
        protected static bool IsFirmwareVersionGreaterThanOrEqualsToCurrentDdfVersion(SolsaVel.Network.DeviceBase.ModuleBase moduleBase,
            string firmwareDdfVersion)
        {
            if (false == System.Text.RegularExpressions.Regex.IsMatch(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion,
                    @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}")
                || false == System.Text.RegularExpressions.Regex.IsMatch(firmwareDdfVersion,
                    @"[0-9]{2}\.[0-9]{2}\.[0-9]{2}"))
            {
                return false;
            }
            return true == string.Compare(firmwareDdfVersion, moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion) >= 0;
        }

        /// <summary>
        /// Formats the localized message with the firmware version and logs it as a warning,
        /// prefixed with the product name. It also stores the message in the product info's
        /// Comment, replacing whatever was there.
        /// </summary>
        protected static void SetModuleDdfVersionWarningText(SolsaVel.Network.DeviceBase.ModuleBase moduleBase, string firmwareDdfVersion)
        {
            string message = string.Format(SolsaVel.Language.Message.LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion, firmwareDdfVersion);
            Log.Write(SolsaVel.Define.Enum.Level.Warning, moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + ": " + message);
            moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment =
                message;
        }
    }
}
