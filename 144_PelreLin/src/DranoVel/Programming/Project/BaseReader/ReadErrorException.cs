/*
 * Serializable exception that reports a read failure through its message string alone.
 */
using System;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    [Serializable]
    public class ReadErrorException : Exception
    {
        public ReadErrorException(string errorMessage) : base(errorMessage) { }
    }
}
