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
    /// Description files of AH devices (a CPU, its main and expansion racks, a module for any
    /// rack and one for the main group only), installed as the file manager does.
    /// </summary>
    internal static class AhDescriptionFiles
    {
        private const string Slots = @"<Slots><Slot Id=""0""><Item Type=""CPU"" /></Slot><Slot Id=""1""><Item Type=""DIO"" /></Slot><Slot Id=""2""><Item Type=""DIO"" /></Slot></Slots>";

        static AhDescriptionFiles()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "HardwareConfigTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        internal static int Install(string folder, string code, string type, string function, string userDefine)
        {
            string ddf = $@"<DDF>
  <Product>
    <OrigVersion FWVer=""1.00"">
      <ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AH"" ProdType=""{type}"" ProdCode=""{code}"" CheckUnit=""0"" ProdaliasLen=""0"" />
      <ProdDescr ProdFuncName=""{function}"" ProdDescrName=""{type}"" ProdBriefName=""{type}"" />
      <ProdAppear ProdWidth=""1"" />
      <InstallLimit MaxRack=""7"" />
      <DataExch MaxParamToD=""0"" />
    </OrigVersion>
  </Product>
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-4 Name=""Mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0002"" Min=""0x0000"" Default=""0x0000"" Address=""0x0001"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
  <UserDefine><PLC><OrigVersion FWVer=""1.00"">{userDefine}<MachineCode /><Mode><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine>
</DDF>";
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "0001" + code.Substring(2) + ".ddf");
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, path);
            Assert.True(import.Result, import.ErrorMessage);
            return DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, new DdfDevice { ProdClass = "PLC", ProdCode = code }).ReturnValue;
        }

        /// <summary>Installs the set; gives the device ids of the CPU, the expansion rack, the module and the main-group-only module.</summary>
        public static (int Cpu, int Rack, int Dio, int MainOnly) InstallSet(string folder)
        {
            int cpu = Install(folder, "0x5A71", "AHCPU-T", "CPU", @"<SupportBackplane><Item Id=""1"" BackplaneId=""5B71"" IsDefault=""1"" IsMain=""1"" /><Item Id=""2"" BackplaneId=""5B72"" IsDefault=""0"" IsMain=""0"" /></SupportBackplane>");
            Install(folder, "0x5B71", "AHBP03M-T", "CPURACK", Slots);
            int rack = Install(folder, "0x5B72", "AHBP03E-T", "EXPRACK", Slots.Replace(@"Type=""CPU""", @"Type=""DIO"""));
            int dio = Install(folder, "0x5C71", "AH16DI-T", "DIO", @"<InstallRestrictions><Module Position=""2"" SupportGroup=""2"" /></InstallRestrictions>");
            int mainOnly = Install(folder, "0x5C72", "AH16DO-T", "DIO", "");
            return (cpu, rack, dio, mainOnly);
        }
    }
}
