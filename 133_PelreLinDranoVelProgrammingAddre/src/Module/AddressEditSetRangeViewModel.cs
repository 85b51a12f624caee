using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// Exports the edit values of an address range of the selected edit page to a CSV file, and
    /// imports such a file back into the page. The file holds the header fields of
    /// <see cref="AddressEditCsvContent"/> as "name,value" lines (Company, Software, ProductType,
    /// Register, Version, Format, Bit, Start, End), then a line of the page's column names after an
    /// empty cell, then one line per row: its row name and the edit value of each column.
    /// </summary>
    public class AddressEditSetRangeViewModel : ViewModelBase
    {
        private readonly AddressEditViewModel addressEditViewModel;
        private ICommand exportCommand;
        private ICommand cancelCommand;

        public AddressEditSetRangeViewModel(AddressEditViewModel addressEditViewModel)
        {
            this.addressEditViewModel = addressEditViewModel;
            this.AddressEditGridViewModel = addressEditViewModel.GetCurrentSelectedViewModel();
            if (this.AddressEditGridViewModel?.AddressInfo != null)
            {
                int low, up;
                this.GetRegEditBound(this.AddressEditGridViewModel.AddressInfo.Location, out low, out up);
                this.Start = low;
                this.End = up;
            }
        }

        public event Action Cancel;

        public event Action ExportCompleted;

        /// <summary>The page whose values are exported or imported.</summary>
        public AddressEditGridViewModel AddressEditGridViewModel { get; private set; }

        /// <summary>First address number of the exported range.</summary>
        public int Start { get; set; }

        /// <summary>Last address number of the exported range.</summary>
        public int End { get; set; }

        public ICommand ExportCommand
        {
            get { return exportCommand ?? (exportCommand = DelegateCommandFactory.Create(ExportCsv)); }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(() => Cancel?.Invoke())); }
        }

        /// <summary>
        /// The lowest and highest address number of the location's ranges; both are 0 when the
        /// location is unknown.
        /// </summary>
        public void GetRegEditBound(string location, out int lowBound, out int upBound)
        {
            lowBound = 0;
            upBound = 0;
            AddressInfo addressInfo;
            if (this.addressEditViewModel.AddressManager != null
                && this.addressEditViewModel.AddressManager.TryGetAddressInfo(location, out addressInfo)
                && addressInfo.GetRangeCollection.Count > 0)
            {
                lowBound = addressInfo.GetRangeCollection.Min(r => r.LowerBound);
                upBound = addressInfo.GetRangeCollection.Max(r => r.UpperBound);
            }
        }

        /// <summary>Asks for a file name and writes the range Start..End of the page to it.</summary>
        public void ExportCsv()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = this.AddressEditGridViewModel?.AddressInfo?.Location };
            if (this.AddressEditGridViewModel == null || dialog.ShowDialog() != true)
            {
                return;
            }
            File.WriteAllText(dialog.FileName, this.ToCsv(), Encoding.UTF8);
            ExportCompleted?.Invoke();
        }

        /// <summary>Asks for a CSV file and takes its values into the page.</summary>
        public void ImportCsv()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "CSV (*.csv)|*.csv" };
            if (this.AddressEditGridViewModel == null || dialog.ShowDialog() != true)
            {
                return;
            }
            string error = this.FromCsv(File.ReadAllLines(dialog.FileName, Encoding.UTF8));
            if (error != null)
            {
                MessageBoxService.Show(error, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), System.Windows.MessageBoxImage.Error);
            }
        }

        /// <summary>The CSV text of the rows that hold an address of Start..End.</summary>
        public string ToCsv()
        {
            var grid = this.AddressEditGridViewModel;
            string[] columns = grid.AddressEditRowList.SelectMany(r => r.AddressEditList).Select(e => e.FieldName).Distinct().ToArray();
            var text = new StringBuilder();
            text.AppendLine("Company,");
            text.AppendLine("Software,");
            text.AppendLine("ProductType,");
            text.AppendLine("Register," + grid.AddressInfo.Location);
            text.AppendLine("Version,1");
            text.AppendLine("Format," + this.addressEditViewModel.SelectedFormat);
            text.AppendLine("Bit," + this.addressEditViewModel.SelectedBit);
            text.AppendLine("Start," + this.Start);
            text.AppendLine("End," + this.End);
            text.AppendLine("," + string.Join(",", columns));
            foreach (AddressEditRow row in grid.AddressEditRowList)
            {
                if (!row.AddressEditList.Any(e => this.IsInRange(e.AddressName)))
                {
                    continue;
                }
                text.AppendLine(row.RowName + "," + string.Join(",", columns.Select(c =>
                {
                    AddressEdit edit = row.AddressEditList.FirstOrDefault(e => e.FieldName == c);
                    return edit != null && this.IsInRange(edit.AddressName) ? edit.EditValue : string.Empty;
                })));
            }
            return text.ToString();
        }

        /// <summary>
        /// Takes the values of the lines into the page's edits; returns null, or the message of
        /// why the file does not fit the page (another register).
        /// </summary>
        public string FromCsv(IList<string> lines)
        {
            var content = new AddressEditCsvContent();
            int i = 0;
            for (; i < lines.Count; i++)
            {
                string[] cells = lines[i].Split(',');
                if (cells[0].Length == 0)
                {
                    content.DataColumnName = cells.Skip(1).ToArray();
                    i++;
                    break;
                }
                string value = cells.Length > 1 ? cells[1] : string.Empty;
                switch (cells[0])
                {
                    case "Company": content.Company = value; break;
                    case "Software": content.Software = value; break;
                    case "ProductType": content.ProductType = value; break;
                    case "Register": content.Register = value; break;
                    case "Version": content.Version = value; break;
                    case "Format": content.Format = value; break;
                    case "Bit": content.Bit = value; break;
                    case "Start": content.Start = value; break;
                    case "End": content.End = value; break;
                }
            }
            if (content.DataColumnName == null || content.Register != this.AddressEditGridViewModel.AddressInfo.Location)
            {
                return UIFrameworkManager.LanguageManager.GetString("PRG_ERROR_INCORRECT_RANGE");
            }
            for (int row = 0; i < lines.Count; i++, row++)
            {
                string[] cells = lines[i].Split(',');
                content.DataRowName[row] = cells[0];
                for (int c = 0; c < content.DataColumnName.Length && c + 1 < cells.Length; c++)
                {
                    content.DataItems[cells[0] + "," + content.DataColumnName[c]] = cells[c + 1];
                }
            }
            foreach (AddressEditRow row in this.AddressEditGridViewModel.AddressEditRowList)
            {
                foreach (AddressEdit edit in row.AddressEditList)
                {
                    string value;
                    if (content.DataItems.TryGetValue(row.RowName + "," + edit.FieldName, out value) && value.Length > 0)
                    {
                        edit.EditValue = value;
                    }
                }
            }
            return null;
        }

        private bool IsInRange(string addressName)
        {
            Match number = Regex.Match(addressName ?? string.Empty, @"\d+");
            int value;
            return number.Success && int.TryParse(number.Value, out value) && value >= this.Start && value <= this.End;
        }
    }
}
