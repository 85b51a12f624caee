using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Define.Enum;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// ParameterSetting Object type 2 : TextEdit Single Integer format
    /// </summary>
    public class ParameterSettingTextEdit108 : VM_ParameterSetting
    {
        #region Fields
        private readonly Common.Interface.DescriptionFile.IParameterInfo _parameter;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// ParameterSetting Object 2: TextEdit
        /// </summary>
        /// <param name="ddfParameterValue"></param>
        public ParameterSettingTextEdit108(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            // The parameter info is cached once here, so Name and ParamN always read the parameter
            // this instance was built with.
            _parameter = ddfParameterValue.Parameter;
            // The control is read-only, so this class overrides only the SetValue getter and the
            // UI has no setter path to write through.
            ControlType = ControlType.ReadOnlyTextEdit;
            FieldType = FieldType.TextEdit_108;
        }
        #endregion Constructor

        #region Public Properties
        /// <summary>
        /// Meaningful name of this parameter
        /// </summary>
        public override string Name
        {
            get { return _parameter.Name; }
        }

        /// <summary>
        /// Get the value of this parameter.
        /// </summary>
        public override object SetValue
        {
            get
            {
                // Returns the stored value as held by DdfParameterValue, with no conversion for
                // display.
                return DdfParameterValue.GetValue();
            }
        }

        /// <summary>
        /// Get the default index of this object.
        /// </summary>
        public override object Default
        {
            get { return DdfParameterValue.Default; }
        }

        /// <summary>
        /// Get the Minimum index of this object.
        /// </summary>
        public override string Minimum
        {
            get { return DdfParameterValue.Min; }
        }

        /// <summary>
        /// Get the Maximum index of this object.
        /// </summary>
        public override string Maximum
        {
            get { return DdfParameterValue.Max; }
        }

        /// <summary>
        /// Get the identity number of this parameter in Device.
        /// </summary>
        public override int ParamN
        {
            get { return _parameter.Id; }
        }

        #endregion Public Properties

        #region Public Functions
        /// <summary>
        /// Since some params need to do the interlock process and check other params,
        /// validate by itself is not sufficient, so this function can be override to do the extra validation
        /// if you override this function, don't forget to invoke DdfParameterValue.ValidateValue(value) with parameter value in bit format
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool ValidateWithWarning(object value)
        {
            // Always false: a read-only field never accepts an edited value, so any edit attempt
            // is rejected.
            return false;
        }

        #endregion Public Functions
    }
}
