/*
 * Holds info for an object: a type reference, a plain DisplayName string rather than a name list,
 * and a nullable Unit that is null until set.
 */
#region Using Directives

using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ObjectInfoType : IObjectInfoType
    {
        public ObjectInfoType()
        {
        }
        #region IObjectInfoType member

        public IObjectInfoTypeType InfoType { get; set; }

        public string DisplayName { get; set; }

        public uint? Unit { get; set; }
        #endregion IObjectInfoType member
    }
}
