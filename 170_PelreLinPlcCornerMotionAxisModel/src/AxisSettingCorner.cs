using System;
using System.Linq;
using System.Xml;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;
using PelreLin.Component.Motion.Axis.Model.ViewItemsExt;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.DescriptionFile.Structure;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    /// <summary>
    /// One axis of the Corner profile. Each Para_ property of GroupItemBinding is bound to the
    /// description-file parameter whose English name is the same (Para_HomingMethod to
    /// "HomingMethod"), so the binding does not depend on the UI language. The
    /// axis type, the bound servo and the encoder source are kept as attributes of the axis element.
    /// </summary>
    public class AxisSettingCorner : AxisSettingExtension
    {
        private const string Key_AxisType = "AxisType";
        private const string Key_GuidCode = "GuidCode";
        private const string Key_EncoderIdentifier = "EncoderIdentifier";

        public AxisSettingCorner(AxisPoolManagerCorner manager) : base(manager)
        {
        }

        public GroupItem_ParaBindingCorner GroupItemBinding { get; } = new GroupItem_ParaBindingCorner();

        public EncoderDataSourceIdentifierCorner DataSourceIdentifier { get; } = new EncoderDataSourceIdentifierCorner();

        /// <summary>
        /// The stroke (pulses per unit of travel) from the servo gear ratio when a servo with a
        /// known resolution is bound and the user set no own pulses per revolution, else from the
        /// motor resolution and B. Item1 is false when it cannot be computed.
        /// </summary>
        public Tuple<bool, double> GetStrokeValue()
        {
            try
            {
                double stroke;
                if (IsServoResolutionUsed())
                {
                    var calculator = GetComputeServoGearRatio();
                    calculator.ComputBasicParams();
                    stroke = calculator.ServoStroke;
                }
                else
                {
                    stroke = GetMotorResolutionCalculator().GetServoStrokeByPulsePerTurn(ParseUInt(GroupItemBinding.Para_PulseCountsOfTravelB));
                }
                if (stroke > 0 && !double.IsInfinity(stroke) && !double.IsNaN(stroke))
                    return Tuple.Create(true, stroke);
            }
            catch (Exception)
            {
            }
            return Tuple.Create(false, 0d);
        }

        public MotorResolutionCalculatorCorner GetMotorResolutionCalculator()
        {
            return new MotorResolutionCalculatorCorner(GetServoMaxResolution(), ParseDouble(GroupItemBinding.Para_CircumferenceOrPitch),
                ParseUInt(GroupItemBinding.Para_GearBoxInputC), ParseUInt(GroupItemBinding.Para_GearBoxOutputD), ParseUInt(GroupItemBinding.Para_Accuracy));
        }

        public ServoGearRatioCalculatorCorner GetComputeServoGearRatio()
        {
            return new ServoGearRatioCalculatorCorner(GetServoMaxResolution(), ParseDouble(GroupItemBinding.Para_CircumferenceOrPitch),
                ParseUInt(GroupItemBinding.Para_GearBoxInputC), ParseUInt(GroupItemBinding.Para_GearBoxOutputD), (int)ParseUInt(GroupItemBinding.Para_Accuracy));
        }

        /// <summary>
        /// Writes the pitch as the fraction F/E and, where the servo resolution is used, the motor
        /// revolutions A and the travel pulses B that the gear ratio gives. A value that cannot be
        /// computed leaves the parameters as they are (Compile reports it).
        /// </summary>
        public void ComputeParameters()
        {
            try
            {
                ComputationMethod.SplitToFraction(ParseDouble(GroupItemBinding.Para_CircumferenceOrPitch), out uint numeratorF, out uint denominatorE);
                SetParameter(GroupItemBinding.Para_CircumferenceOrPitchF, numeratorF.ToString());
                SetParameter(GroupItemBinding.Para_CircumferenceOrPitchE, denominatorE.ToString());

                if (IsServoResolutionUsed())
                {
                    var calculator = GetComputeServoGearRatio();
                    calculator.ComputBasicParams();
                    SetParameter(GroupItemBinding.Para_RevolutionsOfMotorA, calculator.RevolutionsOfMotorA.ToString());
                    SetParameter(GroupItemBinding.Para_PulseCountsOfTravelB, calculator.PulseCountsOfTravelB.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void DoBindingParameters()
        {
            var parameters = ParameterItemsMgr.GetParameterList().Where(x => x?.Parameter != null).ToList();
            foreach (var property in typeof(GroupItem_ParaBindingCorner).GetProperties().Where(x => x.PropertyType == typeof(IDdfParameterValue) && x.Name.StartsWith("Para_")))
            {
                string name = property.Name.Substring("Para_".Length);
                property.SetValue(GroupItemBinding, parameters.FirstOrDefault(x => ((x.Parameter as ParameterInfo)?.NameENG ?? x.Parameter.Name) == name));
            }
            GroupItemBinding.IdentifierNameRef = IdentifierName;
            GroupItemBinding.UnitDisplay = (ViewItem_UnitDisplay)ViewItemsMgr.AddViewItem(new ViewItem_UnitDisplay(GroupItemBinding.Para_UnitSelect));
            GroupItemsMgr.AddGroupViewItem(GroupItemBinding);

            var loader = (AxisDescriptionLoader)SuperManager.DescriptionLoader;
            GroupItemsMgr.AddGroupViewItem(new GroupItem_ParameterSetting
            {
                DdfInfo = loader.GetDdfInfo(),
                DdfParameterList = ParameterItemsMgr.GetParameterList(),
                ShowParameterNoList = loader.GetShowParameterNoList(),
            });
        }

        protected override void DoParameterInitiatialize()
        {
            ComputeParameters();
        }

        protected override void DoDispose()
        {
            BindingControl = null;
        }

        protected override void DoCompile()
        {
            var checker = new AxisSettingCheckerCorner(this);
            checker.DoAxisSettingCheck();
            errorMgr.AddErrorItemRange(checker.GetErrorList());
        }

        /// <summary>
        /// A pasted or imported axis is bound to no servo: that servo belongs to the axis it came
        /// from.
        /// </summary>
        protected override void DoInitilalizeAfterPasteOrImport()
        {
            GuidCode = string.Empty;
            ComputeParameters();
        }

        protected override XmlElement DoToXmlElement(XmlDocument document)
        {
            XmlElement element = base.DoToXmlElement(document);
            element.SetAttribute(Key_AxisType, AxisType.Value.ToString());
            element.SetAttribute(Key_GuidCode, GuidCode);
            element.SetAttribute(Key_EncoderIdentifier, DataSourceIdentifier.Identifier.RString);
            return element;
        }

        protected override void DoFromXmlElement(XmlElement element)
        {
            base.DoFromXmlElement(element);
            if (int.TryParse(element.GetAttribute(Key_AxisType), out int axisType))
                AxisType.Value = axisType;
            GuidCode = element.GetAttribute(Key_GuidCode);
            DataSourceIdentifier.Identifier.RString = element.GetAttribute(Key_EncoderIdentifier);
        }

        private bool IsServoResolutionUsed()
        {
            if (AxisType.Value != (int)CornerAxisType.Servo_Axis)
                return false;
            var info = GetBindingServoDeviceByServoGuid(GuidCode)?.GetDeviceInformationObject();
            return info != null && !string.IsNullOrEmpty(info.MaxResolution) && ParseUInt(GroupItemBinding.Para_SpecifiesTheNumberOfPulsesPerRev) == 0;
        }

        /// <summary>
        /// 0 for an axis bound to no servo.
        /// </summary>
        private uint GetServoMaxResolution()
        {
            if (string.IsNullOrEmpty(GuidCode))
                return 0;
            uint.TryParse(GetBindingServoDeviceByServoGuid(GuidCode)?.GetDeviceInformationObject()?.MaxResolution, out uint maxResolution);
            return maxResolution;
        }

        private static uint ParseUInt(IDdfParameterValue param)
        {
            uint.TryParse(param?.GetValue(), out uint value);
            return value;
        }

        private static double ParseDouble(IDdfParameterValue param)
        {
            double.TryParse(param?.GetValue(), out double value);
            return value;
        }

        private static void SetParameter(IDdfParameterValue param, string value)
        {
            if (param != null)
                DdfParameterValueExtend.SetValidValue(param, value);
        }
    }
}
