using System;

namespace PelreLin.DranoVel.Security.Zip
{
    public class ZipException : Exception
    {
        public ZipException(string message) : base(message)
        {
        }
    }

    public class UnzipException : Exception
    {
        public UnzipException(string message) : base(message)
        {
        }
    }
}
