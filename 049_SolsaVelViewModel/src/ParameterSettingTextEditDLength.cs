using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Define.Enum;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// ParameterSetting Object type 2 : TextEdit Integer format
    /// </summary>
    public class ParameterSettingTextEditDLength : VM_ParameterSetting
    {
        #region Fields
        private readonly IParameterInfo _parameter;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// ParameterSetting Object 2: TextEdit
        /// </summary>
        /// <param name="ddfParameterValue"></param>
        public ParameterSettingTextEditDLength(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            _parameter = ddfParameterValue.Parameter;
            // The control is read-only; only the SetValue getter is overridden, so the UI has no
            // way to write a value.
            ControlType = ControlType.ReadOnlyTextEdit;
            FieldType = FieldType.TextEdit_101;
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
            // Always false, so no edit on this read-only field is ever accepted.
            return false;
        }

        #endregion Public Functions
    }
}
