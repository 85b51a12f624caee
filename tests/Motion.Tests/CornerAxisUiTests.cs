using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.Model.Errors;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;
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
    /// The Corner axis pages (171; WinForms, under Xvfb).
    /// </summary>
    public class CornerAxisUiTests
    {
        private class Loader : AxisDescriptionLoaderPlc
        {
            private static List<IDdfParameterValue> Parameters() => typeof(GroupItem_ParaBindingCorner).GetProperties()
                .Where(x => x.Name.StartsWith("Para_")).Select((x, i) => (IDdfParameterValue)new DdfParameterValue(new ParameterInfo
                {
                    Id = (ushort)(i + 1), NameENG = x.Name.Substring(5), Type = "u32", Field = "Decimal", FieldAttr = "0", Min = "0", Max = "000F4240",
                    Default = x.Name == "Para_GearBoxInputC" || x.Name == "Para_GearBoxOutputD" ? "1" : "0",
                }, "Axis", false)).ToList();

            public override IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf() => Parameters();

            public override IEnumerable<uint> GetShowParameterNoList() => new uint[0];
        }

        private class Pool : AxisPoolManagerCorner
        {
            public Pool() : base("W3A") { }

            protected override IAxisDescriptionLoader CreateDescriptionFileLoader() => new Loader();
        }

        private static AxisSettingCorner NewVirtualAxis(Pool manager, string pulses, string pitch)
        {
            var axis = (AxisSettingCorner)manager.CreateAxis();
            axis.IdentifierName.RString = "Axis_1";
            manager.AddNewAxis(axis);
            axis.AxisType.Value = (int)CornerAxisType.Virtual_Axis;
            axis.GroupItemBinding.Para_PulseCountsOfTravelB.SetValidValue(pulses);
            axis.GroupItemBinding.Para_CircumferenceOrPitch.SetValidValue(pitch);
            return axis;
        }

        // A virtual axis' gear ratio button opens the motor resolution dialog; 20000 pulses per
        // turn entered there (the dialog shows the stroke) become the axis' B on OK. The axis is
        // then deleted.
        [Fact]
        public void MotorResolutionDialogSetsTravelPulses()
        {
            var manager = new Pool();
            var axis = NewVirtualAxis(manager, "10000", "5");
            var controller = new GraphicViewControllerCorner(axis);
            var gearRatio = controller.Vm_ServoGearRatioBtn;

            string shownStroke = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "XtraForm_MotorResolutionSettingCorner");
                if (dialog == null) return;
                timer.Stop();
                var pulses = (DevExpress.XtraEditors.TextEdit)dialog.Controls.Find("TextEdit_PulsesRotation", true).Single();
                pulses.EditValue = "20000";
                pulses.DataBindings["EditValue"].WriteValue();
                var stroke = (DevExpress.XtraEditors.TextEdit)dialog.Controls.Find("TextEdit_MotorStroke", true).Single();
                stroke.DataBindings["EditValue"].ReadValue();
                shownStroke = stroke.EditValue?.ToString();
                ((Button)dialog.Controls.Find("SimpleButton_Ok", true).Single()).PerformClick();
            };
            using (var form = new Form())
            {
                var button = new DevExpress.XtraEditors.SimpleButton();
                form.Controls.Add(button);
                gearRatio.BindingButtonEdit(button);
                form.Show();
                timer.Start();
                button.PerformClick();
                form.Close();
            }

            Assert.Equal("4000", shownStroke);
            Assert.Equal("20000", axis.GroupItemBinding.Para_PulseCountsOfTravelB.GetValue());
            Assert.Equal(4000, axis.GetStrokeValue().Item2);

            controller.Dispose();
            manager.DeleteAxis(axis);
            Assert.Empty(manager.GetAxes());
        }

        // A stroke of 10000 pulses per unit (10000 pulses per turn over a pitch of 1) caps the
        // target velocity at 2147483647 pulses/s: the editor's maximum follows, and a velocity
        // beyond it, which the parameter itself takes, marks the motion parameter page in error.
        [Fact]
        public void TargetVelocityBeyondStrokeLimitIsAnError()
        {
            var axis = NewVirtualAxis(new Pool(), "10000", "1");
            var vModel = new ViewModel_XtraUserControl_AxisSettingCorner(axis);
            var motion = vModel.VModel_MotionParameterSetting;

            Assert.Equal(2147483647d / 10000, double.Parse(motion.TargetVelocity.Maximum), 6);
            axis.GroupItemBinding.Para_TargetVelocity.SetValidValue("200000");
            Assert.False(vModel.IsMotionParameterPageGetErrors());

            axis.GroupItemBinding.Para_TargetVelocity.SetValidValue("300000");
            Assert.True(vModel.IsMotionParameterPageGetErrors());
            Assert.IsType<ParameterWithStrokeVelocityMaxError>(motion.TargetVelocity.ErrorMgr.GetList().Single());
        }
    }
}
