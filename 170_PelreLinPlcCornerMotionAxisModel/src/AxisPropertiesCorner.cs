/*
 * Defines the properties of a corner device, which offers three axis types: servo, encoder and
 * virtual.
 */
using System;
using System.Collections.Generic;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class AxisPropertiesCorner : AxisProperties
    {
        public AxisPropertiesCorner(string deviceName)
            : base(deviceName)
        {
        }

        public override IEnumerable<Tuple<int, string>> GetAxisTypes()
        {
            // Each entry pairs the enum's integer value with its display text, in the order servo,
            // encoder, virtual. A new list is built and the text is looked up again on every call.
            return new List<Tuple<int, string>>()
            {
                Tuple.Create((int)CornerAxisType.Servo_Axis, EnumHelper<CornerAxisType>.GetDisplayValueWithCulture(CornerAxisType.Servo_Axis)),
                Tuple.Create((int)CornerAxisType.Encoder_Axis, EnumHelper<CornerAxisType>.GetDisplayValueWithCulture(CornerAxisType.Encoder_Axis)),
                Tuple.Create((int)CornerAxisType.Virtual_Axis, EnumHelper<CornerAxisType>.GetDisplayValueWithCulture(CornerAxisType.Virtual_Axis))
            };
        }
    }
}
