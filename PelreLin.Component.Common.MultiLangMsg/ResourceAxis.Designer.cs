namespace PelreLin.Component.Common.MultiLangMsg
{
    /// <summary>
    /// Strongly typed access to the ResourceAxis texts. The texts themselves are not in the tree:
    /// ResourceAxis.resx is an empty placeholder, so every lookup returns null.
    /// </summary>
    public class ResourceAxis
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ResourceAxis()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("PelreLin.Component.Common.MultiLangMsg.ResourceAxis", typeof(ResourceAxis).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string ACircle => ResourceManager.GetString("ACircle", resourceCulture);

        public static string AxisIdIsUsed => ResourceManager.GetString("AxisIdIsUsed", resourceCulture);

        public static string AxisNumberExceedsLimit => ResourceManager.GetString("AxisNumberExceedsLimit", resourceCulture);

        public static string BallScrew => ResourceManager.GetString("BallScrew", resourceCulture);

        public static string BeltPulley => ResourceManager.GetString("BeltPulley", resourceCulture);

        public static string Circumference => ResourceManager.GetString("Circumference", resourceCulture);

        public static string ClickServoGearRatioPPRDisplay => ResourceManager.GetString("ClickServoGearRatioPPRDisplay", resourceCulture);

        public static string ClickToEditPPR => ResourceManager.GetString("ClickToEditPPR", resourceCulture);

        public static string DoYouWantToResotreParamToDefault => ResourceManager.GetString("DoYouWantToResotreParamToDefault", resourceCulture);

        public static string DoesAxisTypeContinuousToChange => ResourceManager.GetString("DoesAxisTypeContinuousToChange", resourceCulture);

        public static string EncoderDataSourceIdentifierSettingError => ResourceManager.GetString("EncoderDataSourceIdentifierSettingError", resourceCulture);

        public static string EoncoderModeEtherCatEncoderSettingError => ResourceManager.GetString("EoncoderModeEtherCatEncoderSettingError", resourceCulture);

        public static string HomingMode_1 => ResourceManager.GetString("HomingMode_1", resourceCulture);

        public static string HomingMode_10 => ResourceManager.GetString("HomingMode_10", resourceCulture);

        public static string HomingMode_11 => ResourceManager.GetString("HomingMode_11", resourceCulture);

        public static string HomingMode_12 => ResourceManager.GetString("HomingMode_12", resourceCulture);

        public static string HomingMode_13 => ResourceManager.GetString("HomingMode_13", resourceCulture);

        public static string HomingMode_14 => ResourceManager.GetString("HomingMode_14", resourceCulture);

        public static string HomingMode_15 => ResourceManager.GetString("HomingMode_15", resourceCulture);

        public static string HomingMode_18 => ResourceManager.GetString("HomingMode_18", resourceCulture);

        public static string HomingMode_19 => ResourceManager.GetString("HomingMode_19", resourceCulture);

        public static string HomingMode_2 => ResourceManager.GetString("HomingMode_2", resourceCulture);

        public static string HomingMode_20 => ResourceManager.GetString("HomingMode_20", resourceCulture);

        public static string HomingMode_21 => ResourceManager.GetString("HomingMode_21", resourceCulture);

        public static string HomingMode_22 => ResourceManager.GetString("HomingMode_22", resourceCulture);

        public static string HomingMode_23 => ResourceManager.GetString("HomingMode_23", resourceCulture);

        public static string HomingMode_24 => ResourceManager.GetString("HomingMode_24", resourceCulture);

        public static string HomingMode_25 => ResourceManager.GetString("HomingMode_25", resourceCulture);

        public static string HomingMode_26 => ResourceManager.GetString("HomingMode_26", resourceCulture);

        public static string HomingMode_27 => ResourceManager.GetString("HomingMode_27", resourceCulture);

        public static string HomingMode_28 => ResourceManager.GetString("HomingMode_28", resourceCulture);

        public static string HomingMode_29 => ResourceManager.GetString("HomingMode_29", resourceCulture);

        public static string HomingMode_3 => ResourceManager.GetString("HomingMode_3", resourceCulture);

        public static string HomingMode_30 => ResourceManager.GetString("HomingMode_30", resourceCulture);

        public static string HomingMode_33 => ResourceManager.GetString("HomingMode_33", resourceCulture);

        public static string HomingMode_34 => ResourceManager.GetString("HomingMode_34", resourceCulture);

        public static string HomingMode_35 => ResourceManager.GetString("HomingMode_35", resourceCulture);

        public static string HomingMode_4 => ResourceManager.GetString("HomingMode_4", resourceCulture);

        public static string HomingMode_5 => ResourceManager.GetString("HomingMode_5", resourceCulture);

        public static string HomingMode_6 => ResourceManager.GetString("HomingMode_6", resourceCulture);

        public static string HomingMode_7 => ResourceManager.GetString("HomingMode_7", resourceCulture);

        public static string HomingMode_8 => ResourceManager.GetString("HomingMode_8", resourceCulture);

        public static string HomingMode_9 => ResourceManager.GetString("HomingMode_9", resourceCulture);

        public static string InputValueIsNotCorrect => ResourceManager.GetString("InputValueIsNotCorrect", resourceCulture);

        public static string InvalidUserCyclicPara => ResourceManager.GetString("InvalidUserCyclicPara", resourceCulture);

        public static string NoBindingDeviceToServeAxis => ResourceManager.GetString("NoBindingDeviceToServeAxis", resourceCulture);

        public static string NoBindingServoDevice => ResourceManager.GetString("NoBindingServoDevice", resourceCulture);

        public static string Pitch => ResourceManager.GetString("Pitch", resourceCulture);

        public static string PleaseInputIdentifierFullName => ResourceManager.GetString("PleaseInputIdentifierFullName", resourceCulture);

        public static string RoundTable => ResourceManager.GetString("RoundTable", resourceCulture);

        public static string ServoDevice => ResourceManager.GetString("ServoDevice", resourceCulture);

        public static string ServoGearRatioPPRDisplay => ResourceManager.GetString("ServoGearRatioPPRDisplay", resourceCulture);

        public static string TheRangeIs => ResourceManager.GetString("TheRangeIs", resourceCulture);

        public static string ThisActionWillRefreshAllRelatedParameters => ResourceManager.GetString("ThisActionWillRefreshAllRelatedParameters", resourceCulture);

        public static string UnitDenominatorOutOfRangeError => ResourceManager.GetString("UnitDenominatorOutOfRangeError", resourceCulture);

        public static string UnitNumeratorOutOfRangeError => ResourceManager.GetString("UnitNumeratorOutOfRangeError", resourceCulture);
    }
}
