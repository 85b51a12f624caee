using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Tools.LCWizard.Common;

namespace SolsaVel.Tools.LCWizard.Data
{
    /// <summary>
    /// The wizard's tree: for each main node the sub groups whose Id doubles as the DataSource
    /// (0, 1 the channel parameter settings, 2 the alarm setting, 3, 4 the calibration parameter
    /// settings, 5, 6 the calibration process of each channel) and the DDF parameter numbers of
    /// each, in the order of the module's CR block. The module's description file is not in the
    /// tree, so the parameter numbers are this tree's own: 18 words per channel (each group ends
    /// with its decimal point, 68 and 69), one alarm word and 41 calibration words per channel.
    /// </summary>
    internal static class GroupDataCreator
    {
        public static IGroup GetGroupData(SupportModule moduleId, MainTreeNodeId nodeId)
        {
            var group = new Group { Id = (ushort)nodeId, Sub1GroupList = new List<ISub1Group>() };
            switch (nodeId)
            {
                case MainTreeNodeId.ParameterSetting:
                    group.Name = Resource_language.ParameterSetting;
                    group.Sub1GroupList.Add(Sub(DataSource.ParameterSettingChannel1, Resource_language.Channel1, "0-17,68"));
                    group.Sub1GroupList.Add(Sub(DataSource.ParameterSettingChannel2, Resource_language.Channel2, "20-37,69"));
                    group.Sub1GroupList.Add(Sub(DataSource.AlarmAlarmSetting, Resource_language.AlarmSetting, "40"));
                    break;
                case MainTreeNodeId.CalibrationProcess:
                    group.Name = Resource_language.Calibration;
                    group.Sub1GroupList.Add(Sub(DataSource.CalibrationParameterSettingChannel1, Resource_language.Channel1, "70-110"));
                    group.Sub1GroupList.Add(Sub(DataSource.CalibrationParameterSettingChannel2, Resource_language.Channel2, "120-160"));
                    group.Sub1GroupList.Add(Sub(DataSource.CalibrationProcessChannel1, Resource_language.Channel1, string.Empty));
                    group.Sub1GroupList.Add(Sub(DataSource.CalibrationProcessChannel2, Resource_language.Channel2, string.Empty));
                    break;
                case MainTreeNodeId.Monitor:
                    group.Name = Resource_language.Monitor;
                    break;
            }
            group.ParamNo = string.Empty;
            return group;
        }

        private static ISub1Group Sub(DataSource dataSource, string name, string paramNo)
            => new Sub1Group { Id = (ushort)dataSource, Name = name, ParamNo = paramNo, GroupAttr = string.Empty, Sub2GroupList = new List<ISub2Group>() };

        private sealed class Group : IGroup
        {
            public ushort Id { get; set; }
            public string Name { get; set; }
            public string GroupAttr => string.Empty;
            public string ParamNo { get; set; }
            public string AdvParamNo => string.Empty;
            public string HidParamNo => string.Empty;
            public List<ISub1Group> Sub1GroupList { get; set; }
        }
    }
}
