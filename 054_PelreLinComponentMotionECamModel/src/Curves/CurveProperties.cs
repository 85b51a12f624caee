/*
 * Holds a curve's settings: the fewest key points it needs, which derivatives are computed
 * automatically and whether symmetry can be edited. The defaults are 2, true, true, true and
 * false.
 */
namespace PelreLin.Component.Motion.ECam.Model.Curves
{
    /// <summary>
    /// CurveProperties,定義curve屬性如最少keypoint數,是否可以自動計算速度,是否可以自動計加速度,是否可以自動計算jerk
    /// </summary>
    public class CurveProperties
    {
        public int MinmumOfKeyPointNumber { get; set; } = 2;
        public bool IsAutoCalculateVelocity { get; set; } = true;
        public bool IsAutoCalculateAcceleration { get; set; } = true;
        public bool IsAutoCalculateJerk { get; set; } = true;
        public bool IsSymmtryCanEdit { get; set; } = false;
    }
    
}
