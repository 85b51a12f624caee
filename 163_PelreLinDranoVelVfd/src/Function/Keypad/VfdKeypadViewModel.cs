/*
 * View model behind the VFD keypad screen: it holds the indicator flags and display texts the
 * keypad view binds to. The flags and texts are read and written through the base class's
 * GetProperty and SetProperty. The constructor ties it to a VfdKeypad and its device and starts in
 * reference-frequency mode with STOP lit. When the view changes ModeType, it must then call
 * RaisePropertiesChanged, which derives the five mode flags from the mode and asks bindings to
 * refresh the mode name and value texts. RUN/STOP and the other key indicators are set directly by
 * the view.
 */
namespace PelreLin.DranoVel.Vfd.Function.Keypad
{
    using System;
    using System.Linq;


    using PelreLin.DranoVel.Product.Modules.Layouts;
    using PelreLin.DranoVel.Product.Function;

    /// <summary>
    ///   VFD Keypad 畫面所需之viewModel
    /// </summary>
    public class VfdKeypadViewModel : DeviceDocumentPanel
    {
        /// <summary>
        /// VfdKeyPad物件
        /// </summary>
        private VfdKeypad keypad;

        /// <summary>
        /// 參考頻率
        /// </summary>
        public bool IsReferenceFrequency
        {
            get { return this.GetProperty(() => this.IsReferenceFrequency); }
            set { this.SetProperty(() => this.IsReferenceFrequency, value); }
        }

        /// <summary>
        /// 輸出頻率
        /// </summary>
        public bool IsOutputFrequency
        {
            get { return this.GetProperty(() => this.IsOutputFrequency); }
            set { this.SetProperty(() => this.IsOutputFrequency, value); }
        }

        /// <summary>
        /// 輸出電流
        /// </summary>
        public bool IsOutputCurrent
        {
            get { return this.GetProperty(() => this.IsOutputCurrent); }
            set { this.SetProperty(() => this.IsOutputCurrent, value); }
        }

        /// <summary>
        /// 用戶定義
        /// </summary>
        public bool IsUserDefine
        {
            get { return this.GetProperty(() => this.IsUserDefine); }
            set { this.SetProperty(() => this.IsUserDefine, value); }
        }

        /// <summary>
        /// RUN點亮
        /// </summary>
        public bool IsRUN
        {
            get { return this.GetProperty(() => this.IsRUN); }
            set { this.SetProperty(() => this.IsRUN, value); }
        }

        /// <summary>
        /// STOP點亮
        /// </summary>
        public bool IsSTOP
        {
            get { return this.GetProperty(() => this.IsSTOP); }
            set { this.SetProperty(() => this.IsSTOP, value); }
        }

        /// <summary>
        /// JOG點亮
        /// </summary>
        public bool IsJOG
        {
            get { return this.GetProperty(() => this.IsJOG); }
            set { this.SetProperty(() => this.IsJOG, value); }
        }

        /// <summary>
        /// FWD點亮
        /// </summary>
        public bool IsFWD
        {
            get { return this.GetProperty(() => this.IsFWD); }
            set { this.SetProperty(() => this.IsFWD, value); }
        }

        /// <summary>
        /// REV點亮
        /// </summary>
        public bool IsREV
        {
            get { return this.GetProperty(() => this.IsREV); }
            set { this.SetProperty(() => this.IsREV, value); }
        }

        /// <summary>
        /// 優先主機控制
        /// </summary>
        public bool IsAll
        {
            get { return this.GetProperty(() => this.IsAll); }
            set { this.SetProperty(() => this.IsAll, value); }
        }

        /// <summary>
        /// Mode類型
        ///    ReferenceFrequency                     //!< 參考頻率
        ///    OutputFrequency                        //!< 輸出頻率
        ///    OutputCurrent                          //!< 輸出電流
        ///    UserDefine                             //!< 用戶定義
        ///    All                                    //!< 優先主機控制
        /// </summary>
        public ModeType ModeType
        {
            get { return this.GetProperty(() => this.ModeType); }
            set { this.SetProperty(() => this.ModeType, value); }
        }

        /// <summary>
        /// ModeTypeName
        /// </summary>
        public string ModeTypeNameText
        {
            get
            {
                // Gives the enum member's name as text; Enum.GetName returns null for a value that
                // has no named member.
                return Enum.GetName(typeof(ModeType), this.ModeType);
            }
        }

        /// <summary>
        /// ModeTypeValue
        /// </summary>
        public string ModeTypeValueText
        {
            get
            {
                 // Chooses which stored text to show for the current mode; each branch returns the
                 // text property matching its mode.
                 if( this.ModeType == ModeType.ReferenceFrequency)
                 {
                     return this.ReferenceFrequencyValueText;
                 }
                 else if (this.ModeType == ModeType.OutputFrequency)
                 {
                     return this.OutputFrequencyValueText;
                 }
                 else if (this.ModeType == ModeType.OutputCurrent)
                 {
                     return this.OutputCurrentValueText;
                 }
                 else if (this.ModeType == ModeType.UserDefine)
                 {
                     return this.UserDefineText;
                 }
                // Any mode not matched above, including All, shows the fixed text "ALL" instead of
                // a stored value.
                return "ALL";
            }
        }

