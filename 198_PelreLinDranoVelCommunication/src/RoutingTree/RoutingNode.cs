/*
 * Models one node of a routing tree as five strings: product code, firmware version, routing path,
 * and the parent's product code and firmware version. It raises change notifications whenever one
 * of them is set to a different value. The same five values move between three forms: another
 * IRoutingNode through Copy, Clone and Equals; XML attributes through AppendXml and ParserXml; and
 * the project file's Project_RoutingNode through GetLatestProjectRoutingNode and Load. Every
 * method that writes into the node goes through the property setters. Copying, parsing or loading
 * therefore notifies subscribers only for values that actually change.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Communication.RoutingTree
{
    public class RoutingNode : IRoutingNode, INotifyPropertyChanged
    {
        private string productCode;
        private string firmwareVersion;
        private string routingPath;
        private string parentProductCode;
        private string parentFirmwareVersion;

        public string ProductCode
        {
            get { return this.productCode; }
            set
            {
                // Strings are compared by value; assigning an equal value, including null over
                // null, returns before any notification. The other four setters follow the same
                // rule.
                if (this.productCode == value) return;
                this.productCode = value;
                this.OnPropertyChanged("ProductCode");
            }
        }

        public string FirmwareVersion
        {
            get { return this.firmwareVersion; }
            set
            {
                if (this.firmwareVersion == value) return;
                this.firmwareVersion = value;
                this.OnPropertyChanged("FirmwareVersion");
            }
        }

        public string RoutingPath
        {
            get { return this.routingPath; }
            set
            {
                if (this.routingPath == value) return;
                this.routingPath = value;
                this.OnPropertyChanged("RoutingPath");
            }
        }

        public string ParentProductCode
        {
            get { return this.parentProductCode; }
            set
            {
                if (this.parentProductCode == value) return;
                this.parentProductCode = value;
                this.OnPropertyChanged("ParentProductCode");
            }
        }

        public string ParentFirmwareVersion
        {
            get { return this.parentFirmwareVersion; }
            set
            {
                if (this.parentFirmwareVersion == value) return;
                this.parentFirmwareVersion = value;
                this.OnPropertyChanged("ParentFirmwareVersion");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The new node starts with no subscribers, so copying into it raises no visible events and
        /// the clone does not share the original's handlers.
        /// </summary>
        public RoutingNode Clone()
        {
            var result = new RoutingNode();
            result.Copy(this);
            return result;
        }

        /// <summary>
        /// from must not be null. Each value passes through its setter, so this node's subscribers
        /// get one event per field that differs.
        /// </summary>
        public void Copy(IRoutingNode from)
        {
            this.ProductCode = from.ProductCode;
            this.FirmwareVersion = from.FirmwareVersion;
            this.RoutingPath = from.RoutingPath;
            this.ParentProductCode = from.ParentProductCode;
            this.ParentFirmwareVersion = from.ParentFirmwareVersion;
        }

        public bool Equals(IRoutingNode that)
        {
            if (object.ReferenceEquals(this, that)) return true;
            if (that == null) return false;
            // Fields are compared one by one: two nulls match, but null and an empty string do
            // not.
            if (this.ProductCode != null ? !this.ProductCode.Equals(that.ProductCode) : that.ProductCode != null) return false;
            if (this.FirmwareVersion != null ? !this.FirmwareVersion.Equals(that.FirmwareVersion) : that.FirmwareVersion != null) return false;
            if (this.RoutingPath != null ? !this.RoutingPath.Equals(that.RoutingPath) : that.RoutingPath != null) return false;
            if (this.ParentProductCode != null ? !this.ParentProductCode.Equals(that.ParentProductCode) : that.ParentProductCode != null) return false;
            if (this.ParentFirmwareVersion != null ? !this.ParentFirmwareVersion.Equals(that.ParentFirmwareVersion) : that.ParentFirmwareVersion != null) return false;

            return true;
        }

        public void AppendXml(XElement source)
        {
            // Null values are written as empty strings, so a round trip through ParserXml turns
            // null into "". Calling this twice on the same element throws, because the attributes
            // already exist.
            source.Add(new XAttribute("ProductCode", this.ProductCode == null ? "" : this.ProductCode));
            source.Add(new XAttribute("FirmwareVersion", this.FirmwareVersion == null ? "" : this.FirmwareVersion));
            source.Add(new XAttribute("RoutingPath", this.RoutingPath == null ? "" : this.RoutingPath));
            source.Add(new XAttribute("ParentProductCode", this.ParentProductCode == null ? "" : this.ParentProductCode));
            source.Add(new XAttribute("ParentFirmwareVersion", this.ParentFirmwareVersion == null ? "" : this.ParentFirmwareVersion));
        }

        public void ParserXml(XElement source)
        {
            // A missing attribute gives null through the null-conditional operator instead of
            // throwing, unlike the adaptor and port constructors.
            this.ProductCode = source.Attribute("ProductCode")?.Value;
            this.FirmwareVersion = source.Attribute("FirmwareVersion")?.Value;
            this.RoutingPath = source.Attribute("RoutingPath")?.Value;
            this.ParentProductCode = source.Attribute("ParentProductCode")?.Value;
            this.ParentFirmwareVersion = source.Attribute("ParentFirmwareVersion")?.Value;
        }

        public Project_RoutingNode GetLatestProjectRoutingNode()
        {
            // The returned object holds the current values and does not follow later changes to
            // this node.
            var node = new Project_RoutingNode
            {
                ProductCode = this.ProductCode,
                FirmwareVersion = this.FirmwareVersion,
                RoutingPath = this.RoutingPath,
                ParentProductCode = this.ParentProductCode,
                ParentFirmwareVersion = this.ParentFirmwareVersion
            };
            return node;
        }

        public void Load(Project_RoutingNode routingNode)
        {
            // routingNode must not be null. As with Copy, only changed values raise notifications.
            this.ProductCode = routingNode.ProductCode;
            this.FirmwareVersion = routingNode.FirmwareVersion;
            this.RoutingPath = routingNode.RoutingPath;
            this.ParentProductCode = routingNode.ParentProductCode;
            this.ParentFirmwareVersion = routingNode.ParentFirmwareVersion;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers attached, setting a property only updates its field.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
