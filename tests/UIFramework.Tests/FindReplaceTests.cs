using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using Xunit;

namespace UIFramework.Tests
{
    public class FindReplaceTests
    {
        [Fact]
        public void LookAtModeFiltersFoundTokens()
        {
            var info = new FindReplaceInfo { ProgrammingLookAtMode = ProgrammingLookAtMode.All };
            Assert.True(FindReplaceUtils.HasMatchLookAt(info, "anything"));

            info.ProgrammingLookAtMode = ProgrammingLookAtMode.VariableName;
            info.ProgrammingLookAtInfo.LocalVariableNames.Add("motor");
            Assert.True(FindReplaceUtils.HasMatchLookAt(info, "Motor.Speed[2]"));
            info.IsCheckedMatchCase = true;
            Assert.False(FindReplaceUtils.HasMatchLookAt(info, "Motor.Speed[2]"));

            info.ProgrammingLookAtMode = ProgrammingLookAtMode.Instructions;
            info.ProgrammingLookAtInfo.FBNames.Add("TON");
            Assert.True(FindReplaceUtils.HasMatchLookAt(info, "TON"));
            Assert.False(FindReplaceUtils.HasMatchLookAt(info, "TON", false));
        }
    }
}
