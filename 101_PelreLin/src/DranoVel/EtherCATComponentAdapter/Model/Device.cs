/*
 * Holds the model for one EtherCAT device (the master or a slave), plus the modules beside it and
 * the PDO entries mapped to it. A slave is built from the topology's DeviceInfoChangedArgs; the
 * master uses the parameterless constructor, defaults and no args. Later topology passes call
 * UpdateModuleList, AssignPositionCode and UpdateStationNum to keep modules, position codes and
 * station number in line. PDO entries are added as objects and later found by their PDO index,
 * entry index and subindex for removal or renaming. Disposing the device disposes every PDO entry
 * and module it holds.
 */
using PelreLin.DranoVel.EtherCATComponentAdapter.Utility;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.DranoVel.EtherCATComponentAdapter.Model
{

    public class Device : ViewModelBase, IDisposable
    {
        /// <summary>
        /// 初始化msater的構造函數
        /// </summary>
        public Device()
        {
            // With no args, Id is Guid.Empty, DeviceName is "EcatMaster" and StationAddress is
            // left at 0.
            IsMaster = true;
            PositionCode = 0x3000;

            HasSupportedAxis = true;

            // DeviceName falls back to "EcatMaster" when there are no args, so the master's
            // Variable becomes "EcatMaster".
            Variable = DeviceName ?? ""; // 不可以有空白的變數
            VariableType = "ECAT_MASTER";
            Enabled = true;
        }

        public Device(DeviceInfoChangedArgs args)
        {
            _deviceInfoChangedArgs = args;

            HasSupportedAxis = args.HasSupportedAxis;

            // Must be set before the module loop below, because InitiaModule puts StationAddress
            // into each module's default name.
            StationAddress = args.StationAddress;

            // For example, DeviceName "EL1008" at address 1002 gives "EL1008_1002"; IsMaster stays
            // false, PositionCode 0 and Enabled null.
            Variable = $"{args.DeviceName}_{args.StationAddress}";
            // 假如為軸卡的話，給預設的VariableType
            VariableType = args.HasSupportedAxis ? "PHY_ECAT_AXIS" : "ECAT_SLAVE";

            foreach (var moduleInfo in args.RightModules)
            {
                var model = InitiaModule(moduleInfo);

                _rightModules.Add(model);
            }
        }


        private readonly DeviceInfoChangedArgs _deviceInfoChangedArgs;

        private ObservableCollection<PdoModel> _pdoModelList = new ObservableCollection<PdoModel>();
        private ObservableCollection<Module> _rightModules = new ObservableCollection<Module>();
        private IIOMappingItem _etherCATDeviceIOMappingItem;

        public Guid Id => _deviceInfoChangedArgs?.Id ?? Guid.Empty;

        /// <summary>
        /// 是否為Master
        /// </summary>
        public bool IsMaster { get; private set; }

        /// <summary>
        /// 設備名稱
        /// </summary>
        public string DeviceName => _deviceInfoChangedArgs?.DeviceName ?? "EcatMaster";

        /// <summary>
        /// 站號/Station Address
        /// </summary>
        public uint StationAddress { get => GetProperty(() => StationAddress); private set => SetProperty(() => StationAddress, value); }

        /// <summary>
        /// 是否為軸卡
        /// </summary>
        public bool HasSupportedAxis { get; private set; }

        /// <summary>
        /// PositionCode
        /// </summary>
        public uint PositionCode { get; private set; }

        /// <summary>
        /// 變數名稱
        /// </summary>
        public string Variable { get; private set; }

        /// <summary>
        /// Enables
        /// </summary>
        public bool? Enabled { get; private set; }

        /// <summary>
        /// 變數類型
        /// </summary>
        public string VariableType { get; private set; }

        /// <summary>
        /// 關聯性Pdo
        /// </summary>
        public ObservableCollection<PdoModel> PdoModelList => _pdoModelList;

        /// <summary>
        /// 旁邊的模組
        /// </summary>
        public ObservableCollection<Module> RightModules => _rightModules;

        /// <summary>
        /// Device的IO項目
        /// </summary>
        public IIOMappingItem EtherCATIOMappingItem { get => _etherCATDeviceIOMappingItem; }

        /// <summary>
        /// Builds a module and names it from the device's current StationAddress, e.g. index 1,
        /// name "X", address 1002 gives "Module1_X_1002".
        /// </summary>
        private Module InitiaModule(ModuleInfo moduleInfo)
        {
            var model = new Module(moduleInfo);
            model.SetDefaultVariable(StationAddress); // 指給預設的Variable名稱

            return model;
        }


        /// <summary>
        /// 新增Pdo設備進來
        /// </summary>
        /// <param name="pdoModel"></param>
        public void AddPdo(PdoModel pdoModel)
        {
            // A null entry is ignored, so the list never holds null.
            if (!(pdoModel is null))
            {
                _pdoModelList.Add(pdoModel);
            }
        }

        /// <summary>
        /// 移除Pdo設備
        /// </summary>
        /// <param name="args"></param>
        public void RemovePdo(PdoEntryChangedArgs args)
        {
            if (HasSamePdo(args, out var pdoModel))
            {
                _pdoModelList.Remove(pdoModel);
            }
        }

        /// <summary>
        /// 改名
        /// </summary>
        /// <param name="args"></param>
        public void RenamePdo(PdoEntryChangedArgs args)
        {
            if (HasSamePdo(args, out var pdoModel))
            {
                pdoModel.Rename(args.PdoEntryName);
            }
        }

        /// <summary>
        /// Finds the first entry whose PDO index, entry index and subindex all match args; the name
        /// is not compared. Returns false when none matches.
        /// </summary>
        private bool HasSamePdo(PdoEntryChangedArgs args, out PdoModel pdoModel)
        {
            pdoModel = _pdoModelList
                            .FirstOrDefault(x => x.PdoIndex == args.PdoIndex && x.EntryIndex == args.EntryIndex && x.EntrySubindex == args.EntrySubindex);

            return !(pdoModel is null);
        }

        /// <summary>
        /// Variable類型改變
        /// </summary>
        public event EventHandler<VariableEventArgs> VariableChange;

        /// <summary>
        /// The new address is stored, but Variable and module names are not rebuilt here.
        /// Subscribers get the current device and module names. Nothing is raised when the number
        /// is unchanged.
        /// </summary>
        internal void UpdateStationNum(uint stationNum)
        {
            if (stationNum != StationAddress)
            {
                StationAddress = stationNum;

                var moduleVariables = RightModules.Select(x => x.Variable).ToList();

                VariableChange?.Invoke(this, new VariableEventArgs(Variable, moduleVariables));
            }
        }

        /// <summary>
        /// Removal runs before addition. Both match modules on ModuleInfo.Index only, e.g. existing
        /// {1,2,3} with new {2,3,4} removes 1 and appends 4.
        /// </summary>
        internal void UpdateModuleList(IEnumerable<ModuleInfo> moduleInfos)
        {
            RemoveNonExistModuleInTopology(moduleInfos);

            AddNewModuleInTopology(moduleInfos);
        }

        private void AddNewModuleInTopology(IEnumerable<ModuleInfo> moduleInfos)
        {
            // 確認新增的module是否存在
            foreach (var newModule in moduleInfos)
            {
                var isExist = _rightModules.Any(x => x.ModuleInfo.Index == newModule.Index);
                if (!isExist)
                {
                    // New modules go at the end of the collection, not at the spot of their index.
                    _rightModules.Add(InitiaModule(newModule));
                }
            }
        }

        private void RemoveNonExistModuleInTopology(IEnumerable<ModuleInfo> moduleInfos)
        {
            // Loops over a copy, since removing from an ObservableCollection while enumerating it
            // would throw.
            var allModule = _rightModules.ToArray();
            foreach (var module in allModule)
            {
                var isExist = moduleInfos.Any(x => x.Index == module.ModuleInfo.Index);
                if (!isExist)
                {
                    // The module is taken out of the collection here but not disposed.
                    _rightModules.Remove(module);
                }
            }
        }

        /// <summary>
        /// The device takes the first value the dispatcher returns; each right module then takes
        /// the next one, in collection order.
        /// </summary>
        internal void AssignPositionCode(IncreaseDispatcher increaseDispatcher)
        {
            PositionCode = increaseDispatcher.IncreaseCurrentIndex();

            foreach (var module in RightModules)
            {
                module.SetPositionCode(increaseDispatcher.IncreaseCurrentIndex());
            }
        }

        public void SetVariable(string var)
        {
            // Null or empty names are ignored and the old name is kept.
            if (!string.IsNullOrEmpty(var))
            {
                Variable = var;
            }
        }

        public void SetEnabled(bool? enabled)
        {
            Enabled = enabled;
        }

        public void SetDeviceIOMappingItem(IIOMappingItem etherCATIOMappingItem)
        {
            _etherCATDeviceIOMappingItem = etherCATIOMappingItem;
        }

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// The flag makes repeat calls do nothing. After disposal PdoModelList and RightModules
        /// return null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                foreach (var i in _pdoModelList)
                {
                    i.Dispose();
                }

                foreach (var i in _rightModules)
                {
                    i.Dispose();
                }

                _rightModules.Clear();
                _rightModules = null;

                _pdoModelList.Clear();
                _pdoModelList = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
