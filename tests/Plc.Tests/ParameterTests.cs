using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using Xunit;

namespace Plc.Tests
{
    /// <summary>The controller's parameter setting (the "ParameterSetting" tool node built from the description file).</summary>
    public class ParameterTests
    {
        [Fact]
        public void SetParameter_KeptInTheProjectStructure_AndLoadedIntoANewController()
        {
            var plc = AsPlc.NewController();
            var watchdog = (PlcParameter)plc.ParameterSetting.GetParameterById("Param-100", false);
            Assert.Equal(200, watchdog.BufferValue);
            watchdog.BufferValue = 500;

            var saved = new Project_Device { ParameterSetting = (Project_ParameterSetting)plc.ParameterSetting.GetLatestProjectStructure() };
            var reopened = AsPlc.NewController();
            reopened.ParameterSetting.LoadProjectStructure(saved);

            Assert.Equal(500, ((PlcParameter)reopened.ParameterSetting.GetParameterById("Param-100", false)).BufferValue);
        }
    }
}
