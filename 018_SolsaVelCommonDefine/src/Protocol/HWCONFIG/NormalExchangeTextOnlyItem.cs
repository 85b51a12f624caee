using System;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;

namespace SolsaVel.Define.Protocol.HWCONFIG
{
    /// <summary>
    /// A register of a module that is only named, not mapped into the device range: one word at a
    /// fixed address (for example "SR168"), which can carry a tag.
    /// </summary>
    public class NormalExchangeTextOnlyItem : ITag
    {
        public NormalExchangeTextOnlyItem(string name, string address)
        {
            Name = name;
            Address = address;
            TagName = string.Empty;
            TagComment = string.Empty;
        }

        public string Name { get; }

        public string Address { get; }

        public DataUnit DataUnit => DataUnit.Word;

        public long Length => 1;

        public string TagName { get; set; }

        public string TagComment { get; set; }

        public string TagDataType { get; set; }

        public string TagAddress { get; set; }

        public string TagDescription => Name;

        public ProjectFile.V0008.TagType TagType => ProjectFile.V0008.TagType.PlcRegister;

        public long TagLength { get; set; }

        public string TagLocation { get; set; }

        public Guid TagGuid { get; set; }

        public Guid TargetGuid { get; set; }

        // A text-only item stands at its one address.
        public string GetDeviceRangeString() => Address;
    }
}
