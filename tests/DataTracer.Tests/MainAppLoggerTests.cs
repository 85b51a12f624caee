using PelreLin.DranoVel.Plc.Function.Oscilloscope;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The main application's data logger of a new controller (AS.InitialOscilloscopeFunction).</summary>
    public class MainAppLoggerTests
    {
        [Fact]
        public void AVariableTheLoggerAlreadyShows_IsRefusedWhenAddedAgain()
        {
            var device = Plc.Tests.AsPlc.NewController();
            var logger = device.DataLogger;
            var speed = new VariableItem("Speed", new ElementaryType(ElementaryDataType.WORD), VarScope.VAR_GLOBAL, true, MainWorkSheetType.Global) { Address = "D100" };

            logger.AddVariableWithCheck(speed);
            // The same variable again: the channel group refuses it (a warning the user answers with OK).
            logger.AddVariableWithCheck(speed);

            Assert.Same(speed, Assert.Single(logger.ChannelGroup.DeviceChannels).VariableItem);
        }
    }
}
