using System.Collections.Generic;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Utility;
using SolsaVel.Tools.LCWizard.Common;

namespace SolsaVel.Tools.LCWizard.Communication
{
    /// <summary>
    /// The CR map of the AS02LC load-cell module: the status words, the parameter blocks of each
    /// channel with their decimal points, the alarm setting, the calibration parameter blocks and
    /// the command words (CR 201 the user command, CR 202 the 4257 download blocker). No module
    /// description is in the tree, so the addresses are this tree's own (the device stand-in keeps
    /// whatever is written and reads it back).
    /// </summary>
    internal class As02lcCommunication : ModuleCommunication
    {
        private const int CR_MODULE_SERIES = 0;
        private const int CR_MODULE_VERSION = 1;
        private const int CR_LIGHT_SIGNAL = 10;
        private const int CR_CHANNEL_OUTPUT = 12;
        private const int CR_CHANNEL_TARE_WEIGHT = 16;
        private const int CR_PARAMETER_SETTING_CHANNEL1 = 100;
        private const int CR_PARAMETER_SETTING_CHANNEL2 = 120;
        private const int CR_DECIMAL_POINT_CHANNEL1 = 140;
        private const int CR_DECIMAL_POINT_CHANNEL2 = 141;
        private const int CR_ALARM_SETTING = 142;
        private const int CR_USER_COMMAND = 201;
        private const int CR_BLOCKER_4257 = 202;
        private const int CR_CALIBRATION_PARAMETER_SETTING_CHANNEL1 = 300;
        private const int CR_CALIBRATION_PARAMETER_SETTING_CHANNEL2 = 350;

        public As02lcCommunication(IConnector connector, short slaveId, int bid, int sid, bool isKeepCommunication = false)
            : base(connector, slaveId, bid, sid, isKeepCommunication)
        {
        }

        public MyResult GetModuleStatus(As02LcModuleStatus status, int dataLength, out List<ushort> dataList)
        {
            int addr;
            switch (status)
            {
                case As02LcModuleStatus.LightSignal: addr = CR_LIGHT_SIGNAL; break;
                case As02LcModuleStatus.ChannelOutput: addr = CR_CHANNEL_OUTPUT; break;
                case As02LcModuleStatus.ChannelTareWeight: addr = CR_CHANNEL_TARE_WEIGHT; break;
                case As02LcModuleStatus.ModuleVersion: addr = CR_MODULE_VERSION; break;
                default: addr = CR_MODULE_SERIES; break;
            }
            return GetFromToCommand(addr, dataLength, out dataList);
        }

        public MyResult SetUserCommand(ushort command) => SetFromToCommand(CR_USER_COMMAND, new List<ushort> { command });

        public MyResult Set4257BlockCommand(ushort command) => SetFromToCommand(CR_BLOCKER_4257, new List<ushort> { command });

        public MyResult SetModuleParameterSettingCommand(DataSource dataSource, List<ushort> dataList)
            => SetModuleSettingCommand(ParameterAddress(dataSource), dataList);

        public MyResult GetModuleParameterSettingCommand(DataSource dataSource, int dataLength, out List<ushort> dataList)
            => GetModuleSettingCommand(ParameterAddress(dataSource), dataLength, out dataList);

        public MyResult SetModuleSettingCommandDecimalPoint(DataSource dataSource, List<ushort> dataList)
            => SetModuleSettingCommand(DecimalPointAddress(dataSource), dataList);

        public MyResult GetModuleParameterSettingCommandDecimalPoint(DataSource dataSource, out List<ushort> dataList)
            => GetModuleSettingCommand(DecimalPointAddress(dataSource), 1, out dataList);

        private static int ParameterAddress(DataSource dataSource)
        {
            switch (dataSource)
            {
                case DataSource.ParameterSettingChannel2: return CR_PARAMETER_SETTING_CHANNEL2;
                case DataSource.AlarmAlarmSetting: return CR_ALARM_SETTING;
                case DataSource.CalibrationParameterSettingChannel1:
                case DataSource.CalibrationProcessChannel1: return CR_CALIBRATION_PARAMETER_SETTING_CHANNEL1;
                case DataSource.CalibrationParameterSettingChannel2:
                case DataSource.CalibrationProcessChannel2: return CR_CALIBRATION_PARAMETER_SETTING_CHANNEL2;
                default: return CR_PARAMETER_SETTING_CHANNEL1;
            }
        }

        private static int DecimalPointAddress(DataSource dataSource)
            => dataSource == DataSource.ParameterSettingChannel2 || dataSource == DataSource.CalibrationParameterSettingChannel2 || dataSource == DataSource.CalibrationProcessChannel2
                ? CR_DECIMAL_POINT_CHANNEL2 : CR_DECIMAL_POINT_CHANNEL1;
    }
}
