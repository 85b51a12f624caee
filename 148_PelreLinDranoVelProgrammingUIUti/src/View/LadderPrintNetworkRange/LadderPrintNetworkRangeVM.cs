/*
 * View model for choosing which ladder networks to print. RangeType, StartIndex and EndIndex are
 * stored only in the injected manager and are read and written straight through to it. The execute
 * command is enabled by the manager's ValidateNetworkRange. The execute and cancel commands run
 * caller-supplied actions, so the owner of the view sets ExecutionAction and CancelAction to close
 * or act on the dialog.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel.Inetrface;
using PelreLin.DranoVel.Programming.GraphicLangModel.Modules.LadderPrintNetworkRange;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.UI.Utility.View.LadderPrintNetworkRange
{
    public class LadderPrintNetworkRangeVM : UIViewModelBase, IDataErrorInfo
    {
        #region Fields
        private string _error;
        private ICommand _executionCommand;
        private ICommand _cancelCommand;

        private readonly ILadderPrintNetworkRangeManager _manager;
        #endregion
        /// <summary>
        /// 執行 Action
        /// </summary>
        public Action ExecutionAction;
        /// <summary>
        /// 取消 Action
        /// </summary>
        public Action CancelAction;
        #region Constructor
        /// <summary>
        /// The manager is required; every property and validity check dereferences it.
        /// </summary>
        public LadderPrintNetworkRangeVM(ILadderPrintNetworkRangeManager manager)
        {
            _manager = manager;
        }
        #endregion
        #region Properties
        /// <summary>
        /// 執行條件
        /// </summary>
        public ICommand ExecutionCommand
        {
            get
            {
                // The command is created on first read and then reused, with CanExecute as its
                // enable test.
                if (_executionCommand == null)
                {
                    _executionCommand = DelegateCommandFactory.Create(OnExecution, CanExecute);
                }

                return _executionCommand;
            }
        }
        /// <summary>
        /// 取消條件
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand==null)
                {
                    // Cancel has no enable test, so it stays available even when the range is
                    // invalid.
                    _cancelCommand = DelegateCommandFactory.Create(OnCancel);
                }
                return _cancelCommand;
            }
        }
        /// <summary>
        /// RangeType
        /// </summary>
        public LadderPrintNetworkRangeType RangeType
        {
            get
            {
                return _manager.RangeType;
            }
            set
            {
                // The value is forwarded without this class raising a change notification;
                // anything that must refresh has to be notified by the manager or the binding.
                _manager.RangeType = value;
            }
        }
        /// <summary>
        /// 起始的列印Network
        /// </summary>
        public string StartIndex
        {
            get
            {
                return _manager.StartIndex;
            }
            set
            {
                _manager.StartIndex=value;
            }
        }
        /// <summary>
        /// 結束的列印Network
        /// </summary>
        public string EndIndex
        {
            get
            {
                return _manager.EndIndex;
            }
            set
            {
                _manager.EndIndex=value;
            }
        }
        /// <summary>
        /// 是否可以執行
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Not cached: each read calls the manager's ValidateNetworkRange again, so the
                // result follows the latest StartIndex, EndIndex and RangeType.
                return CheckNetworkRange();
            }
        }
        /// <summary>
        /// 錯誤訊息
        /// </summary>
        public string Error
        {
            get
            {
                // Null until the indexer is first read; after that it is the empty string.
                return _error;
            }
        }
        public string this[string columnName]
        {
            get
            {
                // Every column is reported valid here; range checking happens only through
                // IsValid, which enables ExecutionCommand.
                _error = string.Empty;
                return _error;
            }
        }
        #endregion
        #region Methods
        private bool CanExecute()
        {
            return IsValid;
        }
        private bool CheckNetworkRange()
        {
            if (_manager.ValidateNetworkRange())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private void OnExecution()
        {
            // When no action is assigned, executing the command does nothing.
            ExecutionAction?.Invoke();
        }
        private void OnCancel()
        {
            // When no action is assigned, cancelling does nothing.
            CancelAction?.Invoke();
        }
        #endregion
    }
}