        /// <summary>
        /// ReferenceFrequencyValue
        /// </summary>
        public string ReferenceFrequencyValueText
        {
            get
            {
                return this.GetProperty(() => this.ReferenceFrequencyValueText);
            }
            set
            {
                this.SetProperty(() => this.ReferenceFrequencyValueText, value);
            }
        }

        /// <summary>
        /// OutputFrequencyValue
        /// </summary>
        public string OutputFrequencyValueText
        {
            get
            {
                return this.GetProperty(() => this.OutputFrequencyValueText);
            }
            set
            {
                this.SetProperty(() => this.OutputFrequencyValueText, value);
            }
        }

        /// <summary>
        /// OutputCurrentValue
        /// </summary>
        public string OutputCurrentValueText
        {
            get
            {
                return this.GetProperty(() => this.OutputCurrentValueText);
            }
            set
            {
                this.SetProperty(() => this.OutputCurrentValueText, value);
            }
        }

        /// <summary>
        /// UserDefineValue
        /// </summary>
        public string UserDefineText
        {
            get
            {
                return this.GetProperty(() => this.UserDefineText);
            }
            set
            {
                this.SetProperty(() => this.UserDefineText, value);
            }
        }

        /// <summary>
        /// Exposes the keypad so the view can reach its DeviceResource and ParameterUnit when the
        /// ParamData button is pressed.
        /// </summary>
        public VfdKeypad Keypad
        {
            get
            {
                return this.keypad;
            }
        }

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="keypad">VFD Keypad</param>
        public VfdKeypadViewModel(VfdKeypad keypad)
        {
            // A null keypad makes the following keypad.Device read throw NullReferenceException.
            this.keypad = keypad;

            // Fixed key under which this panel is identified through the DeviceDocumentPanel base.
            this.Key = "VfdKeypad";
            // The panel's device comes from the keypad rather than from a separate argument.
            this.Device = this.keypad.Device;

            // Defaults are applied last, after the key and device are set.
            this.Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Starts in reference-frequency mode, so the display text initially comes from
            // ReferenceFrequencyValueText.
            this.ModeType = ModeType.ReferenceFrequency;

            // Only the reference-frequency indicator is lit at start, matching the starting mode.
            this.IsReferenceFrequency = true;
            this.IsOutputFrequency = false;
            this.IsOutputCurrent = false;
            this.IsUserDefine = false;

            this.IsRUN = false;
            // The drive is shown as stopped at start, with STOP lit and RUN, JOG, FWD and REV off.
            this.IsSTOP = true;
            this.IsJOG = false;
            this.IsFWD = false;
            this.IsREV = false;

            // IsAll is derived from whether the starting mode is All.
            if (this.ModeType == ModeType.All)
            {
                this.IsAll = true;
            }
            else
            {
                this.IsAll = false;
            }
        }

        /// <summary>
        /// Raise Properties
        /// </summary>
        public void RaisePropertiesChanged()
        {
            // Each of the five blocks sets its own flag from the mode, and its else branch clears
            // that flag. For OutputFrequency, the first block clears IsReferenceFrequency, the
            // second lights only IsOutputFrequency, and the last three clear their own flags, so
            // only IsOutputFrequency ends up true.
            if (this.ModeType == ModeType.ReferenceFrequency)
            {
                this.IsReferenceFrequency = true;
                this.IsOutputFrequency = false;
                this.IsOutputCurrent = false;
                this.IsUserDefine = false;
                this.IsAll = false;
            }
            else
            {
                this.IsReferenceFrequency = false;
            }

            if (this.ModeType == ModeType.OutputFrequency)
            {
                this.IsReferenceFrequency = false;
                this.IsOutputFrequency = true;
                this.IsOutputCurrent = false;
                this.IsUserDefine = false;
                this.IsAll = false;
            }
            else
            {
                this.IsOutputFrequency = false;
            }

            if (this.ModeType == ModeType.OutputCurrent)
            {
                this.IsReferenceFrequency = false;
                this.IsOutputFrequency = false;
                this.IsOutputCurrent = true;
                this.IsUserDefine = false;
                this.IsAll = false;
            }
            else
            {
                this.IsOutputCurrent = false;
            }

            if (this.ModeType == ModeType.UserDefine)
            {
                this.IsReferenceFrequency = false;
                this.IsOutputFrequency = false;
                this.IsOutputCurrent = false;
                this.IsUserDefine = true;
                this.IsAll = false;
            }
            else
            {
                this.IsUserDefine = false;
            }

            // This block must stay last. For All, the four earlier else branches have already
            // cleared their flags, and this block then lights all five. If it ran earlier, those
            // else branches would turn its flags back off.
            if (this.ModeType == ModeType.All)
            {
                this.IsReferenceFrequency = true;
                this.IsOutputFrequency = true;
                this.IsOutputCurrent = true;
                this.IsUserDefine = true;
                this.IsAll = true;
            }
            else
            {
                this.IsAll = false;
            }

            // The two text properties have no setter, so nothing else raises a change for them
            // here; these calls make bindings re-read both for the new mode.
            this.RaisePropertyChanged("ModeTypeNameText");
            this.RaisePropertyChanged("ModeTypeValueText");
        }
    }
}
