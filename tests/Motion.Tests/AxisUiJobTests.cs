using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Plc.AH.Motion.Axis.Model;
using PelreLin.Plc.AH.Motion.Axis.UI;
using PelreLin.Plc.AH.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.DVP.Motion.Axis.Model;
using PelreLin.Plc.DVP.Motion.Axis.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Structure;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Motion.Tests
{
    /// <summary>
    /// The axis pages of the series UI parts (WinForms, under Xvfb).
    /// </summary>
    public class AxisUiJobTests
    {
        private class LoaderAH : AxisDescriptionLoaderPlc
        {
            private static List<IDdfParameterValue> Parameters() => Enumerable.Range(1, 3).Select(i => (IDdfParameterValue)new DdfParameterValue(new ParameterInfo
            {
                Id = (ushort)i, NameENG = "", Type = "u32", Field = "TextEdit_Decimal", FieldAttr = "0", Min = "0", Max = "000F4240", Default = "0",
            }, "Axis", false)).ToList();

            public override IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf() => Parameters();

            public override IEnumerable<uint> GetShowParameterNoList() => new uint[0];

            public override IEnumerable<uint> GetCommunicationParameterNoList() => Parameters().Select(x => x.Param_N);
        }

        private class PoolAH : AxisPoolManagerAH
        {
            public PoolAH() : base("AH10EMC") { }

            protected override IAxisDescriptionLoader CreateDescriptionFileLoader() => new LoaderAH();
        }

        // AH: a new servo axis opens on the servo and parameter pages (an encoder axis on its
        // encoder page only), the page shows the axis' name, and the axis is then deleted.
        [Fact]
        public void AHAxisPageFollowsAxisType()
        {
            var manager = new PoolAH();
            var axis = (AxisSettingAH)manager.CreateAxis();
            manager.AddNewAxis(axis);
            axis.IdentifierName.RString = "AH_Axis1";

            var vModel = new ViewModel_XtraUserControl_AxisParameterPage_AH(axis);
            Assert.NotNull(vModel.VModel_XtraUserControl_ServoPage);
            Assert.NotNull(vModel.VModel_XtraUserControl_ParameterSetting);
            Assert.Null(vModel.VModel_XtraUserControl_InternalEncoderPage);
            using (var form = new Form())
            using (var page = new XtraUserControl_AxisParameterPage_AH { Dock = DockStyle.Fill })
            {
                form.Controls.Add(page);
                page.SetModel(vModel);
                form.Show();
                Application.DoEvents();
                Assert.Equal("AH_Axis1", page.Text);
                form.Close();
            }

            axis.AxisType.Value = (int)AxisPropertiesAH.SingleAxisType.IntEncoder;
            var encoderModel = new ViewModel_XtraUserControl_AxisParameterPage_AH(axis);
            Assert.NotNull(encoderModel.VModel_XtraUserControl_InternalEncoderPage);
            Assert.Null(encoderModel.VModel_XtraUserControl_ServoPage);

            manager.DeleteAxis(axis);
            Assert.Empty(manager.GetAxes());
        }

        private class LoaderDVP : AxisDescriptionLoaderPlc
        {
            private static List<IDdfParameterValue> Parameters() => typeof(GroupItem_ParaBindingDVP).GetProperties()
                .Where(x => x.Name.StartsWith("Para_")).Select((x, i) => (IDdfParameterValue)new DdfParameterValue(new ParameterInfo
                {
                    Id = (ushort)(i + 1), NameENG = x.Name.Substring(5), Type = "u32", Field = "Decimal", FieldAttr = "0", Min = "0", Max = "000F4240", Default = "0",
                }, "Axis", false)).ToList();

            public override IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf() => Parameters();

            public override IEnumerable<uint> GetShowParameterNoList() => new uint[0];
        }

        private class PoolDVP : AxisPoolManagerDVP
        {
            public PoolDVP() : base("DVPES3") { }

            protected override IAxisDescriptionLoader CreateDescriptionFileLoader() => new LoaderDVP();
        }

        // DVP: a new axis is edited from a CSV file (axis mode linear; a value over its limit is
        // refused), its settings view model binds to it, and the axis is deleted. (The WinForms page
        // itself needs 053's Properties.Resources, not yet in the tree.)
        [Fact]
        public void DVPAxisEditedFromCsvAndDeleted()
        {
            var manager = new PoolDVP();
            var axis = (AxisSettingDVP)manager.CreateAxis();
            manager.AddNewAxis(axis);
            axis.IdentifierName.RString = "DVP_Axis1";

            axis.ImportCSV(new List<string> { "Name,Value", "AxisMode,1", "MotorPulsePerRound,10000", "" });
            Assert.Equal((int)AxisMode.ParaTypeOptionValue.Linear, axis.AxisType.Value);
            Assert.Equal("10000", axis.GroupItemBinding.Para_MotorPulsePerRound.GetValue());
            Assert.ThrowsAny<System.Exception>(() => axis.ImportCSV(new List<string> { "MotorPulsePerRound,2000000" }));

            var vModel = AxisAppFunctionalHandlerDVP.GetAxisSettingViewModel(axis);
            Assert.Same(vModel, axis.BindingControl);

            manager.DeleteAxis(axis);
            Assert.Empty(manager.GetAxes());
        }
    }
}
