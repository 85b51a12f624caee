// Stand-in for DevExpress Xpf.Editors: a date editor; a text editor whose edit value is the bound date (or the typed text).
namespace DevExpress.Xpf.Editors
{
    public class DateEdit : PopupBaseEdit
    {
        public bool MaskUseAsDisplayFormat { get; set; }
    }
}
