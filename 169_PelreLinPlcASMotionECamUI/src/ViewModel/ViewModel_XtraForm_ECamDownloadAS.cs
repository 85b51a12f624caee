/*
 * Holds the state behind a dialog that sets up an electronic cam transfer between the cam data and
 * a PLC; the constructor flag picks download or upload. The constructor copies the stored transfer
 * config into working fields and builds the edit view models. InitializeValue then sets the
 * caption, limits and editor values, and only after that does BindingEvents attach the edit
 * callbacks. Those callbacks keep enable states and end positions current through
 * Change_UIEnableStatus and CalculateEndPos. The transfer click validates the inputs, writes the
 * fields back to CamData.TransferConfig, and then downloads or uploads through the application
 * function object.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Plc.AS.Motion.ECam.Model;
using System;
using System.Linq;

namespace PelreLin.Plc.AS.Motion.ECam.UI.ViewModel
{
    internal class ViewModel_XtraForm_ECamDownloadAS : global::SolsaVel.Common.Utility.PropertyObservable, IDisposable
    {
        /// <summary>
        /// Cam being transferred; the constructor reads its SuperManager and TransferConfig
        /// straight away, so it must be non-null.
        /// </summary>
        ECamDataAS CamData = null;
        ECamAppImpFuncObjectAS Checker = null;
        ECamManagerAS Manager = null;
        ECamTransferConfigAS transferConfig = null;
        VM_GraphicCheckBoxEx vm_RadioEditFR = null;
        VM_GraphicCheckBoxEx vm_RadioEditServo = null;
        VM_GraphicTextEditTransferConf vm_FRStartPosition = null;
        VM_GraphicTextEditTransferConf vm_FREndPosition = null;
        VM_GraphicTextEditTransferConf vm_ServoStartPosition = null;
        VM_GraphicTextEditTransferConf vm_ServoEndPosition = null;
        VM_GraphicTextEditTransferConf vm_TransAreaNum = null;
        /// <summary>
        /// Both limits stay 0 until InitializeValue sets them to 65535 and 799; the transfer click
        /// checks end positions against them.
        /// </summary>
        uint frMaxPos = 0;
        uint servoMaxPos = 0;
        /// <summary>
        /// Working copies of the transfer settings: InitializeValue loads them, CalculateEndPos and
        /// the transfer click update them, and AssignTransferConfig writes them back.
        /// </summary>
        uint transAreaNum = 0;
        uint frStartPos = 0;
        uint frEndPos = 0;
        ushort servoNum = 0;
        uint servoStartPos = 0;
        uint servoEndPos = 0;
        bool isDownload = false;
        /// <summary>
        /// Upper bound for the area-count editor, derived in InitializeValue from the control point
        /// count or the model's maximum.
        /// </summary>
        uint maxAreaNum = 0;
        /// <summary>
        /// Sets the minimum accepted area count (6 - 1 = 5) and the default area count for uploads.
        /// </summary>
        uint defaultControlPoints = 6;
        /// <summary>
        /// Builds a fresh manager and cam data for a fixed model and opens in download mode.
        /// </summary>
        internal ViewModel_XtraForm_ECamDownloadAS() : this(new ECamDataAS(new ECamManagerAS("AS324MT")), true) { }
        /// <summary>
        /// Requires SuperManager to be an ECamManagerAS and its AppImpFuncObj to be an
        /// ECamAppImpFuncObjectAS, because the as casts below yield null otherwise.
        /// </summary>
        internal ViewModel_XtraForm_ECamDownloadAS(ECamDataAS camDataPara, bool isDownloadForm)
        {
            CamData = camDataPara;
            Manager = CamData.SuperManager as ECamManagerAS;
            Checker = Manager.AppImpFuncObj as ECamAppImpFuncObjectAS;
            transferConfig = CamData.TransferConfig;

            this.vm_RadioEditFR = new VM_GraphicCheckBoxEx();
            this.vm_RadioEditServo = new VM_GraphicCheckBoxEx();
            this.vm_FRStartPosition = new VM_GraphicTextEditTransferConf(ResourceECam.FRStartPosition);
            this.vm_FREndPosition = new VM_GraphicTextEditTransferConf(ResourceECam.FREndPosition);
            this.vm_ServoStartPosition = new VM_GraphicTextEditTransferConf(ResourceECam.ServoStartPosition);
            this.vm_ServoEndPosition = new VM_GraphicTextEditTransferConf(ResourceECam.ServoEndPosition);
            this.vm_TransAreaNum = new VM_GraphicTextEditTransferConf(ResourceECam.EcamAreaNum);

            transAreaNum = transferConfig.TransAreaNum;
            frStartPos = transferConfig.FRStartPos;
            frEndPos = transferConfig.FREndPos;
            servoNum = transferConfig.ServoNum;
            servoStartPos = transferConfig.ServoStartPos;
            servoEndPos = transferConfig.ServoEndPos;

            ServoNumText = servoNum.ToString();

            FormCaption = string.Empty;
            IsSyncToPLCEditable = false;
            IsComboServoNumEditable = false;
            frMaxPos = 0;
            isDownload = isDownloadForm;
            servoMaxPos = 0;
            // InitializeValue runs before BindingEvents, so its own editor assignments cannot
            // trigger the callbacks; it therefore calls the status and end-position updates
            // itself.
            InitializeValue();
            BindingEvents();
        }

        /// <summary>
        /// These are plain auto-properties; the UI only hears about a change where
        /// OnPropertyChanged is raised explicitly, as for FormCaption and the two editable flags.
        /// </summary>
        public string FormCaption { get; set; }
        public bool IsSyncToPLCEditable { get; set; }
        public bool IsComboServoNumEditable { get; set; }
        public string ServoNumText { get; set; }
        public bool IsSyncToPLC { get; set; }

        internal VM_GraphicCheckBoxEx VM_RadioEditFR
        {
            get { return vm_RadioEditFR; }
        }

        internal VM_GraphicCheckBoxEx VM_RadioEditServo
        {
            get { return vm_RadioEditServo; }
        }

        internal VM_GraphicTextEditTransferConf Vm_FRStartPosition
        {
            get { return vm_FRStartPosition; }
        }

        internal VM_GraphicTextEditTransferConf Vm_FREndPosition
        {
            get { return vm_FREndPosition; }
        }

        internal VM_GraphicTextEditTransferConf Vm_ServoStartPosition
        {
            get { return vm_ServoStartPosition; }
        }

        internal VM_GraphicTextEditTransferConf Vm_ServoEndPosition
        {
            get { return vm_ServoEndPosition; }
        }

        internal VM_GraphicTextEditTransferConf Vm_TransAreaNum
        {
            get { return vm_TransAreaNum; }
        }

        public virtual void Dispose() { }

        /// <summary>
        /// Radio changes update both the enable state and the end positions, while start-position
        /// and area edits only recompute. The end-position editors get no handler because they are
        /// computed outputs. Calling this a second time would subscribe every handler twice.
        /// </summary>
        internal void BindingEvents()
        {
            vm_RadioEditFR.DoAfterEditValueSetted += new Action(() =>
            {
                Change_UIEnableStatus();
                CalculateEndPos();
            });
            vm_RadioEditServo.DoAfterEditValueSetted += new Action(() =>
            {
                Change_UIEnableStatus();
                CalculateEndPos();
            });
            vm_FRStartPosition.DoAfterEditValueSetted += new Action(() =>
            {
                CalculateEndPos();
            });
            vm_ServoStartPosition.DoAfterEditValueSetted += new Action(() =>
            {
                CalculateEndPos();
            });
            vm_TransAreaNum.DoAfterEditValueSetted += new Action(() =>
            {
                CalculateEndPos();
            });
        }

        /// <summary>
        /// FR mode enables the FR positions and locks the servo positions, sync option and servo
        /// number; servo mode does the reverse. The area editor stays enabled in both modes. The
        /// two flags are auto-properties, so change notices are raised by hand.
        /// </summary>
        internal void Change_UIEnableStatus()
        {
            if (VM_RadioEditFR.Checked)
            {
                Vm_FRStartPosition.Enabled = true;
                Vm_FREndPosition.Enabled = true;

                Vm_ServoStartPosition.Enabled = false;
                Vm_ServoEndPosition.Enabled = false;
                Vm_TransAreaNum.Enabled = true;
                this.IsSyncToPLCEditable = false;
                this.IsComboServoNumEditable = false;
            }
            else
            {
                Vm_ServoStartPosition.Enabled = true;
                Vm_ServoEndPosition.Enabled = true;

                Vm_FRStartPosition.Enabled = false;
                Vm_FREndPosition.Enabled = false;
                Vm_TransAreaNum.Enabled = true;
                this.IsSyncToPLCEditable = true;
                this.IsComboServoNumEditable = true;
            }
            this.OnPropertyChanged("IsSyncToPLCEditable");
            this.OnPropertyChanged("IsComboServoNumEditable");
        }

        /// <summary>
        /// Gives up when the area editor reports errors, leaving the end positions untouched. In FR
        /// mode with a valid start, the FR end is start + 2 × area + 1. Otherwise, when the servo
        /// start is valid, the servo end is start + area. An area of 0 sets the end to 0.
        /// </summary>
        internal void CalculateEndPos()
        {
            if (Vm_TransAreaNum.ErrorMgr.GetList().Count() > 0)
            {
                return;
            }
            // TryParse stores 0 on failure, so an unparsable area count ends up as an end position
            // of 0.
            uint.TryParse(Vm_TransAreaNum.EditValue.ToString(), out transAreaNum);
            if (VM_RadioEditFR.Checked && (Vm_FRStartPosition.ErrorMgr.GetList().Count() == 0))
            {
                if (transAreaNum > 0)
                {
                    uint.TryParse(Vm_FRStartPosition.EditValue.ToString(), out frStartPos);
                    // Worked example: start 100 and area 5 give 100 + 10 = 110, and the next line
                    // adds 1 for 111.
                    frEndPos = frStartPos + transAreaNum * 2;
                    frEndPos = frEndPos + 1;
                }
                else
                {
                    frEndPos = 0;
                }
                Vm_FREndPosition.EditValue = frEndPos;
            }
            else if (Vm_ServoStartPosition.ErrorMgr.GetList().Count() == 0)
            {
                // The servo number is refreshed here because ServoNumText is bound text with no
                // change callback.
                ushort.TryParse(this.ServoNumText, out servoNum);

                if (transAreaNum > 0)
                {
                    uint.TryParse(Vm_ServoStartPosition.EditValue.ToString(), out servoStartPos);
                    // Worked example: start 100 and area 5 give a servo end of 105.
                    servoEndPos = servoStartPos + transAreaNum;
                }
                else
                {
                    servoEndPos = 0;
                }

                Vm_ServoEndPosition.EditValue = servoEndPos;
            }
        }

        /// <summary>
        /// Rethrows the first error description from the FR start, servo start and area editors, in
        /// that order, whatever mode is selected. Every failure surfaces to the caller as an
        /// exception.
        /// </summary>
        internal void ButtonEdit_TransferClick(object sender, EventArgs e)
        {
            ushort.TryParse(this.ServoNumText, out servoNum);
            #region check user input 
            try
            {
                if (Vm_FRStartPosition.ErrorMgr.GetList().Count() > 0)
                {
                    throw new Exception(Vm_FRStartPosition.ErrorMgr.GetList().First().FullDescription);
                }

                if (Vm_ServoStartPosition.ErrorMgr.GetList().Count() > 0)
                {
                    throw new Exception(Vm_ServoStartPosition.ErrorMgr.GetList().First().FullDescription);
                }
                if (Vm_TransAreaNum.ErrorMgr.GetList().Count() > 0)
                {
                    throw new Exception(Vm_TransAreaNum.ErrorMgr.GetList().First().FullDescription);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            #endregion
            #region assign transferConfig
            // Only the fields of the selected mode are filled; TransAreaNum is set for both modes.
            ECamTransferConfigAS configParameters = new ECamTransferConfigAS(CamData);

            if (VM_RadioEditFR.Checked)
            {
                configParameters.FRChecked = true;
                configParameters.FRStartPos = frStartPos;
                configParameters.FREndPos = frEndPos;
            }
            else
            {
                configParameters.FRChecked = false;
                configParameters.ServoNum = servoNum;
                configParameters.ServoStartPos = servoStartPos;
                configParameters.ServoEndPos = servoEndPos;
                configParameters.IsSyncToPLC = IsSyncToPLC;
            }
            #endregion
            configParameters.TransAreaNum = transAreaNum;
            var ecamId = CamData.Id.Value;
            //params check and download/upload
            try
            {
                // The area count must be at least 5, so an area count of 4 throws the "less than
                // default" message.
                if (configParameters.TransAreaNum < defaultControlPoints-1)
                {
                    throw new Exception(ResourceECam.ECamAreaNumLessThanDefault + " " + (defaultControlPoints - 1) + ResourceECam.Period);
                }

                if (configParameters.FRChecked)
                {
                    // Worked example: FR start 65530 with area 5 gives an end of 65541, which
                    // exceeds 65535 and is rejected.
                    if (configParameters.FREndPos > frMaxPos)
                    {
                        throw new Exception(ResourceECam.FREndPositionExceedLimit + " " + frMaxPos + ResourceECam.Period + " " + ResourceECam.AskModifyStartPosition);
                    }
                }
                else if (!configParameters.FRChecked && (configParameters.ServoEndPos > servoMaxPos))
                {
                    throw new Exception(ResourceECam.ServoEndPositionExceedLimit + " " + servoMaxPos + ResourceECam.Period + " " + ResourceECam.AskModifyStartPosition);
                }
                //Assign the transfer settings to CamData.TransferConfig.
                AssignTransferConfig(configParameters);
                // AssignTransferConfig has already stored the settings, so they persist even if
                // the download or upload below throws.
                if (isDownload)
                {
                    if (configParameters.FRChecked)
                    {
                        // The FR record covers TransAreaNum + 1 control points; for example, an
                        // area count of 5 gives 6.
                        byte[] pDataRecord_FR = CamData.CreateFRDownloadCommunicationDataFromObject((int)configParameters.TransAreaNum + 1);
                        Checker.DownloadEcamToPlc(configParameters, pDataRecord_FR, ecamId);
                    }
                    else
                    {
                        byte[] pDataRecord_Servo = CamData.CreateServoDownloadCommunicationDataFromObject();
                        Checker.DownloadEcamToPlc(configParameters, pDataRecord_Servo, ecamId);
                    }
                }
                
                else
                {
                    //FR
                    if (configParameters.FRChecked)
                    {
                        // An FR upload sends an empty record, while a servo upload builds its
                        // request data from the cam.
                        byte[] pDataRecord_FR = new byte[] { };
                        Checker.UploadEcamFromPlc(configParameters, pDataRecord_FR, ecamId);
                    }
                    //Servo
                    else
                    {
                        byte[] pDataRecord_Servo = CamData.CreateServoUploadCommunicationDataFromObject();
                        Checker.UploadEcamFromPlc(configParameters, pDataRecord_Servo, ecamId);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Download mode caps the area count at the control point count minus one and defaults to
        /// that cap; for example, 10 points give 9. Upload mode caps it at the model's MaxCpNumber
        /// minus one and defaults to 5.
        /// </summary>
        private void InitializeValue()
        {
            uint defaultAreaNum = 0;
            if (isDownload)
            {
                FormCaption = ResourceECam.DownloadCaption;
                var ecamDataCount = CamData.ControlPointManager.ControlPointList.Count();
                maxAreaNum = Convert.ToUInt32(ecamDataCount) - 1u;
                defaultAreaNum = maxAreaNum;
            }
            else
            {
                FormCaption = ResourceECam.UploadCaption;
                maxAreaNum = Convert.ToUInt32((Manager.Properties as ECamProperties).ControlPointProperties.MaxCpNumber) - 1u;
                defaultAreaNum = defaultControlPoints - 1;
            }

            frMaxPos = 65535;
            frStartPos = transferConfig.FRStartPos;
            frEndPos = transferConfig.FREndPos;
            // The two radios are set from FRChecked and its negation, so exactly one mode starts
            // checked.
            vm_RadioEditFR.Checked = transferConfig.FRChecked;

            servoMaxPos = 799;
            servoNum = transferConfig.ServoNum;
            ServoNumText = servoNum.ToString();
            servoStartPos = transferConfig.ServoStartPos;
            servoEndPos = transferConfig.ServoEndPos;
            IsSyncToPLC = transferConfig.IsSyncToPLC;
            vm_RadioEditServo.Checked = !transferConfig.FRChecked;

            transAreaNum = transferConfig.TransAreaNum;
            // A stored area count of 0 counts as unset and is replaced by the mode's default.
            if (transAreaNum == 0)
            {
                transAreaNum = defaultAreaNum;
            }


            // The maximum positions become the start editors' limits, cast to int for the editor.
            vm_FRStartPosition.EditedValueMax = (int)frMaxPos;
            vm_FRStartPosition.EditValue = frStartPos;

            vm_FREndPosition.EditValue = frEndPos;

            vm_ServoStartPosition.EditedValueMax = (int)servoMaxPos;
            vm_ServoStartPosition.EditValue = servoStartPos;

            vm_ServoEndPosition.EditValue = servoEndPos;

            // Limits the area editor to maxAreaNum before its value is set.
            vm_TransAreaNum.EditedValueMax = (int)maxAreaNum;
            vm_TransAreaNum.EditValue = transAreaNum;

            this.OnPropertyChanged("FormCaption");

            // Sets the enable states and end positions for the loaded values, since no callbacks
            // are attached yet.
            Change_UIEnableStatus();
            CalculateEndPos();
        }

        /// <summary>
        /// Copies the working fields, not the parameter's values, into the stored config; only
        /// FRChecked is taken from the parameter. Only the selected mode's fields are overwritten,
        /// so the other mode's stored values are kept.
        /// </summary>
        private void AssignTransferConfig(ECamTransferConfigAS configParameter)
        {
            if (configParameter.FRChecked)
            {
                transferConfig.FRChecked = true;
                transferConfig.FRStartPos = frStartPos;
                transferConfig.FREndPos = frEndPos;
            }
            else
            {
                transferConfig.FRChecked = false;
                transferConfig.ServoNum = servoNum;
                transferConfig.ServoStartPos = servoStartPos;
                transferConfig.ServoEndPos = servoEndPos;
                transferConfig.IsSyncToPLC = IsSyncToPLC;
            }
            transferConfig.TransAreaNum = transAreaNum;
        }
    }
}
