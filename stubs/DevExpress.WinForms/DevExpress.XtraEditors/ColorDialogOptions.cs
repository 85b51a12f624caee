// Stand-in for DevExpress XtraEditors: the options of the color dialog (which tabs it shows).
namespace DevExpress.XtraEditors
{
    public class ColorDialogOptions
    {
        public ShowTabs ShowTabs { get; set; } = ShowTabs.All;
    }
}
