/*
 * Lists the display strings of a ParamInfo's value table for selection. Confirming maps the chosen
 * string back to its UInt16 key and raises Confirmed. Cancelling raises Cancel. Escape and Return
 * call these two actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Common;
using PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// 参数表ViewModel
    /// </summary>
    public class ParameterListViewModel : ViewModelBase
    {
        private ParamInfo paramInfoAddr;
        /// <summary>
        /// ParaDataList属性 变量
        /// </summary>
        public ObservableCollection<string> ParaDataList
        {
            get { return GetProperty(() => ParaDataList); }
            set { SetProperty(() => ParaDataList, value); }
        }

        public string SelectParameter
        {
            get { return GetProperty(() => SelectParameter); }
            set { SetProperty(() => SelectParameter, value); }
        }

        public event EventHandler Confirmed;

        public event EventHandler Cancel;

        public ParameterListViewModel(ParamInfo paramInfoAddr)
        {
            this.paramInfoAddr = paramInfoAddr;
            ParaDataList = new ObservableCollection<string>();
            // Only the strings are kept, in ValueArray's enumeration order. The key for a string
            // is looked up again on confirm.
            foreach (KeyValuePair<UInt16, string> item in paramInfoAddr.ValueArray)
            {
                ParaDataList.Add(item.Value);
            }
        }

        private ICommand confirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                // The command is created on first use and the same instance is returned
                // afterwards.
                return this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, true));
            }
        }

        internal void OnConfirm()
        {
            // With nothing selected, the last listed string is used. An empty list gives null.
            string strValue = SelectParameter ?? (ParaDataList.LastOrDefault());
            // A string that appears more than once maps to the first matching key. A string with
            // no match yields the default pair, whose key is 0. For example, with {1:"A", 2:"B"}
            // and nothing selected, "B" is chosen and the key is 2.
            UInt16 iv = paramInfoAddr.ValueArray.FirstOrDefault(x => x.Value == strValue).Key;
            object[] param = new object[2];
            param[0] = iv;
            param[1] = strValue;
            // The result travels as the sender: an object array holding the UInt16 key first and
            // the string second. Listeners must cast sender to read it.
            this.Confirmed?.Invoke(param, new EventArgs());
        }

        internal void OnCancel()
        {
            // Cancel carries no payload, and its sender is null.
            this.Cancel?.Invoke(null, new EventArgs()); 
        }

        /// <summary>
        /// Only Escape and Return act. All other keys are ignored.
        /// </summary>
        public void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == System.Windows.Input.Key.Return)
            {
                this.OnConfirm();
            }
        }
    }
}
