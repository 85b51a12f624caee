/*
 * Exception type that carries only a message and is marked serializable.
 */
using System;

namespace PelreLin.DranoVel.Programming.Converter
{
    [Serializable]
    public class ConvertErrorException : Exception
    {

        public ConvertErrorException(string errorMessage)
            : base(errorMessage)
        {
        }
    }
}
