using System;
using System.IO;
using System.Linq;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure;
using Xunit;
using Xunit.Abstractions;

namespace Network.Tests
{
    public class StationProjectFileTests
    {
        private readonly ITestOutputHelper output;

        static StationProjectFileTests()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "StationProjectFileTests", "ProgramData"));
        }

        public StationProjectFileTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        private const string AsCpuDdf = @"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""AS332T"" ProdCode=""0x3202"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""CPU"" ProdDescrName=""CPU"" ProdBriefName=""CPU"" />
      <ProdAppear ProdWidth=""1"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00"" /></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><MachineCode /><Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";

        private static void WriteDdf(string path, string xml)
        {
            var text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xml));
            var count = text.Count(c => c == 'I' || c == 'a' || c == 'n');
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "0.6\n" + text.Insert(count, count.ToString()));
        }

        [Fact]
        public void Experiment()
        {
            var dir = Path.Combine(Path.GetTempPath(), "StationProjectFileTests", Guid.NewGuid().ToString("N"));
            var path = Path.Combine(dir, "00013202.ddf");
            WriteDdf(path, AsCpuDdf);
            var r = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path);
            output.WriteLine("import " + r.Result + " " + r.ErrorMessage);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new SolsaVel.Common.Interface.DescriptionFile.DdfDevice { ProdClass = "PLC", ProdCode = "0x3202" });
            output.WriteLine("id " + id.Result + " " + id.ReturnValue + " " + id.ErrorMessage);
            foreach (var info in DiaReader.GetDdfInfos(id.ReturnValue))
            {
                output.WriteLine("ud " + (info.UserDefine == null) + " plc " + (info.UserDefine?.PLC == null) + " modes " + string.Join(",", info.UserDefine?.PLC?.ModeList?.Select(m => m.ModuleMode + ":" + (m.PhysicalPortList == null)) ?? new string[0]));
            }
            var node = new NodeInfo_AS(Guid.NewGuid(), id.ReturnValue, null, true, RoughProductSeries.AS300_AH300, null);
            output.WriteLine("node " + node.GetMainModuleBase()?.FieldBus.HardwareConfiguration?.GetType());
        }
    }
}
