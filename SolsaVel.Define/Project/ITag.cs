using System;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// An item of the project that can be shown as a tag.
    /// </summary>
    public interface ITag
    {
        string TagName { get; set; }

        string TagComment { get; set; }

        string TagDataType { get; set; }

        string TagAddress { get; set; }

        string TagDescription { get; }

        ProjectFile.V0008.TagType TagType { get; }

        long TagLength { get; set; }

        string TagLocation { get; set; }

        Guid TagGuid { get; set; }

        Guid TargetGuid { get; set; }

        // The device addresses the tag covers, as the PLC tag view (047's VM_PLCTag) shows them.
        string GetDeviceRangeString();
    }
}
