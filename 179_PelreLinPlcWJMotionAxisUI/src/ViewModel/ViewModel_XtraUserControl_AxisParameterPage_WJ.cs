/*
 * Builds the view models behind a WJ axis parameter page. The page model reads the axis type from
 * the axis setting and creates either a servo page or an encoder page. It creates the other
 * sub-page models from group items that it looks up by type name in the axis setting's group item
 * manager. The cyclic communication model stores its velocity, torque, current and user-defined
 * selections directly on its group item, and keeps their summed byte length within 8. The encoder
 * models link the encoder mode to data source editing, and the motion curve model reads binding
 * parameters as numbers.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using System;
using Extension = SolsaVel.Common.Utility.Extension;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// Top-level page model for one WJ axis. It exposes each sub-page model through an internal
    /// property for the view to bind. The constructor registers this instance as the axis setting's
    /// BindingControl and subscribes to axis type changes. DisposeEvent removes that subscription.
    /// </summary>
    public class ViewModel_XtraUserControl_AxisParameterPage_WJ : ViewModelBase
        {
        #region Local Instances
        /// <summary>
        /// Taken from the axis setting's SuperManager; it is used only to reach the manager's
        /// Properties.
        /// </summary>
        private AxisPoolManagerWJ _AxisManager;
        /// <summary>
        /// Supplies IsEtherCatMachine for the cyclic communication page visibility rule.
        /// </summary>
        private AxisPropertiesWJ _AxisProperties;
        /// <summary>
        /// The axis being edited, cast to AxisSettingWJ; AxisType and every sub-model read from it.
        /// </summary>
        private AxisSettingWJ _AxisSettingPtr;
        /// <summary>
        /// Only one of the servo and encoder page models is created, depending on AxisType. The
        /// group-item based models stay null when their group item is not found.
        /// </summary>
        private ViewModel_XtraUserControl_ServoPage vModel_XtraUserControl_ServoPage;
        private ViewModel_XtraUserControl_EncoderPage vModel_XtraUserControl_EncoderPage;
        private ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage vModel_XtraUserControl_UnitAndTransmissionMechanismPage;
        private ViewModel_XtraUserControl_MotionParameters_WJ vModel_XtraUserControl_MotionParameters_WJ;
        private ViewModel_XtraUserControl_HomingParameterSettingWJ vModel_XtraUserControl_Homing;
        private ViewModel_XtraUserControl_CyclicCommunicationData vModel_XtraUserControl_CyclicCommunicationData;
        private ViewModel_XtraUserControl_ParameterSetting vModel_XtraUserControl_ParameterSetting;
        private ViewModel_XtraUserControl_ParameterEditing vModel_XtraUserControl_ParameterEditing;
        private ViewModel_XtraUserControl_AutoSdo vModel_XtraUserControl_AutoSdo;
        
        /// <summary>
        /// Source for the motion parameter and homing models. Its Para_AxisType change event drives
        /// AxistypePropertChanged.
        /// </summary>
        private GroupItem_ParaBindingWJ groupItemBindingPara;
        #endregion

        #region Local Field
        /// <summary>
        /// Shared by the servo or encoder page model and by the parameter setting model (through
        /// Vm_UnitDisplay). It stays null when the constructor got a null axis.
        /// </summary>
        private GraphicViewControllerWJ ViewController;
        #endregion

        #region Property

       

        public AxisPropertiesWJ.SingleAxisType AxisType
        {
            // Converts the stored numeric AxisType value of the setting into the WJ enum on every
            // read, so it reflects the current setting.
            get { return (AxisPropertiesWJ.SingleAxisType)_AxisSettingPtr.AxisType.Value; }
        }
        public bool IsCyclicCommunicationDataPageVisible
        {
            // True only for Servo_Axis on a machine that is not EtherCat. The value is raised
            // again whenever the axis type parameter changes.
            get
            {
                // 僅伺服軸且非 EtherCat 機種時，才開放設定交握訊息，其餘時機禁止
                if (AxisType.Equals(AxisPropertiesWJ.SingleAxisType.Servo_Axis) && !_AxisProperties.IsEtherCatMachine) { return true; }
                return false;
            }
        }
        internal ViewModel_XtraUserControl_ServoPage VModel_XtraUserControl_ServoPage
        { get { return vModel_XtraUserControl_ServoPage; } }
        internal ViewModel_XtraUserControl_EncoderPage VModel_XtraUserControl_EncoderPage
        { get { return vModel_XtraUserControl_EncoderPage; } }
        internal ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage VModel_XtraUserControl_UnitAndTransmissionMechanismPage
        { get { return vModel_XtraUserControl_UnitAndTransmissionMechanismPage; } }
        internal ViewModel_XtraUserControl_MotionParameters_WJ VModel_XtraUserControl_MotionParameters_WJ
        { get { return vModel_XtraUserControl_MotionParameters_WJ; } }
        internal ViewModel_XtraUserControl_HomingParameterSettingWJ VModel_XtraUserControl_Homing
        { get { return vModel_XtraUserControl_Homing; } }
        internal ViewModel_XtraUserControl_CyclicCommunicationData VModel_XtraUserControl_CyclicCommunicationData
         { get { return vModel_XtraUserControl_CyclicCommunicationData; } }
        internal ViewModel_XtraUserControl_ParameterSetting VModel_XtraUserControl_ParameterSetting
            { get { return vModel_XtraUserControl_ParameterSetting; } }
        internal ViewModel_XtraUserControl_ParameterEditing VModel_XtraUserControl_ParameterEditing
        { get { return vModel_XtraUserControl_ParameterEditing; } }
        internal ViewModel_XtraUserControl_AutoSdo VModel_XtraUserControl_AutoSdo
        { get { return vModel_XtraUserControl_AutoSdo; } }
        #endregion

        #region Constructor
        /// <summary>
        /// With a null axis the constructor returns at once and leaves every field null.
        /// IsBasicSettingPageGetErrors and FocusOnErrorImplement check ViewController for null and
        /// return early in that case.
        /// </summary>
        public ViewModel_XtraUserControl_AxisParameterPage_WJ(IAxisSetting axis)
        {
            if (axis == null) { return; }
            _AxisSettingPtr = axis as AxisSettingWJ; // 目前尚在使用的系統主要型別
            // Links the axis setting back to this view model before any sub-model is built.
            _AxisSettingPtr.BindingControl = this;
            _AxisManager = _AxisSettingPtr.SuperManager as AxisPoolManagerWJ;
            _AxisProperties = _AxisManager.Properties as AxisPropertiesWJ;
            // Created before the switch because both the servo and the encoder page models are
            // constructed from it.
            ViewController = new GraphicViewControllerWJ(_AxisSettingPtr);
            {
                // Axis type values other than the two listed create neither page model, so both
                // page properties return null.
                switch (AxisType)
                {
                    // The WJ model has one servo type (Servo_Axis) and one encoder type (Encoder_Axis).
                    case AxisPropertiesWJ.SingleAxisType.Servo_Axis:
                        {
                            vModel_XtraUserControl_ServoPage = new ViewModel_XtraUserControl_ServoPage(ViewController);

                            break;
                        }

                    case AxisPropertiesWJ.SingleAxisType.Encoder_Axis:
                        {
                            vModel_XtraUserControl_EncoderPage = new ViewModel_XtraUserControl_EncoderPage(ViewController);
                            break;
                        }
                    default: break;
                }
            }
            // Each lookup below uses the group item's type name as the key. A lookup that returns
            // null skips the sub-model that depends on it.
            var grpMgr = _AxisSettingPtr.GroupItemsMgr;


            // Created unconditionally from the axis setting, unlike the group-item based models.
            vModel_XtraUserControl_UnitAndTransmissionMechanismPage = new ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage(_AxisSettingPtr);

            var groupItem_ParaSetting = (GroupItem_ParameterSetting)grpMgr.GetGroupItemByPropName(nameof(GroupItem_ParameterSetting));
            if (groupItem_ParaSetting != null)
            {
                // Receives the controller's unit display model, so this page shows values in the
                // controller's units.
                vModel_XtraUserControl_ParameterSetting = new ViewModel_XtraUserControl_ParameterSetting(groupItem_ParaSetting, ViewController.Vm_UnitDisplay);
            }

            //-----------------------UI/Get group item about "MotionParameter"
            groupItemBindingPara = (GroupItem_ParaBindingWJ)grpMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ));
            if (groupItemBindingPara != null)
            {
                vModel_XtraUserControl_MotionParameters_WJ = new ViewModel_XtraUserControl_MotionParameters_WJ(groupItemBindingPara);
            }
            var groupItem_CyclicCommunicationData = (GroupItem_CyclicCommunicationData)grpMgr.GetGroupItemByPropName(
                nameof(GroupItem_CyclicCommunicationData));
            if (groupItem_CyclicCommunicationData != null)
            {
                vModel_XtraUserControl_CyclicCommunicationData =
                    new ViewModel_XtraUserControl_CyclicCommunicationData(groupItem_CyclicCommunicationData);
            }
            // The homing model is created when the parameter-setting group item exists, but it is
            // constructed from the binding group item.
            if (groupItem_ParaSetting != null)
            {
                vModel_XtraUserControl_Homing
                    = new ViewModel_XtraUserControl_HomingParameterSettingWJ(groupItemBindingPara);

            }


            // Subscribes to axis type changes. The handler re-raises the cyclic page visibility
            // and refreshes the bound controls; DisposeEvent must remove this handler.
            groupItemBindingPara.Para_AxisType.PropertyChanged += AxistypePropertChanged;
        }


        #endregion
        /// <summary>
        /// Passes the current axis setting to the WJ handler, which opens the import dialog.
        /// </summary>
        internal void ImportFile()
        {
            AxisAppFunctionalHandlerWJ.OpenAxisImportDialog(_AxisSettingPtr);
        }
        /// <summary>
        /// Export button invokes this function to export the axis setting
        /// </summary>
        internal void ExportFile()
        {
            AxisAppFunctionalHandlerWJ.OpenAxisExportDialog(_AxisSettingPtr);
        }
        /// <summary>
        /// 讓 AxisSetting Run RestoreToDefaultValue。
        /// </summary>
        internal void RestoreToDefaultValue()
        {
            // Resets the whole axis setting; this model holds no default values of its own.
            _AxisSettingPtr.RestoreToDefaultValue();
        }
        /// <summary>
        /// Returns false when there is no controller (null axis in the constructor); otherwise it
        /// returns the controller's own check of the basic setting page.
        /// </summary>
        internal bool IsBasicSettingPageGetErrors()
        {
            if (ViewController == null) { return false; }
            return ViewController.IsBasicSettingPageGetErrors();
        }

        #region Private Method
        /// <summary>
        /// Counterpart of the subscription made at the end of the constructor.
        /// </summary>
        protected override void DisposeEvent()
        {
            groupItemBindingPara.Para_AxisType.PropertyChanged -= AxistypePropertChanged;
        }

        /// <summary>
        /// Only ServoAxisNoBindingDeviceError is handled. It first refreshes the bound controls
        /// with 0 and the servo page model, then asks that page to focus the error. Any other error
        /// type is ignored.
        /// </summary>
        protected override void FocusOnErrorImplement(IErrorItem error)
        {
            if (ViewController == null) { return; }

            switch(error)
            {
                case Component.Motion.Axis.Model.Errors.ServoAxisNoBindingDeviceError tempError:
                    {
                        RefreshBindingControls(0, vModel_XtraUserControl_ServoPage);
                        vModel_XtraUserControl_ServoPage.SetFocusOnError(error);
                        break;
                    }
                default: break;
            }
        }
        
        
        #endregion

        #region UI Event Handlers
        /// <summary>
        /// Raised when the binding group item's axis type parameter changes. The visibility
        /// notification comes first, then a full refresh with no specific target model.
        /// </summary>
        private void AxistypePropertChanged(object sender,System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(IsCyclicCommunicationDataPageVisible));
            RefreshBindingControls(0, null);
        }
        #endregion


    }

    /// <summary>
    /// Edits which data are exchanged cyclically. The three system items and one user-defined item
    /// each contribute their byte length when checked. The check states and user data live on the
    /// group item, so this model keeps no state of its own.
    /// </summary>
    internal class ViewModel_XtraUserControl_CyclicCommunicationData : ViewModelBase
    {
        #region Local Instances
        private readonly GroupItem_CyclicCommunicationData _groupItemPtr;
        #endregion
        #region Local Field
        /// <summary>
        /// Upper limit, in bytes, for the summed length of all checked items; a total of exactly 8
        /// is allowed.
        /// </summary>
        private readonly ushort MaxTotalLength = 8; // 8 Bytes
        /// <summary>
        /// The three system lengths are read once per instance from CyclicComDataWJ.
        /// </summary>
        private readonly ushort VelocityLength
            = CyclicComDataWJ.GetSystemDataLength(CyclicIndexType.Velocity);
        private readonly ushort TorqueLength
            = CyclicComDataWJ.GetSystemDataLength(CyclicIndexType.Torque);
        private readonly ushort CurrentLength
            = CyclicComDataWJ.GetSystemDataLength(CyclicIndexType.Current);
        #endregion


        #region Constructor
        internal ViewModel_XtraUserControl_CyclicCommunicationData(GroupItem_CyclicCommunicationData groupItemPtr)
        {
            _groupItemPtr = groupItemPtr;
        }
        #endregion

        #region Property
        #region Check box
        /// <summary>
        /// Unchanged values return early. The user checkbox enabled state is computed before the
        /// new flag is stored, because SetUserCheckedEnabledState starts from the stored flags and
        /// then adds or subtracts the item's length itself.
        /// </summary>
        public bool IsVelocityChk
        {
            get => _groupItemPtr._IsVelocityChecked;
            set
            {
                if (_groupItemPtr._IsVelocityChecked == value) { return; }

                // Assigning false here also unchecks the user-defined item through the
                // IsUserChkEnabled setter.
                IsUserChkEnabled = SetUserCheckedEnabledState(CyclicIndexType.Velocity, value);
                _groupItemPtr._IsVelocityChecked = value;
                OnPropertyChanged(nameof(IsVelocityChk));
            }
        }

        public bool IsTorqueChk
        {
            get => _groupItemPtr._IsTorqueChecked;
            set
            {
                if (_groupItemPtr._IsTorqueChecked == value) { return; }
                // Same order as for velocity: the capacity test runs on the old flags, then the
                // new value is stored.
                IsUserChkEnabled = SetUserCheckedEnabledState(CyclicIndexType.Torque, value);
                _groupItemPtr._IsTorqueChecked = value;
                OnPropertyChanged(nameof(IsTorqueChk));
            }
        }

        public bool IsCurrentChk
        {
            get => _groupItemPtr._IsCurrentChecked;
            set
            {
                if (_groupItemPtr._IsCurrentChecked == value) { return; }

                // Same order as for velocity: the capacity test runs on the old flags, then the
                // new value is stored.
                IsUserChkEnabled = SetUserCheckedEnabledState(CyclicIndexType.Current, value);
                _groupItemPtr._IsCurrentChecked = value;
                OnPropertyChanged(nameof(IsCurrentChk));
            }
        }

        /// <summary>
        /// The box is left unchecked if the capacity test fails, because the stored flag becomes
        /// the test result rather than the requested value. Unchecking, or setting an unchanged
        /// value, stores the value directly.
        /// </summary>
        public bool IsUserChk
        {
            get => _groupItemPtr._IsUserDefinedChecked;
            set
            {
                // false=>true時測試總容量，true=>false則直接做
                if (value && (_groupItemPtr._IsUserDefinedChecked != value))
                {
                    // Index 0 is passed here. SetUserCheckedEnabledState treats any index other
                    // than the three system ones as a user check and uses the user-defined length.
                    IsUserChkEnabled = SetUserCheckedEnabledState(0, value);
                    _groupItemPtr._IsUserDefinedChecked = IsUserChkEnabled;
                }
                else
                {
                    _groupItemPtr._IsUserDefinedChecked = value;
                }
                OnPropertyChanged(nameof(IsUserChk));
            }
        }
        /// <summary>
        /// The getter recomputes the value on each read and does not store it. When the user item
        /// is unchecked, it adds the user length to the checked total; for example, 6 bytes of
        /// system items plus a user length of 3 gives 9, which disables the box. When the user item
        /// is checked, the box is always enabled so it can be unchecked.
        /// </summary>
        public bool IsUserChkEnabled
        {
            get {
                var totalLength = CalTotalLength();
                var userDataLength = _groupItemPtr._UserDefinedData.Length;
                // 因為user是因為false時加上user的長度計算情境，以下這段代碼僅為防呆 
                if (_groupItemPtr._IsUserDefinedChecked == false)
                {
                    totalLength += userDataLength;
                    return IsTotalLengthValid(totalLength);
                }
                else
                {
                    return true;
                }
            }
            // The assigned value is not stored. A false value unchecks an active user item, then
            // the notification makes the view re-read the getter.
            set
            {
                if ((value == false) && (IsUserChk == true))
                {
                    IsUserChk = false;
                }
                OnPropertyChanged(nameof(IsUserChkEnabled));
            }
        }
        #endregion
        #region User defined
        /// <summary>
        /// The getter shows the index as four uppercase hex digits. The setter parses hex text and
        /// rejects the three system indices with a warning, leaving the old index in place. Any
        /// parse failure is swallowed, so the previous value stays and no notification is raised.
        /// </summary>
        public string Index
        {
            get => _groupItemPtr._UserDefinedData.Index.ToString("X4");
            set
            {
                try
                {
                    var uShortIndex = Extension.ConvertExtension.ConvertHexStringToUInt16(value);
                    switch (uShortIndex)
                    {
                        // 不可使用系統佔用的 index 數字
                        case (ushort)CyclicIndexType.Velocity:
                        case (ushort)CyclicIndexType.Torque:
                        case (ushort)CyclicIndexType.Current:
                            {
                                DisplayTool.MessageBox(
                                    ResourceAxis.InvalidUserCyclicPara,
                                    ResourceGeneral.Warning,
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Warning
                                    );
                                break;
                            }
                        default:
                            {
                                _groupItemPtr._UserDefinedData.Index = uShortIndex;
                                OnPropertyChanged(nameof(Index));
                                break;
                            }
                    }
                }
                catch { /*noneed*/ }
            }
        }
        /// <summary>
        /// The subindex is shown as unpadded hex and parsed back from hex text. Invalid text is
        /// ignored without notification.
        /// </summary>
        public string SubIndex
        {
            get => _groupItemPtr._UserDefinedData.Subindex.ToString("X");
            set
            {
                try
                {
                    _groupItemPtr._UserDefinedData.Subindex = Extension.ConvertExtension.ConvertHexStringToUInt16(value);
                    OnPropertyChanged(nameof(SubIndex));
                }
                catch { /*noneed*/ }
            }
        }
        /// <summary>
        /// The getter shows the length in decimal, while the setter parses the text with the hex
        /// converter, so "10" stores 16. If the new length makes the checked total exceed 8, the
        /// user item is unchecked.
        /// </summary>
        public string TypeLength
        {
            get => _groupItemPtr._UserDefinedData.Length.ToString();
            set
            {
                try
                {
                    _groupItemPtr._UserDefinedData.Length = Extension.ConvertExtension.ConvertHexStringToUInt16(value);
                    var totalLength = CalTotalLength();
                    if (!IsTotalLengthValid(totalLength)) { IsUserChk = false; };
                    OnPropertyChanged(nameof(TypeLength));
                }
                catch { /*noneed*/ }
            }
        }

        #endregion
        #endregion 

        #region Method
        #region Assist Button
        /// <summary>
        /// Does nothing without a current servo device. Otherwise it opens the CANopen assist form
        /// for that device and the user data. When the form closes with OK and a parameter is
        /// selected, it copies the index and subindex and sets the length to 1.
        /// </summary>
        internal void CANopenAssistButtonEdit_ButtonClick(object sender
            , DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (_groupItemPtr.GetCurrentServoDevice() is null) { return; }

            var laserIntersectVM
                = new ViewModel_XtraForm_CANopenAssist(_groupItemPtr.GetCurrentServoDevice()
                , _groupItemPtr._UserDefinedData);
            var frm =  new XtraForm_CANopenAssist(laserIntersectVM);
            if(frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var param = laserIntersectVM.VM_CurrentParam.Param;
                if (param != null)
                {
                    _groupItemPtr._UserDefinedData.Index = param.Index;
                    // A subindex of ushort.MaxValue from the selected parameter is stored as 0.
                    if (param.SubIndex.Equals(ushort.MaxValue))
                    {
                        _groupItemPtr._UserDefinedData.Subindex = 0;
                    }
                    else
                    {
                        _groupItemPtr._UserDefinedData.Subindex = param.SubIndex;
                    }

                    // The length is fixed at 1 here, whatever parameter was chosen.
                    _groupItemPtr._UserDefinedData.Length = 1;
                    // All three user fields are re-raised so the editors show the values copied
                    // from the dialog.
                    OnPropertyChanged(nameof(Index));
                    OnPropertyChanged(nameof(SubIndex));
                    OnPropertyChanged(nameof(TypeLength));
                }
            }
        }
        #endregion
        protected override void DisposeEvent()
        {
        }

        protected override void MultiLanguageImplement()
        {
        }
        /// <summary>
        /// 計算勾選項目的總長度
        /// </summary>
        /// <returns></returns>
        private ushort CalTotalLength()
        {
            // Each unchecked item adds 0. The user length counts only while the user item is
            // checked, so callers that test whether the user item fits add that length themselves.
            ushort length = 0;
            length += _groupItemPtr._IsVelocityChecked ? VelocityLength : (byte)0;
            length += _groupItemPtr._IsTorqueChecked ? TorqueLength : (byte)0;
            length += _groupItemPtr._IsCurrentChecked ? CurrentLength : (byte)0;
            length += _groupItemPtr._IsUserDefinedChecked ? _groupItemPtr._UserDefinedData.Length : (byte)0;
            return length;
        }
        private bool IsTotalLengthValid(ushort totalLength)
        {
            // Only totals above 8 fail; 8 itself is valid.
            if (totalLength > MaxTotalLength)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Predicts the total after one item changes. It starts from the stored flags and adds the
        /// item's length for a check or subtracts it for an uncheck. It returns false when the
        /// result exceeds 8. It also returns false when the result is exactly 8 from a system-item
        /// change while the user item is unchecked, because no room would remain for it. For
        /// example, if 6 bytes are stored and a 2-byte item is checked, the total is 8 and the user
        /// box gets disabled.
        /// </summary>
        private bool SetUserCheckedEnabledState(CyclicIndexType sysIdx, bool isChecked)
        {
            var totalLength = CalTotalLength();
            ushort targetLength = 0;
            // 防止使用Check on來計算，但因為是由下而上累積總長度，故使用target塑型length再運算
            bool isUserChecked = false;
            // Velocity, torque and current each pick their own length; any other index is handled
            // as the user item, with the requested state recorded.
            switch (sysIdx)
            {
                case CyclicIndexType.Velocity:
                    {
                        targetLength = VelocityLength;
                        break;
                    }
                case CyclicIndexType.Torque:
                    {
                        targetLength = TorqueLength;
                        break;
                    }
                case CyclicIndexType.Current:
                    {
                        targetLength = CurrentLength;
                        break;
                    }
                default:
                    {
                        isUserChecked = isChecked;
                        targetLength = _groupItemPtr._UserDefinedData.Length;
                        break;
                    }
            }
            // The result is cast to byte before the limit test.
            totalLength = isChecked ? (byte)(totalLength + targetLength)
                : (byte)(totalLength - targetLength);
            if (IsTotalLengthValid(totalLength))
            {
                // User checked本是處在未check狀態且Total length = max 那當傳入 user check == true，Total length一定會達到Max，
                // 但這個condition成立不代表user checked 想要true => false
                if ((totalLength == MaxTotalLength) && !isUserChecked && !_groupItemPtr._IsUserDefinedChecked)
                // 若成立代表以下狀態:user check == false,userchecked 皆已被check同樣為 new value = true，
                // 此情況下更改 new value => false 是正常情境。
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
    /// <summary>
    /// 處理GPIO軸別的ViewModel
    /// </summary>
    public class ViewModel_XtraUserControl_EncoderPage : ViewModelBase
    {
        /// <summary>
        /// Taken from the controller so this page edits the same axis as the parent page.
        /// </summary>
        AxisSettingWJ axisSettingPtr;

        private Component.Motion.Axis.UI.ViewModel.ViewModel_Identification vModel_Identification;
        private ViewModel_XtraUserControl_ID_WJ vModel_ID;
        private ViewModel_XtraUserControl_EncoderType vModel_EncoderType;
        private ViewModel_XtraUserControl_AxisTypeWJ vModel_AxisType;
        private ViewModel_XtraUserControl_EncoderModeSettingWJ vModel_EncoderModeSetting;

        #region Constructor
        GraphicViewControllerWJ ViewController;
        /// <summary>
        /// Builds the five encoder sub-models from the controller's axis setting. The
        /// identification model gets its helper from the manager's AppImpFuncObj cast to
        /// AxisAppImpFuncObject. The encoder type, axis type and encoder mode models all share the
        /// binding group item looked up by type name.
        /// </summary>
        internal ViewModel_XtraUserControl_EncoderPage(GraphicViewControllerWJ viewController)
        {
            ViewController = viewController;
            axisSettingPtr = ViewController.AxisSettingPtr;
            var axisManager = axisSettingPtr.SuperManager as AxisPoolManagerWJ;
            var grpMgr = axisSettingPtr.GroupItemsMgr;
            var bindingPara = (GroupItem_ParaBindingWJ)grpMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ));

            // The identifier check helper read below comes from this object.
            var appFObj = axisManager.AppImpFuncObj as AxisAppImpFuncObject;
            var idfHelper = appFObj.IdentifierCheckHelper;
            vModel_Identification = new Component.Motion.Axis.UI.ViewModel.ViewModel_Identification(idfHelper, axisSettingPtr.IdentifierName);
            vModel_ID = new ViewModel_XtraUserControl_ID_WJ(axisSettingPtr);
            var groupItemBinding = (GroupItem_ParaBindingWJ)grpMgr.GetGroupItemByPropName(
                nameof(GroupItem_ParaBindingWJ));

            vModel_EncoderType = new ViewModel_XtraUserControl_EncoderType(axisSettingPtr, groupItemBinding);
            vModel_AxisType = new ViewModel_XtraUserControl_AxisTypeWJ(groupItemBinding, axisSettingPtr);
            vModel_EncoderModeSetting = new ViewModel_XtraUserControl_EncoderModeSettingWJ(axisSettingPtr, groupItemBinding);

        }
        #endregion

        #region Property
        internal Component.Motion.Axis.UI.ViewModel.ViewModel_Identification VModel_Identification
        { get { return vModel_Identification; } }
        internal ViewModel_XtraUserControl_ID_WJ VModel_ID
        { get { return vModel_ID; } }
        internal ViewModel_XtraUserControl_EncoderType VModel_EncoderType
        { get { return vModel_EncoderType; } }
        internal ViewModel_XtraUserControl_AxisTypeWJ VModel_AxisType
        { get { return vModel_AxisType; } }
        internal ViewModel_XtraUserControl_EncoderModeSettingWJ VModel_EncoderModeSetting
        { get { return vModel_EncoderModeSetting; } }
        #endregion

        #region Private Method
        protected override void DisposeEvent()
        {
        }

        protected override void MultiLanguageImplement()
        {
        }
        #endregion
    }
    /// <summary>
    /// GPIO軸別的軸型態
    /// </summary>
    internal class ViewModel_XtraUserControl_EncoderType : ViewModelBase
    {
        /// <summary>
        /// Target of InitializeEncoderAxisServoSetting whenever the encoder mode is edited.
        /// </summary>
        private AxisSettingWJ axisSettingPtr;
        private GroupItem_ParaBindingWJ _groupItemPtr;
        /// <summary>
        /// Combo model over the binding group item's encoder mode parameter; it is disposed in
        /// DisposeEvent.
        /// </summary>
        private VM_GraphicComboParDdfPara vm_EncodeMode;
        private VM_GraphicComboParTextEditor_DataSource vm_DataSource;

        internal ViewModel_XtraUserControl_EncoderType(AxisSettingWJ axisSetting
            , GroupItem_ParaBindingWJ groupItem)
        {
            axisSettingPtr = axisSetting;
            _groupItemPtr = groupItem;
            vm_EncodeMode = new VM_GraphicComboParDdfPara(
                _groupItemPtr.Para_EncoderMode);
            // Runs after each encoder mode edit. It reinitializes the encoder axis servo settings,
            // then re-raises DataSourceEditingEnabled so the data source editor is enabled or
            // disabled to match.
            vm_EncodeMode.DoAfterEditValueSetted += () =>
            {
                axisSettingPtr.InitializeEncoderAxisServoSetting();
                OnPropertyChanged(nameof(DataSourceEditingEnabled));
            };
            // The data source model is created only when AppImpFuncObj is an
            // AxisAppImpFuncObjectWJ; otherwise Vm_DataSource stays null.
            var appFObj
                = axisSettingPtr.SuperManager.AppImpFuncObj as AxisAppImpFuncObjectWJ;
            if (appFObj != null)
            {
                vm_DataSource = new VM_GraphicComboParTextEditor_DataSource(_groupItemPtr.Para_DataSource, appFObj);
            }
        }
        /// <summary>
        /// default 關閉，encoder mode 選 3，開啟
        /// </summary>
        public bool DataSourceEditingEnabled
        {
            get
            {
                // The value is computed from the combo's current selection on each read and is not
                // stored.
                if (vm_EncodeMode.SelectedIndex == 3)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        internal VM_GraphicComboParDdfPara Vm_EncodeMode
        { get => vm_EncodeMode; }
        internal VM_GraphicComboParTextEditor_DataSource Vm_DataSource
        { get => vm_DataSource; }
        /// <summary>
        /// Releases the encoder mode combo model created in the constructor; the data source model
        /// is not disposed here.
        /// </summary>
        protected override void DisposeEvent()
        {
            vm_EncodeMode?.Dispose();
        }

        protected override void MultiLanguageImplement()
        {
        }
    }


    /// <summary>
    /// Supplies the motion curve base model with values read from the binding group item on each
    /// access. A missing parameter yields null, which Convert turns into 0. The byte ratios throw
    /// if the stored value does not fit 0 to 255.
    /// </summary>
    internal class ViewModel_XtraUserControl_MotionParameterCurves_WJ
        : ViewModel_XtraUserControl_MotionParameterCurves
    {
        #region LocalInstances
        private GroupItem_ParaBindingWJ _groupItemPtr;
        #endregion

        internal ViewModel_XtraUserControl_MotionParameterCurves_WJ(GroupItem_ParaBindingWJ groupItemPtr)
        {
            _groupItemPtr = groupItemPtr;
        }

        public override double MPC_MaxVel
        {
            // The velocity, time and simulation values are converted to double; only the two ratio
            // properties use byte.
            get { return Convert.ToDouble(_groupItemPtr.Para_MaxVelocity?.GetValue()); }
        }

        public override double MPC_AccTime
        {
            get { return Convert.ToDouble(_groupItemPtr.Para_AccelerationTime?.GetValue()); }
        }

        public override double MPC_DecTime
        {
            get { return Convert.ToDouble(_groupItemPtr.Para_DecelerationTime?.GetValue()); }
        }

        public override byte MPC_AccRatio
        {
            // Convert.ToByte rounds fractional values and throws OverflowException outside 0 to
            // 255.
            get { return Convert.ToByte(_groupItemPtr.Para_AccelerationRatio?.GetValue()); }
        }

        public override byte MPC_DecRatio
        {
            get { return Convert.ToByte(_groupItemPtr.Para_DecelerationRatio?.GetValue()); }
        }

        public override double MPC_Acc
        {
            get { return Convert.ToDouble(_groupItemPtr.Para_AccelerationSimulation?.GetValue()); }
        }

        public override double MPC_Dec
        {
            get { return Convert.ToDouble(_groupItemPtr.Para_DecelerationSimulation?.GetValue()); }
        }

        public override double MPC_AccJerk
        {
            get { return Convert.ToDouble(_groupItemPtr.Para_JerkSimulation?.GetValue()); }
        }


        protected override void DisposeEvent()
        {
        }

        protected override void MultiLanguageImplement()
        {
        }
    }
}
