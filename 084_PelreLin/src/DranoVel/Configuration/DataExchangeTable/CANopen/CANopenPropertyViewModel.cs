/*
 * Edits a CANopen slave's receive and transmit PDO settings through two PDOSettingView panels that
 * work on copies of the slave's Rx and Tx PDO lists. On confirm, HasModifiedSetting compares each
 * copy with the original at the same position and records the results in a PdoComparsion. Changed
 * transmission attributes are always written back into the original PDOs. When the mapping
 * differences leave SamePdoMappingEffect true, Enable flags and mappings are synced in place and
 * Cancel is raised. Otherwise both original lists are replaced by the edited copies and Comfirm is
 * raised.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    public class CANopenPropertyViewModel : ViewModelBase
    {
        public event Action Cancel;
        public event Action Comfirm;

        private ICommand confirmCommand;
        private ICommand cancelCommand;

        /// <summary>
        /// The row whose CANopenSlaveInfo holds the original Rx and Tx PDO lists that are compared
        /// against and updated.
        /// </summary>
        private CANopenData rowData;

        public PDOSettingView RecievePDOView { get; set; }
        public PDOSettingView TransmitPDOView { get; set; }

        public ICommand ConfirmCommand
        {
            get
            {
                return confirmCommand ??
                       (confirmCommand = DelegateCommandFactory.Create(ConfirmExecute, () => { return true; }) as
                           ICommand);
            }
        }

        /// <summary>
        /// Attribute changes are applied first, on both paths. The in-place path raises Cancel,
        /// while the replace path raises Comfirm after swapping in the edited PDO objects
        /// themselves.
        /// </summary>
        private void ConfirmExecute()
        {
            PdoComparsion pdoComparsion;
            HasModifiedSetting(out pdoComparsion);

            UpdatePdoAttribute(pdoComparsion.SameRxPdoAttributes, pdoComparsion.SameTxPdoAttributes);
            if (pdoComparsion.SamePdoMappingEffect)
            {
                if (!pdoComparsion.SameRxPdoMappingConfig)
                {
                    SyncPdoMapping((RecievePDOView.DataContext as PDOSettingViewModel).PDOList, rowData.CANopenSlaveInfo.RxPdos);
                }
                if (!pdoComparsion.SameTxPdoMappingConfig)
                {
                    SyncPdoMapping((TransmitPDOView.DataContext as PDOSettingViewModel).PDOList, rowData.CANopenSlaveInfo.TxPdos);
                }
                Cancel?.Invoke();
            }
            else
            {
                rowData.CANopenSlaveInfo.TxPdos.Clear();
                rowData.CANopenSlaveInfo.RxPdos.Clear();

                foreach (PDO pdo in (RecievePDOView.DataContext as PDOSettingViewModel).PDOList)
                {
                    rowData.CANopenSlaveInfo.RxPdos.Add(pdo);
                }

                foreach (PDO pdo in (TransmitPDOView.DataContext as PDOSettingViewModel).PDOList)
                {
                    rowData.CANopenSlaveInfo.TxPdos.Add(pdo);
                }
                Comfirm?.Invoke();
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ??
                       (cancelCommand =
                           DelegateCommandFactory.Create(() => { Cancel?.Invoke(); }, () => { return true; }) as
                               ICommand);
            }
        }

        /// <summary>
        /// Each panel gets copies made by the PDO copy constructor, so edits reach rowData only
        /// through ConfirmExecute.
        /// </summary>
        public CANopenPropertyViewModel(CANopenData rowData)
        {
            this.rowData = rowData;
            RecievePDOView = new PDOSettingView();
            ObservableCollection<PDO> RecievePDOList = GenerateCopyPDOData(this.rowData.CANopenSlaveInfo.RxPdos);
            RecievePDOView.DataContext = new PDOSettingViewModel(rowData, RecievePDOList, PDOMode.RxPDO);

            TransmitPDOView = new PDOSettingView();
            ObservableCollection<PDO> TransmitPDOList = GenerateCopyPDOData(this.rowData.CANopenSlaveInfo.TxPdos);
            TransmitPDOView.DataContext = new PDOSettingViewModel(rowData, TransmitPDOList, PDOMode.TxPDO);
        }

        private ObservableCollection<PDO> GenerateCopyPDOData(ObservableCollection<PDO> source)
        {
            ObservableCollection<PDO> copyPDO = new ObservableCollection<PDO>();
            foreach (PDO item in source)
            {
                PDO copyItem = new PDO(item);
                copyPDO.Add(copyItem);
            }
            return copyPDO;
        }

        /// <summary>
        /// Result of one comparison run; every flag starts true and is only set to false by
        /// HasModifiedSetting.
        /// </summary>
        private class PdoComparsion
        {
            public bool SameRxPdoMappingConfig;
            public bool SameTxPdoMappingConfig;
            public bool SamePdoMappingEffect;
            public bool SameRxPdoAttributes;
            public bool SameTxPdoAttributes;

            public PdoComparsion()
            {
                SameRxPdoMappingConfig = true;
                SameTxPdoMappingConfig = true;
                SamePdoMappingEffect = true;
                SameRxPdoAttributes = true;
                SameTxPdoAttributes = true;
            }
        }

        /// <summary>
        /// Compares edited and original PDOs pairwise by position and stops at the end of the
        /// original list, so extra edited entries are not compared. A mapping difference always
        /// clears the matching Same…PdoMappingConfig flag. It clears SamePdoMappingEffect only when
        /// Equals also reports isAllowDifferentPdo as false. Example: one Rx PDO whose mapping
        /// differs with isAllowDifferentPdo true, all else equal, leaves SamePdoMappingEffect true,
        /// so the in-place sync path runs.
        /// </summary>
        private void HasModifiedSetting(out PdoComparsion pdoComparsion)
        {
            pdoComparsion = new PdoComparsion();

            bool ignoreRxCheckPoint = true, ignoreTxCheckPoint = true;
            int checkIndex = 0;
            bool compsareResult_comparePdoMapping = false;
            bool compsareResult_isAllowDifferentPdo = false;
            bool compsareResult_PdoAttribute = false;

            foreach (PDO item in (RecievePDOView.DataContext as PDOSettingViewModel).PDOList)
            {
                if (checkIndex >= rowData.CANopenSlaveInfo.RxPdos.Count)
                {
                    break;
                }
                item.Equals(rowData.CANopenSlaveInfo.RxPdos[checkIndex], out compsareResult_comparePdoMapping, out compsareResult_isAllowDifferentPdo, out compsareResult_PdoAttribute);
                if (compsareResult_comparePdoMapping == false)
                {
                    pdoComparsion.SameRxPdoMappingConfig = false;
                    if (compsareResult_isAllowDifferentPdo == false)
                    {
                        ignoreRxCheckPoint = false;
                    }
                }
                if (compsareResult_PdoAttribute == false)
                {
                    pdoComparsion.SameRxPdoAttributes = false;
                }
                checkIndex++;
            }
            // The out values are reset before the Tx pass so that nothing from the Rx pass carries
            // over.
            checkIndex = 0;
            compsareResult_comparePdoMapping = false;
            compsareResult_isAllowDifferentPdo = false;
            compsareResult_PdoAttribute = false;
            foreach (PDO item in (TransmitPDOView.DataContext as PDOSettingViewModel).PDOList)
            {
                if (checkIndex >= rowData.CANopenSlaveInfo.TxPdos.Count)
                {
                    break;
                }
                item.Equals(rowData.CANopenSlaveInfo.TxPdos[checkIndex], out compsareResult_comparePdoMapping, out compsareResult_isAllowDifferentPdo, out compsareResult_PdoAttribute);
                if (compsareResult_comparePdoMapping == false)
                {
                    pdoComparsion.SameTxPdoMappingConfig = false;
                    if (compsareResult_isAllowDifferentPdo == false)
                    {
                        ignoreTxCheckPoint = false;
                    }
                }
                if (compsareResult_PdoAttribute == false)
                {
                    pdoComparsion.SameTxPdoAttributes = false;
                }
                checkIndex++;
            }
            pdoComparsion.SamePdoMappingEffect = ignoreRxCheckPoint && ignoreTxCheckPoint;
        }

        /// <summary>
        /// Copies the Enable flag and, when ComparePdoMapping reports a difference, fresh
        /// PdoMapping copies into the existing target PDOs. The loop runs over the target's count,
        /// so dataSource must have at least as many entries.
        /// </summary>
        private void SyncPdoMapping(ObservableCollection<PDO> dataSource, ObservableCollection<PDO> targetObject)
        {
            for(int index = 0; index < targetObject.Count ; index++)
            {
                if(targetObject[index].Enable != dataSource[index].Enable)
                {
                    targetObject[index].Enable = dataSource[index].Enable;
                }
                if(targetObject[index].ComparePdoMapping(dataSource[index].PdoMappings) == false)
                {
                    targetObject[index].PdoMappings.Clear();
                    foreach(PdoMapping mapping in dataSource[index].PdoMappings)
                    {
                        targetObject[index].PdoMappings.Add(new PdoMapping(mapping));
                    }
                }
            }
        }

        /// <summary>
        /// Copies TransmittedType, EventTime and InhibitTime from the edited PDOs into the
        /// originals at the same position, only for a direction whose attributes differ, and stops
        /// at the end of the original list.
        /// </summary>
        private void UpdatePdoAttribute(bool sameRxPdo, bool sameTxPdo)
        {
            if(sameRxPdo & sameTxPdo)
            {
                return;
            }
            int step = 0;
            if (!sameRxPdo)
            {
                foreach(PDO item in (RecievePDOView.DataContext as PDOSettingViewModel).PDOList)
                {
                    if(step >= rowData.CANopenSlaveInfo.RxPdos.Count)
                    {
                        break;
                    }
                    rowData.CANopenSlaveInfo.RxPdos[step].TransmittedType = item.TransmittedType;
                    rowData.CANopenSlaveInfo.RxPdos[step].EventTime = item.EventTime;
                    rowData.CANopenSlaveInfo.RxPdos[step].InhibitTime = item.InhibitTime;
                    step++;
                }
            }
            step = 0;
            if (!sameTxPdo)
            {
                foreach(PDO item in (TransmitPDOView.DataContext as PDOSettingViewModel).PDOList)
                {
                    if (step >= rowData.CANopenSlaveInfo.TxPdos.Count)
                    {
                        break;
                    }
                    rowData.CANopenSlaveInfo.TxPdos[step].TransmittedType = item.TransmittedType;
                    rowData.CANopenSlaveInfo.TxPdos[step].EventTime = item.EventTime;
                    rowData.CANopenSlaveInfo.TxPdos[step].InhibitTime = item.InhibitTime;
                    step++;
                }
            }
        }
    }
}
