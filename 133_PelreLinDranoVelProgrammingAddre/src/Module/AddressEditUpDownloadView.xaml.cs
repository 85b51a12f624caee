/*
 * Validates edits to the LowerBound and UpperBound cells of EditRange rows in a DevExpress grid.
 * Each handler converts the active editor's value to an int, requires it to fall inside at least
 * one range from the row's AddressInfo range collection, and requires it to stay on the correct
 * side of the row's other bound. On failure a localized error is shown and the editor reverts to
 * the row's current bound.
 */
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Programming.Address.View.Function;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// Interaction logic for AddressEditUpDownloadView.xaml
    /// </summary>
    public partial class AddressEditUpDownloadView : UserControl
    {
        public AddressEditUpDownloadView()
        {
            InitializeComponent();
        }

        private void LowerBound_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (e.Row is EditRange)
            {
                EditRange tempRange = e.Row as EditRange;
                // A null editor value converts to 0; a non-numeric string makes Convert.ToInt32
                // throw.
                int tempInt = System.Convert.ToInt32(this.tableView.ActiveEditor.EditValue);
                // Ranges flagged as special registers count only when Location is not "M". With
                // ranges 0–99 and 200–299, a value of 150 matches neither, so the edit is
                // rejected.
                if (!tempRange.AddressInfo.GetRangeCollection.Where(r=> r.LowerBound <= tempInt && r.UpperBound >= tempInt && !(r.IsSpecialRegister && tempRange.AddressInfo.Location == "M")).Any())
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ERROR_INCORRECT_RANGE"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    // The editor reverts to the row's stored lower bound, and the cell is marked
                    // invalid.
                    this.tableView.ActiveEditor.EditValue = tempRange.LowerBound;
                    e.IsValid = false;
                }
                else
                {
                    // The value is inside an allowed range but above the row's upper bound, e.g.
                    // lower 250 with upper 220. The editor reverts, but e.IsValid is not changed
                    // here.
                    if (tempInt > tempRange.UpperBound)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ERROR_INCORRECT_RANGE"),
                            UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        this.tableView.ActiveEditor.EditValue = tempRange.LowerBound;
                        return;
                    }
                }
            }
        }

        private void UpperBound_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (e.Row is EditRange)
            {
                EditRange tempRange = e.Row as EditRange;
                int tempInt = System.Convert.ToInt32(this.tableView.ActiveEditor.EditValue);
                // The same range test as for the lower bound, including the "M" rule for special
                // registers.
                if (!tempRange.AddressInfo.GetRangeCollection.Where(r => r.LowerBound <= tempInt && r.UpperBound >= tempInt && !(r.IsSpecialRegister && tempRange.AddressInfo.Location == "M")).Any())
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ERROR_INCORRECT_RANGE"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    this.tableView.ActiveEditor.EditValue = tempRange.UpperBound;
                    e.IsValid = false;
                }
                else
                {
                    // This mirrors the lower-bound check: an upper bound below the row's lower
                    // bound reverts the editor to the stored upper bound.
                    if (tempInt < tempRange.LowerBound)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ERROR_INCORRECT_RANGE"),
                            UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        this.tableView.ActiveEditor.EditValue = tempRange.UpperBound;
                        return;
                    }
                }
            }
        }
    }
}
