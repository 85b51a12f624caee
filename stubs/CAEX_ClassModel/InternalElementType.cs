// Stand-in for the CAEX class model: an element of an instance hierarchy, with its attributes, children and roles.
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CAEX_ClassModel
{
    public class InternalElementType : CAEXObject
    {
        public InternalElementType(XmlNode node) : base(node)
        {
        }

        public MemberElement<InternalElementType> InternalElement => Children<InternalElementType>("InternalElement");

        public MemberElement<AttributeType> Attribute => Children<AttributeType>("Attribute");

        public MemberElement<RoleRequirementsType> RoleRequirements => Children<RoleRequirementsType>("RoleRequirements");

        public MemberElement<SupportedRoleClassType> SupportedRoleClass => Children<SupportedRoleClassType>("SupportedRoleClass");

        /// <summary>The system unit class that the element is an instance of ("Library/Class").</summary>
        public MemberAttribute RefBaseSystemUnitPath => Attr("RefBaseSystemUnitPath");

        public IEnumerable<InternalElementType> InternalElementChildren()
        {
            return InternalElement;
        }

        public IEnumerable<AttributeType> Attributes()
        {
            return Attribute;
        }

        /// <summary>
        /// The element's own attributes and, when asked, those of its system unit class that the
        /// element does not set itself.
        /// </summary>
        public List<AttributeType> GetDerivedAttributes(bool includeClassAttributes)
        {
            List<AttributeType> attributes = Attribute.ToList();
            SystemUnitFamilyType baseClass = includeClassAttributes ? FindBaseClass() : null;
            if (baseClass != null)
            {
                attributes.AddRange(baseClass.Attribute.Where(inherited => attributes.All(own => own.Name.Value != inherited.Name.Value)));
            }
            return attributes;
        }

        private SystemUnitFamilyType FindBaseClass()
        {
            string path = RefBaseSystemUnitPath.Value;
            if (string.IsNullOrEmpty(path) || path.IndexOf('/') < 0)
            {
                return null;
            }
            string libraryName = path.Substring(0, path.IndexOf('/'));
            string className = path.Substring(path.IndexOf('/') + 1);
            var file = new CAEXFileType(Node.OwnerDocument.DocumentElement);
            return file.SystemUnitClassLib.Where(library => library.Name.Value == libraryName)
                .SelectMany(library => library.SystemUnitClass)
                .FirstOrDefault(unitClass => unitClass.Name.Value == className);
        }
    }

    /// <summary>A CAEX attribute: name, value, data type and unit.</summary>
    public class AttributeType : CAEXObject
    {
        public AttributeType(XmlNode node) : base(node)
        {
        }

        public MemberAttribute AttributeDataType => Attr("AttributeDataType");

        public MemberAttribute Unit => Attr("Unit");

        /// <summary>The names from the outermost enclosing attribute down to this one, joined by '/'.</summary>
        public string AttributePath
        {
            get
            {
                string path = Name.Value;
                for (XmlElement parent = Node.ParentNode as XmlElement; parent != null && parent.Name == "Attribute"; parent = parent.ParentNode as XmlElement)
                    path = parent.GetAttribute("Name") + "/" + path;
                return path;
            }
        }

        /// <summary>The text of the Value child element.</summary>
        public string Value
        {
            get { return Element["Value"]?.InnerText; }
            set
            {
                XmlElement valueElement = Element["Value"] ?? (XmlElement)Element.AppendChild(Element.OwnerDocument.CreateElement("Value"));
                valueElement.InnerText = value;
            }
        }
    }

    public class RoleRequirementsType : TypeBase
    {
        public RoleRequirementsType(XmlNode node) : base(node)
        {
        }
    }

    public class SupportedRoleClassType : TypeBase
    {
        public SupportedRoleClassType(XmlNode node) : base(node)
        {
        }

        public MemberAttribute RefRoleClassPath => Attr("RefRoleClassPath");
    }

    public class RevisionType : TypeBase
    {
        public RevisionType(XmlNode node) : base(node)
        {
        }
    }
}
