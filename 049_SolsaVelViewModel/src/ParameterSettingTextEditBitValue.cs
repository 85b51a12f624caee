using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// ParameterSetting Object type 2 : TextEdit BitValue
    /// </summary>
    public class ParameterSettingTextEditBitValue : VM_ParameterSetting
    {
        #region Fields
        private readonly IParameterInfo _parameter;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// ParameterSetting Object 2: TextEdit
        /// </summary>
        /// <param name="ddfParameterValue"></param>
        public ParameterSettingTextEditBitValue(IDdfParameterValue ddfParameterValue)
            : base(ddfParameterValue)
        {
            //Get parameter object from IDdfParameter Value interface.
            _parameter = ddfParameterValue.Parameter;
            // Shown read-only; the value is displayed as an option name rather than edited.
            ControlType = ControlType.ReadOnlyTextEdit;
            FieldType = FieldType.TextEdit_111;
            // DisplayValues follows ComboParList order, so a list position found in ComboParList
            // indexes the same name here.
            DisplayValues = _parameter.ComboParList.Select(x => x.Name).ToList();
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
        /// Set the index with the text in the Combobox.
        /// </summary>
        public override object SetValue
        {
            get
            {
                try
                {
                    // The stored value is first matched against option names; when none matches it
                    // is read as a hex code matched against option indexes, and failing that as a
                    // hex position, e.g. "2" picks the third name.
                    IComboPar comboPar = _parameter.ComboParList.FirstOrDefault(x => x.Name == DdfParameterValue.Value)
                        ?? _parameter.ComboParList.FirstOrDefault(x => x.Index == DdfParameterValue.Value.ConvertHexStringToInt32().ToString());
                    return comboPar == null
                        ? DisplayValues[DdfParameterValue.Value.ConvertHexStringToInt32()]
                        : DisplayValues[_parameter.ComboParList.IndexOf(comboPar)];
                }
                catch (Exception ex)
                {
                    // On any lookup failure, such as a hex value beyond the list, the stored value
                    // is reset to the parameter default before the default name is returned, so
                    // the error is logged once rather than on every read.
                    DdfParameterValue.SetValue(_parameter.Default);
                    Log.Write(Level.Error, "An unexpected error occurred for Param:" + ParamN + " " + ex.Message);
                    return Default;
                }
            }
        }

        /// <summary>
        /// Get the default index of this object.
        /// </summary>
        public override object Default
        {
            get
            {
                // Options are matched by Index against the default converted from hex to decimal
                // text, e.g. default "A" matches Index "10"; without a match the number is used
                // directly as a list position.
                IComboPar comboPar = _parameter.ComboParList.FirstOrDefault(x => x.Index == _parameter.Default.ConvertHexStringToInt32().ToString());
                return comboPar == null ? DisplayValues[_parameter.Default.ConvertHexStringToInt32()] : DisplayValues[_parameter.ComboParList.IndexOf(comboPar)];
            }
        }

        /// <summary>
        /// Get the Minimum index of this object.
        /// </summary>
        public override string Minimum
        {
            // Option values have no numeric range, so a dash is shown instead.
            get { return "-"; }
        }

        /// <summary>
        /// Get the Maximum index of this object.
        /// </summary>
        public override string Maximum
        {
            get { return "-"; }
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
            // Always false, so the read-only option field never accepts an edit.
            return false;
        }

        #endregion Public Functions
    }
}
