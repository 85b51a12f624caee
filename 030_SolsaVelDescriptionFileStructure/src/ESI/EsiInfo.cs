/*
 * Is the root of a parsed ESI description. The constructor keeps the file path and passes it to
 * VendorType, which takes its directory as the base for a vendor image file. It also creates an
 * empty description and an empty reference path list. Type has no setter and reports ESI.
 */
#region Using Directives

using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Define.Enum;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class EsiInfo : IEsiInfo
    {
        public EsiInfo(string filePath)
        {
            Vendor = new VendorType(filePath);
            Description = new DescriptionInfo();
            ReferencePathList = new List<string>();
            FilePath = filePath;
        }
        #region IEsiInfo Members

        public IReadOnlyList<string> ReferencePathList { get; set; }

        public IVendorType Vendor { get; set; }
        public IDescriptionInfo Description { get; set; }

        public FileTypeCode Type { get { return FileTypeCode.ESI; } }

        /// <summary>
        /// 记录当前文件对应的路径
        /// </summary>
        public string FilePath { get; set; }
        #endregion IEsiInfo Members
    }
}
