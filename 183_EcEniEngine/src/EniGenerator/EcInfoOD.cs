/*
 * Converts ESI object-dictionary XML nodes into in-memory sub items and data types. Every data
 * type variant first fills its name, bit size and properties through the static
 * EcInfoOdDataTypeSimple.DeserializeXml. It then casts the node to its own ESI class and reads the
 * extra fields only when that cast succeeds, so a mismatched node leaves only the common fields
 * set. Complex types build sub items under the source's uint keys, and each sub item creates a
 * fresh object info of its own. Null arguments are handed to Logger.InternalError.AssertArgument,
 * and the method returns early without touching the target when that call returns true.
 */
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Holds a named entry with its own nested object info; Parent is set once by the constructor
    /// and cannot be reassigned from outside.
    /// </summary>
    internal class EcInfoOdSubItem
    {
        private string _name;
        private EcInfoOdObjectInfo _info;

        public EcInfoOdObjectInfo Parent
        {
            get;
            private set;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public EcInfoOdObjectInfo Info
        {
            get
            {
                return _info;
            }
            set
            {
                _info = value;
            }
        }

        public EcInfoOdSubItem(EcInfoOdObjectInfo parent)
        {
            Parent = parent;
        }

        public void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdSubItem subitemNode)
        {
            if (Logger.InternalError.AssertArgument(
                serInfo != null && subitemNode != null,
                "DeserializeXml: serInfo or subitemNode is null!"))
                return;

            Name = subitemNode.Name;
            // A new EcInfoOdObjectInfo is created on each call, so a repeated deserialization
            // replaces the previous Info instead of merging into it.
            Info = new EcInfoOdObjectInfo();
            Info.DeserializeXml(serInfo, subitemNode.Info);
        }
    }

    internal class EcInfoOdDataTypeSimple : EcInfoOdDataType
    {
        public EcInfoOdDataTypeSimple(EcInfoOd od)
            : base(od)
        {
        }

        /// <summary>
        /// Shared helper that writes the common fields into whatever data type instance is passed
        /// in; the array, enum and complex variants call it so they do not repeat this logic, and
        /// the new modifier hides the base member of the same name.
        /// </summary>
        public new static void DeserializeXml(EcSerializationInfo serInfo, EcInfoOdDataType dt, EcEsiInfoOdDataType dtNode)
        {
            if (Logger.InternalError.AssertArgument(
                serInfo != null && dt != null && dtNode != null,
                "DeserializeXml: serInfo or dt or dtNode is null!"))
                return;

            dt.Name = dtNode.Name;
            dt.BitSize = dtNode.BitSize;

            // Properties are read into the existing dt.Properties collection rather than a new
            // one.
            EcInfoOdProperty.DeserializeXml(serInfo, dtNode.Properties, dt.Properties);
        }

        public override void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdDataType dtNode)
        {
            if (Logger.InternalError.AssertArgument(
                serInfo != null && dtNode != null,
                "DeserializeXml: serInfo or dtNode is null!"))
                return;

            // The instance override forwards to the static helper with this as the target.
            DeserializeXml(serInfo, this, dtNode);
        }
    }

    internal class EcInfoOdDataTypeArrayInfo
    {
        private uint _lbound;
        private uint _elements;

        public uint LBound
        {
            get
            {
                return _lbound;
            }
            set
            {
                _lbound = value;
            }
        }

        public uint Elements
        {
            get
            {
                return _elements;
            }
            set
            {
                _elements = value;
            }
        }

        public void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdDataTypeArrayInfo aiNode)
        {
            if (Logger.InternalError.AssertArgument(
                serInfo != null && aiNode != null,
                "DeserializeXml: serInfo or aiNode is null!"))
                return;

            LBound = aiNode.LBound;
            Elements = aiNode.Elements;
        }
    }

    internal class EcInfoOdDataTypeArray : EcInfoOdDataType
    {
        private string _basetypeName;
        /// <summary>
        /// One entry per array dimension, in the order the XML lists them.
        /// </summary>
        private EcInfoOdDataTypeArrayInfo[] _dim;

        public string BaseTypeName
        {
            get
            {
                return _basetypeName;
            }
            set
            {
                _basetypeName = value;
            }
        }

        public EcInfoOdDataTypeArrayInfo[] Dim
        {
            get
            {
                return _dim;
            }
            protected set
            {
                _dim = value;
            }
        }

        public EcInfoOdDataTypeArray(EcInfoOd od)
            : base(od)
        {
            // The constructor creates one default dimension, so Dim is not null before
            // deserialization and still holds that single zeroed entry when the node is not an
            // array node.
            Dim = new EcInfoOdDataTypeArrayInfo[1];
            Dim[0] = new EcInfoOdDataTypeArrayInfo();
        }

        public override void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdDataType dtNode)
        {
            if (Logger.InternalError.AssertArgument(
                serInfo != null && dtNode != null,
                "DeserializeXml: serInfo or dtNode is null!"))
                return;

            EcInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            // When the node is not an array node, only the common fields from the line above are
            // kept.
            EcEsiInfoOdDataTypeArray arrayDtNode = dtNode as EcEsiInfoOdDataTypeArray;
            if (arrayDtNode == null)
                return;

            BaseTypeName = arrayDtNode.BaseTypeName;
            // Dim is resized to match the node. For example, a node with two dimensions yields a
            // two-element Dim, each element read independently with its order preserved.
            Dim = new EcInfoOdDataTypeArrayInfo[arrayDtNode.Dim.Length];
            for (int i = 0; i < arrayDtNode.Dim.Length; ++i)
            {
                EcInfoOdDataTypeArrayInfo dt = new EcInfoOdDataTypeArrayInfo();
                dt.DeserializeXml(serInfo, arrayDtNode.Dim[i]);
                Dim[i] = dt;
            }
        }
    }

    /// <summary>
    /// Data types keyed by name; SortedDictionary keeps the entries ordered by key.
    /// </summary>
    internal class EcInfoOdDataTypeMap : SortedDictionary<string, EcInfoOdDataType>
    {
        public EcInfoOdDataTypeMap()
        {
        }

        /// <summary>
        /// The base copy constructor copies the key/value pairs, and the data type objects
        /// themselves are shared with the source map.
        /// </summary>
        private EcInfoOdDataTypeMap(EcInfoOdDataTypeMap copy)
            : base(copy)
        {
        }

        public static EcInfoOdDataTypeMap Create(EcInfoOdDataTypeMap copy)
        {
            // Returns null after logging when copy is null.
            if(Logger.InternalError.AssertArgument(copy != null, "EcInfoOdDataTypeMap: copy is null.")) return null;
            return new EcInfoOdDataTypeMap(copy);
        }
    }

    internal class EcInfoOdDataTypeEnum : EcInfoOdDataType
    {
        private string _basetypeName;
        private List<EcInfoOdDataTypeEnumConstant> _constants;

        public string BaseTypeName
        {
            get { return _basetypeName; }
            set { _basetypeName = value; }
        }

        public List<EcInfoOdDataTypeEnumConstant> Constants
        {
            get { return _constants; }
            private set { _constants = value; }
        }

        public EcInfoOdDataTypeEnum(EcInfoOd od)
            : base(od)
        {
            // The list is created up front so Constants is never null; deserialization only
            // appends to it, so each call adds its constants again.
            _constants = new List<EcInfoOdDataTypeEnumConstant>();
        }

        public override void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdDataType dtNode)
        {
            if (Logger.InternalError.AssertArgument(
                serInfo != null && dtNode != null,
                "DeserializeXml: serInfo or dtNode is null!"))
                return;

            EcInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            EcEsiInfoOdDataTypeEnum enumDtNode = dtNode as EcEsiInfoOdDataTypeEnum;
            if (enumDtNode == null)
                return;

            BaseTypeName = enumDtNode.BaseTypeName;
            // Constants are added in the order the node enumerates them.
            foreach (EcEsiInfoOdDataTypeEnumConstant cNode in enumDtNode.Constants)
            {
                var ecCns = new EcInfoOdDataTypeEnumConstant();
                ecCns.DeserializeXml(serInfo, cNode);
                Constants.Add(ecCns);
            }
        }
    }

    /// <summary>
    /// Sub items keyed by uint and iterated in ascending key order.
    /// </summary>
    internal class EcInfoOdDataTypeSubItemMap : SortedDictionary<uint, EcInfoOdDataTypeSubItem>
    {
        public EcInfoOdDataTypeSubItemMap()
        {
        }
    }

    internal class EcInfoOdDataTypeComplex : EcInfoOdDataType
    {
        private EcInfoOdDataTypeSubItemMap _subitems;

        public EcInfoOdDataTypeSubItemMap SubItems
        {
            get { return _subitems; }
            private set { _subitems = value; }
        }

        public EcInfoOdDataTypeComplex(EcInfoOd od)
            : base(od)
        {
            SubItems = new EcInfoOdDataTypeSubItemMap();
        }

        public override void DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoOdDataType dtNode)
        {
            if (Logger.InternalError.AssertArgument(
                serInfo != null && dtNode != null,
                "DeserializeXml: serInfo or dtNode is null!"))
                return;

            EcInfoOdDataTypeSimple.DeserializeXml(serInfo, this, dtNode);

            EcEsiInfoOdDataTypeComplex complexDtNode = dtNode as EcEsiInfoOdDataTypeComplex;
            if (complexDtNode == null)
                return;

            // Each sub item gets this type as its parent and keeps the source key. SubItems.Add
            // throws if a key is already present, so this loop expects an empty map.
            foreach (KeyValuePair<uint, EcEsiInfoOdDataTypeSubItem> sit in complexDtNode.SubItems)
            {
                EcInfoOdDataTypeSubItem it = new EcInfoOdDataTypeSubItem(this);
                it.DeserializeXml(serInfo, sit.Value);
                SubItems.Add(sit.Key, it);
            }
        }
    }
};
