// Stand-in for DevExpress XtraEditors.Mask: a text editor's input mask; a regular-expression mask must match all the text.
using System.Text.RegularExpressions;

namespace DevExpress.XtraEditors.Mask
{
    public class MaskProperties
    {
        public string EditMask { get; set; } = string.Empty;
        public MaskType MaskType { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
        public bool BeepOnError { get; set; }
        public bool ShowPlaceHolders { get; set; }
        public AutoCompleteType AutoComplete { get; set; }

        /// <summary>Whether the text passes the mask.</summary>
        internal bool Accepts(string text)
        {
            if (MaskType != MaskType.RegEx || string.IsNullOrEmpty(EditMask)) return true;
            return Regex.IsMatch(text ?? string.Empty, "^(?:" + EditMask + ")$");
        }
        public bool IgnoreMaskBlank { get; set; } = true;
    }
}
