/*
 * Builds the columns of a grid that shows how often each bit position, or the whole register, of
 * an address is used, one row per address. It also finds the usage entry under the current cell,
 * or jumps to a given address. The constructor builds Columns from the AddressInfo it receives: a
 * register-name column, then one "+n" column for each index in the first dot range when the
 * address allows dots, then one column named after the size unit or, for some locations, Counter
 * or Timer. Every data column binds to CellUsingStatusList[index].UsedCount of its row.
 * MoveToUsage does nothing until GridColumns is set, and it searches AddressUsageList, which must
 * be set beforehand.
 */
using DevExpress.Xpf.Grid;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

using SizeUnit = PelreLin.DIAStudio.Programming.Address.SizeUnit;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class AddressUsageGridViewModel : ViewModelBase
    {
        #region [ Properties ]

        public ObservableCollection<Column> Columns { get; private set; }

        /// <summary>
        /// MoveToUsage indexes this collection by positions worked out from Columns, so the two are
        /// expected to be in the same order.
        /// </summary>
        public GridColumnCollection GridColumns { get; set; }

        /// <summary>
        /// Columns are built from the value given to the constructor, so assigning a new
        /// AddressInfo here does not rebuild them.
        /// </summary>
        public AddressInfo AddressInfo
        {
            get => addressInfo;
            set => addressInfo = value;
        }

        public object SelectedItem
        {
            get => this.selectedItem;
            set => SetProperty(ref this.selectedItem, value, () => SelectedItem);
        }

        public object CurrentColumn
        {
            get => this.currentColumn;
            set => SetProperty(ref this.currentColumn, value, () => CurrentColumn);
        }

        public object CurrentItem
        {
            get => this.currentItem;
            set
            {
                // A null value is ignored, so the last row that was made current stays current,
                // for example when MoveToUsage finds no matching row.
                if (value != null)
                {
                    SetProperty(ref this.currentItem, value, () => CurrentItem);
                }
            }
        }

        public ObservableCollection<AddressUsage> AddressUsageList
        {
            get => addressUsageList;
            set => addressUsageList = value;
        }

        #endregion [ Properties ]

        #region [ Methods ]

        public AddressUsageGridViewModel(AddressInfo addressInfo)
        {
            this.addressInfo = addressInfo;
            SetUpComlumns();
        }

        /// <summary>
        /// Looks in the current row's CellUsingStatusList for the status whose FieldName matches
        /// the current grid column's FieldName and returns that status's position list. It returns
        /// null when no row or column is current or when nothing matches. SingleOrDefault throws if
        /// two statuses share a field name.
        /// </summary>
        public ObservableCollection<AddressUsingInfo> ReturnCurrentCellUsingInfo()
        {
            if (CurrentItem != null && CurrentColumn != null)
            {
                CellUsingStatus findInfo = (CurrentItem as AddressUsage).CellUsingStatusList.SingleOrDefault(x => x.FieldName == (CurrentColumn as GridColumn).FieldName);
                return findInfo?.AddressUsingPositionList;
            }
            else
            {
                return null;
            }
        }

        private void SetUpComlumns()
        {
            Columns = new ObservableCollection<Column>();
            Columns.Add(new Column { FieldName = "AddressName", Width = 60, Header = UIFrameworkManager.LanguageManager.GetString("PRG_Register") });

            // i is declared outside the loop, so after the dot loop it holds UpperBound + 1 and
            // the size column binds to the next index. Without dots it stays 0. Example: dot range
            // 0..15 gives columns +0..+15 bound to indexes 0..15, and a Bool column bound to index
            // 16.
            int i = 0;
            if (this.addressInfo.CanDot)
            {
                // Only the first dot range is read.
                for (i = addressInfo.DotRangeCollection[0].LowerBound; i <= addressInfo.DotRangeCollection[0].UpperBound; i++)
                {
                    Column dotColumn = GenerateColumn("+" + i.ToString(), "Column" + i.ToString(), new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 35);
                    Columns.Add(dotColumn);
                }
            }

            // At most one size column is added. A size unit and location that match none of the
            // branches leave only the name and dot columns.
            if (this.addressInfo.SizeUnit == SizeUnit.X)
            {
                Columns.Add(GenerateColumn("Bool", "Bool", new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 60));
            }
            else if (this.addressInfo.SizeUnit == SizeUnit.B)
            {
                Columns.Add(GenerateColumn("Byte", "Byte", new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 60));
            }
            else if (this.addressInfo.SizeUnit == SizeUnit.W)
            {
                Columns.Add(GenerateColumn("Word", "Word", new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 60));
            }
            else if (this.addressInfo.SizeUnit == SizeUnit.D)
            {
                Columns.Add(GenerateColumn("DWord", "DWord", new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 60));
            }
            else if (this.addressInfo.SizeUnit == SizeUnit.L)
            {
                Columns.Add(GenerateColumn("LWord", "LWord", new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 60));
            }
            else if (this.addressInfo.SizeUnit == SizeUnit.Unknown &&
                this.addressInfo.Location == "C")
            {
                // Locations with no size unit get a Counter or Timer column, chosen by the
                // location text.
                Columns.Add(GenerateColumn("Counter", "Counter", new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 60));
            }
            else if (this.addressInfo.SizeUnit == SizeUnit.Unknown && (addressInfo.Location == "T" || this.addressInfo.Location == "ST"))
            {
                Columns.Add(GenerateColumn("Timer", "Timer", new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 60));
            }
            else if (this.addressInfo.SizeUnit == SizeUnit.Change &&
                this.addressInfo.Location == "HC")
            {
                Columns.Add(GenerateColumn("Counter", "Counter", new Binding($"CellUsingStatusList[{i.ToString()}].UsedCount"), 60));
            }
        }

        /// <summary>
        /// The header is the literal text passed in; only the register-name column uses a localized
        /// string.
        /// </summary>
        private Column GenerateColumn(string header, string fieldName, BindingBase binding, object width)
        {
            Column column = new Column();
            column.Header = header;
            column.FieldName = fieldName;
            column.Binding = binding;
            column.Width = width;

            return column;
        }

        /// <summary>
        /// Finds the row whose AddressName is Location followed by Length, and makes it both
        /// current and selected. It then picks the column at 1 + decimal place, counting past the
        /// name column, or the last column when there is no decimal place. Example: Location "M",
        /// Length "10", DecimalPlaceValue "3" looks up "M10" and picks GridColumns[4].
        /// </summary>
        public void MoveToUsage(Addressing addressing)
        {
            if (this.GridColumns != null)
            {
                // Clearing first means assigning the found row is always a change of value, even
                // when that row was already selected.
                this.SelectedItem = null;

                var findItem = this.addressUsageList.FirstOrDefault(x => x.AddressName == addressing.Location + addressing.Length);
                this.CurrentItem = findItem;
                this.SelectedItem = findItem;
                if (addressing.DecimalPlaceValue != string.Empty)
                {
                    this.CurrentColumn = this.GridColumns[1 + int.Parse(addressing.DecimalPlaceValue)];
                }
                else
                {
                    // The last column is the size-unit column, when one was added.
                    this.CurrentColumn = this.GridColumns[this.Columns.Count() - 1];
                }
            }
        }

        #endregion [ Methods ]

        #region [ Fields ]

        private ObservableCollection<AddressUsage> addressUsageList;

        private AddressInfo addressInfo;

        private object selectedItem;

        private object currentItem;

        private object currentColumn;

        #endregion [ Fields ]
    }
}
