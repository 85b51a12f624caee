using System;
using System.IO;
using System.Linq;
using Obledex.Diagram.Shared;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// The linked settings (AssocPar) of a controller's description file, applied as its parameters change.
    /// </summary>
    public class ParameterAssociationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ParameterAssociationTests", Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void RangeRulesMatchInsideAndOutsideTheSameBounds()
        {
            // While Param-4 lies in 1..2, Param-615 is hidden; outside it, Param-615 is disabled.
            const string rules = @"<AssocPar><Item-1 SrcParamNo=""4"" Condition=""Between"" SrcValue1=""1"" SrcValue2=""2"" DstParamNo=""615"" Control=""Hide"" /><Item-2 SrcParamNo=""4"" Condition=""NotBetween"" SrcValue1=""1"" SrcValue2=""2"" DstParamNo=""615"" Control=""Disable"" /></AssocPar>";
            var node = new NodeInfo_AS(Guid.NewGuid(), AsDescriptionFiles.Install(folder, "0x320B", "AS332T", "CPU", groups: rules), null, true, RoughProductSeries.AS300_AH300, null);
            var parameters = node.GetNodeOperatorAS().GetMainModuleBase().FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;
            var source = parameters.Single(x => x.Param_N == 4);
            var target = parameters.Single(x => x.Param_N == 615);

            Assert.True(source.SetValue("0001"));
            Assert.False(target.Visible);
            Assert.True(target.Enabled);

            Assert.True(source.SetValue("0000"));
            Assert.True(target.Visible);
            Assert.False(target.Enabled);
        }
    }
}
