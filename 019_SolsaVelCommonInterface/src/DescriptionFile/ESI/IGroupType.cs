/*
 * Describes one device group. It has a type string, localized names and comments, each with a
 * display string. Its image is a read-only Bitmap, and ImageData and ImageFile are settable.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IGroupType
    {
        /// <summary>
        ///   IEtherCATInfoConstantsBase.GroupType
        /// </summary>
        string Type { get; }

        IReadOnlyList<INameType> NameList { get; }

        string DisplayName { get; }

        IReadOnlyList<INameType> CommentList { get; }

        string DisplayComment { get; }

        Bitmap Image { get; }

        byte[] ImageData { get; set; }

        string ImageFile { get; set; }
    }
}
