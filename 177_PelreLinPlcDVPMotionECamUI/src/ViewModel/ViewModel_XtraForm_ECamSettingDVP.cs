/*
 * Holds one editor view model per cam setting in the DVP settings dialog, each filled from the cam
 * when it is built. Check raises the first recorded editor error as an exception.
 * CheckControlPointList rejects a slave range that would leave control points outside it. DoChange
 * writes the edited values back to the cam. The slave start and end editors validate against each
 * other through CheckSlaveRangeValidation. The warning-limit settings have their own view model,
 * which is checked and applied at the end of Check and DoChange.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.DVP.Motion.ECam.Model;
namespace PelreLin.Plc.DVP.Motion.ECam.UI.ViewModel
{
    class ViewModel_XtraForm_ECamSettingDVP : PropertyObservable, IDisposable
    {
        //Essential element
        private ECamDataDVP CamData;
        /// <summary>
        /// This is taken from the cam's SuperManager. The constructor expects its AppImpFuncObj to
        /// be an ECamAppImpFuncObject and its Properties to be ECamProperties.
        /// </summary>
        private IECamManager Manager;
        public VM_GraphicTextEditor Vm_IdentifierName => vm_IdentifierName;
        /// <summary>
        /// It is set once from the constructor argument, which is true when the cam has an editor
        /// page or is not locked.
        /// </summary>
        public bool IsCamPageEdit { get; private set; }
        internal VM_GraphicComboPar Vm_CamIdModify => vm_CamIdModify;
        internal VM_GraphicTextEditor Vm_MasterStartPosition => vm_MasterStartPosition;
        internal VM_GraphicTextEditor Vm_MasterEndPosition => vm_MasterEndPosition;
        internal VM_GraphicTextEditor Vm_SlaveStartPosition => vm_SlaveStartPosition;
        internal VM_GraphicTextEditor Vm_SlaveEndPosition => vm_SlaveEndPosition;
        internal ViewModel_XtraUserControl_WarningLimitSetting VmWarningLimitSetting => vm_WarningLimitSetting;

        //原先的VM物件
        private VM_GraphicTextEditor vm_IdentifierName;
        private VM_GraphicComboPar vm_CamIdModify;
        private VM_GraphicTextEditor vm_MasterStartPosition;
        private VM_GraphicTextEditor vm_MasterEndPosition;
        private VM_GraphicTextEditor vm_SlaveStartPosition;
        private VM_GraphicTextEditor vm_SlaveEndPosition;
        // 警告設定
        private ViewModel_XtraUserControl_WarningLimitSetting vm_WarningLimitSetting;

        /// <summary>
        /// One editor per field, filled from the cam. The slave start and end check each other;
        /// isCamPageEdit says whether the cam page of the dialog is shown.
        /// </summary>
        internal ViewModel_XtraForm_ECamSettingDVP(ECamDataDVP ecamData, bool isCamPageEdit)
        {
            CamData = ecamData;
            Manager = ecamData.SuperManager;
            IsCamPageEdit = isCamPageEdit;

            // The identifier editor is given the application's identifier checker so it can
            // validate the name typed in.
            var idChecker = (Manager.AppImpFuncObj as ECamAppImpFuncObject).IdentifierCheckHelper;
            vm_IdentifierName = new VM_GraphicTextEditorIdentifierModifyErrorChecker(ResourceGeneral.IdentifierName, idChecker, CamData.IdentifierName.RString);
            vm_CamIdModify = new VM_GraphicComboPar_CamIdModify(Manager, CamData);

            var valDis = (Manager.Properties as ECamProperties).ValueDisplay;
            // Master start uses a plain editor limited to 0..2147483647, while master end has a
            // lower bound of 1. Both slave editors span the full Int32 range,
            // -2147483648..2147483647. The last argument passes the value display's comparison
            // rounding for that axis.
            vm_MasterStartPosition = new VM_GraphicTextEditorDouble(CamData.MinMasterPosition, 0d, 2147483647d, valDis.CompareRoundNumberMasterPosition);
            vm_MasterEndPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.MasterEndPosition, CamData.MaxMasterPosition, 1, 2147483647d, valDis.CompareRoundNumberMasterPosition);
            vm_SlaveStartPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.SlaveStartPosition, CamData.MinSlavePosition, -2147483648d, 2147483647d, valDis.CompareRoundNumberSlavePosition);
            vm_SlaveEndPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.SlaveEndPosition, CamData.MaxSlavePosition, -2147483648d, 2147483647d, valDis.CompareRoundNumberSlavePosition);

            // Each slave editor runs the cross check as its own error check, and after its value
            // is set it asks the other editor to refresh, so both editors are revisited when
            // either side changes.
            vm_SlaveStartPosition.DoCheckError += () => CheckSlaveRangeValidation(vm_SlaveStartPosition);
            vm_SlaveStartPosition.DoAfterEditValueSetted += () => vm_SlaveEndPosition?.RefreshEditValue();
            vm_SlaveEndPosition.DoCheckError += () => CheckSlaveRangeValidation(vm_SlaveEndPosition);
            vm_SlaveEndPosition.DoAfterEditValueSetted += () => vm_SlaveStartPosition?.RefreshEditValue();

            vm_WarningLimitSetting = new ViewModel_XtraUserControl_WarningLimitSetting(ecamData);
        }

        /// <summary>
        /// Releases the six field editors built in the constructor.
        /// </summary>
        public virtual void Dispose()
        {
            vm_IdentifierName?.Dispose();
            vm_CamIdModify?.Dispose();
            vm_MasterStartPosition?.Dispose();
            vm_SlaveStartPosition?.Dispose();
            vm_MasterEndPosition?.Dispose();
            vm_SlaveEndPosition?.Dispose();
        }

        /// <summary>
        /// Throws with the description of the first error found on the identifier, master end,
        /// slave start or slave end editor, checked in that order. If all four error lists are
        /// empty, it lets the warning-limit view model run its own check.
        /// </summary>
        public void Check()
        {
            if (vm_IdentifierName.ErrorMgr.GetList().Count() > 0)
                throw new Exception(vm_IdentifierName.ErrorMgr.GetList().First().FullDescription);
            if (vm_MasterEndPosition.ErrorMgr.GetList().Count() > 0)
                throw new Exception(vm_MasterEndPosition.ErrorMgr.GetList().First().FullDescription);
            if (Vm_SlaveStartPosition.ErrorMgr.GetList().Count() > 0)
                throw new Exception(Vm_SlaveStartPosition.ErrorMgr.GetList().First().FullDescription);
            if (Vm_SlaveEndPosition.ErrorMgr.GetList().Count() > 0)
                throw new Exception(Vm_SlaveEndPosition.ErrorMgr.GetList().First().FullDescription);
            vm_WarningLimitSetting.Check();
        }
        /// <summary>
        /// Reads the edited slave range and throws if any control point lies outside it; both ends
        /// are inclusive. A value that fails to parse counts as 0. Example: with a range of
        /// -100..100 and points at 0 and 150, the point at 150 is out of range, so the exception is
        /// thrown.
        /// </summary>
        internal void CheckControlPointList()
        {
            double slaveStartPosition, slaveEndPosition;
            double.TryParse(Vm_SlaveStartPosition.EditValue.ToString(), out slaveStartPosition);
            double.TryParse(Vm_SlaveEndPosition.EditValue.ToString(), out slaveEndPosition);
            List<ControlPoint> outOfRangeControlPointList = new List<ControlPoint>();
            foreach (ControlPoint controlPoint in CamData.ControlPointManager.ControlPointList)
            {
                if (controlPoint.SlavePosition < slaveStartPosition || controlPoint.SlavePosition > slaveEndPosition)
                    outOfRangeControlPointList.Add(controlPoint);
            }
            if (outOfRangeControlPointList.Count() > 0)
                throw new Exception(ResourceECam.OneOrMoreControlPointsAreOutsideTheSpecifiedRange);
        }
        /// <summary>
        /// Writes the id, name, master end, slave end and slave start to the cam; any field whose
        /// text does not parse is written as 0.
        /// </summary>
        internal void DoChange()
        {
            int id;
            int.TryParse(vm_CamIdModify.EditValue.ToString(), out id);
            CamData.Id.Value = id;
            CamData.IdentifierName.RString = vm_IdentifierName.EditValue.ToString();
            double maxMasterPosition;
            double.TryParse(vm_MasterEndPosition.EditValue.ToString(), out maxMasterPosition);
            CamData.MaxMasterPosition = maxMasterPosition;
            double maxSlavePosition;
            double.TryParse(vm_SlaveEndPosition.EditValue.ToString(), out maxSlavePosition);
            CamData.MaxSlavePosition = maxSlavePosition;
            double minSlavePosition;
            double.TryParse(vm_SlaveStartPosition.EditValue.ToString(), out minSlavePosition);
            CamData.MinSlavePosition = minSlavePosition;
            // These calls run after the new bounds are set, so the managers bring control points
            // and tappets into the updated range.
            CamData.ControlPointManager.MakeAllControlPointInRange();
            CamData.TappetGroupManager.MackAllTappetDataInRange();
            vm_WarningLimitSetting.DoChange();
        }
        /// <summary>
        /// Adds an out-of-range error to the given editor when either slave value does not parse or
        /// the start is not below the end. Example: start 50 and end 50 fails because 50 &gt;= 50,
        /// while start 49.9 and end 50 passes.
        /// </summary>
        internal void CheckSlaveRangeValidation(VM_GraphicTextEditor vm_slavePostion)
        {
            try
            {
                double startSlave, endSlave;
                if (!double.TryParse((Vm_SlaveStartPosition.EditValue).ToString(), out startSlave))
                    throw new Exception(ResourceGeneral.NotDoubleFormat);
                if (!double.TryParse((Vm_SlaveEndPosition.EditValue).ToString(), out endSlave))
                    throw new Exception(ResourceGeneral.NotDoubleFormat);
                if (startSlave >= endSlave)
                {
                    // The message is built by replacing ( and ) in the resource text with the
                    // start and end names. The end name is lower-cased for the current UI culture.
                    throw new Exception(ResourceECam.V1CannotBeGreaterThanOrEqualToV2
                                                      .Replace("(", ResourceECam.SlaveStartPosition)
                                                      .Replace(")", ResourceECam.SlaveEndPosition.ToLower(System.Globalization.CultureInfo.CurrentUICulture))
                                        );
                }
            }
            catch (Exception ex)
            {
                // The error goes to the editor that triggered the check and is labelled with its
                // GetName, so that editor must be an error-checker type, as both slave editors
                // are.
                vm_slavePostion.ErrorMgr.AddErrorItem(new ValueOutOfRangeError((vm_slavePostion as VM_GraphicTextEditorErrorChecker).GetName, ex.Message));
            }
        }
        /// <summary>
        /// Runs the cross check for the start editor, as the start editor's DoCheckError handler
        /// does.
        /// </summary>
        private void SlaveStartPositionBeenModified()
        {
            CheckSlaveRangeValidation(vm_SlaveStartPosition);
        }
        /// <summary>
        /// Calls the two-argument RefreshEditValue on the end editor with null for both arguments.
        /// </summary>
        private void SlaveEndPositinRefreshEditValue()
        {
            vm_SlaveEndPosition?.RefreshEditValue(null, null);
        }
        private void SlaveEndPositionBeenModified()
        {
            CheckSlaveRangeValidation(vm_SlaveEndPosition);
        }
        private void SlaveStartPositionRefreshEditValue()
        {
            vm_SlaveStartPosition?.RefreshEditValue(null, null);
        }
    }
}
