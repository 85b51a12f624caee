/*
 * Adds maintenance to the EtherNet/IP data exchange table view model, which keeps rows in DataList
 * and in a parallel BackupDataList. On a language change, each BCM device's virtual rack name is
 * copied into the matching slave device entries in both lists. The class can also clear both
 * lists, check every row before a project download by translating it into the ASData firmware
 * structure, report the row count, and renumber rows from an offset. Renaming, deletion and
 * renumbering act on both lists.
 */
using ASData = PelreLin.DranoVel.Communication.CommProcessMgr.DataExTableInfo.EIPInfo.ASData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DIAStudio.Configuration.DataExchangeTable.EIP;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public partial class EIPTableViewModel : DocumentPanelViewModel, IDataExchangeTableManager, INetworkFileInfo, ICommandRerouter, IDataExCommand, IObserver
    {
        protected override void OnLanguageChanged()
        {
            // 備份表格
            foreach (EIPData item in BackupDataList)
            {
                // Only backup rows whose device description reports the BCM product function
                // trigger a rename; other rows are skipped.
                if (item.DeviceDescription != null && (item.DeviceDescription as DeviceDescription).Product.ProductFunction == HWProductFunction.BCM)
                {
                    // The ID is kept as a string because the lookups below compare against
                    // DeviceID.ToString(). A missing rack or main module gives null, and the row
                    // is skipped.
                    string rtuMainDeviceModuleID = item.VirtualRack?.MainDeviceModule?.ID.ToString();

                    if (rtuMainDeviceModuleID != null)
                    {
                        // 表格
                        foreach (EIPData data in DataList)
                        {
                            // Within each row, only the first slave entry with that ID is renamed
                            // to the rack name.
                            DeviceNameItem deviceNameItem = data.SlaveDeviceNameItemList
                                .FirstOrDefault(x => x.DeviceID.ToString() == rtuMainDeviceModuleID);
                            if (deviceNameItem != null)
                            {
                                deviceNameItem.DisplayName = item.VirtualRack.Name;
                            }
                        }

                        // 備份表格
                        foreach (EIPData backupData in BackupDataList)
                        {
                            // Backup rows are renamed the same way so they show the same names as
                            // the visible table.
                            DeviceNameItem backupDeviceNameItem = backupData.SlaveDeviceNameItemList
                                .FirstOrDefault(x => x.DeviceID.ToString() == rtuMainDeviceModuleID);
                            if (backupDeviceNameItem != null)
                            {
                                backupDeviceNameItem.DisplayName = item.VirtualRack.Name;
                            }
                        }
                    }
                }
            }
        }

        public void DeleteAllConnections()
        {
            // A snapshot of DataList is passed, so DeleteData works on a fixed set of rows even if
            // it removes them from DataList.
            List<object> items = new List<object>(this.DataList);
            this.DeleteData(items);

            // Delete backup data.
            foreach (EIPData item in this.BackupDataList)
            {
                // Each backup row is cleared before the list itself is emptied.
                item.ClearData();
            }

            this.BackupDataList.Clear();
        }

        /// <summary>
        /// Pre-check for download project.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool? PreCheckForDownload(out string msg)
        {
            msg = string.Empty;
            // The result starts as true and only ever becomes false. This method never returns
            // null.
            bool? resultFlag = true;

            if (this.DataList != null && this.DataList.Count > 0)
            {
                foreach (EIPData data in this.DataList)
                {
                    if (data != null)
                    {
                        var asSlaveDevice = new ASData();
                        var checkAllTextFormat = data.CheckAllTextFormat();
                        // The translated ASData is discarded; only the success flag matters. Both
                        // checks run on every row, and any failure adds one message line tagged
                        // with that row's RowNumber.
                        var translate = data.SWStructToFWStruct(ref asSlaveDevice, MasterDevInfo.MasterProductName);

                        if (!checkAllTextFormat || !translate)
                        {
                            msg += FieldbusType.EtherNetIP.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR") + ", " +
                                UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_UI_NUMBER") + " " + data.RowNumber.ToString() + "\n";
                            resultFlag = false;
                        }
                    }
                }

                // Removes the trailing newline. For example, failures in rows 2 and 5 produce
                // exactly two lines with nothing after the last one.
                msg = msg.TrimEnd('\n');
            }

            return resultFlag;
        }

        public int GetQuantityOfDataExchangeTable()
        {
            return this.DataList.Count;
        }

        /// <summary>
        /// When importing data exchange table in multi-port sequence, it can be refreshed.
        /// </summary>
        /// <param name="quantity"></param>
        public void RefreshRowNumberByMultiPort(int quantity)
        {
            for (int i = 0; i < this.DataList.Count; i++)
            {
                // Row i gets number i + quantity. For example, with quantity 3, three rows become
                // 3, 4 and 5.
                this.DataList[i].RowNumber = i + quantity;
            }

            // The backup list is numbered separately from its own index, using the same offset.
            for (int i = 0; i < backupDataList.Count; i++)
            {
                backupDataList[i].RowNumber = i + quantity;
            }
        }
    }
}
