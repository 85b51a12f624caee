using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Product.DDF.Parser;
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

        [Fact]
        public void ComboBoxWhoseDefaultIsNoItem_ShowsItsFirstItem()
        {
            AsPlc.NewController();
            // A plain combo box of the description file (Field 21) whose default value is none of its items.
            var source = XElement.Parse(@"<Group Id=""9"" Name=""Port"">
  <Param DdfId=""602"" Description=""Port"" FieldType=""21"" Type=""u16"" Default=""5"">
    <ComboboxItem Key=""PC-USB"" Value=""0"" ItemGrpNo=""0"" />
    <ComboboxItem Key=""TP-485"" Value=""1"" ItemGrpNo=""0"" />
  </Param>
</Group>");
            var group = new PlcParameterGroup("0x0C01", AsPlc.Version, source, new List<RegisterUnit>(), new Dictionary<int, List<int>>());

            var port = (PlcParameter)Assert.Single(group.Parameters);
            Assert.Equal("PC-USB", port.Configure.DefaultValueText);
        }

        [Fact]
        public void SafetyModuleProtocolModbus_LeavesOnlyItsProfilesSelectable()
        {
            var plc = AsPlc.NewController();
            var source = XElement.Parse(@"<Group Id=""20"" Name=""SCM"">
  <Param DdfId=""20"" Description=""Protocol"" FieldType=""21"" Type=""u16"" Address=""14"" Default=""7"">
    <ComboboxItem Key=""Modbus"" Value=""0"" ItemGrpNo=""0"" />
    <ComboboxItem Key=""CANopen"" Value=""7"" ItemGrpNo=""0"" />
  </Param>
  <Param DdfId=""21"" Description=""Profile"" FieldType=""21"" Type=""u16"" Address=""15"" Default=""1"">
    <ComboboxItem Key=""Register"" Value=""0"" ItemGrpNo=""0"" />
    <ComboboxItem Key=""Profile 1"" Value=""1"" ItemGrpNo=""0"" />
    <ComboboxItem Key=""Profile 2"" Value=""2"" ItemGrpNo=""0"" />
    <ComboboxItem Key=""Profile 3"" Value=""3"" ItemGrpNo=""0"" />
    <ComboboxItem Key=""Device profile"" Value=""4"" ItemGrpNo=""0"" />
  </Param>
</Group>");
            var group = new PlcParameterGroup("0x0C03", AsPlc.Version, source, new List<RegisterUnit>(), new Dictionary<int, List<int>>());
            plc.ParameterSetting.TotalParameter["SCM"] = group.Parameters;
            var protocol = (PlcParameter)plc.ParameterSetting.GetParameterById("Param-20", false);
            protocol.BufferValueText = "Modbus";

            PelreLin.DranoVel.Plc.Function.Parameter.Utility.PlcParameterSCMHelper.ApplyNIOSCMProtocolComboboxItems(plc.ParameterSetting, protocol);

            var profile = (PlcParameter)plc.ParameterSetting.GetParameterById("Param-21", false);
            Assert.Equal(new[] { "Register", "Profile 1", "Profile 2", "Profile 3" }, profile.ComboboxItem.Keys);
        }
    }
}
