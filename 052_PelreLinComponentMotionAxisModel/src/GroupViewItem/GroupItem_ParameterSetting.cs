/*
 * A group view item holding DDF info, parameter values and parameter numbers to show; the
 * inherited XML methods write only its type name.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model.GroupViewItem
{
    public class GroupItem_ParameterSetting : GroupViewItemBase
    {
        public IDdfInfo DdfInfo;
        public IEnumerable<IDdfParameterValue> DdfParameterList;
        public IEnumerable<uint> ShowParameterNoList;
    
    }
}
