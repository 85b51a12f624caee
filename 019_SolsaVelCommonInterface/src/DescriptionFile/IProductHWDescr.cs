/*
 * Three small read-only shapes: a product hardware description whose name and content name each
 * come in Name, Name_CHT and Name_CHS forms, a supported power id pair, and a list of parameter
 * read/write entries.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IProductHWDescr
    {
        int ItemId { get; }
        string Name { get; }
        string Name_CHT { get; }
        string Name_CHS { get; }
        string Location { get; }
        /// <summary>
        /// Kept as text, not a number.
        /// </summary>
        string Length { get; }
        string ContentName { get; }
        string ContentName_CHT { get; }
        string ContentName_CHS { get; }
    }

    public interface ISupportPower
    {
        ushort Id { get; }

        string PowerId { get; }
    }

    public interface IVFD
    {
        IEnumerable<IParamRW> ParamRWList { get; }
    }
}
