/*
 * Holds data for one compared line: its diff context, an index, the diff text, the raw and
 * modified content, an accept flag, and an offset and length.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    public class LineInfo
    {
        public DiffContext lineContext { get; set; }
        public int IndexLineNumber { get; set; }
        public string DiffContent { get; set; }
        public bool IsAccept { get; set; }
        public string RawContent { get; set; }
        public string ModifyContent { get; set; }
        public int Offset { get; set; }

        public int Length { get; set; }
    }
}
