using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Tools.LCWizard.View.MainUI.ParameterSetting;

namespace SolsaVel.Tools.LCWizard.View.MainUI.CalibrationProcess
{
    /// <summary>
    /// The calibration parameter page of a channel (groups 3 and 4): the channel's calibration
    /// values, edited as on the parameter pages.
    /// </summary>
    internal class UserControl_Calibration_Setup : UserControl_GeneralSetting
    {
        public UserControl_Calibration_Setup(IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group)
        {
            SetDataSource(ddfParameterValueList, group);
        }
    }
}
