/*
 * Backs a settings panel for lower and upper warning limits on slave position, velocity,
 * acceleration and jerk held in an ECamData. The constructor builds a pair of numeric editors only
 * for each quantity whose column the table properties mark visible, seeds them from the stored
 * limits, and wires each editor's error check to CheckRangeValidation and its after-set hook to
 * refresh its partner. Check then turns the first recorded editor error into an exception,
 * DoChange copies the edited values back into the ECamData, and DisposeEvent disposes whichever
 * editors exist.
 */
using System;
using System.Globalization;
using System.Linq;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.ECam.Model;
using MultiLangMsg = PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    public class ViewModel_XtraUserControl_WarningLimitSetting : ViewModelBase
    {
        /// <summary>
        /// Selects the quantity; every switch in this class sends any value other than Vel, Acc or
        /// Jerk to the position branch through its default case.
        /// </summary>
        private enum MyLimit
        {
            Pos,
            Vel,
            Acc,
            Jerk
        }

        /// <summary>
        /// Both the source of the starting limit values, read when editors are created, and the
        /// destination written by DoChange.
        /// </summary>
        private ECamData _eCamData = null;
        /// <summary>
        /// Its visibility flags decide which editor pairs the constructor creates.
        /// </summary>
        ECamTableProperties _tableProperties = null;

        /// <summary>
        /// Editor fields stay null for quantities whose column is hidden; each pair is either both
        /// created or both null, and the properties, Check, DoChange and DisposeEvent all tolerate
        /// null.
        /// </summary>
        private VM_GraphicTextEditor vm_PositionLowerLimit = null;
        private VM_GraphicTextEditor vm_PositionUpperLimit = null;
        private VM_GraphicTextEditor vm_VelocityLowerLimit = null;
        private VM_GraphicTextEditor vm_VelocityUpperLimit = null;
        private VM_GraphicTextEditor vm_AccLowerLimit = null;
        private VM_GraphicTextEditor vm_AccUpperLimit = null;
        private VM_GraphicTextEditor vm_JerkLowerLimit = null;
        private VM_GraphicTextEditor vm_JerkUpperLimit = null;


        public ViewModel_XtraUserControl_WarningLimitSetting(ECamData ecamData)
        {
            _eCamData = ecamData;
            // The as-cast combined with ?. yields null when Properties is not an ECamProperties.
            _tableProperties = (ecamData.SuperManager.Properties as ECamProperties)?.TableProperties;

            if (_tableProperties.IsSlavePositionColumnVisible == true)
            {
                // Both editors of the pair are created before any handler is wired, so each lambda
                // can reach its partner field.
                vm_PositionLowerLimit = CreateTextErrorChecker(MyLimit.Pos, true);
                vm_PositionUpperLimit = CreateTextErrorChecker(MyLimit.Pos, false);
                // The same pair-wide rule runs whichever side is validated; any error is recorded
                // on the editor whose check fired.
                vm_PositionLowerLimit.DoCheckError += () =>
                {
                    CheckRangeValidation(vm_PositionLowerLimit,MyLimit.Pos);
                    return;
                };
                // A new lower value can create or clear a lower-greater-than-upper conflict that
                // involves the other side, so the upper editor is refreshed as well.
                vm_PositionLowerLimit.DoAfterEditValueSetted += () =>
                {
                    vm_PositionUpperLimit?.RefreshEditValue(null, null);
                    return;
                };

                vm_PositionUpperLimit.DoCheckError += () =>
                {
                    CheckRangeValidation(vm_PositionUpperLimit,MyLimit.Pos);
                    return;
                };
                vm_PositionUpperLimit.DoAfterEditValueSetted += () =>
                {
                    vm_PositionLowerLimit?.RefreshEditValue(null, null);
                    return;
                };
            }

            // Same pair wiring as for position, for velocity.
            if (_tableProperties.IsSlaveVelocityColumnVisible == true)
            {
                vm_VelocityLowerLimit = CreateTextErrorChecker(MyLimit.Vel, true);
                vm_VelocityUpperLimit = CreateTextErrorChecker(MyLimit.Vel, false);
                vm_VelocityLowerLimit.DoCheckError += () =>
                {
                    CheckRangeValidation(vm_VelocityLowerLimit,MyLimit.Vel);
                    return;
                };
                vm_VelocityLowerLimit.DoAfterEditValueSetted += () =>
                {
                    vm_VelocityUpperLimit?.RefreshEditValue(null, null);
                    return;
                };

                vm_VelocityUpperLimit.DoCheckError += () =>
                {
                    CheckRangeValidation(vm_VelocityUpperLimit,MyLimit.Vel);
                    return;
                };
                vm_VelocityUpperLimit.DoAfterEditValueSetted += () =>
                {
                    vm_VelocityLowerLimit?.RefreshEditValue(null, null);
                    return;
                };
            }

            // Same pair wiring, for acceleration.
            if (_tableProperties.IsSlaveAccelerationColumnVisible == true)
            {
                vm_AccLowerLimit = CreateTextErrorChecker(MyLimit.Acc, true);
                vm_AccUpperLimit = CreateTextErrorChecker(MyLimit.Acc, false);
                vm_AccLowerLimit.DoCheckError += () =>
                {
                    CheckRangeValidation(vm_AccLowerLimit,MyLimit.Acc);
                    return;
                };
                vm_AccLowerLimit.DoAfterEditValueSetted += () =>
                {
                    vm_AccUpperLimit?.RefreshEditValue(null, null);
                    return;
                };

                vm_AccUpperLimit.DoCheckError += () =>
                {
                    CheckRangeValidation(vm_AccUpperLimit,MyLimit.Acc);
                    return;
                };
                vm_AccUpperLimit.DoAfterEditValueSetted += () =>
                {
                    vm_AccLowerLimit?.RefreshEditValue(null, null);
                    return;
                };
            }

            // Same pair wiring, for jerk.
            if (_tableProperties.IsSlaveJerkColumnVisible == true)
            {
                vm_JerkLowerLimit = CreateTextErrorChecker(MyLimit.Jerk, true);
                vm_JerkUpperLimit = CreateTextErrorChecker(MyLimit.Jerk, false);
                vm_JerkLowerLimit.DoCheckError += () =>
                {
                    CheckRangeValidation(vm_JerkLowerLimit,MyLimit.Jerk);
                    return;
                };
                vm_JerkLowerLimit.DoAfterEditValueSetted += () =>
                {
                    vm_JerkUpperLimit?.RefreshEditValue(null, null);
                    return;
                };

                vm_JerkUpperLimit.DoCheckError += () =>
                {
                    CheckRangeValidation(vm_JerkUpperLimit,MyLimit.Jerk);
                    return;
                };
                vm_JerkUpperLimit.DoAfterEditValueSetted += () =>
                {
                    vm_JerkLowerLimit?.RefreshEditValue(null, null);
                    return;
                };
            }
        }

        /// <summary>
        /// These return null for hidden quantities, so any binding to them must allow null.
        /// </summary>
        public VM_GraphicTextEditor Vm_PositionLowerLimit { get => vm_PositionLowerLimit; }
        public VM_GraphicTextEditor Vm_PositionUpperLimit { get => vm_PositionUpperLimit; }
        public VM_GraphicTextEditor Vm_VelocityLowerLimit { get => vm_VelocityLowerLimit; }
        public VM_GraphicTextEditor Vm_VelocityUpperLimit { get => vm_VelocityUpperLimit; }
        public VM_GraphicTextEditor Vm_AccLowerLimit { get => vm_AccLowerLimit; }
        public VM_GraphicTextEditor Vm_AccUpperLimit { get => vm_AccUpperLimit; }
        public VM_GraphicTextEditor Vm_JerkLowerLimit { get => vm_JerkLowerLimit; }
        public VM_GraphicTextEditor Vm_JerkUpperLimit { get => vm_JerkUpperLimit; }
        /// <summary>
        /// Exposes the table properties that decided which editor pairs exist.
        /// </summary>
        internal ECamTableProperties ECamTableProperties { get => _tableProperties; }

        /// <summary>
        /// Walks the editors in a fixed order (position, velocity, acceleration, jerk, lower before
        /// upper) and throws an Exception with the FullDescription of the first error of the first
        /// editor that has any; returns normally when none do. Example: if velocity upper and jerk
        /// lower both hold errors, only the velocity upper message is thrown.
        /// </summary>
        public void Check()
        {
            // For a null editor the ?. makes the left side a null int?, and null > 0 is false, so
            // missing editors are skipped.
            if (vm_PositionLowerLimit?.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_PositionLowerLimit.ErrorMgr.GetList().First().FullDescription);
            }
            if (vm_PositionUpperLimit?.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_PositionUpperLimit.ErrorMgr.GetList().First().FullDescription);
            }
            if (vm_VelocityLowerLimit?.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_VelocityLowerLimit.ErrorMgr.GetList().First().FullDescription);
            }
            if (vm_VelocityUpperLimit?.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_VelocityUpperLimit.ErrorMgr.GetList().First().FullDescription);
            }
            if (vm_AccLowerLimit?.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_AccLowerLimit.ErrorMgr.GetList().First().FullDescription);
            }
            if (vm_AccUpperLimit?.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_AccUpperLimit.ErrorMgr.GetList().First().FullDescription);
            }
            if (vm_JerkLowerLimit?.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_JerkLowerLimit.ErrorMgr.GetList().First().FullDescription);
            }
            if (vm_JerkUpperLimit?.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_JerkUpperLimit.ErrorMgr.GetList().First().FullDescription);
            }
        }

        /// <summary>
        /// Writes back only pairs that exist; limits of hidden quantities keep their stored values.
        /// </summary>
        public void DoChange()
        {
            if (_eCamData == null)
            {
                return;
            }
            if (vm_PositionLowerLimit != null && vm_PositionUpperLimit != null)
            {
                // Parses with the current culture; when parsing fails the out variable is 0, and
                // that 0 is what gets assigned.
                double.TryParse(vm_PositionLowerLimit.EditValue.ToString(), out var dblLower);
                _eCamData.PositionLowerLimit = dblLower;
                double.TryParse(vm_PositionUpperLimit.EditValue.ToString(), out var dblUpper);
                _eCamData.PositionUpperLimit = dblUpper;
            }

            if (vm_VelocityLowerLimit != null && vm_VelocityUpperLimit != null)
            {
                double.TryParse(vm_VelocityLowerLimit.EditValue.ToString(), out var dblLower);
                _eCamData.VelocityLowerLimit = dblLower;
                double.TryParse(vm_VelocityUpperLimit.EditValue.ToString(), out var dblUpper);
                _eCamData.VelocityUpperLimit = dblUpper;
            }

            if (vm_AccLowerLimit != null && vm_AccUpperLimit != null)
            {
                double.TryParse(vm_AccLowerLimit.EditValue.ToString(), out var dblLower);
                _eCamData.AccelerationLowerLimit = dblLower;
                double.TryParse(vm_AccUpperLimit.EditValue.ToString(), out var dblUpper);
                _eCamData.AccelerationUpperLimit = dblUpper;
            }

            if (vm_JerkLowerLimit != null && vm_JerkUpperLimit != null)
            {
                double.TryParse(vm_JerkLowerLimit.EditValue.ToString(), out var dblLower);
                _eCamData.JerkLowerLimit = dblLower;
                double.TryParse(vm_JerkUpperLimit.EditValue.ToString(), out var dblUpper);
                _eCamData.JerkUpperLimit = dblUpper;
            }
        }

        /// <summary>
        /// Disposes only editors that were created; the fields keep their references afterwards.
        /// </summary>
        protected override void DisposeEvent()
        {
            vm_PositionLowerLimit?.Dispose();
            vm_PositionUpperLimit?.Dispose();
            vm_VelocityLowerLimit?.Dispose();
            vm_VelocityUpperLimit?.Dispose();
            vm_AccLowerLimit?.Dispose();
            vm_AccUpperLimit?.Dispose();
            vm_JerkLowerLimit?.Dispose();
            vm_JerkUpperLimit?.Dispose();
        }

        /// <summary>
        /// Builds a double-valued error-checking editor captioned with the localized limit name and
        /// seeded with the currently stored limit; returns null when there is no ECamData.
        /// </summary>
        private VM_GraphicTextEditorDoubleErrorChecker CreateTextErrorChecker(MyLimit myLimit, bool isLowerLimit = false)
        {
            if (_eCamData == null)
            {
                return null;
            }

            double limitValue = 0.0;
            switch (myLimit)
            {
                case MyLimit.Vel:
                    limitValue = isLowerLimit ? _eCamData.VelocityLowerLimit : _eCamData.VelocityUpperLimit;
                    break;
                case MyLimit.Acc:
                    limitValue = isLowerLimit ? _eCamData.AccelerationLowerLimit : _eCamData.AccelerationUpperLimit;
                    break;
                case MyLimit.Jerk:
                    limitValue = isLowerLimit ? _eCamData.JerkLowerLimit : _eCamData.JerkUpperLimit;
                    break;
                // Position is reached through default, matching the other switches.
                default:
                    limitValue = isLowerLimit ? _eCamData.PositionLowerLimit : _eCamData.PositionUpperLimit;
                    break;
            }

            // The int.MinValue and int.MaxValue bounds are widened to double when passed as the
            // allowed range.
            return new VM_GraphicTextEditorDoubleErrorChecker(GetLimitCaption(myLimit, isLowerLimit), limitValue, int.MinValue, int.MaxValue, 6);
        }

        /// <summary>
        /// Maps a quantity and side to its editor field, giving null when that pair was not
        /// created.
        /// </summary>
        private VM_GraphicTextEditor GetLimitEditorViewModel(MyLimit myLimit, bool isLowerLimit = false)
        {
            switch (myLimit)
            {
                case MyLimit.Vel:
                    return isLowerLimit ? vm_VelocityLowerLimit : vm_VelocityUpperLimit;
                case MyLimit.Acc:
                    return isLowerLimit ? vm_AccLowerLimit : vm_AccUpperLimit;
                case MyLimit.Jerk:
                    return isLowerLimit ? vm_JerkLowerLimit : vm_JerkUpperLimit;
                default:
                    return isLowerLimit ? vm_PositionLowerLimit : vm_PositionUpperLimit;
            }
        }
        /// <summary>
        /// The localized caption serves both as the editor caption and inside the pair error
        /// message.
        /// </summary>
        private string GetLimitCaption(MyLimit myLimit, bool isLowerLimit = false)
        {
            switch (myLimit)
            {
                case MyLimit.Vel:
                    return isLowerLimit ? MultiLangMsg.ResourceECam.VelocityLowerLimit : MultiLangMsg.ResourceECam.VelocityUpperLimit;
                case MyLimit.Acc:
                    return isLowerLimit ? MultiLangMsg.ResourceECam.AccLowerLimit : MultiLangMsg.ResourceECam.AccUpperLimit;
                case MyLimit.Jerk:
                    return isLowerLimit ? MultiLangMsg.ResourceECam.JerkLowerLimit : MultiLangMsg.ResourceECam.JerkUpperLimit;
                default:
                    return isLowerLimit ? MultiLangMsg.ResourceECam.PositionLowerLimit : MultiLangMsg.ResourceECam.PositionUpperLimit;
            }
        }

        /// <summary>
        /// Re-reads both sides of the pair rather than only the edited one, because the rule
        /// compares them; any failure becomes an error on the editor whose check called this.
        /// </summary>
        private void CheckRangeValidation(VM_GraphicTextEditor curVM_Limit,MyLimit myLimit)
        {
            try
            {
                var vmLowerLimit = GetLimitEditorViewModel(myLimit, true);
                var vmUpperLimit = GetLimitEditorViewModel(myLimit, false);
                // An unparsable value on either side raises NotDoubleFormat, which is recorded on
                // the editor being checked even when the other side is the unparsable one.
                if (!double.TryParse(vmLowerLimit.EditValue.ToString(), out var valueLowerlLimit))
                {
                    throw new Exception(MultiLangMsg.ResourceGeneral.NotDoubleFormat);
                }
                if (!double.TryParse(vmUpperLimit.EditValue.ToString(), out var valueUpperlLimit))
                {
                    throw new Exception(MultiLangMsg.ResourceGeneral.NotDoubleFormat);
                }
                // Only strictly greater fails: lower 5 with upper 5 passes, lower 10 with upper 5
                // records an error.
                if (valueLowerlLimit > valueUpperlLimit)
                {
                    string limitLower = GetLimitCaption(myLimit, true);
                    string limitUpper = GetLimitCaption(myLimit, false);
                    // Every "(" in the template becomes the lower caption and every ")" becomes
                    // the upper caption lowered in the current UI culture.
                    throw new Exception(MultiLangMsg.ResourceECam.V1CannotBeGreaterThanOrEqualToV2.Replace("(", limitLower).Replace(")", limitUpper.ToLower(CultureInfo.CurrentUICulture)));
                }
            }
            catch (Exception ex)
            {
                // All exceptions from the try block, format errors included, are wrapped in a
                // ValueOutOfRangeError named after the triggering editor, so the message appears
                // on that editor only.
                curVM_Limit?.ErrorMgr.AddErrorItem(new ValueOutOfRangeError((curVM_Limit as VM_GraphicTextEditorErrorChecker).GetName, ex.Message));
            }
        }
    }
}
