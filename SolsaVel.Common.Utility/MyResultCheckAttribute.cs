using System;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// Marks a method whose MyResult the caller is to check.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public sealed class MyResultCheckAttribute : Attribute
    {
    }
}
