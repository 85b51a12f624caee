// Stand-in for DevExpress Utils: a tooltip made of text items; a control shows their texts line by line.
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Utils
{
    public partial class SuperToolTip
    {
        public List<BaseToolTipItem> Items { get; } = new List<BaseToolTipItem>();

        public override string ToString() => string.Join("\n", Items.Select(i => i.Text));
    }

    public abstract class BaseToolTipItem
    {
        public string Text { get; set; } = string.Empty;
    }

    public class ToolTipItem : BaseToolTipItem
    {
    }

    public partial class ToolTipTitleItem : BaseToolTipItem
    {
    }

    /// <summary>The icon a tooltip shows beside its text.</summary>
    public enum ToolTipIconType
    {
        None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindLogo
    }
}
