/*
 * Pairs a sub item name with its object info. Info is created in the constructor, so it holds an
 * empty ObjectInfoType rather than null.
 */
#region Using Directives

using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ObjectInfoTypeSubItem : IObjectInfoTypeSubItem
    {
        public ObjectInfoTypeSubItem()
        {
            Info = new ObjectInfoType();
        }
        #region IObjectInfoTypeSubItem member

        public string Name { get; set; }

        public IObjectInfoType Info { get; set; }
        #endregion IObjectInfoTypeSubItem member
    }
}
