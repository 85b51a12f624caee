/*
 * Wraps another VM_ParameterSetting so that a text parameter can only take values usable as file
 * names. The wrapper is built on the wrapped object's DdfParameterValue, copies its control type,
 * field type and edit mask, and forwards nearly every property and method to it. Only SetValue and
 * ValidateWithWarning add work. Both reject an empty string when AllowEmptyInput is false, and
 * both reject text that contains one of nine reserved path characters, showing a warning box
 * before anything is passed on. Dispose releases both the wrapper's base and the wrapped object,
 * so the wrapper owns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Language;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingTextEditFilename : VM_ParameterSetting
    {
        /// <summary>
        /// The wrapped setting. Every overridden member below reads from it or writes to it, so the
        /// wrapper holds no parameter value of its own.
        /// </summary>
        private readonly VM_ParameterSetting _vM_ParameterSetting;
        /// <summary>
        /// Each entry is matched as a substring, so one occurrence anywhere rejects the value. The
        /// same list, joined with spaces, is shown in the warning text.
        /// </summary>
        private readonly List<string> _invalidCharacterList = new List<string> { "*", "|", "?", "\"", ":", "<", ">", @"\", "/" };

        /// <summary>
        /// allowEmptyInput defaults to true, so an empty name is accepted unless the caller passes
        /// false.
        /// </summary>
        public ParameterSettingTextEditFilename(VM_ParameterSetting vM_ParameterSetting, bool allowEmptyInput = true) : base(vM_ParameterSetting.DdfParameterValue)
        {
            this._vM_ParameterSetting = vM_ParameterSetting;
            this.AllowEmptyInput = allowEmptyInput;
            ControlType = this._vM_ParameterSetting.ControlType;
            FieldType = this._vM_ParameterSetting.FieldType;
            EditMask = this._vM_ParameterSetting.EditMask;
        }

        public bool AllowEmptyInput { get; }

        public override string Name => this._vM_ParameterSetting.Name;

        public override IParameterDeviceMappingInformation MappingAddress => this._vM_ParameterSetting.MappingAddress;
        
        public override object SetValue
        {
            get => this._vM_ParameterSetting.SetValue;
            set
            {
                // The checks run in a fixed order: the empty check first, then the character
                // check. A rejected value shows one warning and returns, leaving the wrapped
                // SetValue untouched. For example, "run:1" fails on ":", while "run_1" reaches the
                // wrapped setter, which may apply checks of its own.
                string stringValue = value.ToString();

                if (this.AllowEmptyInput == false && stringValue.Length == 0)
                {
                    MyRestrictMessageBox.ShowDialog(string.Format(Message.ParameterCannotEmpty, this.Name), Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }
                if (this._invalidCharacterList.Any(x => stringValue.Contains(x)))
                {
                    MyRestrictMessageBox.ShowDialog(string.Format(Message.ParameterInvalidChar, string.Join(" ", this._invalidCharacterList)), Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    return;
                }

                this._vM_ParameterSetting.SetValue = value;
            }
        }

        public override object PresentValue
        {
            get => this._vM_ParameterSetting.PresentValue;
            set => this._vM_ParameterSetting.PresentValue = value;

        }

        public override string Unit => this._vM_ParameterSetting.Unit;

        public override object Default => this._vM_ParameterSetting.Default;

        public override string Minimum => this._vM_ParameterSetting.Minimum;

        public override string Maximum => this._vM_ParameterSetting.Maximum;


        public override string UserComment
        {
            get => this._vM_ParameterSetting.UserComment;
            set => this._vM_ParameterSetting.UserComment = value;
        }

        public override string LabelName => this._vM_ParameterSetting.LabelName;

        public override bool Visible => this._vM_ParameterSetting.Visible;

        public override bool IsEnabled => this._vM_ParameterSetting.IsEnabled;

        public override int ParamN => this._vM_ParameterSetting.ParamN;

        public override List<string> DisplayValues => this._vM_ParameterSetting.DisplayValues;

        public override bool CanSetParameterMapping => this._vM_ParameterSetting.CanSetParameterMapping;

        public override string Type => this._vM_ParameterSetting.Type;

        /// <summary>
        /// Disposes the base part first and then the wrapped setting, which this object treats as
        /// its own from construction on.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this._vM_ParameterSetting.Dispose();
        }

        /// <summary>
        /// Runs the same two checks as the SetValue setter but returns false instead of only
        /// leaving. A value that passes both is still judged by the wrapped setting's
        /// ValidateWithWarning, so both sets of rules must hold for the result to be true.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            string stringValue = value.ToString();

            if (this.AllowEmptyInput == false && stringValue.Length == 0)
            {
                MyRestrictMessageBox.ShowDialog(string.Format(Message.ParameterCannotEmpty, this.Name), Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return false;
            }
            if (this._invalidCharacterList.Any(x => stringValue.Contains(x)))
            {
                MyRestrictMessageBox.ShowDialog(string.Format(Message.ParameterInvalidChar, string.Join(" ", this._invalidCharacterList)), Language.Common.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return false;
            }

            return this._vM_ParameterSetting.ValidateWithWarning(value);
        }

        /// <summary>
        /// Cell colour and editability come entirely from the wrapped setting, so the grid shows
        /// this row exactly as it would show the unwrapped one.
        /// </summary>
        public override (Define.ViewModel.CellForeColor, Define.ViewModel.CellBackColor) GetCellColor(string columnFieldName, bool moduleIsAbleToSetParamMapping)
        {
            return this._vM_ParameterSetting.GetCellColor(columnFieldName, moduleIsAbleToSetParamMapping);
        }

        public override bool IsCellEditable(string columnFieldName, bool moduleIsAbleToSetParamMapping)
        {
            return this._vM_ParameterSetting.IsCellEditable(columnFieldName, moduleIsAbleToSetParamMapping);
        }
    }

}
