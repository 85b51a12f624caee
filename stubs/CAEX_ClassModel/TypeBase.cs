// Stand-in for the CAEX class model: the XML node behind each model object, its XML attributes and child lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace CAEX_ClassModel
{
    public class TypeBase
    {
        public TypeBase(XmlNode node)
        {
            Node = node;
        }

        public XmlNode Node { get; }

        protected XmlElement Element => (XmlElement)Node;

        protected MemberAttribute Attr(string name)
        {
            return new MemberAttribute(Element, name);
        }

        protected MemberElement<T> Children<T>(string name) where T : TypeBase
        {
            return new MemberElement<T>(Element, name);
        }

        /// <summary>Model objects of the same XML node are the same object, however often a list is read.</summary>
        public override bool Equals(object obj)
        {
            return obj is TypeBase other && other.Node == Node;
        }

        public override int GetHashCode()
        {
            return Node.GetHashCode();
        }
    }

    /// <summary>An XML attribute of a model object; an absent attribute reads as null.</summary>
    public class MemberAttribute
    {
        private readonly XmlElement owner;
        private readonly string name;

        public MemberAttribute(XmlElement owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public string Value
        {
            get { return owner.HasAttribute(name) ? owner.GetAttribute(name) : null; }
            set { owner.SetAttribute(name, value); }
        }
    }

    /// <summary>The child elements of one name, as model objects; Append adds a new one at the end.</summary>
    public class MemberElement<T> : IEnumerable<T> where T : TypeBase
    {
        private readonly XmlElement owner;
        private readonly string name;

        public MemberElement(XmlElement owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public T Append()
        {
            XmlElement child = owner.OwnerDocument.CreateElement(name);
            owner.AppendChild(child);
            return Create(child);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return owner.ChildNodes.OfType<XmlElement>().Where(x => x.Name == name).Select(Create).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static T Create(XmlElement element)
        {
            return (T)Activator.CreateInstance(typeof(T), element);
        }
    }

    /// <summary>A named CAEX object; it shows as its name.</summary>
    public class CAEXObject : TypeBase
    {
        public CAEXObject(XmlNode node) : base(node)
        {
        }

        public MemberAttribute Name => Attr("Name");

        public MemberAttribute ID => Attr("ID");

        public override string ToString()
        {
            return Name.Value;
        }
    }
}
