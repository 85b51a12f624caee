/*
 * Backs the cam settings form by loading the cam's identifier name, id, master range and slave
 * range into editor view-models, checking them and, on request, writing them back into the cam.
 * Each slave bound is an Int32 editor whose error check compares both bounds, and setting one
 * bound refreshes the other editor. CheckEditValue and CheckControlPointList throw with the first
 * message found, while DoChange writes without checking and ends by pulling every control point
 * into the new slave range. The cam's manager must hold an ECamAppImpFuncObject as its application
 * object, since the identifier checker comes from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SolsaVel.Common.Utility;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Plc.AS.Motion.ECam.Model;
using PelreLin.Component.Common.UI;
using System.Windows.Forms;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using System.ComponentModel;

namespace PelreLin.Plc.AS.Motion.ECam.UI.ViewModel
{
    internal class ViewModel_XtraForm_ECamSettingAS :
      PropertyObservable,
      IDisposable
    {
        /// <summary>
        /// The cam being edited and its manager are both fixed at construction.
        /// </summary>
        PelreLin.Plc.AS.Motion.ECam.Model.ECamDataASBase CamData;
        private ECamManager Manager;

        private VM_GraphicTextEditor vm_IdentifierName;
        public VM_GraphicTextEditor Vm_IdentifierName
        { get { return vm_IdentifierName; } }

        public string MasterStartPosition { get; set; }
        public string MasterEndPosition { get; set; }

        private VM_GraphicComboPar vm_CamIdModify;
        internal VM_GraphicComboPar Vm_CamIdModify
        { get { return vm_CamIdModify; } }

        private VM_GraphicTextEditor vm_SlaveStartPosition;
        internal VM_GraphicTextEditor Vm_SlaveStartPosition
        { get { return vm_SlaveStartPosition; } }

        private VM_GraphicTextEditor vm_SlaveEndPosition;
        internal VM_GraphicTextEditor Vm_SlaveEndPosition
        { get { return vm_SlaveEndPosition; } }

        /// <summary>
        /// Null when there is no manager or its Properties are not ECamProperties.
        /// </summary>
        internal ECamProperties ECamProperties
        {
            get { return this.Manager?.Properties as ECamProperties; }
        }

        internal ViewModel_XtraForm_ECamSettingAS(ECamDataASBase ecamData)
        {
            CamData = ecamData;
            Manager = this.CamData.SuperManager;

            // The as cast gives null for any other application object type, and the property
            // access then throws.
            AppFuncIdentifierCheckHelper idcheckhelper = (Manager.AppImpFuncObj as ECamAppImpFuncObject).IdentifierCheckHelper;

            // The name is validated through the shared identifier helper, starting from the cam's
            // current name.
            vm_IdentifierName = new VM_GraphicTextEditorIdentifierModifyErrorChecker(Component.Common.MultiLangMsg.ResourceGeneral.IdentifierName, idcheckhelper, CamData.IdentifierName.RString);

            // The master bounds are kept as plain strings; of the two, only the end value is
            // parsed back in DoChange.
            MasterStartPosition = CamData.MinMasterPosition.ToString();
            MasterEndPosition = CamData.MaxMasterPosition.ToString();

            vm_CamIdModify = new VM_GraphicComboPar_CamIdModify(this.Manager, this.CamData);

            // Convert.ToInt32 rounds the double bounds to the nearest integer with halves to even,
            // so 2.5 becomes 2 and 3.5 becomes 4. A value beyond the Int32 range throws
            // OverflowException here.
            vm_SlaveStartPosition = new VM_GraphicTextEditorInt32ErrorChecker(Component.Common.MultiLangMsg.ResourceECam.SlaveStartPosition, Convert.ToInt32(CamData.MinSlavePosition), Int32.MinValue, Int32.MaxValue);
            vm_SlaveEndPosition = new VM_GraphicTextEditorInt32ErrorChecker(Component.Common.MultiLangMsg.ResourceECam.SlaveEndPosition, Convert.ToInt32(CamData.MaxSlavePosition), Int32.MinValue, Int32.MaxValue);

            // Each bound's error check validates the pair, and setting either value refreshes the
            // other editor, so both editors are updated when one bound changes.
            this.vm_SlaveStartPosition.DoCheckError += () => {
                this.CheckSlaveRangeValidation(vm_SlaveStartPosition);
            };
            this.vm_SlaveStartPosition.DoAfterEditValueSetted += () =>
             {
                 this.vm_SlaveEndPosition?.RefreshEditValue(null, null);
             };

            this.vm_SlaveEndPosition.DoCheckError += () => {
                this.CheckSlaveRangeValidation(vm_SlaveEndPosition);
            };
            this.vm_SlaveEndPosition.DoAfterEditValueSetted += () =>
            {
                this.vm_SlaveStartPosition?.RefreshEditValue(null, null);
            };
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Throws with the first error of the name, then of the slave start, then of the slave end;
        /// this order decides which message the user sees.
        /// </summary>
        internal void CheckEditValue()
        {
            if (vm_IdentifierName.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(vm_IdentifierName.ErrorMgr.GetList().First().FullDescription);
            }
            if (Vm_SlaveStartPosition.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(Vm_SlaveStartPosition.ErrorMgr.GetList().First().FullDescription);
            }
            if (Vm_SlaveEndPosition.ErrorMgr.GetList().Count() > 0)
            {
                throw new Exception(Vm_SlaveEndPosition.ErrorMgr.GetList().First().FullDescription);
            }
        }

        internal void CheckControlPointList()
        {
            // A value that does not parse as an int leaves 0 in v1 or v2.
            int v1;
            int.TryParse(this.Vm_SlaveStartPosition.EditValue.ToString(), out v1);

            int v2;
            int.TryParse(this.Vm_SlaveEndPosition.EditValue.ToString(), out v2);

            List<ControlPoint> outRangeList = new List<ControlPoint>();

            foreach (var item in this.CamData.ControlPointManager.ControlPointList)
            {
                // The bounds are inclusive: with a range of 0 to 100, a point at 100 passes and
                // one at 101 is collected.
                if (item.SlavePosition < v1 || item.SlavePosition > v2)
                {
                    outRangeList.Add(item);
                }
            }

            // The exception only says that some point lies outside the range, not which ones.
            if (outRangeList.Count() > 0)
            {
                throw new Exception(Component.Common.MultiLangMsg.ResourceECam.OneOrMoreControlPointsAreOutsideTheSpecifiedRange);
            }
        }

        /// <summary>
        /// Applies the edits without validating them, and a value that fails to parse is written as
        /// 0.
        /// </summary>
        internal void DoChange()
        {
            int id;
            int.TryParse(this.vm_CamIdModify.EditValue.ToString(), out id);
            this.CamData.Id.Value = id;

            this.CamData.IdentifierName.RString = this.vm_IdentifierName.EditValue.ToString();

            double maxMasterPosition;
            double.TryParse(this.MasterEndPosition, out maxMasterPosition);
            this.CamData.MaxMasterPosition = maxMasterPosition;

            double maxSlavePosition;
            double.TryParse(this.Vm_SlaveEndPosition.EditValue.ToString(), out maxSlavePosition);
            this.CamData.MaxSlavePosition = maxSlavePosition;

            double minSlavePosition;
            double.TryParse(this.Vm_SlaveStartPosition.EditValue.ToString(), out minSlavePosition);
            this.CamData.MinSlavePosition = minSlavePosition;

            // Runs last so that control points are adjusted against the new minimum and maximum
            // slave positions.
            this.CamData.ControlPointManager.MakeAllControlPointInRange();
        }

        /// <summary>
        /// Adds an error to the given editor if either bound is not a number or the start is not
        /// less than the end. For example, start 100 and end 100 fail, while start 99 and end 100
        /// pass.
        /// </summary>
        internal void CheckSlaveRangeValidation(VM_GraphicTextEditor vm_slavePostion)
        {
            try
            {
                double min = 0, max = 0;
                if (!double.TryParse(this.Vm_SlaveStartPosition.EditValue.ToString(), out min))
                {
                    throw new Exception(Component.Common.MultiLangMsg.ResourceGeneral.NotDoubleFormat);
                }
                if (!double.TryParse(this.Vm_SlaveEndPosition.EditValue.ToString(), out max))
                {
                    throw new Exception(Component.Common.MultiLangMsg.ResourceGeneral.NotDoubleFormat);
                }
                if (min >= max)
                {
                    // The message template's parentheses are replaced by the two field names, with
                    // the end name lower-cased in the current UI culture.
                    throw new Exception(Component.Common.MultiLangMsg.ResourceECam.V1CannotBeGreaterThanOrEqualToV2.Replace("(", Component.Common.MultiLangMsg.ResourceECam.SlaveStartPosition).Replace(")", Component.Common.MultiLangMsg.ResourceECam.SlaveEndPosition.ToLower(System.Globalization.CultureInfo.CurrentUICulture)));
                }
            }
            catch (Exception ex)
            {
                // Every failure above lands here and is recorded on the editor being checked,
                // under that editor's name, instead of being propagated.
                vm_slavePostion.ErrorMgr.AddErrorItem(
                    new Component.Common.Utils.Error.ValueOutOfRangeError((vm_slavePostion as VM_GraphicTextEditorErrorChecker).GetName, ex.Message));
            }
        }
    }
}
