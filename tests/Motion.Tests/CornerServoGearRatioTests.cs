using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Motion.Tests
{
    /// <summary>
    /// The servo gear ratio dialog of a Corner servo axis (171; WinForms, under Xvfb).
    /// </summary>
    public class CornerServoGearRatioTests
    {
        private class Loader : AxisDescriptionLoaderPlc
        {
            private static List<IDdfParameterValue> Parameters() => typeof(GroupItem_ParaBindingCorner).GetProperties()
                .Where(x => x.Name.StartsWith("Para_")).Select((x, i) => (IDdfParameterValue)new DdfParameterValue(new ParameterInfo
                {
                    Id = (ushort)(i + 1), NameENG = x.Name.Substring(5), Type = "u32", Field = "Decimal", FieldAttr = "0", Min = "0", Max = "7FFFFFFF",
                    Default = x.Name == "Para_GearBoxInputC" || x.Name == "Para_GearBoxOutputD" ? "1" : "0",
                }, "Axis", false)).ToList();

            public override IEnumerable<IDdfParameterValue> GetAllParameterListFromDdf() => Parameters();

            public override IEnumerable<uint> GetShowParameterNoList() => new uint[0];
        }

        // A servo axis bound to a servo whose system data gives its maximum resolution.
        private class Pool : AxisPoolManagerCorner
        {
            public readonly Guid Servo = Guid.NewGuid();

            public Pool() : base("W3A")
            {
                WJAxisUiJobTests.WriteServoData();
                ((AxisAppImpFuncObject)AppImpFuncObj).ServoDeviceInfoHelper.GetServoDeviceIoMappingEvt =
                    () => new IServoDevice[] { new ServoDevice("Servo1", "ASDA-A3", Servo) };
            }

            protected override IAxisDescriptionLoader CreateDescriptionFileLoader() => new Loader();
        }

        // The gear ratio button of a servo axis opens the servo gear ratio dialog, which shows the
        // servo's resolution; on OK the travel pulses B and motor turns A follow from the pitch,
        // accuracy and gears.
        [Fact]
        public void ServoGearRatioDialogSetsTravelFromServoResolution()
        {
            var manager = new Pool();
            var axis = (AxisSettingCorner)manager.CreateAxis();
            axis.IdentifierName.RString = "Axis_1";
            manager.AddNewAxis(axis);
            axis.AxisType.Value = (int)CornerAxisType.Servo_Axis;
            axis.GuidCode = manager.Servo.ToString();
            axis.GroupItemBinding.Para_CircumferenceOrPitch.SetValidValue("5");
            axis.GroupItemBinding.Para_Accuracy.SetValidValue("3");
            axis.GroupItemBinding.Para_PulseCountsOfTravelB.SetValidValue("10000");
            var controller = new GraphicViewControllerCorner(axis);

            string shownResolution = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "XtraForm_ServoGearRatioSettingCornerEx");
                var other = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != dialog && f.Modal);
                if (other != null)
                {
                    // A warning instead of the dialog: note it and close it.
                    shownResolution = string.Join("|", other.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(x => x.FieldType == typeof(string)).Select(x => x.GetValue(other)));
                    other.Close();
                    return;
                }
                if (dialog == null) return;
                timer.Stop();
                shownResolution = dialog.Controls.Find("TextEdit_MaxResolution", true).Single().Text;
                ((Button)dialog.Controls.Find("simpleButton_Ok", true).Single()).PerformClick();
            };
            using (var form = new Form())
            {
                var button = new DevExpress.XtraEditors.SimpleButton();
                form.Controls.Add(button);
                controller.Vm_ServoGearRatioBtn.BindingButtonEdit(button);
                form.Show();
                timer.Start();
                button.PerformClick();
                form.Close();
            }

            Assert.Equal("16777216", shownResolution);
            // A pitch of 5 at 3 decimals over gears 1:1: 5000 pulses of travel per motor turn.
            Assert.Equal("5000", axis.GroupItemBinding.Para_PulseCountsOfTravelB.GetValue());
            Assert.Equal("1", axis.GroupItemBinding.Para_RevolutionsOfMotorA.GetValue());
            controller.Dispose();
        }
    }
}
