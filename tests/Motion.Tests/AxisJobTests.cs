using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Designer.Application.Package.Axis;
using PelreLin.Designer.Application.Package.Common;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using PelreLin.Plc.AH.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.Model.Errors;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Structure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Motion.Tests
{
    public class AxisJobTests
    {
        /// <summary>
        /// The axis parameters of a description file: one u32 parameter (limits in hex, as in the
        /// file) for each Para_ property of the series' binding group, named as it binds them,
        /// after `reserved` unnamed ones and padded with unnamed ones to `count`; all of them are
        /// sent to the controller.
        /// </summary>
        private static List<IDdfParameterValue> Parameters<TBinding>(int reserved, int count)
        {
            var names = Enumerable.Repeat("", reserved)
                .Concat(typeof(TBinding).GetProperties().Where(x => x.Name.StartsWith("Para_")).Select(x => x.Name.Substring(5)))
                .ToList();
            names.AddRange(Enumerable.Repeat("", System.Math.Max(0, count - names.Count)));
            return names.Select((name, i) => (IDdfParameterValue)new DdfParameterValue(new ParameterInfo
            {
                Id = (ushort)(i + 1), NameENG = name, Type = "u32", Field = "TextEdit_Decimal", FieldAttr = "0",
                Min = "0", Max = "000F4240", Default = name == "GearBoxInputC" || name == "GearBoxOutputD" ? "1" : "0",
            }, "Axis", false)).ToList();
        }

        private class DescriptionLoader<TBinding> : AxisDescriptionLoaderPlc
        {
            private readonly int _Reserved, _Count;

            public DescriptionLoader(int reserved = 0, int count = 0)
            {
                _Reserved = reserved;
                _Count = count;
            }

            public override IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf() => Parameters<TBinding>(_Reserved, _Count);

            public override IEnumerable<uint> GetShowParameterNoList() => new uint[0];

            public override IEnumerable<uint> GetCommunicationParameterNoList() => Parameters<TBinding>(_Reserved, _Count).Select(x => x.Param_N);
        }

        // The motion controller's axis pool as its motion node makes it (117 QuamevikAxisComponentResource): the axis
        // description file and axis limits that 117 ships, read through 056's package, 052's loader and 025's creator.
        // Create a virtual axis, set its travel (B pulses over a pitch of 5), check it, delete it.
        [Fact]
        public void CreateEditAndDeleteCornerAxis()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            using (var package = new DevicePackageAxis())
            {
                var manager = (AxisPoolManagerCorner)package.CreateManager(PlcMachineNames.QUAMEVIK, Path.Combine(folder, "0010000006010000.ddf"), File.ReadAllText(Path.Combine(folder, "QUAMEVIK_AxisConfig.xml")));
                var axis = (AxisSettingCorner)manager.CreateAxis();
                axis.IdentifierName.RString = "Axis_1";
                manager.AddNewAxis(axis);
                axis.AxisType.Value = (int)CornerAxisType.Virtual_Axis;
                Assert.Same(axis, manager.GetAxes().Single());

                axis.Compile();
                Assert.Contains(axis.GetCompileErrors().GetList(), e => e is MotorResolutionCalculatorError);

                axis.GroupItemBinding.Para_PulseCountsOfTravelB.SetValidValue("10000");
                axis.GroupItemBinding.Para_CircumferenceOrPitch.SetValidValue("5");
                axis.GroupItemBinding.Para_ModuloMaxPos.SetValidValue("100");
                Assert.Equal(2000, axis.GetStrokeValue().Item2);
                axis.Compile();
                Assert.Empty(axis.GetCompileErrors().GetList());

                manager.DeleteAxis(axis);
                Assert.Empty(manager.GetAxes());
            }
        }

        private class PoolDVP : AxisPoolManagerDVP
        {
            public PoolDVP() : base("DVPES3") { }

            protected override IAxisDescriptionLoader CreateDescriptionFileLoader() => new DescriptionLoader<GroupItem_ParaBindingDVP>();
        }

        // Create two axes, set the mode of one, send the pool as the controller block and read it back.
        [Fact]
        public void CreateEditAndDownloadDVPAxes()
        {
            var manager = new PoolDVP();
            foreach (var name in new[] { "X", "Y" })
            {
                var axis = manager.CreateAxis();
                axis.IdentifierName.RString = name;
                manager.AddNewAxis(axis);
            }
            var y = (AxisSettingDVP)manager.GetAxes().Last();
            Assert.Equal(2, y.Id.Value);
            y.GroupItemBinding.Para_AxisMode.SetValidValue("2");
            Assert.Equal(2, y.AxisType.Value);

            byte[] block = manager.CreateCommunicationDataFromObject();
            var controller = new PoolDVP();
            controller.RestoreCommunicationDataToObject(block);
            var restored = controller.GetAxes().Cast<AxisSettingDVP>().ToList();
            Assert.Equal(new[] { 1, 2 }, restored.Select(x => x.Id.Value));
            Assert.Equal("2", restored[1].GroupItemBinding.Para_AxisMode.GetValue());

            block[70] ^= 0xFF;
            Assert.ThrowsAny<System.Exception>(() => new PoolDVP().RestoreCommunicationDataToObject(block));
        }

        // The controller block holds a 16-byte header and then per axis its index, sizes and
        // 32-byte name over the first reserved parameters, then the parameters themselves.
        private class PoolWJ : AxisPoolManagerWJ
        {
            public PoolWJ(string isEtherCatMachine = "1") : base("DVP15MC")
            {
                Configuration.ParsingXmlStr("<DeviceInformation><Properties IsEtherCatMachine=\"" + isEtherCatMachine + "\" SupportMaxGroupNumber=\"8\"/></DeviceInformation>");
            }

            protected override IAxisDescriptionLoader CreateDescriptionFileLoader() => new DescriptionLoader<GroupItem_ParaBindingWJ>(14, 54);
        }

        // Create an EtherCAT axis, make it virtual, map a cyclic value, send the pool to the controller and read it back.
        [Fact]
        public void CreateEditAndDownloadWJAxes()
        {
            var manager = new PoolWJ();
            var axis = (AxisSettingECATWJ)manager.CreateAxis();
            axis.IdentifierName.RString = "Spindle";
            manager.AddNewAxis(axis);
            var binding = (GroupItem_ParaBindingWJ)axis.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ));
            binding.Para_AxisType.SetValidValue("1");
            Assert.Equal((int)AxisPropertiesWJ.SingleAxisType.Virtual_Axis, axis.AxisType.Value);
            binding.Para_HomingMethod.SetValidValue("35");
            var cyclic = (GroupItem_CyclicCommunicationData)axis.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_CyclicCommunicationData));
            cyclic._IsTorqueChecked = true;

            byte[] block = manager.CreateCommunicationDataFromObject();
            Assert.Equal(0x6077, (block[16 + 204] << 8) | block[16 + 205]);
            var controller = new PoolWJ();
            controller.RestoreCommunicationDataToObject(block);
            var restored = (AxisSettingWJ)controller.GetAxes().Single();
            Assert.Equal("35", ((GroupItem_ParaBindingWJ)restored.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParaBindingWJ))).Para_HomingMethod.GetValue());

            manager.DeleteAxis(axis);
            Assert.Empty(manager.GetAxes());
        }

        // On a machine without EtherCAT the axis record carries the communication type 1001.
        [Fact]
        public void WJAxisRecordCarriesCommTypeWithoutEtherCAT()
        {
            var manager = new PoolWJ("0");
            var axis = manager.CreateAxis();
            axis.IdentifierName.RString = "X";
            manager.AddNewAxis(axis);

            byte[] block = manager.CreateCommunicationDataFromObject();
            Assert.Equal(1001, (block[16 + 198] << 8) | block[16 + 199]);
        }

        private class PoolAH : AxisPoolManagerAH
        {
            public PoolAH() : base("AH10EMC") { }

            protected override IAxisDescriptionLoader CreateDescriptionFileLoader() => new DescriptionLoader<object>(0, 3);
        }

        // Create an axis, edit a parameter of its parameter page, delete it.
        [Fact]
        public void CreateEditAndDeleteAHAxis()
        {
            var manager = new PoolAH();
            var axis = (AxisSettingAH)manager.CreateAxis();
            manager.AddNewAxis(axis);
            axis.SetModified(false);
            var page = (GroupItem_ParameterSetting)axis.GroupItemsMgr.GetGroupItemByPropName(nameof(GroupItem_ParameterSetting));
            page.DdfParameterList.Last().SetValidValue("7");
            Assert.True(axis.IsModified.Value);
            Assert.Equal("7", axis.ParameterItemsMgr.GetParameterItemByIndex(3).GetValue());

            manager.DeleteAxis(axis);
            Assert.Empty(manager.GetAxes());
        }

        // A signed parameter keeps the value it is set to.
        [Fact]
        public void SignedParameterKeepsSetValue()
        {
            var param = new DdfParameterValue(new ParameterInfo
            {
                Id = 1, NameENG = "Offset", Type = "s16", Field = "TextEdit_Decimal", FieldAttr = "0",
                Min = "FC18", Max = "03E8", Default = "0",
            }, "Axis", false);
            param.SetValidValue("-5");
            Assert.Equal("-5", param.GetValue());
        }
    }
}
