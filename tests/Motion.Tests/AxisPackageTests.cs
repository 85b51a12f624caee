using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Designer.Application.Package.Axis;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Plc.AH.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using System;
using System.Linq;
using Xunit;

namespace Motion.Tests
{
    /// <summary>
    /// The axis package (056): its factory gives each controller series its own axis pool.
    /// </summary>
    public class AxisPackageTests
    {
        // A description file with one axis parameter, in the form the reader takes: the "0.6"
        // line, then the Base64 of the XML with the count of its 'I', 'a' and 'n' characters
        // written into it at the index of that count.
        private static string WriteDdf()
        {
            const string xml = "<DDF><Product><OrigVersion FWVer=\"1.00\"><ProdIdent VendorCode=\"0x01\" ProdClass=\"MOTION\" ProdSeries=\"DVP\" ProdType=\"DVP15MC\" ProdCode=\"0x01\" CheckUnit=\"0\" ProdaliasLen=\"0\" />"
                + "<ProdDescr ProdFuncName=\"CPU\" ProdDescrName=\"Axis\" ProdBriefName=\"Axis\" /><ProdAppear ProdWidth=\"1\" /><DataExch MaxParamToD=\"0\" /></OrigVersion></Product>"
                + "<Parameter><OrigVersion FWVer=\"1.00\"><Group /><Param Endian=\"0\"><Param-1 Name=\"AxisType\" Type=\"u32\" Size=\"4\" Field=\"3\" Max=\"0x02\" Min=\"0x00\" Default=\"0x00\" Address=\"\" FieldAttr=\"0\" CmdAttr=\"0\" /></Param></OrigVersion></Parameter><UserDefine><PLC><OrigVersion FWVer=\"1.00\"><MachineCode /><Mode /></OrigVersion></PLC></UserDefine></DDF>";
            string text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xml));
            int count = text.Count(c => c == 'I' || c == 'a' || c == 'n');
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "AxisPackageTests.ddf");
            System.IO.File.WriteAllText(path, "0.6\n" + text.Insert(count, count.ToString()));
            return path;
        }

        [Theory]
        [InlineData(PlcMachineNames.AH10EMC, typeof(AxisPoolManagerAH), DeviceProfile.AHMotion)]
        [InlineData(PlcMachineNames.DVP15MC, typeof(AxisPoolManagerWJ), DeviceProfile.WJMotion)]
        [InlineData(PlcMachineNames.QUAMEVIK, typeof(AxisPoolManagerCorner), DeviceProfile.Corner)]
        [InlineData(PlcMachineNames.DVPES3, typeof(AxisPoolManagerDVP), DeviceProfile.DVP)]
        public void PackageCreatesSeriesAxisPool(string machineName, Type managerType, DeviceProfile profile)
        {
            using (var package = new DevicePackageAxis())
            {
                var manager = package.CreateManager(machineName, WriteDdf(), "<DeviceInformation/>");
                Assert.IsType(managerType, manager);
                Assert.Same(manager, package.Manager);
                Assert.Equal(profile, ((AxisPoolManager)manager).Profile);
                Assert.Equal(machineName, manager.Properties.DeviceName);
            }
        }

        // A series without axis pools (AS) gets none.
        [Fact]
        public void PackageRefusesSeriesWithoutAxes()
        {
            using (var package = new DevicePackageAxis())
            {
                Assert.False(package.IsSupportMachineType(PlcMachineNames.AS332T));
                Assert.ThrowsAny<Exception>(() => package.CreateManager(PlcMachineNames.AS332T, WriteDdf(), "<DeviceInformation/>"));
                Assert.Null(package.Manager);
            }
        }
    }
}
