using System.Collections.Generic;
using System.Linq;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using PelreLin.Component.Motion.Axis.Model.ViewItemsExt;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure;

namespace PelreLin.Plc.DVP.Motion.Axis.Model
{
    /// <summary>
    /// One axis of the DVP series. Each Para_ property of GroupItemBinding is bound to the
    /// description-file parameter whose English name is the same (Para_AxisMode to "AxisMode");
    /// the axis type follows the axis mode parameter.
    /// </summary>
    public class AxisSettingDVP : AxisSetting
    {
        public AxisSettingDVP(AxisPoolManagerDVP manager) : base(manager)
        {
        }

        /// <summary>
        /// The number shown on the axis tree node.
        /// </summary>
        public ReferenceInt Id { get; } = new ReferenceInt();

        public GroupItem_ParaBindingDVP GroupItemBinding { get; } = new GroupItem_ParaBindingDVP();

        protected override void DoBindingParameters()
        {
            var parameters = ParameterItemsMgr.GetParameterList().Where(x => x?.Parameter != null).ToList();
            foreach (var property in typeof(GroupItem_ParaBindingDVP).GetProperties().Where(x => x.PropertyType == typeof(IDdfParameterValue) && x.Name.StartsWith("Para_")))
            {
                string name = property.Name.Substring("Para_".Length);
                property.SetValue(GroupItemBinding, parameters.FirstOrDefault(x => ((x.Parameter as ParameterInfo)?.NameENG ?? x.Parameter.Name) == name));
            }
            GroupItemBinding.UnitDisplay = (ViewItem_UnitDisplay)ViewItemsMgr.AddViewItem(new ViewItem_UnitDisplay(GroupItemBinding.Para_MechUnitPerRound));
            GroupItemsMgr.AddGroupViewItem(GroupItemBinding);

            var loader = (AxisDescriptionLoader)SuperManager.DescriptionLoader;
            GroupItemsMgr.AddGroupViewItem(new GroupItem_ParameterSetting
            {
                DdfInfo = loader.GetDdfInfo(),
                DdfParameterList = ParameterItemsMgr.GetParameterList(),
                ShowParameterNoList = loader.GetShowParameterNoList(),
            });

            if (GroupItemBinding.Para_AxisMode != null)
            {
                GroupItemBinding.Para_AxisMode.PropertyChanged += AxisModeChanged;
                AxisModeChanged(null, null);
            }
        }

        protected override void DoParameterInitiatialize()
        {
            AxisModeChanged(null, null);
        }

        protected override void DoDispose()
        {
            if (GroupItemBinding.Para_AxisMode != null)
                GroupItemBinding.Para_AxisMode.PropertyChanged -= AxisModeChanged;
            BindingControl = null;
        }

        /// <summary>
        /// The series checks its parameters against their description-file limits as they are
        /// entered; an axis adds no further errors.
        /// </summary>
        protected override void DoCompile()
        {
        }

        protected override void DoInitilalizeAfterPasteOrImport()
        {
            AxisModeChanged(null, null);
        }

        /// <summary>
        /// Reads parameter values from the lines of a CSV file: each line is "name,value", the
        /// English name of a parameter (as the Para_ bindings name them) and its value as shown
        /// on the pages. Lines that name no parameter of the axis (a header, blank lines) are
        /// passed over; a value outside the parameter's limits throws.
        /// </summary>
        public void ImportCSV(List<string> data)
        {
            var parameters = ParameterItemsMgr.GetParameterList().Where(x => x?.Parameter != null).ToList();
            foreach (string line in data)
            {
                string[] fields = line.Split(',');
                if (fields.Length < 2)
                    continue;
                string name = fields[0].Trim().Trim('"');
                var parameter = parameters.FirstOrDefault(x => ((x.Parameter as ParameterInfo)?.NameENG ?? x.Parameter.Name) == name);
                if (parameter != null)
                    parameter.SetValidValue(fields[1].Trim().Trim('"'));
            }
        }

        private void AxisModeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (int.TryParse(GroupItemBinding.Para_AxisMode?.GetValue(), out int mode))
                AxisType.Value = mode;
        }
    }

    /// <summary>
    /// The parameters that the DVP axis pages bind.
    /// </summary>
    public class GroupItem_ParaBindingDVP : GroupViewItemBase
    {
        public IDdfParameterValue Para_AxisMode { get; internal set; }
        public IDdfParameterValue Para_AxisName { get; internal set; }
        public IDdfParameterValue Para_MotorType { get; internal set; }
        public IDdfParameterValue Para_MotorPulsePerRound { get; internal set; }
        public IDdfParameterValue Para_MechUnitPerRound { get; internal set; }
        public IDdfParameterValue Para_MechGearRatioNumerator { get; internal set; }
        public IDdfParameterValue Para_MechGearRatioDenominatorator { get; internal set; }
        public IDdfParameterValue Para_MasterAxisUnitPerRound { get; internal set; }
        public IDdfParameterValue Para_Modulo { get; internal set; }
        public ViewItem_UnitDisplay UnitDisplay { get; internal set; }
    }
}
