/*
 * Groups one diff section: a header string, left and right lists of parsed line view models, and
 * merged lines as plain text.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    public class DiffSectionViewModel
    {
        public string DiffSectionHeader { get; set; }
        public List<DiffLineViewModel> LeftDiff { get; set; }
        public List<DiffLineViewModel> RightDiff { get; set; }
        public List<string> MergeDiff { get; set; }
    }
}
