/*
 * Holds the object dictionary of an ESI description as a read-only list of objects. The list is
 * created empty, so it can be enumerated before loading.
 */
#region Using Directives

using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DictionaryType : IDictionaryType
    {
        public DictionaryType()
        {
            ObjectList = new List<IObjectType>();
        }
        #region IDictionaryType member

        public IReadOnlyList<IObjectType> ObjectList { get; set; }
        #endregion IDictionaryType member
    }
}
