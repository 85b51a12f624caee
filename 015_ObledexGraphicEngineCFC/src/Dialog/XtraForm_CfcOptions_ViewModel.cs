namespace Obledex.GraphicEngine.CFC.Dialog
{
    using PelreLin.Component.Common.UI.ViewModel;
    using PelreLin.Component.Common.Utils;
    using SolsaVel.Common.Utility;
    using SolsaVel.Programming.CFC.EditorParameter;
    using SolsaVel.Programming.MultiLanguage;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// View model for the execution-order options dialog; it owns the combo and check-box view
    /// models and disposes them with itself.
    /// </summary>
    public class XtraForm_CfcOptions_ViewModel : PropertyObservable, IDisposable
    {
        /// <summary>
        /// The controller
        /// </summary>
        private Controller Controller;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="XtraForm_CfcOptions_ViewModel" /> class.
        /// </summary>
        /// <param name="controller">The controller</param>
        public XtraForm_CfcOptions_ViewModel(Controller controller)
        {
            this.Controller = controller;
            // The combo is seeded with the controller's current mode, so IsShowInformationMessage
            // starts out false until the user picks another mode.
            this.VmComboPar_ExecutionOrder = new VM_GraphicComboPar_ExecutionOrder(Controller.EditOrderMode);
            // Re-raises the dependent properties whenever the combo changes; Dispose unhooks this
            // handler.
            VmComboPar_ExecutionOrder.PropertyChanged += VmComboPar_ExecutionOrderChanged;
            this.VmCheckBox_DisplayOutVarOrder = new VM_GraphicCheckBoxEx();
            // The check box only takes the controller's value here; nothing in this class writes
            // it back.
            VmCheckBox_DisplayOutVarOrder.Checked = Controller.IsDisplayOutVariableExecutionOrderId;
        }

        /// <summary>
        /// Gets a value indicating whether [enable edit out variable display].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable edit out variable display]; otherwise, <c>false</c>.
        /// </value>
        public bool EnabledEditOutVarDisplay
        {
            get
            {
                // Combo items carry the enum's integer value as a string in Index, so the
                // comparison is between strings, not enum values.
                if (VmComboPar_ExecutionOrder.CurrentValue.Index.Equals(((int)OrderMode.UserDefine).ToString()))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the execution order hint.
        /// </summary>
        /// <value>
        /// The execution order hint.
        /// </value>
        public string ExecutionOrderHint
        {
            get
            {
                string result = String.Empty;
                // Index strings hold the enum's integer value, so they parse back to an OrderMode.
                OrderMode orderMode = EnumHelper<OrderMode>.Parse(VmComboPar_ExecutionOrder.CurrentValue.Index);
                // Any mode other than UserDefine or Auto yields an empty hint.
                if (orderMode.Equals(OrderMode.UserDefine))
                {
                    result = ResourceProgramminigEditor.OrderMode_UserDefine_Hint;
                }
                else if (orderMode.Equals(OrderMode.AutoDataFlow))
                {
                    result = ResourceProgramminigEditor.OrderMode_Auto_Hint;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the vm combo par automatic execution order.
        /// </summary>
        /// <value>
        /// The vm combo par automatic execution order.
        /// </value>
        internal VM_GraphicComboPar_ExecutionOrder VmComboPar_ExecutionOrder { get; private set; }

        /// <summary>
        /// Gets or sets the vm check box display output variable sequence number.
        /// </summary>
        /// <value>
        /// The vm check box display output variable sequence number.
        /// </value>
        internal VM_GraphicCheckBoxEx VmCheckBox_DisplayOutVarOrder { get; private set; }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Unhooking comes first because the combo is disposed on the next line.
            VmComboPar_ExecutionOrder.PropertyChanged -= VmComboPar_ExecutionOrderChanged;
            VmComboPar_ExecutionOrder?.Dispose();
            VmCheckBox_DisplayOutVarOrder?.Dispose();
        }

        /// <summary>
        /// Determines whether [is show information message] [the specified is edit mode change].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is show information message] [the specified is edit mode change]; otherwise, <c>false</c>.
        /// </returns>
        internal Boolean IsShowInformationMessage()
        {
            // True when the mode picked in the combo differs from the controller's current mode.
            return !(Controller.EditOrderMode.Equals(EnumHelper<OrderMode>.Parse(VmComboPar_ExecutionOrder.CurrentValue.Index)));
        }

        /// <summary>
        /// Comboes the par automatic execution order changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void VmComboPar_ExecutionOrderChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both properties depend only on the combo's selection, so any combo change raises
            // both.
            OnPropertyChanged(nameof(EnabledEditOutVarDisplay));
            OnPropertyChanged(nameof(ExecutionOrderHint));
        }

        /// <summary>
        /// Class VM_GraphicComboPar_ExecutionOrder.
        /// Implements the <see cref="PelreLin.Component.Common.UI.ViewModel.VM_GraphicComboParEx" />
        /// </summary>
        /// <seealso cref="PelreLin.Component.Common.UI.ViewModel.VM_GraphicComboParEx" />
        internal class VM_GraphicComboPar_ExecutionOrder : VM_GraphicComboParEx
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="VM_GraphicComboPar_ExecutionOrder"/> class.
            /// </summary>
            internal VM_GraphicComboPar_ExecutionOrder(OrderMode orderMode)
            {
                // Id is a running position starting at 0, while Index holds the enum value; do not
                // confuse the two when looking items up.
                var execList = GetExecutionOrderModes();
                UInt16 idIndex = 0;
                foreach (Tuple<int, string> item in execList)
                {
                    var comboItem = new VM_GraphicComboParItem() { Id = idIndex++, Index = item.Item1.ToString(), Name = item.Item2 };
                    base.ComboParList.Add(comboItem);
                }

                //目前設定
                var curValue = ((int)orderMode).ToString();
                // If the mode is not in the list, CurrentValue stays null.
                CurrentValue = ComboParList?.FirstOrDefault(x => x.Index.Equals(curValue));
            }

            /// <summary>
            /// Gets the execution order modes.
            /// </summary>
            /// <returns>IEnumerable&lt;Tuple&lt;System.Int32, System.String&gt;&gt;.</returns>
            private IEnumerable<Tuple<int, string>> GetExecutionOrderModes()
            {
                // List order is the order shown in the combo and fixes each item's Id: Auto is 0,
                // UserDefine is 1.
                List<Tuple<int, string>> result = new List<Tuple<int, string>>()
                {
                    Tuple.Create((int)OrderMode.AutoDataFlow,EnumHelper<OrderMode>.GetDisplayValueWithCulture(OrderMode.AutoDataFlow)),
                    Tuple.Create((int)OrderMode.UserDefine,EnumHelper<OrderMode>.GetDisplayValueWithCulture(OrderMode.UserDefine))
                };
                return result;
            }
        }
    }
}
