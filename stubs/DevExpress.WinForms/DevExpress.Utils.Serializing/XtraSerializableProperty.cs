// Stand-in for DevExpress Utils.Serializing: marks the properties that layout saving writes out.
using System;

namespace DevExpress.Utils.Serializing
{
    public enum XtraSerializationVisibility { Visible, Content }

    [Flags]
    public enum XtraSerializationFlags { None = 0, DefaultValue = 1 }

    [AttributeUsage(AttributeTargets.Property)]
    public class XtraSerializableProperty : Attribute
    {
        public XtraSerializableProperty() : this(XtraSerializationVisibility.Visible, XtraSerializationFlags.None) { }

        public XtraSerializableProperty(XtraSerializationVisibility visibility, XtraSerializationFlags flags)
        {
            Visibility = visibility;
            Flags = flags;
        }

        public XtraSerializationVisibility Visibility { get; }
        public XtraSerializationFlags Flags { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class XtraSerializablePropertyId : Attribute
    {
        public XtraSerializablePropertyId(int id) { Id = id; }

        public int Id { get; }
    }
}
