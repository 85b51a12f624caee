using System;
using System.IO;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using Xunit;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// Description files of AS devices, installed as the file manager does into a description database
    /// of this test run (it follows ProgramData).
    /// </summary>
    internal static class AsDescriptionFiles
    {
        static AsDescriptionFiles()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "HardwareConfigTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        private static string Ddf(string code, string type, string function, string machineCode, string groups) => $@"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AS"" ProdType=""{type}"" ProdCode=""{code}"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""{function}"" ProdDescrName=""{type}"" ProdBriefName=""{type}"" />
      <ProdAppear ProdWidth=""1"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-4 Name=""I/O allocation at power on"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0002"" Min=""0x0000"" Default=""0x0000"" Address=""0x0001"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /><Param-615 Name=""CAN port working mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0003"" Min=""0x0000"" Default=""0x0000"" Address=""0x0000"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param>{groups}</OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00""><InstallRestrictions><Module Position=""2"" SupportGroup=""0"" /><CPU RSlotCount=""8"" LSlotCount=""0"" /></InstallRestrictions>{machineCode}<Mode><Item Id=""1"" Name=""MainModuleOnAS200"" GroupAttr="""" /><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";

        /// <summary>Installs a DDF as the file manager does and gives its device id.</summary>
        public static int Install(string folder, string code, string type, string function, string machineCode = "<MachineCode />", string groups = "")
        {
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Ddf(code, type, function, machineCode, groups)));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(folder, "0001" + code.Substring(2) + ".ddf");
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            Assert.True(DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path).Result);
            var id = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = code });
            Assert.True(id.Result, id.ErrorMessage);
            return id.ReturnValue;
        }
    }
}
