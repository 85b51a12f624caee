using SolsaVel.Common.Utility.Extension;

namespace PelreLin.DranoVel.Common.Utility.Extension
{
    public static class EnumExtension
    {
        /// <summary>
        /// The Display name of the member, else the member name.
        /// </summary>
        public static string GetDisplay(this System.Enum value)
        {
            return value.GetDisplayName();
        }

        /// <summary>
        /// The Description of the member, else the member name.
        /// </summary>
        public static string GetDescription(this System.Enum value)
        {
            System.Reflection.FieldInfo member = value.GetType().GetField(value.ToString());
            var description = member == null ? null : (System.ComponentModel.DescriptionAttribute)System.Attribute.GetCustomAttribute(member, typeof(System.ComponentModel.DescriptionAttribute));
            return description?.Description ?? value.ToString();
        }
    }
}
