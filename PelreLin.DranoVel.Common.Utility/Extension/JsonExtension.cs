namespace PelreLin.DranoVel.Common.Utility.Extension
{
    /// <summary>
    /// The JSON helpers of SolsaVel.Common.Utility under this namespace.
    /// </summary>
    public static class JsonExtension
    {
        public static string SerializeObject(this object value, bool isTypeNameHandling = false)
        {
            return SolsaVel.Common.Utility.Extension.JsonExtension.SerializeObject(value, isTypeNameHandling);
        }

        public static T DeserializeObject<T>(this string value)
        {
            return SolsaVel.Common.Utility.Extension.JsonExtension.DeserializeObject<T>(value);
        }
    }
}
