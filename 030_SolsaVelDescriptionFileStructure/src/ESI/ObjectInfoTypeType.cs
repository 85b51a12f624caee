/*
 * Holds the minimum, maximum and default of an ESI object both as raw bytes and as strings. It
 * also keeps the object's sub-items and the object info type it was built for.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using SolsaVel.Common.Interface.DescriptionFile.ESI;
    using System.Collections.Generic;

    public sealed class ObjectInfoTypeType : IObjectInfoTypeType
    {
        /// <summary>
        /// ObjectInfoType is fixed here because it has no setter; SubItemList starts empty.
        /// </summary>
        public ObjectInfoTypeType(Common.Interface.DescriptionFile.ESI.ObjectInfoType objectInfoType)
        {
            this.ObjectInfoType = objectInfoType;
            this.SubItemList = new List<IObjectInfoTypeSubItem>();
        }

        public Common.Interface.DescriptionFile.ESI.ObjectInfoType ObjectInfoType { get; }

        public string DefaultString { get; set; }

        public byte[] MinData { get; set; }

        public byte[] MaxData { get; set; }

        public byte[] DefaultData { get; set; }

        public string MinValue { get; set; }

        public string MaxValue { get; set; }

        public string DefaultValue { get; set; }

        public IReadOnlyList<IObjectInfoTypeSubItem> SubItemList { get; set; }
    }
}
