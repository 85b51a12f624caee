/*
 * Wraps Enum.TryParse so callers get a nullable enum that is null when parsing fails; a non-enum T
 * throws instead of returning false.
 */
using System;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public static class NullableEnum
    {
        public static bool TryParse<T>(string value, bool ignoreCase, out T? result) where T : struct, IConvertible
        {
            try
            {
                if (!typeof(T).IsEnum)
                {
                    throw new Exception("This method is only for Enums");
                }

                T enumResult = default(T);
                // Enum.TryParse also accepts numeric text and comma-separated names, so "5"
                // succeeds even when no member has that value.
                if (Enum.TryParse<T>(value, ignoreCase, out enumResult))
                {
                    result = enumResult;
                    return true;
                }
                else
                {
                    result = default(T?);
                    return false;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
