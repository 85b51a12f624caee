using System;
using System.Linq;
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.ECam.Model;

namespace PelreLin.Plc.WJ.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// View model of the WJ cam settings dialog: one editor per field, filled from the cam and
    /// written back to it in DoChange; the slave start and end check each other.
    /// </summary>
    class ViewModel_XtraForm_ECamSettingWJ : PropertyObservable, IDisposable
    {
        private readonly ECamDataWJ CamData;

        internal ViewModel_XtraForm_ECamSettingWJ(ECamDataWJ ecamData, bool isCamPageEdit)
        {
            CamData = ecamData;
            ECamManager manager = ecamData.SuperManager;
            IsCamPageEdit = isCamPageEdit;
            IsPeriodic = ecamData.IsPeriodic;

            var idChecker = ((manager as IComponentManager).AppImpFuncObj as ECamAppImpFuncObject).IdentifierCheckHelper;
            Vm_IdentifierName = new VM_GraphicTextEditorIdentifierModifyErrorChecker(ResourceGeneral.IdentifierName, idChecker, CamData.IdentifierName.RString);
            Vm_CamIdModify = new VM_GraphicComboPar_CamIdModify(manager, CamData);

            var valDis = (manager.Properties as ECamProperties).ValueDisplay;
            Vm_MasterStartPosition = new VM_GraphicTextEditorDouble(CamData.MinMasterPosition, 0d, 2147483647d, valDis.CompareRoundNumberMasterPosition);
            Vm_MasterEndPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.MasterEndPosition, CamData.MaxMasterPosition, 1, 2147483647d, valDis.CompareRoundNumberMasterPosition);
            Vm_SlaveStartPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.SlaveStartPosition, CamData.MinSlavePosition, -2147483648d, 2147483647d, valDis.CompareRoundNumberSlavePosition);
            Vm_SlaveEndPosition = new VM_GraphicTextEditorDoubleErrorChecker(ResourceECam.SlaveEndPosition, CamData.MaxSlavePosition, -2147483648d, 2147483647d, valDis.CompareRoundNumberSlavePosition);

            Vm_SlaveStartPosition.DoCheckError += () => CheckSlaveRange(Vm_SlaveStartPosition);
            Vm_SlaveStartPosition.DoAfterEditValueSetted += () => Vm_SlaveEndPosition.RefreshEditValue();
            Vm_SlaveEndPosition.DoCheckError += () => CheckSlaveRange(Vm_SlaveEndPosition);
            Vm_SlaveEndPosition.DoAfterEditValueSetted += () => Vm_SlaveStartPosition.RefreshEditValue();
        }

        public bool IsCamPageEdit { get; }

        public bool IsPeriodic { get; set; }

        internal VM_GraphicTextEditor Vm_IdentifierName { get; }
        internal VM_GraphicComboPar Vm_CamIdModify { get; }
        internal VM_GraphicTextEditor Vm_MasterStartPosition { get; }
        internal VM_GraphicTextEditor Vm_MasterEndPosition { get; }
        internal VM_GraphicTextEditor Vm_SlaveStartPosition { get; }
        internal VM_GraphicTextEditor Vm_SlaveEndPosition { get; }

        /// <summary>
        /// Throws the first error of the name, the master end and the slave range.
        /// </summary>
        public void Check()
        {
            foreach (var vm in new[] { Vm_IdentifierName, Vm_MasterEndPosition, Vm_SlaveStartPosition, Vm_SlaveEndPosition })
            {
                if (vm.ErrorMgr.GetList().Any())
                    throw new Exception(vm.ErrorMgr.GetList().First().FullDescription);
            }
        }

        /// <summary>
        /// Writes the dialog values back to the cam; the points are then fitted to the new range.
        /// </summary>
        internal void DoChange()
        {
            int.TryParse(Vm_CamIdModify.EditValue?.ToString(), out int id);
            CamData.Id.Value = id;
            CamData.IdentifierName.RString = Vm_IdentifierName.EditValue.ToString();
            double.TryParse(Vm_MasterEndPosition.EditValue.ToString(), out double maxMaster);
            CamData.MaxMasterPosition = maxMaster;
            double.TryParse(Vm_SlaveEndPosition.EditValue.ToString(), out double maxSlave);
            CamData.MaxSlavePosition = maxSlave;
            double.TryParse(Vm_SlaveStartPosition.EditValue.ToString(), out double minSlave);
            CamData.MinSlavePosition = minSlave;
            CamData.IsPeriodic = IsPeriodic;
            CamData.ControlPointManager.MakeAllControlPointInRange();
            CamData.TappetGroupManager.MackAllTappetDataInRange();
        }

        /// <summary>
        /// Adds an error to the editor when a slave value is no number or the start is not below
        /// the end.
        /// </summary>
        private void CheckSlaveRange(VM_GraphicTextEditor vm)
        {
            string message = null;
            if (!double.TryParse(Vm_SlaveStartPosition.EditValue.ToString(), out double start)
                || !double.TryParse(Vm_SlaveEndPosition.EditValue.ToString(), out double end))
                message = ResourceGeneral.NotDoubleFormat;
            else if (start >= end)
                message = ResourceECam.V1CannotBeGreaterThanOrEqualToV2
                    .Replace("(", ResourceECam.SlaveStartPosition)
                    .Replace(")", ResourceECam.SlaveEndPosition.ToLower(System.Globalization.CultureInfo.CurrentUICulture));
            if (message != null)
                vm.ErrorMgr.AddErrorItem(new ValueOutOfRangeError((vm as VM_GraphicTextEditorErrorChecker)?.GetName, message));
        }

        public void Dispose()
        {
            Vm_IdentifierName.Dispose();
            Vm_CamIdModify.Dispose();
            Vm_MasterStartPosition.Dispose();
            Vm_MasterEndPosition.Dispose();
            Vm_SlaveStartPosition.Dispose();
            Vm_SlaveEndPosition.Dispose();
        }
    }
}
