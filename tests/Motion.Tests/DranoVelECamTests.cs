using PelreLin.DranoVel.Motion.Kinematics.Cam;
using PelreLin.DranoVel.Motion.Kinematics.Curve;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace Motion.Tests
{
    public class DranoVelECamTests
    {
        // The program's language manager, with no texts loaded: curve names show as their keys.
        static DranoVelECamTests()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            UIFrameworkManager.LanguageManager = languageManager;
        }

        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        // A cam of 7th order and simple harmonic segments runs through its points, and moving a
        // point rebuilds the segments on either side of it.
        [Theory]
        [InlineData(CurveType.ECAM_POLYNOMIAL_7)]
        [InlineData(CurveType.ECAM_SIMPLE_HARMONIC)]
        public void EditedPointRebuildsItsSegments(CurveType type)
        {
            var cam = new ECam();
            cam.Table.Add(new ECamData(0, 0, type));
            cam.Table.Add(new ECamData(180, 90, type));
            cam.Table.Add(new ECamData(360, 0, type));
            Assert.Equal(90, cam.Table[0].Curve.GetY(180), 6);
            Assert.Equal(0, cam.Table[0].Curve.Differentiate(180), 6);

            cam.Table[1].SlaveAxis = 120;

            Assert.Equal(120, cam.Table[0].Curve.GetY(180), 6);
            Assert.Equal(120, cam.Table[1].Curve.GetY(180), 6);
            Assert.Equal(60, cam.Table[0].Curve.GetY(90), 6);
        }

        // Removing the first point makes the next point the start of the cam.
        [Fact]
        public void RemovingTheFirstPointKeepsTheRestOfTheCam()
        {
            var cam = new ECam();
            cam.Table.Add(new ECamData(0, 0, CurveType.ECAM_STRAIGHT_LINE));
            cam.Table.Add(new ECamData(180, 90, CurveType.ECAM_STRAIGHT_LINE));
            cam.Table.Add(new ECamData(360, 0, CurveType.ECAM_STRAIGHT_LINE));

            cam.Table.RemoveAt(0);

            Assert.Equal(2, cam.Table.Count);
            Assert.Equal(45, cam.Table[0].Curve.GetY(270), 6);
        }
    }
}
