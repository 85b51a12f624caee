/*
 * Presents PLC tags as grid rows whose columns come from Display attributes, with the rows forming
 * a tree through ID and ParentID. A row built from a description alone is a read-only parent with
 * no tag, so each tag-backed property returns empty text or a default for it. A row built with a
 * tag reads its name, comment and device range live from that tag. It writes a new name or comment
 * back only after the node operator accepts the value, and shows a warning dialog otherwise.
 */
using PelreLin.DIAStudio.Station;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using System.ComponentModel.DataAnnotations;
using SolsaVel.Common.CustomUI;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Station
{
    public class VM_PLCTag
    {
        /// <summary>
        /// Static and shared by all rows; true only while a TagName or TagComment setter runs,
        /// including while a rejection dialog is open.
        /// </summary>
        public static bool IsEditing = false;
        private ITag _tag;
        private NodeOperator _nodeOperator;

        public VM_PLCTag(string rookNodeDescription, int parentId)
        {
            ParentID = parentId;
            // IDs come from one static counter that starts at 1 and is never reset, so the first
            // row gets 1, the next 2, and so on across every list built.
            ID = _autoId++;

            Description = rookNodeDescription;
            // No tag or node operator is set, so the setters below skip both the check and the
            // write for this row.
            CanEdit = false;
        }
        public VM_PLCTag(NodeOperator nodeOperator, string location, int parentId, ITag tag)
        {
            ParentID = parentId;
            ID = _autoId++;

            _nodeOperator = nodeOperator;
            _tag = tag;
            Description = location;
            // Copied once at construction, so unlike TagName and TagComment this column does not
            // follow later changes to the tag.
            DataType = tag.TagDataType;
            CanEdit = true;
        }


        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Description))]
        public string Description { get; }
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.DataType))]
        public string DataType { get; }
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.DeviceRange))]
        public string DeviceRange { get => _tag?.GetDeviceRangeString() ?? string.Empty; }

        private static int _autoId = 1;
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.TagName))]
        public string TagName
        {
            get => _tag?.TagName ?? string.Empty;
            set
            {
                IsEditing = true;
                // The && short-circuits, so the check, which uses _nodeOperator and _tag, runs
                // only for tag-backed rows.
                if (_tag != null && this.CheckTagNameLegal(value))
                {
                    _tag.TagName = value;
                }
                // Reset even when the name was rejected, so the flag ends false once the check
                // returns.
                IsEditing = false;
            }
        }
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.TagComment))]
        public string TagComment
        {
            get => _tag?.TagComment ?? string.Empty;
            set
            {
                IsEditing = true;
                // Same order as TagName: skip rows without a tag, validate, then write only on
                // success.
                if (_tag != null && this.CheckTagCommentLegal(value))
                {
                    _tag.TagComment = value;
                }
                IsEditing = false;
            }
        }

        [Display(AutoGenerateField = false)]
        public int ID { get; }
        [Display(AutoGenerateField = false)]
        public int ParentID { get; }
        [Display(AutoGenerateField = false)]
        public bool CanEdit { get; private set; }
        [Display(AutoGenerateField = false)]
        public TagType TagType => _tag?.TagType ?? default(TagType);



        private bool CheckTagNameLegal(string newName)
        {
            // Sends the tag's Guid with the candidate name to the node operator for a verdict. On
            // failure its message is shown modally and false keeps the old name.
            var checkResult = this._nodeOperator.CheckTagNameLegal(_tag.TagGuid, newName);
            if (checkResult.Result == false)
            {
                MyRestrictMessageBox.ShowDialog(checkResult.ErrorMessage, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
            return true;
        }
        private bool CheckTagCommentLegal(string newComment)
        {
            // Only the comment text is checked; unlike the name check, no tag id is passed.
            var checkResult = this._nodeOperator.CheckTagCommentLegal(newComment);
            if (checkResult.Result == false)
            {
                MyRestrictMessageBox.ShowDialog(checkResult.ErrorMessage, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }
            return true;
        }
    }
}
