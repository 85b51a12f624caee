/*
 * Lets the user edit a working copy of a caller-owned parameter list and either commit or discard
 * the changes. The caller's collection is kept in `_paraDataList` as the committed state.
 * `BeginEdit` fills `ParaDataList` with deep clones of its rows, `EndEdit` writes the edited rows
 * back, and `CancelEdit` simply re-clones. A popup closing in Normal mode commits the edits and
 * one closing in Cancel mode discards them. Clicking a row whose configuration name is editable
 * opens a modal parameter-list window, and a choice made there is written into that row.
 */
using ConnectionEds = PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.ConnectionEds;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Configuration.DataExchangeTable.EIP;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Core;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public class ParameterTableViewModel : ViewModelBase, IEditableObject
    {
        private string _slaveEdsName;
        private ObservableCollection<Parameter> _paraDataList;
        /// <summary>
        /// Holds the current deep clones; `ParaDataList` contains these same instances, so grid
        /// edits change these clones and never the caller's rows until `EndEdit`.
        /// </summary>
        ObservableCollection<Parameter> _backup;
        ICommand mouseDownCommand;
        ICommand popupClosingCommand;
        public ICommand MouseDownCommand
        {
            get
            {
                return mouseDownCommand ?? (mouseDownCommand = DelegateCommandFactory.Create<object>(OnMouseDown));
            }
        }
        public ICommand PopupClosingCommand
        {
            get
            {
                return popupClosingCommand ?? (popupClosingCommand = DelegateCommandFactory.Create<ClosePopupEventArgs>(OnPopupClosing));
            }
        }

        public IErrorListManager ErrorListManager
        {
            get { return UIFrameworkManager.ErrorListManager; }
        }

        public ObservableCollection<Parameter> ParaDataList
        {
            get { return GetProperty(() =>ParaDataList); }
            set { SetProperty(() => ParaDataList, value); }
        }
        public Configure SelectParameter
        {
            get { return GetProperty(() => SelectParameter); }
            set { SetProperty(() => SelectParameter, value); }
        }
        public object SelectRow
        {
            get
            {
                return GetProperty(() => SelectRow);
            }
            set { SetProperty(() => SelectRow, value); }
        }
        public bool IsDisplayCfgValue
        {
            get { return GetProperty(() => IsDisplayCfgValue); }
            set { SetProperty(() => IsDisplayCfgValue, value); }
        }
        public bool IsDisplayedOKCanel
        {
            get { return GetProperty(() => IsDisplayedOKCanel); }
            set { SetProperty(() => IsDisplayedOKCanel, value); }
        }
        public bool IsDisplayedDownloadParas
        {
            get { return GetProperty(() => IsDisplayedDownloadParas); }
            set { SetProperty(() => IsDisplayedDownloadParas, value); }
        }
        /// <summary>
        /// The caller's collection is stored by reference, not copied. `ParaDataList` must be
        /// created before `BeginEdit` runs, because `BeginEdit` clears and refills it.
        /// `isEnableDownloadParas` is not stored.
        /// </summary>
        public ParameterTableViewModel(ObservableCollection<Parameter> paraDataList, string slaveEdsName, bool isDisplayCfgValue, bool isDisplayedOKCanel, bool isDisplayedDownloadParas, bool isEnableDownloadParas)
        {
            _paraDataList = paraDataList;
            ParaDataList = new ObservableCollection<Parameter>();
            _slaveEdsName = slaveEdsName;
            IsDisplayedOKCanel = isDisplayedOKCanel;
            IsDisplayCfgValue = isDisplayCfgValue;
            IsDisplayedDownloadParas = isDisplayedDownloadParas;
            BeginEdit();
        }
        public event EventHandler Confirmed;
        public event EventHandler Cancel;
        public event EventHandler ParaListPopupOpened;
        public event EventHandler ParaListPopupClosed;
        /// <summary>
        /// Rebuilds the working copy from the committed list, keeping row order. With an empty
        /// list, `ParaDataList` ends up empty and `SelectParameter` becomes null.
        /// </summary>
        public void BeginEdit()
        {
           
            // Only the old backup collection is emptied here; it is then replaced by a fresh set
            // of clones.
            if (_backup != null)
            { 
                _backup.Clear();
                _backup = null;
            }
            _backup = DeepClone(_paraDataList);
            ParaDataList.Clear();
            foreach (var item in _backup)
            {
                ParaDataList.Add(item);
            }
            SelectParameter = ParaDataList.FirstOrDefault();
        }
        public void CancelEdit()
        {
            BeginEdit();
        }
        /// <summary>
        /// The caller's collection object is kept, so anything bound to it stays attached, and only
        /// its contents are swapped for the edited rows. The following `BeginEdit` re-clones those
        /// rows, so later edits do not reach the committed rows.
        /// </summary>
        public void EndEdit()
        {
            _paraDataList.Clear();
            foreach (var item in ParaDataList)
            {
                _paraDataList.Add(item);
            }
            BeginEdit();
            SelectParameter = ParaDataList.FirstOrDefault();
        }

        private void OnConfirm()
        {
            EndEdit();
        }

        private void OnCancel()
        {
            CancelEdit();
        }

        //Invoke when a row of the parameter table is clicked.
        private void OnMouseDown(object obj)
        {
            // `SelectRow` is an object, so if the selected row is not a `Parameter`, or it is
            // null, no popup opens.
            var curSelectRow = (this.SelectRow) as Parameter;
            if (curSelectRow != null && curSelectRow.CanEditCfgName)
            {
                // Raise ParaListPopupOpened event for the caller
                if (this.ParaListPopupOpened != null)
                {
                    this.ParaListPopupOpened(this, null);
                }
                // The popup is built around the clicked row's address parameter, so the list opens
                // in the context of that address.
                ParameterListView paramListView = ParameterListView.Create(curSelectRow.ParamInfoAddr);
                PopupWindowView parameterListPopupWindow = new PopupWindowView();
                parameterListPopupWindow.Title = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_UI_ADDRESS_PARAMETER_LIST");
                parameterListPopupWindow.CustomContent = paramListView;
                parameterListPopupWindow.SizeToContent = SizeToContent.WidthAndHeight;
                parameterListPopupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                parameterListPopupWindow.Topmost = true;
                parameterListPopupWindow.ResizeMode = ResizeMode.NoResize;

                //Bind Confirmed event in ViewModel, and let window confirm the selected value of source value text box.
                paramListView.ViewModel.Confirmed += (s, e) =>
                {
                    // The sender is expected to be an array holding the selected address at index
                    // 0 and its name at index 1. Casting index 0 to `UInt16` unboxes it, which
                    // throws unless the boxed value really is a `UInt16`.
                    object[] value = s as object[];
                    //EIP's Symbol is UINT16
                    int cfgDefaultVal = new ConnectionEds().GetAdapterDefaultValue(_slaveEdsName, (UInt16)value[0]);
                    // Both the address parameter and the row's configuration name receive the same
                    // chosen name. The row's value is reset to the adapter default, for example
                    // "0" if the lookup returns 0.
                    curSelectRow.ParamInfoAddr.Name = (value[1] as string);
                    curSelectRow.ParamInfoAddr.CurrValue = Convert.ToInt32(value[0]);
                    curSelectRow.CfgName = (value[1] as string);
                    curSelectRow.CfgValue = cfgDefaultVal.ToString();
                    // Closing here also triggers the `Closed` handler below, so
                    // `ParaListPopupClosed` is raised after a confirm as well.
                    parameterListPopupWindow.Close();
                };

                paramListView.ViewModel.Cancel += (s, e) =>
                {
                    parameterListPopupWindow.Close(); 
                };

                //Bind window closed event to raise ParaListPopupClosed event.
                parameterListPopupWindow.Closed += (s, e) =>
                {
                    if (this.ParaListPopupClosed != null)
                    {
                        this.ParaListPopupClosed(this, null);
                    }
                };

                //Bind window key down event for keyboard control
                parameterListPopupWindow.KeyDown += (s, args) =>
                {
                    // Key presses on the window are passed to the list's view model, so the
                    // keyboard works without the list having focus.
                    paramListView.ViewModel.OnKeyDown(args);
                };
                parameterListPopupWindow.ShowIcon = false;
                // `ShowDialog` blocks until the window closes, so the row changes are already
                // applied when this method returns.
                parameterListPopupWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Any close mode other than Normal or Cancel leaves the working copy untouched, so pending
        /// edits remain in `ParaDataList`.
        /// </summary>
        private void OnPopupClosing(ClosePopupEventArgs args)
        {
            switch (args.CloseMode)
            {
                case PopupCloseMode.Normal: OnConfirm(); break;
                case PopupCloseMode.Cancel: OnCancel(); break;
                default: break;
            }
        }

        //Clone the parameter list in the ParameterTable control.
        public ObservableCollection<Parameter> DeepClone(ObservableCollection<Parameter> source)
        {
            // Each row is copied through its own `DeepClone`, giving a new collection whose rows
            // are separate objects from the source rows.
            ObservableCollection<Parameter> paraDataList = new ObservableCollection<Parameter>();
            foreach (var item in source)
            {
                var curRow = item.DeepClone();
                paraDataList.Add(curRow);
            }
            return paraDataList;
        }

        /// <summary>
        /// The `ref` argument is replaced with the committed collection, so edits that were never
        /// confirmed are not included in the result.
        /// </summary>
        public void GetParameterSettingResult(ref ObservableCollection<Parameter> paraDataList)
        {
            paraDataList = _paraDataList;
        }
    }
}
