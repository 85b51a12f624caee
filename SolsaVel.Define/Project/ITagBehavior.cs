using System;
using System.Collections.Generic;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;

namespace SolsaVel.Define.Project
{
    /// <summary>
    /// A device whose items carry tags: names and comments by address, kept in the tag file.
    /// </summary>
    public interface ITagBehavior
    {
        void LoadTagFromFile(List<TagInfo> tagList);

        void SetTagInfo();

        void ClearAllTag();

        void SetDefaultName(string name, bool skipAlreadyExist, Func<Guid, string, string> autoCorrectTagName);

        void SaveTagToFile(Ini ini, string location, ReferenceInt tagCount, ReferenceInt noTagNameCount, Guid targetGuid);

        bool CheckTagNameDuplicate(Guid tagGuid, string newName);

        List<ITag> GetAllTagList();
    }

    /// <summary>
    /// A tag as read from the tag file.
    /// </summary>
    public class TagInfo
    {
        public string TagAddress { get; set; }

        public string TagName { get; set; }

        public string TagComment { get; set; }

        public Guid TagGuid { get; set; }

        /// <summary>
        /// The module or IO-Link device the tag belongs to.
        /// </summary>
        public Guid TargetGuid { get; set; }

        public SolsaVel.ProjectFile.V0008.TagType TagType { get; set; }

        public string TagDataType { get; set; }

        public long TagLength { get; set; }

        public string TagDescription { get; set; }

        public string TagLocation { get; set; }
    }
}
