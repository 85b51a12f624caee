// Stand-in for the CAEX class model: the system unit class and role class libraries.
using System.Xml;

namespace CAEX_ClassModel
{
    public class SystemUnitClassLibType : CAEXObject
    {
        public SystemUnitClassLibType(XmlNode node) : base(node)
        {
        }

        public MemberElement<SystemUnitFamilyType> SystemUnitClass => Children<SystemUnitFamilyType>("SystemUnitClass");
    }

    public class SystemUnitFamilyType : CAEXObject
    {
        public SystemUnitFamilyType(XmlNode node) : base(node)
        {
        }

        public MemberElement<AttributeType> Attribute => Children<AttributeType>("Attribute");

        public MemberElement<InternalElementType> InternalElement => Children<InternalElementType>("InternalElement");

        /// <summary>Adds the reference to the class that this class derives from; its text is the class path.</summary>
        public TypeBase CreateClassInstance()
        {
            XmlElement reference = Node.OwnerDocument.CreateElement("RefBaseClassPath");
            Node.AppendChild(reference);
            return new TypeBase(reference);
        }
    }

    public class RoleClassLibType : CAEXObject
    {
        public RoleClassLibType(XmlNode node) : base(node)
        {
        }

        public MemberElement<RoleFamilyType> RoleClass => Children<RoleFamilyType>("RoleClass");
    }

    public class RoleFamilyType : CAEXObject
    {
        public RoleFamilyType(XmlNode node) : base(node)
        {
        }

        public MemberElement<AttributeType> Attribute => Children<AttributeType>("Attribute");
    }
}
