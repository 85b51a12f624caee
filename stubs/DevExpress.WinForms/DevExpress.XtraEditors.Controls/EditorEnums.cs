// Stand-in for DevExpress XtraEditors.Controls: how a drop-down opens, how typed text searches a lookup list, when an editor reports a new value, and how a check editor looks.
namespace DevExpress.XtraEditors.Controls
{
    /// <summary>When an editor reports a new value: at once, or after a pause in the input.</summary>
    public enum EditValueChangedFiringMode
    {
        Default,
        Buffered
    }

    public enum CheckBoxStyle
    {
        Default,
        CheckBox,
        Radio
    }

    public enum ShowDropDown
    {
        SingleClick,
        DoubleClick,
        Never
    }

    public enum SearchMode
    {
        AutoComplete,
        OnlyInPopup
    }
}
