using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.GraphObject
{
    /// <summary>
    /// Base for every drawable chart object. It holds the ids, size and position that
    /// AppendBaseGraphObjectXmlInfo writes before each subclass adds its own attributes.
    /// </summary>
    public abstract class BaseGraphObject : ViewModelBase, IBaseGraphObject, IXMLObject
    {
        #region Private var
        private int localId;
        /// <summary>
        /// A new Guid is made per instance, so a copied object gets a different id unless a caller
        /// assigns GlobalId explicitly.
        /// </summary>
        public virtual Guid globalId { get; set; } = Guid.NewGuid();      // uniqe ID, this valu only effect when isUseGlobalId = ture
        private Position graphPosition = new Position(0, 0);
        private int height;       // block height
        private int width;        // block width
        private bool isEnable;  // compile flag
        private bool isUseGlobalId; // indicate that export this object to xml will or will not need this Id
        #endregion
        protected BaseGraphObject()
        {
        }

        #region get/set 
        /// <summary>
        /// uniqe ID, Id is unique in each instance.
        /// Based on PLCOpen Xml define, this Id is object unique id that used in the same graphic object class.
        /// It is only unique in the same block which can't be related to localId in other block.
        /// LocalId  may be connected to other id with same LocalId in so other Block.
        /// </summary>
        public int LocalId
        {
            get
            {
                return localId;
            }
            set
            {
                localId = value;
            }
        }

        /// <summary>
        /// uniqe Id, Id is unique in all instance, may be connected to same Id in other block.
        /// Based on PLCOpen Xml define, this Id is objcet unique id that used cross every graphic object class.
        /// This value only effect when UseGlobalId is true.
        /// </summary>
        public Guid GlobalId
        {
            get
            {
                return globalId;
            }
            set
            {
                globalId = value;
            }
        }

        /// <summary>
        /// Height in comparation with ZoomFactor = 1
        /// </summary>
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        /// <summary>
        /// width in comparation with ZoomFactor = 1
        /// </summary>
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }
        
        /// <summary>
        /// element position coordinate in the whole block canvas.
        /// </summary>
        public Position GraphPosition
        {
            get
            {
                return graphPosition;
            }
            set
            {
                // Only GraphPosition raises change notification here. The other base properties
                // change silently, so bound views will not refresh on them.
                SetProperty(ref graphPosition, value);
            }
        }

        /// <summary>
        /// 編譯旗號, true 則編譯時資料生效, false 則不編入執行程式裡
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return isEnable;
            }
            set
            {
                isEnable = value;
            }
        }

        /// <summary>
        /// use GlobalId, true is use, this flag indicate that export this object to xml will or will not need its GlobalId
        /// </summary>
        public bool IsUseGlobalId
        {
            get
            {
                return isUseGlobalId;
            }
            set
            {
                isUseGlobalId = value;
            }
        }
        #endregion

        /// <summary>
        /// 組成物件的位置與大小初始化
        /// </summary>
        /// <param name="element">XElement</param>
        protected void AppendBaseGraphObjectXmlInfo(XElement element)
        {
            // Attribute order is LocalID, optional GlobalID, Width, Height, then the position data
            // appended by Position.
            element.Add(new XAttribute(PLCopenXMLTag.LocalID, Convert.ToString(this.LocalId)));

            // The SFC subclasses set IsUseGlobalId to true before calling this, so their GlobalID
            // is always written.
            if (IsUseGlobalId)
            {
                element.Add(new XAttribute(PLCopenXMLTag.GlobalID, Convert.ToString(this.globalId)));
            }

            element.Add(new XAttribute(PLCopenXMLTag.Width, Width));
            element.Add(new XAttribute(PLCopenXMLTag.Height, Height));
            GraphPosition.AppendXml(element);
        }

        #region IXMLObject
        public abstract void AppendXml(XElement source);
        public abstract void ParseXml(XElement source);
        #endregion
    }
}
