using System;

namespace EcEniEngine.EniGenerator.Base.Helpers
{
    /// <summary>
    /// The display label of an enumeration member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class LabelValueAttribute : Attribute
    {
        public string Label { get; private set; }

        public LabelValueAttribute(string label)
        {
            Label = label;
        }
    }
}
