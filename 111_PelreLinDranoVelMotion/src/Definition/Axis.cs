/*
 * Defines the kinds of axis and their enable states, each labelled through a language key. It also
 * defines an axis record whose type is fixed at construction, while its position code changes only
 * through UpdatePositionCode.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Motion.Definition
{
    /// <summary>
    /// Some pairs share a language key, so REAL_AXIS and RealAxis show the same label, as do
    /// VIRTUAL_AXIS and VirtualAxis; the values after CouplingGroup have no key at all.
    /// </summary>
    public enum AxesType
    {
        [LanguageKey("MOT_VirtualAxis")]
        VIRTUAL_AXIS = 0,
        [LanguageKey("MOT_RealAxis")]
        REAL_AXIS,
        [LanguageKey("MOT_RealEncoder")]
        REAL_ENCODER,
        [LanguageKey("MOT_RealAxis")]
        RealAxis,
        [LanguageKey("MOT_VirtualAxis")]
        VirtualAxis,
        [LanguageKey("MOT_AxesGroup")]
        CouplingGroup,
        // Members the motion controller (117) uses, beside the ones above.
        None, V, Virtual, Ethercat, PTP, Gantry, Motor
    }
    /// <summary>
    /// ENABLE_AXIS and Used share a label, as do DISABLE_AXIS and NotUsed, but their numbers differ
    /// (0 and 1 against 2 and 3).
    /// </summary>
    public enum AxisUsingState
    {
        [LanguageKey("MOT_EnableAxis")]
        ENABLE_AXIS = 0,
        [LanguageKey("MOT_DisableAxis")]
        DISABLE_AXIS,
        [LanguageKey("MOT_EnableAxis")]
        Used,
        [LanguageKey("MOT_DisableAxis")]
        NotUsed
    }

    public interface IAxis
    {
        AxesType AxisType { get; }
        string AxisDisplayName { get; set; }
        uint PositionCode { get; }
        string ProductName { get; set; }
        void UpdatePositionCode(uint code);
    }
    public class Axis : IAxis
    {
        public string AxisDisplayName{ get; set; }

        public AxesType AxisType { get; private set; }

        public uint PositionCode { get; private set; }

        public string ProductName { get; set; }

        public Axis(string axisDisplayName, AxesType axisType, uint posistionCode, string productName)
        {
            AxisDisplayName = axisDisplayName;
            AxisType = axisType;
            PositionCode = posistionCode;
            ProductName = productName;
        }

        /// <summary>
        /// Overwrites the code without any range check.
        /// </summary>
        public void UpdatePositionCode(uint code)
        {
            PositionCode = code;
        }
        
    }
}
