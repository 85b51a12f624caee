/*
 * Holds one hunk of a diff: its "@@" header line and the numbered rows of the old (left) and new
 * (right) sides.
 */
using System.Collections.Generic;

namespace LibGit2SharpDLL
{
    public class DiffSectionViewModel
    {
        public string DiffSectionHeader { get; set; }
        public List<DiffLineViewModel> LeftDiff { get; set; }
        public List<DiffLineViewModel> RightDiff { get; set; }
    }
}
