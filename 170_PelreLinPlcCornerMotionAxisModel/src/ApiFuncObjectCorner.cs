/*
 * Exposes corner-specific axis operations through the base axis API object, built around the pool
 * manager that creates it. After a device configuration change, it walks the manager's axes and
 * checks each corner axis. If the servo bound to that axis can no longer be found, it clears the
 * binding, recomputes the axis parameters and marks the axis modified. It then asks extension
 * settings to refresh their direct-link control.
 */
namespace PelreLin.Plc.Corner.Motion.Axis.Model
{
    public class ApiFuncObjectCorner : Component.Motion.Axis.Model.AxisAPIFuncObject
    {
        #region Constructors

        internal ApiFuncObjectCorner(AxisPoolManagerCorner manager) : base(manager)
        {
        }

        #endregion Constructors

        #region Methods

        public void ConfigDeviceHasBeenChanged()
        {
            foreach (Component.Motion.Axis.Model.IAxisSetting axisSetting in this.Manager.GetAxes())
            {
                if (axisSetting is AxisSettingCorner)
                {
                    AxisSettingCorner cornerAxSetting = axisSetting as AxisSettingCorner;

                    // Reset the servo guid if the bound servo no longer exists.
                    if (cornerAxSetting.GetBindingServoDeviceByServoGuid(cornerAxSetting.GuidCode) == null)
                    {
                        cornerAxSetting.GuidCode = string.Empty;
                        cornerAxSetting.ComputeParameters();
                        cornerAxSetting.SetModified(true);
                    }

                    // This runs for every corner axis, not only those whose binding was just
                    // reset; the null-conditional call skips settings that have no refresh handler
                    // attached.
                    if (axisSetting is Component.Motion.Axis.Model.AxisSettingExtension)
                    {
                        (axisSetting as Component.Motion.Axis.Model.AxisSettingExtension)
                        .RefreshDirectLinkControl?.Invoke();
                    }
                }
            }
        }

        public void SetEncoderIdentifierFullName(AxisSettingCorner axsetting, string identifierFullName)
        {
            axsetting.DataSourceIdentifier.Identifier.RString = identifierFullName;
        }

        public CornerAxisType GetAxisSettingType(AxisSettingCorner axsetting)
        {
            // Round-trips the stored axis type through its string form into CornerAxisType.
            return Component.Common.Utils.EnumHelper<CornerAxisType>.Parse(axsetting.AxisType.Value.ToString());
        }

        #endregion Methods
    }
}
