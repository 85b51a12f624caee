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
        // Racks of redundant power (rack code 5, slots 0 and 1 left empty), as the .dlhw save needs a
        // power code that the parser reads for no AH power module. (The description files are kept in a
        // folder that test runs may share: a product code is installed with the same content everywhere.)
        private const string Slots = @"<Slots><Slot Id=""0""><Item Type=""Redundant"" /></Slot><Slot Id=""1""><Item Type=""Redundant"" /></Slot><Slot Id=""2""><Item Type=""CPU"" /></Slot><Slot Id=""3""><Item Type=""DIO"" /></Slot></Slots>";

        /// <summary>The racks of the set, as a CPU names them.</summary>
        internal const string Backplanes = @"<SupportBackplane><Item Id=""1"" BackplaneId=""00005B73"" CommunicationRackId=""0005"" IsDefault=""1"" IsMain=""1"" /><Item Id=""2"" BackplaneId=""00005B74"" CommunicationRackId=""0005"" IsDefault=""0"" IsMain=""0"" /></SupportBackplane>";

        static AhDescriptionFiles()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramData")))
                Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "HardwareConfigTests", Guid.NewGuid().ToString("N"), "ProgramData"));
        }

        internal static int Install(string folder, string code, string type, string function, string userDefine, string param = "")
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
  <Parameter><OrigVersion FWVer=""1.00""><Param><Param-4 Name=""Mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0002"" Min=""0x0000"" Default=""0x0000"" Address=""0x0001"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" />{param}</Param></OrigVersion></Parameter>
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

        /// <summary>Installs the set, as the configurator saves and opens it back (.ini, .dlhw, .hw, .hwc); gives
        /// the device ids of the CPU, the expansion rack, the module and the main-group-only module.</summary>
        public static (int Cpu, int Rack, int Dio, int MainOnly) InstallSet(string folder)
        {
            int dio = Install(folder, "0x00005C71", "AH16DI-T", "DIO", @"<InstallRestrictions><Module Position=""2"" SupportGroup=""2"" /></InstallRestrictions><MachineCode><Module Code=""5C71"" /></MachineCode>");
            int mainOnly = Install(folder, "0x00005C72", "AH16DO-T", "DIO", @"<MachineCode><Module Code=""5C72"" /></MachineCode>");
            // Product codes as long as the .ini save reads them (its last 7 digits); a CPU of a family with device-range limits (AHCPU500-EN, its real machine code E007); its racks named as 027's parser
            // reads AH racks (MBD_XD main, EBD expansion), with the rack codes the .ini save writes.
            int cpu = Install(folder, "0x00005A73", "AHCPU500-EN", "CPU", Backplanes + @"<MachineCode><Module Code=""E007"" /><CPU Code=""5A73"" /></MachineCode><ParamComm><Display Label=""2"" /></ParamComm>",
                @"<Param-2 Name=""PLC label"" Type=""u8"" Size=""8"" Field=""28"" Max=""0x0000"" Min=""0x0000"" Default=""0x504C4331"" Address=""0x0002"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" />"); // the CPU label the station's scan reads
            Install(folder, "0x00005B73", "AHBP03M-C", "MBD_XD", Slots + @"<MachineCode><Module Code=""5B73"" /><MBD Code=""0005"" /></MachineCode>");
            int rack = Install(folder, "0x00005B74", "AHBP03E-C", "EBD", Slots.Replace(@"Type=""CPU""", @"Type=""DIO""") + @"<MachineCode><Module Code=""5B74"" /><EBD Code=""0005"" /></MachineCode>");
            return (cpu, rack, dio, mainOnly);
        }
    }
}
