using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// The receive or transmit PDOs of a CANopen slave being edited (copies of the slave's PDOs),
    /// shown as a tree of PDOs and their mapped objects.
    /// </summary>
    public class PDOSettingViewModel : ViewModelBase
    {
        private ICommand deleteCommand;

        public PDOSettingViewModel(CANopenData rowData, ObservableCollection<PDO> pdoList, PDOMode mode)
        {
            RowData = rowData;
            PDOList = pdoList;
            Mode = mode;
            PDOMappingItems = new ObservableCollection<PDOItem>(pdoList.Select(CreatePDOItem));
        }

        public CANopenData RowData { get; }

        public PDOMode Mode { get; }

        public ObservableCollection<PDO> PDOList { get; }

        public ObservableCollection<PDOItem> PDOMappingItems { get; }

        public object SelectedItem
        {
            get { return GetProperty(() => SelectedItem); }
            set { SetProperty(() => SelectedItem, value); }
        }

        /// <summary>Removes the selected mapped object from its PDO.</summary>
        public ICommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = DelegateCommandFactory.Create(DeleteMapping, () => SelectedItem is PDOMappingItem) as ICommand);
            }
        }

        private static PDOItem CreatePDOItem(PDO pdo)
        {
            var item = new PDOItem(pdo);
            foreach (PdoMapping mapping in pdo.PdoMappings)
            {
                item.ChildMappingList.Add(new PDOMappingItem(item) { Index = mapping.Index.ToString("X4"), ObjectName = mapping.Name, PDOMapping = mapping });
            }
            return item;
        }

        private void DeleteMapping()
        {
            var mapping = SelectedItem as PDOMappingItem;
            PDOItem parent = mapping?.ParentPDOItem;
            if (parent == null || !parent.ChildMappingList.Remove(mapping))
            {
                return;
            }
            parent.PDO.PdoMappings.Remove(mapping.PDOMapping);
            parent.PDO.Length -= mapping.PDOMapping.Length;
            parent.Length = parent.PDO.Length.ToString();
            SelectedItem = null;
        }
    }
}
