/*
 * Load-select and control-mode enums backed by short, with each member tagged by a LanguageKey for
 * its display text.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Vfd.Function.Configuration
{
    public enum VfdConfigurationLoadSelect : short
    {
        [LanguageKey("CMS_CONFIG_LOADSELECT_VFD_00")]
        NORMAL_DUTY = 0,
        [LanguageKey("CMS_CONFIG_LOADSELECT_VFD_01")]
        HEAVY_DUTY = 1,
        /// <summary>
        /// No member has value 2; SUPER_HEAVY_DUTY is 3, matching its key suffix _03.
        /// </summary>
        [LanguageKey("CMS_CONFIG_LOADSELECT_VFD_03")]
        SUPER_HEAVY_DUTY = 3
    }

    public enum VfdConfigurationControlMode : short
    {
        [LanguageKey("CMS_CONFIG_MODE_VFD_00")]
        VELOCITY = 0,
        [LanguageKey("CMS_CONFIG_MODE_VFD_01")]
        P2P_APR = 1,
        [LanguageKey("CMS_CONFIG_MODE_VFD_02")]
        TORQUE = 2,
        [LanguageKey("CMS_CONFIG_MODE_VFD_03")]
        HOMING = 3
    }
}
