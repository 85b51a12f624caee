/*
 * Adapts one device-description parameter to a check box in the parameter settings grid. Reads
 * treat any stored integer above zero as checked, and writes store "0x0001" or "0x0000". When a
 * module is supplied, its field bus hardware configuration is matched by type. On an AhCpu560,
 * turning on the redundancy parameter needs the user's OK and also sets set-N entry 6 of parameter
 * 3 to "1". On an AhCpu521Dnp, a data-point parameter must pass a section overlap check, and
 * turning on the remote-run parameter needs confirmation. Validate repeats only the overlap check
 * and shows no dialog, while ValidateWithWarning repeats the dialogs and validates instead of
 * writing.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SolsaVel.ViewModel
{
    public class ParameterSettingCheckBoxPar : VM_ParameterSetting
    {
        /// <summary>
        /// Parameter definition read from the value at construction; it supplies the name, label,
        /// id and type shown in the grid.
        /// </summary>
        private readonly IParameterInfo _parameter;
        /// <summary>
        /// Null when built through the one-argument constructor, in which case SetValue, Validate
        /// and ValidateWithWarning skip every hardware-specific check and dialog.
        /// </summary>
        private readonly ModuleBase _moduleBase;

        /// <summary>
        /// Builds the check box without a module, so no hardware-specific confirmation or overlap
        /// check ever runs for it.
        /// </summary>
        public ParameterSettingCheckBoxPar(IDdfParameterValue ddfParameterValue):this(null, ddfParameterValue)
        {
        }

        public ParameterSettingCheckBoxPar(ModuleBase moduleBase, IDdfParameterValue ddfParameterValue) : base(ddfParameterValue)
        {
            _moduleBase = moduleBase;
            _parameter = ddfParameterValue.Parameter;
            ControlType = ControlType.CheckBox;
            FieldType = FieldType.CheckBoxPar;
        }

        public override string Name => _parameter.Name;

        public override string LabelName
        {
            get
            {
                // The label text comes from the attached CheckPar; a parameter without one shows
                // an empty label.
                if (_parameter.CheckPar == null)
                {
                    return string.Empty;
                }

                return _parameter.CheckPar.Name;
            }
        }

        public override object SetValue
        {
            get
            {
                // Any stored value parsing to more than zero reads as checked, so 0 or a negative
                // number reads as unchecked.
                if (int.Parse(DdfParameterValue.GetValue()) > 0)
                {
                    return true;
                }

                return false;
            }
            set
            {
                // Without a module the value is written straight away with no confirmation.
                if (_moduleBase != null)
                {
                    switch (_moduleBase.FieldBus.HardwareConfiguration)
                    {
                        case AhCpu560 v:
                        {
                            // Only a value whose ToString is exactly "True" (a boxed true) counts
                            // as turning the option on; a lowercase "true" string would be treated
                            // as off.
                            if (v.CheckDdfRedundantParam(DdfParameterValue.Param_N) && value.ToString() == "True")
                            {
                                if (MyRestrictMessageBox.ShowDialog(Message.AreYouSureToStartAhRedundancy,
                                        Language.Common.Warning,
                                        MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button1) == DialogResult.OK)
                                {
                                    MyRestrictMessageBox.ShowDialog(Message.AhRedundancyInfomation,
                                        Language.Common.Warning,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button1);

                                    // After the user agrees, entry 6 of parameter number 3 is also
                                    // set to "1"; if no parameter 3 exists, that extra write is
                                    // skipped.
                                    IDdfParameterValue targetParameterList = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 3);

                                    targetParameterList?.SetSetNValue(6, "1");
                                }
                                else
                                {
                                    // Cancelling returns before the encoded value below is
                                    // written, so the stored value stays unchanged.
                                    return;
                                }
                            }

                            break;
                        }
                        case AhCpu521Dnp v:
                        {
                            // For data-point parameters the overlap check runs on every write,
                            // checked or not; the remote-run confirmation is only reached when
                            // this is not a data-point parameter.
                            if (v.GetDataPointIndex(DdfParameterValue.Param_N, out int dataIndex))
                            {
                                if (!v.IsLegalSection(value.ToString(), DdfParameterValue.Param_N, dataIndex, false))
                                {
                                    MyRestrictMessageBox.ShowDialog(Message.CannotModifyDueToOverlapWithOtherSections, Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                                    return;
                                }
                            }
                            else if (v.CheckDdfRemoteRunParam(DdfParameterValue.Param_N) && value.ToString() == "True")
                            {
                                if (MyRestrictMessageBox.ShowDialog(Message.AreYouSureToStartAhRemoteRun, Language.Common.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) !=
                                    DialogResult.OK)
                                {
                                    return;
                                }
                            }

                            break;
                        }
                    }
                }

                // The check state is stored as a hex word: checked becomes "0x0001" and unchecked
                // becomes "0x0000".
                if (value.ToString() == "True")
                {
                    DdfParameterValue.SetValue("0x0001");
                }
                else
                {
                    DdfParameterValue.SetValue("0x0000");
                }
            }
        }

        public override string Unit => string.Empty;

        public override object Default
        {
            get
            {
                // Same rule as the getter: a default above zero shows as checked.
                if (int.Parse(DdfParameterValue.Default) > 0)
                {
                    return true;
                }

                return false;
            }
        }

        public override string Minimum => "-";
        public override string Maximum => "-";
        public override int ParamN => _parameter.Id;
        public override string Type => _parameter.Type;

        /// <summary>
        /// Runs no dialogs; it returns false for an overlapping section, otherwise whatever
        /// ValidateValue reports for the encoded value.
        /// </summary>
        public override bool Validate(object value)
        {
            if (_moduleBase != null)
            {
                switch (_moduleBase.FieldBus.HardwareConfiguration)
                {
                    case AhCpu521Dnp v:
                    {
                        if (v.GetDataPointIndex(DdfParameterValue.Param_N, out int dataIndex))
                        {
                            if (!v.IsLegalSection(value.ToString(), DdfParameterValue.Param_N, dataIndex, false))
                            {
                                return false;
                            }
                        }

                        break;
                    }
                }
            }

            if (value.ToString() == "True")
            {
                return DdfParameterValue.ValidateValue("0x0001");
            }
            else
            {
                return DdfParameterValue.ValidateValue("0x0000");
            }
        }

        /// <summary>
        /// Mirrors the SetValue flow, dialogs included, but validates parameter 3's entry instead
        /// of setting it. It returns false only when the user cancels redundancy or the section
        /// overlaps; the final ValidateValue result is not used, so any other path returns true.
        /// </summary>
        public override bool ValidateWithWarning(object value)
        {
            if (_moduleBase != null)
            {
                switch (_moduleBase.FieldBus.HardwareConfiguration)
                {
                    case AhCpu560 v:
                    {
                        if (v.CheckDdfRedundantParam(DdfParameterValue.Param_N) && value.ToString() == "True")
                        {
                            if (MyRestrictMessageBox.ShowDialog(Message.AreYouSureToStartAhRedundancy,
                                    Language.Common.Warning,
                                    MessageBoxButtons.OKCancel,
                                    MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1) == DialogResult.OK)
                            {
                                MyRestrictMessageBox.ShowDialog(Message.AhRedundancyInfomation,
                                    Language.Common.Warning,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button1);

                                IDdfParameterValue targetParameterList = _moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 3);

                                // The result of validating parameter 3's entry is not used here.
                                targetParameterList?.ValidateNValue(6, "1");
                            }
                            else
                            {
                                return false;
                            }
                        }

                        break;
                    }
                    case AhCpu521Dnp v:
                    {
                        if (v.GetDataPointIndex(DdfParameterValue.Param_N, out int dataIndex))
                        {
                            if (!v.IsLegalSection(value.ToString(), DdfParameterValue.Param_N, dataIndex, false))
                            {
                                MyRestrictMessageBox.ShowDialog(Message.CannotModifyDueToOverlapWithOtherSections, Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                                return false;
                            }
                        }

                        break;
                    }
                }
            }

            if (value.ToString() == "True")
            {
                DdfParameterValue.ValidateValue("0x0001");
            }
            else
            {
                DdfParameterValue.ValidateValue("0x0000");
            }

            return true;
        }
    }
}
