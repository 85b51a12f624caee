using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.UI;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Motion.Tests
{
    /// <summary>
    /// The WJ axis pages (179), WinForms under Xvfb.
    /// </summary>
    public class WJAxisUiJobTests
    {
        // One decimal parameter per Para_ property of the WJ binding group; axis numbers 1 to 8.
        private class LoaderWJ : AxisDescriptionLoaderPlc
        {
            private static List<IDdfParameterValue> Parameters() => typeof(GroupItem_ParaBindingWJ).GetProperties()
                .Where(x => x.Name.StartsWith("Para_")).Select((x, i) => (IDdfParameterValue)new DdfParameterValue(new ParameterInfo
                {
                    Id = (ushort)(i + 1), NameENG = x.Name.Substring(5), Type = "u32", Field = "Decimal", FieldAttr = "0",
                    Min = x.Name == "Para_AxisID" ? "1" : "0", Max = x.Name == "Para_AxisID" ? "8" : "000F4240", Default = "1",
                }, "Axis", false)).ToList();

            public override IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf() => Parameters();

            public override IEnumerable<uint> GetShowParameterNoList() => new uint[0];

            public override IEnumerable<uint> GetCommunicationParameterNoList() => Parameters().Select(x => x.Param_N);
        }

        /// <summary>The system data of the servos the axes can be bound to (read once per run).</summary>
        internal static void WriteServoData()
        {
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "WJAxisUiJobTests");
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "Data", "Sys", "Axis"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(root, "Data", "Sys", "Axis", "ServoDeviceInformation.xml"),
                "<SupportDevice><Device Name=\"ASDA-A3\"><Properties VendorCode=\"0x000001DD\" DeviceType=\"0x00000402\" ProductCode=\"0x00006010\" ProductVersion=\"0x00000001\" MaxResolution=\"16777216\"/></Device></SupportDevice>");
            AxisSysDataPath.ApplicationPath = root;
        }

        private class PoolWJ : AxisPoolManagerWJ
        {
            public PoolWJ() : base("DVP15MC")
            {
                WriteServoData();
                Configuration.ParsingXmlStr("<DeviceInformation><Properties IsEtherCatMachine=\"1\" SupportMaxGroupNumber=\"8\"/></DeviceInformation>");
                var servo = new EtherCATServoDevice("Servo1", "ASDA-A3", Guid.NewGuid(), 1001);
                ((AxisAppImpFuncObject)AppImpFuncObj).ServoDeviceInfoHelper.GetServoDeviceIoMappingEvt = () => new IServoDevice[] { servo };
            }

            protected override IAxisDescriptionLoader CreateDescriptionFileLoader() => new LoaderWJ();
        }

        // A new servo axis is created through the new-axis dialog's model (bound to the servo it
        // offers, given the first free axis number), its parameter page's model follows its
        // type, an rpm entry is stored as velocity, and the axis is deleted. (The WinForms page
        // needs the layout resources of 053's ID control, not in the tree.)
        [Fact]
        public void WJServoAxisCreatedEditedAndDeleted()
        {
            var manager = new PoolWJ();
            var newAxis = new ViewModel_XtraForm_NewAxis_WJ(manager, "WJ_Axis1");
            var axis = (AxisSettingECATWJ)newAxis.CreateAxis();
            Assert.Equal("WJ_Axis1", axis.IdentifierName.RString);
            Assert.Equal(1001u, axis.NodeID);
            Assert.Equal(2, axis.AxisID);
            var binding = (GroupItem_ParaBindingWJ)axis.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ));
            Assert.Equal("477", binding.Para_VendorID.GetValue());

            // The parameter page's model follows the axis type; an EtherCAT machine has no cyclic
            // data page.
            var vModel = new ViewModel_XtraUserControl_AxisParameterPage_WJ(axis);
            Assert.Same(vModel, axis.BindingControl);
            Assert.Equal(AxisPropertiesWJ.SingleAxisType.Servo_Axis, vModel.AxisType);
            Assert.False(vModel.IsCyclicCommunicationDataPageVisible);
            binding.Para_AxisType.SetValidValue("2");
            Assert.Equal(AxisPropertiesWJ.SingleAxisType.Encoder_Axis, vModel.AxisType);

            binding.Para_CircumferenceOrPitch.SetValidValue("10");
            var rpm = new PelreLin.Component.Motion.Axis.UI.ViewModel.VM_GraphicTextEditor_VelocityUUToRPM(
                binding.Para_MaxVelocity, binding.Para_CircumferenceOrPitch, binding.Para_GearBoxOutput, binding.Para_GearBoxInput);
            rpm.EditValue = "600";
            Assert.Equal("100", binding.Para_MaxVelocity.GetValue());

            manager.DeleteAxis(axis);
            Assert.Empty(manager.GetAxes());
        }

        // A second axis may not take the number of the first.
        [Fact]
        public void WJAxisNumberInUseIsRefused()
        {
            var manager = new PoolWJ();
            var first = (AxisSettingWJ)new ViewModel_XtraForm_NewAxis_WJ(manager, "A1").CreateAxis();
            var second = (AxisSettingWJ)manager.CreateAxis();
            manager.AddNewAxis(second);
            second.AxisID = 5;
            Assert.True(manager.IsNewAxisIdUsed(second.AxisID, first.AxisID));
            Assert.DoesNotContain(first.AxisID, manager.GetUnUsedAxisIDList());
            Assert.DoesNotContain(5, manager.GetUnUsedAxisIDList());
        }
    }
}
