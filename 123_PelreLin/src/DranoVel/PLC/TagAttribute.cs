/*
 * Attribute that holds one name string and can be applied to any target, repeated and not
 * inherited. ToString returns the name as given, including null.
 */
using System;

namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// Tag Attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class TagAttribute : Attribute
    {
        private readonly string _name;

        public TagAttribute(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
