// Stand-in for the CAEX class model: the file root with its instance hierarchies and class libraries.
using System.Collections.Generic;
using System.Xml;

namespace CAEX_ClassModel
{
    public class CAEXFileType : TypeBase
    {
        public CAEXFileType(XmlNode node) : base(node)
        {
        }

        public MemberElement<InstanceHierarchyType> InstanceHierarchy => Children<InstanceHierarchyType>("InstanceHierarchy");

        public MemberElement<SystemUnitClassLibType> SystemUnitClassLib => Children<SystemUnitClassLibType>("SystemUnitClassLib");

        public MemberElement<RoleClassLibType> RoleClassLib => Children<RoleClassLibType>("RoleClassLib");

        public IEnumerable<InstanceHierarchyType> InstanceHierarchies()
        {
            return InstanceHierarchy;
        }
    }

    public class InstanceHierarchyType : CAEXObject
    {
        public InstanceHierarchyType(XmlNode node) : base(node)
        {
        }

        public MemberElement<InternalElementType> InternalElement => Children<InternalElementType>("InternalElement");

        public IEnumerable<InternalElementType> InternalElementChildren()
        {
            return InternalElement;
        }
    }
}
