/*
 * Turns a sequence of device range records into a flat, bindable list of rows for a two-level tree
 * that shows which X, Y and D addresses each range occupies. The constructor first builds root
 * rows. Implicit ranges are skipped, detailed ranges with the same ModuleId share one row, and
 * each range's address text is appended to the row's X, Y or D column by data type. It then adds
 * one child row for each normal exchange input or output of a root's detailed ranges, linked to
 * that root through ParentID. Roots carry Guid.Empty as ParentID, so the ID and ParentID pair
 * alone expresses the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.ViewModel;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace Obledex.Diagram.AH.DeviceView.EditAreaPage.HWCONFIG.DataExchange.Dnp3.DeviceUsageStatistics
{
    /// <summary>
    /// Builds ViewModelList once, in the constructor; it holds no other state and offers no way to
    /// rebuild the list later.
    /// </summary>
    internal sealed class UserControl_DeviceUsageList_ViewController
    {
        /// <summary>
        ///     初始化 <see cref="ViewModelList"/> 對象
        /// </summary>
        internal UserControl_DeviceUsageList_ViewController(IEnumerable<IDeviceRangeInformation> ranges)
        {
            var vmList = InitializeViewModelRootNodes(ranges);
            // Root rows must exist first, because the child pass reads each root's ID, Data and
            // AddressD.
            InitializeViewModelChildNodes(vmList);
            ViewModelList = vmList;
        }

        /// <summary>
        /// Roots and children share this one flat list: roots come first, and all children are
        /// appended after them.
        /// </summary>
        public BindingList<UserControl_DeviceUsageList_ViewModel> ViewModelList { get; }

        /// <summary>
        /// Appends one range's address text to the column that matches its data type, with a
        /// newline between entries so a row grouping several ranges lists each on its own line. It
        /// returns false for any data type other than Bool, Relay or Other and leaves the row
        /// unchanged.
        /// </summary>
        private static bool SetAddressStringForRootNode(UserControl_DeviceUsageList_ViewModel vm, IDeviceRangeInformation r)
        {
            if (r.DataType == DataType.DataTypeBool)
            {
                var (startWordAddress, startBitOffset) = GetStartValue(r.StartValue);
                var (endWordAddress, endBitOffset) = GetEndValue(r.DataType, r.StartValue, r.Size);

                // Bool ranges are shown as word.bit addresses; for example, StartValue 3 and Size
                // 20 give "X3.0 - X4.3".
                var deviceAddressText = $"X{startWordAddress}.{startBitOffset} - X{endWordAddress}.{endBitOffset}";

                if (!string.IsNullOrWhiteSpace(vm.AddressX))
                {
                    vm.AddressX += Environment.NewLine;
                }

                vm.AddressX += deviceAddressText;
            }
            else if (r.DataType == DataType.DataTypeRelay)
            {
                var (startWordAddress, startBitOffset) = GetStartValue(r.StartValue);
                var (endWordAddress, endBitOffset) = GetEndValue(r.DataType, r.StartValue, r.Size);

                var deviceAddressText = $"Y{startWordAddress}.{startBitOffset} - Y{endWordAddress}.{endBitOffset}";

                if (!string.IsNullOrWhiteSpace(vm.AddressY))
                {
                    vm.AddressY += Environment.NewLine;
                }

                vm.AddressY += deviceAddressText;
            }
            else if (r.DataType == DataType.DataTypeOther)
            {
                if (!string.IsNullOrWhiteSpace(vm.AddressD))
                {
                    vm.AddressD += Environment.NewLine;
                }

                // Other ranges use the range's own ToString text rather than computed start and
                // end addresses.
                vm.AddressD += r.ToString();
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ranges always begin on bit 0 of their start word, so the start value passes through
        /// unchanged as the word address.
        /// </summary>
        private static (uint wordAddress, uint bitOffset) GetStartValue(uint startValue)
        {
            var wordAddress = startValue;
            var bitOffset = (uint)0;

            return (wordAddress, bitOffset);
        }

        /// <summary>
        /// Computes the last occupied address. For Bool and Relay, size counts bits across 16-bit
        /// words; for Other, it counts whole words. Any other data type yields (0, 0).
        /// </summary>
        private static (uint wordAddress, uint bitOffset) GetEndValue(DataType dataType, uint startValue, uint size)
        {
            var wordAddress = (uint)0;
            var bitOffset = (uint)0;

            switch (dataType)
            {
                case DataType.DataTypeBool:
                case DataType.DataTypeRelay:
                    // Converts the start word to an absolute bit index, adds size - 1 to reach the
                    // last bit, then splits the result back into word and bit. For example,
                    // StartValue 3 and Size 20 give 3*16+19 = 67, which is word 4, bit 3.
                    var startBitAddress = startValue * 16 + size - 1;
                    wordAddress = startBitAddress / 16;
                    bitOffset = startBitAddress % 16;
                    break;

                case DataType.DataTypeOther:
                    // Size counts whole words here, so StartValue 10 with Size 4 ends at word 13,
                    // and the bit offset stays 0.
                    wordAddress = startValue + size;
                    wordAddress--;
                    break;
            }

            return (wordAddress, bitOffset);
        }


        #region ViewModel init methods

        /// <summary>
        /// Creates root rows in input order, merging each module's detailed ranges into a single
        /// row and keeping only rows whose data types produce address text.
        /// </summary>
        private BindingList<UserControl_DeviceUsageList_ViewModel>
            InitializeViewModelRootNodes(IEnumerable<IDeviceRangeInformation> ranges)
        {
            var viewModelList = new BindingList<UserControl_DeviceUsageList_ViewModel>();
            foreach (var r in ranges)
            {
                // 不於畫面上顯示隱含佔用區
                if (r is ImplicitDeviceRangeInformation)
                {
                    continue;
                }

                UserControl_DeviceUsageList_ViewModel vm = null;

                // 明確佔用區
                if (r is DetailedDeviceRangeInformation ioRange)
                {
                    // Looks for a row that already holds a detailed range of the same module.
                    // Other kinds of ranges never match here, so each of them gets a row of its
                    // own.
                    vm = viewModelList.FirstOrDefault(x => x.Data.Any(y =>
                        y is DetailedDeviceRangeInformation r2 &&
                        r2.ModuleId == ioRange.ModuleId));
                }

                if (vm == null)
                {
                    // A Guid.Empty parent marks the row as a root; its description comes from the
                    // first range placed in it.
                    vm = new UserControl_DeviceUsageList_ViewModel(Guid.Empty)
                    {
                        Description = r.Description
                    };
                    viewModelList.Add(vm);
                }

                vm.Data.Add(r);
                // On an unsupported data type, the whole row is removed, including a row found by
                // module match that already held earlier ranges. A later range of that module then
                // starts a fresh row.
                if (SetAddressStringForRootNode(vm, r) == false)
                {
                    viewModelList.Remove(vm);
                }
            }

            return viewModelList;
        }

        /// <summary>
        /// Adds child rows under each root for the named input and output variables of its detailed
        /// ranges.
        /// </summary>
        private void InitializeViewModelChildNodes(BindingList<UserControl_DeviceUsageList_ViewModel> list)
        {
            // Iterates a snapshot because children are added to list inside the loop. Enumerating
            // the BindingList itself would throw on that change, and the snapshot also keeps new
            // children from being processed as roots.
            foreach (var rootVM in list.ToList())
            {
                // Inputs and outputs come from the first detailed range with a non-null list of
                // each kind, which can be two different ranges of the merged module; lists on
                // further ranges are not read.
                var dr = rootVM.Data.OfType<DetailedDeviceRangeInformation>().FirstOrDefault(x => x.NormalExchangeInputList != null);
                var dw = rootVM.Data.OfType<DetailedDeviceRangeInformation>().FirstOrDefault(x => x.NormalExchangeOutputList != null);
                if ((dr != null) && dr.NormalExchangeInputList.Any())
                {
                    foreach (var input in dr.NormalExchangeInputList)
                    {
                        var summaryVM = new UserControl_DeviceUsageList_ViewModel(rootVM.ID)
                        {
                            Description = input.Name
                        };
                        var tagAddressStr = input.GetDeviceRangeString();
                        // When the root shows D text, the child's address goes in the D column
                        // too; otherwise inputs go to X, and outputs below go to Y.
                        if (!string.IsNullOrWhiteSpace(rootVM.AddressD))
                        {
                            summaryVM.AddressD = tagAddressStr;
                        }
                        else
                        {
                            summaryVM.AddressX = tagAddressStr;
                        }
                        // The child is appended after the roots; the tree ties it to its root only
                        // through ParentID being rootVM.ID.
                        list.Add(summaryVM);
                    }
                }

                if ((dw != null) && dw.NormalExchangeOutputList.Any())
                {
                    foreach (var output in dw.NormalExchangeOutputList)
                    {
                        var summaryVM = new UserControl_DeviceUsageList_ViewModel(rootVM.ID)
                        {
                            Description = output.Name
                        };
                        var tagAddressStr = output.GetDeviceRangeString();
                        if (!string.IsNullOrWhiteSpace(rootVM.AddressD))
                        {
                            summaryVM.AddressD = tagAddressStr;
                        }
                        else
                        {
                            summaryVM.AddressY = tagAddressStr;
                        }
                        list.Add(summaryVM);
                    }
                }
            }
        }
        #endregion
    }
    /// <summary>
    ///     <para>
    ///         設備佔用列表項目的 ViewModel 定義。
    ///     </para>
    ///
    ///     <para>
    ///         每個 ViewModel 可以是單一個「設備範圍規則」的項目顯示，
    ///         也可以是帶有一個「設備範圍規則匯總」的項目顯示。
    ///     </para>
    /// </summary>
    internal sealed class UserControl_DeviceUsageList_ViewModel
    {
        /// <summary>
        /// Pass Guid.Empty to make a root row, or the ID of an existing row to make a child of it.
        /// </summary>
        public UserControl_DeviceUsageList_ViewModel(Guid parentID)
        {
            // Each instance gets a fresh ID, so children can refer to a root only by reading that
            // root's ID after it has been created.
            ID = Guid.NewGuid();
            ParentID = parentID;

            // Data starts empty; the controller fills it with the ranges a root row summarises,
            // and child rows leave it empty.
            Data = new List<IDeviceRangeInformation>();
        }

        // 部分 Property 需公開為 public readonly，
        // 使 ViewModel 可以直接和 X(Objcet)TreeList.Nodes 對象 銜接。
        // 有些 Property 會隨時異動，也需要外部寫入。

        /// <summary>
        ///     此 ViewModel 在給 TreeList/Tree 作為 Dataset 使用時的 Value 欄位內容。
        /// </summary>
        public Guid ID { get; }

        /// <summary>
        ///     此 ViewModel 在給 TreeList/Tree 作為 Dataset 使用時的 ParentValue 欄位內容。
        /// </summary>
        public Guid ParentID { get; }

        /// <summary>
        ///     一個 ViewModel 可以對應描述層資料規則中的一筆或多筆
        ///     <see cref="IDeviceRangeInformation">設備範圍規則</see> 之資訊。
        ///     這些設備範圍的摘要資訊，會反映在本 ViewModel 的其他字串 Property 上。
        /// </summary>
        public List<IDeviceRangeInformation> Data { get; }

        /// <summary>
        ///     一般交握變數和描述說明。
        ///     通訊模組的名稱不另外包含在此內容中。
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     針對 X 暫存器而言的「設備佔用範圍」摘要文字。
        /// </summary>
        public string AddressX { get; set; }

        /// <summary>
        ///     針對 Y 線圈而言的「設備佔用範圍」摘要文字。
        /// </summary>
        public string AddressY { get; set; }

        /// <summary>
        ///     針對 D 暫存器而言的「設備佔用範圍」摘要文字。
        /// </summary>
        public string AddressD { get; set; }

        /// <summary>
        ///     與其他 ViewModel 內含的字串相比，
        ///     判斷若具有「衝突」內容，則在本文字加上可根據接收端內容決定字串描述。
        /// </summary>
        public string IsAddressConflict { get; set; }
    }
}
