using System;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    public static class ValueExtensions
    {
        /// <summary>
        /// The bytes of a primitive value in host order, reversed when reverse is true.
        /// </summary>
        public static byte[] ToByteArray(this object value, bool reverse)
        {
            byte[] bytes;
            switch (value)
            {
                case double d: bytes = BitConverter.GetBytes(d); break;
                case float f: bytes = BitConverter.GetBytes(f); break;
                case long l: bytes = BitConverter.GetBytes(l); break;
                case ulong ul: bytes = BitConverter.GetBytes(ul); break;
                case int i: bytes = BitConverter.GetBytes(i); break;
                case uint ui: bytes = BitConverter.GetBytes(ui); break;
                case short s: bytes = BitConverter.GetBytes(s); break;
                case ushort us: bytes = BitConverter.GetBytes(us); break;
                case byte b: bytes = new[] { b }; break;
                default: bytes = BitConverter.GetBytes(Convert.ToInt32(value)); break;
            }
            if (reverse)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }
    }
}
