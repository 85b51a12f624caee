/*
 * The base for group view items, whose XML form is an element named after the runtime type.
 */
using PelreLin.Component.Common.Utils.Interface;
using System;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model.GroupViewItem
{
    public class GroupViewItemBase : ISourceCodeXmlData
    {
        public GroupViewItemBase()
        {
        }

        public virtual void FromXmlElement(XmlElement element)
        {
            // Element names must equal the runtime class name, so renaming a subclass stops its
            // stored elements from loading.
            if (element.Name != this.GetType().Name)
            {
                throw new Exception(element.Name + "from xml is not simular with " + this.GetType().Name);
            }
        }

        public virtual XmlElement ToXmlElement(XmlDocument document)
        {
            return document.CreateElement(this.GetType().Name);
        }
    }
}
