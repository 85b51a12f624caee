namespace PelreLin.DranoVel.Solradex.View.Wpf.Resources
{
    /// <summary>
    /// The language keys the gain tuning diagram names (its labels pass nameof(StringTable.X) to
    /// ConfigTextBlock, which looks the key up in Language); each constant holds its own name.
    /// </summary>
    public static class StringTable
    {
        public const string CMS_GAIN_TUNING_AFTER_LOWPASS_FILTER = nameof(CMS_GAIN_TUNING_AFTER_LOWPASS_FILTER);
        public const string CMS_GAIN_TUNING_AFTER_MOVING_FILTER = nameof(CMS_GAIN_TUNING_AFTER_MOVING_FILTER);
        public const string CMS_GAIN_TUNING_BEFORE_LOWPASS_FILTER = nameof(CMS_GAIN_TUNING_BEFORE_LOWPASS_FILTER);
        public const string CMS_GAIN_TUNING_BEFORE_MOVING_FILTER = nameof(CMS_GAIN_TUNING_BEFORE_MOVING_FILTER);
        public const string CMS_GAIN_TUNING_DELAY_TIME = nameof(CMS_GAIN_TUNING_DELAY_TIME);
        public const string CMS_GAIN_TUNING_FILTER_TIME = nameof(CMS_GAIN_TUNING_FILTER_TIME);
        public const string CMS_GAIN_TUNING_POSITION_CURVE = nameof(CMS_GAIN_TUNING_POSITION_CURVE);
        public const string CMS_PositionCommand = nameof(CMS_PositionCommand);
        public const string CMS_SPEED = nameof(CMS_SPEED);
        public const string CMS_SPEED_CURVE = nameof(CMS_SPEED_CURVE);
        public const string CMS_TIME = nameof(CMS_TIME);
    }
}
