/*
 * Shows a parameter value as a read-only button edit whose button opens an account identification
 * dialog. The dialog is given this parameter value and the one whose Param_N is one higher. That
 * partner is looked up in the function card's parameter list when a function card is present, and
 * otherwise in the hardware configuration's list. Without a module the button does nothing.
 */
namespace SolsaVel.ViewModel.DdfGeneralPageParameterSetting
{
    using SolsaVel.Common.CustomUI;
    using SolsaVel.Common.Interface.DeviceBase;
    using SolsaVel.Define.Enum;
    using SolsaVel.Network.DeviceBase;
    using System;
    using System.Linq;

    public class ParameterSettingTextEdit300 : VM_ParameterSetting
    {
        readonly ModuleBase _moduleBase;
        /// <summary>
        /// Passes a null module, which makes the button click return at once.
        /// </summary>
        public ParameterSettingTextEdit300(IDdfParameterValue ddfParameterValue) : this(null, ddfParameterValue)
        {

        }
        public ParameterSettingTextEdit300(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            ControlType = ControlType.PopUp;
            FieldType = FieldType.ParameterSetting_ButtonEdit_Validation;
        }

        #region Static Member

        public override string Name
        {
            get { return DdfParameterValue.Parameter.Name; }
        }

        #endregion Static Member

        #region Setting Value

        public override object SetValue
        {
            get
            {
                // There is no setter, so the value is only changed through the dialog opened by
                // the button.
                return DdfParameterValue.GetValue();
            }
        }



        #endregion Setting Value

        #region Dynamic Member


        public override object Default
        {
            get { return string.Empty; }
        }

        public override string Minimum
        {
            get { return @"-"; }
        }

        public override string Maximum
        {
            get { return @"-"; }
        }


        public override int ParamN
        {
            get { return DdfParameterValue.Parameter.Id; }
        }

        #endregion Dynamic Member

        #region Validate

        public override bool ValidateWithWarning(object value)
        {
            // Always returns false, so edits typed into the field are never accepted here.
            return false;
        }


        #endregion Validate
        internal override void ButtonEditSettingValue_Click(object sender, EventArgs e)
        {
            // The module is needed to reach the field bus hardware configuration, so without it no
            // dialog can be opened.
            if (_moduleBase == null)
            {
                return;
            }
            IDdfParameterValue ddfParameterValue = DdfParameterValue;


            // A present function card takes precedence, and its own parameter list is searched
            // instead of the hardware configuration's list.
            SolsaVel.Network.DeviceBase.AsFFTP01 asFFTP01 = _moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.AsFFTP01;

            System.Collections.Generic.IEnumerable<SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue> ddfParameterValueList;
            if (asFFTP01 != null)
            {
                ddfParameterValueList = asFFTP01.ParameterBehavior.DdfParameterValueList;
            }
            else
            {
                ddfParameterValueList = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;
            }
            // The partner is the entry whose Param_N is one above this one, for example 41 for 40.
            // If no entry matches, the form receives null.
            IDdfParameterValue selectedLocalComDdfParameterValue = ddfParameterValueList.FirstOrDefault(x => x.Param_N == ddfParameterValue.Param_N + 1);
            Form_AccountIdentificationPlus form_CANopen_ReceivePDOMapping = new Form_AccountIdentificationPlus(ddfParameterValue, selectedLocalComDdfParameterValue);
            // Shown modally, so the click handler returns only after the dialog closes.
            form_CANopen_ReceivePDOMapping.ShowDialog();
        }
    }
}
