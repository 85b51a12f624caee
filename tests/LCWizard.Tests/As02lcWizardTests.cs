using System.Collections.Generic;
using System.Linq;
using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Tools.LCWizard.Common;
using SolsaVel.Tools.LCWizard.Communication;
using SolsaVel.Tools.LCWizard.Data;
using SolsaVel.Tools.LCWizard.View.MainUI.ParameterSetting;
using Xunit;
using ParameterInfo = SolsaVel.DescriptionFile.Structure.ParameterInfo;

namespace LCWizard.Tests
{
    /// <summary>The WinForms LC wizard of the hardware configurator (048) against an AS station on 127.0.0.1.</summary>
    public class As02lcWizardTests
    {
        private static List<IDdfParameterValue> Parameters(IEnumerable<uint> numbers)
            => numbers.Select(n => (IDdfParameterValue)new DdfParameterValue(
                new ParameterInfo { Id = (ushort)n, Address = n.ToString(), Type = "u16", Size = "16", Field = "TextEdit_Decimal", FieldAttr = "0", Min = "0", Max = "FFFF", Default = "0" },
                "AS02LC-A", false)).ToList();

        [Fact]
        public void ChannelSettingsAreWrittenToTheModuleAndReadBack()
        {
            using (var station = new AsStation())
            {
                var group = GroupDataCreator.GetGroupData(SupportModule.AS02LC_A, MainTreeNodeId.ParameterSetting).Sub1GroupList
                    .Single(g => g.Id == (ushort)DataSource.ParameterSettingChannel1);
                var parameters = Parameters(Enumerable.Range(0, 200).Select(i => (uint)i));
                var connector = ModbusMaster.GetModbusTCP(0, "127.0.0.1", station.Port, 1000, 1);
                var communication = new As02lcDataCommunication(parameters, new As02lcCommunication(connector, 0, 1, 3), null);
                for (uint n = 0; n <= 17; n++)
                    Assert.True(UserControl_GeneralSetting.TrySetValue(parameters[(int)n], (100 + n).ToString()));
                Assert.True(UserControl_GeneralSetting.TrySetValue(parameters[68], "2")); // decimal point

                var download = communication.ParameterSettingDownloadAsync(group).Result;
                Assert.True(download.Result, download.ErrorMessage);
                // The module (rack 1, slot 3) holds the 18 words, then the decimal point by itself.
                Assert.Equal((ushort)100, station.ModuleWords[System.Tuple.Create(1, 3, 4, 100)]);
                Assert.Equal((ushort)117, station.ModuleWords[System.Tuple.Create(1, 3, 4, 117)]);
                Assert.Equal((ushort)2, station.ModuleWords[System.Tuple.Create(1, 3, 4, 140)]);

                foreach (var parameter in parameters)
                    parameter.SetValue("0");
                var upload = communication.ParameterSettingUploadAsync(group).Result;
                Assert.True(upload.Result, upload.ErrorMessage);
                Assert.Equal("105", parameters[5].GetValue());
                Assert.Equal("2", parameters[68].GetValue());
                Assert.Equal("0", parameters[20].GetValue()); // channel 2 untouched
            }
        }

        [Fact]
        public void Channel2CommandsGoToTheModuleShifted()
        {
            using (var station = new AsStation())
            {
                var connector = ModbusMaster.GetModbusTCP(0, "127.0.0.1", station.Port, 1000, 1);
                var communication = new As02lcDataCommunication(Parameters(new uint[0]), new As02lcCommunication(connector, 0, 1, 3), null);
                var cr201 = System.Tuple.Create(1, 3, 4, 201);

                Assert.True(communication.SetUserCommandAsync(As02LcCalibrationCR201Command.ChannelZero, DataSource.ParameterSettingChannel1).Result.Result);
                Assert.Equal((ushort)102, station.ModuleWords[cr201]);
                Assert.True(communication.SetUserCommandAsync(As02LcCalibrationCR201Command.ChannelZero, DataSource.ParameterSettingChannel2).Result.Result);
                Assert.Equal((ushort)122, station.ModuleWords[cr201]);
                Assert.True(communication.SetUserCommandAsync(As02LcCalibrationCR201Command.StartTareWeightAdjustment, DataSource.CalibrationProcessChannel2).Result.Result);
                Assert.Equal((ushort)106, station.ModuleWords[cr201]);
                Assert.True(communication.SetUserCommandAsync(As02LcCalibrationCR201Command.StartCalibration, DataSource.CalibrationProcessChannel2).Result.Result);
                Assert.Equal((ushort)96, station.ModuleWords[cr201]);
            }
        }

        [Fact]
        public void ANegativeSigned16BitSettingIsWrittenAndReadBack()
        {
            using (var station = new AsStation())
            {
                var group = GroupDataCreator.GetGroupData(SupportModule.AS02LC_A, MainTreeNodeId.ParameterSetting).Sub1GroupList
                    .Single(g => g.Id == (ushort)DataSource.ParameterSettingChannel1);
                var parameters = Parameters(Enumerable.Range(0, 200).Select(i => (uint)i));
                parameters[1] = new DdfParameterValue(
                    new ParameterInfo { Id = 1, Address = "1", Type = "s16", Size = "16", Field = "TextEdit_Decimal", FieldAttr = "0", Min = "8000", Max = "7FFF", Default = "0" },
                    "AS02LC-A", false);
                var connector = ModbusMaster.GetModbusTCP(0, "127.0.0.1", station.Port, 1000, 1);
                var communication = new As02lcDataCommunication(parameters, new As02lcCommunication(connector, 0, 1, 3), null);
                Assert.True(UserControl_GeneralSetting.TrySetValue(parameters[1], "-5"));

                var download = communication.ParameterSettingDownloadAsync(group).Result;
                Assert.True(download.Result, download.ErrorMessage);
                Assert.Equal((ushort)0xFFFB, station.ModuleWords[System.Tuple.Create(1, 3, 4, 101)]);

                parameters[1].SetValue("0");
                var upload = communication.ParameterSettingUploadAsync(group).Result;
                Assert.True(upload.Result, upload.ErrorMessage);
                Assert.Equal("-5", parameters[1].GetValue());
            }
        }
    }
}
