using System.Configuration;

namespace HWCONFIG.Properties
{
    /// <summary>The user's settings of the program: the network adapter last chosen for scans.</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Adapter
        {
            get { return (string)this[nameof(Adapter)]; }
            set { this[nameof(Adapter)] = value; Save(); }
        }
    }
}
