using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Plc.Function.IOMapping
{
    /// <summary>
    /// The document of the EtherCAT I/O mapping: the device and PDO entries of its manager, the
    /// EtherCAT variable sheets they bind to, and the manager's variable operations.
    /// </summary>
    public class IOMappingViewModel : DocumentPanelViewModel
    {
        public IOMappingViewModel(EtherCATIOMappingManager manager)
        {
            Manager = manager;
            DisplayName = UIFrameworkManager.LanguageManager?.GetString(EtherCATIOMappingManager.NODE_NAME) ?? EtherCATIOMappingManager.NODE_NAME;
        }

        public EtherCATIOMappingManager Manager { get; }

        public ObservableCollection<IIOMappingItem> DeviceIOMapItemList => Manager.DeviceIOMapItemList;

        public ObservableCollection<GlobalVarWorkSheet> GlobalVariableSheetList => Manager.GlobalVariableSheetList;

        public int DecimalPlace
        {
            get => Manager.DecimalPlace;
            set { Manager.DecimalPlace = value; RaisePropertyChanged(nameof(DecimalPlace)); }
        }

        public bool ApplyAllVariable() => Manager.ApplyAllVariable();

        public bool ClearAllVariable() => Manager.ClearAllVariable();

        public bool AddNewVariable(IIOMappingItem item, string varName) => Manager.IOMapItemAddNewVariable(item, varName, Manager.IOMappingType);

        public void RemoveVariable(IIOMappingItem item) => Manager.IOMapItemRemoveVariable(item, Manager.IOMappingType);
    }
}
