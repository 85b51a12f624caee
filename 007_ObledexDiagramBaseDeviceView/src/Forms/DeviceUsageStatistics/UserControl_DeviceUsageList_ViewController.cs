/*
 * Builds the flat row list for a device usage table from a set of device ranges. The constructor
 * first makes one root row per module or per standalone range. Those rows show X and Y bit ranges
 * as word.bit text and D ranges as the range's own text. It then adds one child row for each
 * normal exchange input and output entry. Root rows carry an empty parent ID and each child
 * carries its root's ID, so the hierarchy lives in ParentID rather than in nesting.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Network.DeviceBase;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Obledex.Diagram.Base.DeviceView.Forms.DeviceUsageStatistics
{
    /// <summary>
    /// 裝置使用狀況UserControl的控制器
    /// </summary>
    internal sealed class UserControl_DeviceUsageList_ViewController
    {
        #region public method

        /// <summary>
        /// 初始化一個<see cref="UserControl_DeviceUsageList_ViewController"/>的新實例。
        /// </summary>
        internal UserControl_DeviceUsageList_ViewController(IEnumerable<IDeviceRangeInformation> ranges)
        {
            var root = InitializeViewModelRootNodes(ranges);
            InitializeViewModelChildNodes(root);
            // The same list object is exposed, so a binding sees every root row first and all
            // child rows after them.
            ViewModelList = root;
        }

        /// <summary>
        /// 取得一個<see cref="BindingList{T}"/>，用來提供搜索結果數據。
        /// </summary>
        public BindingList<UserControl_DeviceUsageList_ViewModel> ViewModelList { get; }

        #endregion

        #region private static method

        /// <summary>
        /// 依資料類型將地址設置到字串中
        /// </summary>
        /// <param name="vm">要設置的顯示資料</param>
        /// <param name="r">有使用到地址的資料結構</param>
        /// <returns>有攜帶地址資訊</returns>
        static bool SetAddressStringForRootNode(UserControl_DeviceUsageList_ViewModel vm, IDeviceRangeInformation r)
        {
            if (r.DataType == DataType.X)
            {
                // The start is always bit 0 of the start word, so start 2 is shown as X2.0.
                var (x1, x2) = GetStartValue(r.StartValue);
                // For start 2 and size 20 the end is X3.3, which gives "X2.0 - X3.3".
                var (y1, y2) = GetEndValue(r.DataType, r.StartValue, r.Size);
                string addressX = $"X{x1}.{x2} - X{y1}.{y2}";

                // A row that merges several X ranges gets one line per range, with a newline only
                // before the second and later lines.
                if (string.IsNullOrWhiteSpace(vm.AddressX) == false)
                {
                    vm.AddressX += Environment.NewLine;
                }

                vm.AddressX += addressX;
            }
            else if (r.DataType == DataType.Y)
            {
                // Same word.bit layout as X, but with a Y prefix and written to the AddressY
                // column.
                var (x1, x2) = GetStartValue(r.StartValue);
                var (y1, y2) = GetEndValue(r.DataType, r.StartValue, r.Size);
                string addressX = $"Y{x1}.{x2} - Y{y1}.{y2}";

                if (string.IsNullOrWhiteSpace(vm.AddressY) == false)
                {
                    vm.AddressY += Environment.NewLine;
                }

                vm.AddressY += addressX;
            }
            else if (r.DataType == DataType.D)
            {
                if (string.IsNullOrWhiteSpace(vm.AddressD) == false)
                {
                    vm.AddressD += Environment.NewLine;
                }

                // D ranges are word ranges, so their text comes from the range's ToString rather
                // than from the word.bit calculation.
                vm.AddressD += r.ToString();
            }
            else
            {
                // Returning false tells the caller the range has no X, Y or D address; the caller
                // then removes the row if it holds no address at all.
                return false;
            }

            // True means one of the three address columns received text for this range.
            return true;
        }

        /// <summary>
        /// 取得數值資訊 布林值變數會再給一個十六進位展開的位置
        /// </summary>
        /// <param name="startValue">開始數值</param>
        private static (uint first, uint second) GetStartValue(uint startValue)
        {
            // The second element is fixed at 0, so every displayed range begins at bit 0 of its
            // start word.
            uint first = startValue;
            uint second = 0;

            return (first, second);
        }

        /// <summary>
        /// 取得結束數值資訊 布林值變數會再給一個十六進位展開的位置
        /// </summary>
        /// <param name="dataType">要解出數值的資料類型</param>
        /// <param name="startValue">開始數值</param>
        /// <param name="size">大小</param>
        private static (uint first, uint second) GetEndValue(DataType dataType, uint startValue, uint size)
        {
            uint first = 0;
            uint second = 0;

            if (dataType == DataType.X || dataType == DataType.Y)
            {
                // Bit ranges count 16 bits per word: the start word becomes an absolute bit index,
                // the size in bits is added, and the last bit is split back into word and bit. For
                // example, start 5 and size 16 give 95, which is end 5.15, one full word.
                var position = startValue * 16 + size - 1;

                first = position / 16;
                second = position % 16;
            }
            else if (dataType == DataType.D)
            {
                // Word types end at the last word, so start 100 and size 10 give 109, with second
                // left at 0. Any other type returns (0, 0).
                first = startValue + size;
                first--;
            }

            return (first, second);
        }

        #endregion

        #region private method

        /// <summary>
        /// 初始化根節點的<see cref="UserControl_DeviceUsageList_ViewModel"/>。
        /// </summary>
        /// <param name="ranges">所使用的裝置範圍的集合。</param>
        private BindingList<UserControl_DeviceUsageList_ViewModel> InitializeViewModelRootNodes(IEnumerable<IDeviceRangeInformation> ranges)
        {
            var returnValue = new BindingList<UserControl_DeviceUsageList_ViewModel>();

            foreach (var range in ranges)
            {
                // 跳過隱式地址
                if (range is ImplicitDeviceRangeInformation)
                {
                    continue;
                }

                // 將同一模組的地址合併。
                UserControl_DeviceUsageList_ViewModel viewModel = null;
                // Only detailed ranges are merged, matched by ModuleId against ranges already
                // stored in earlier rows, and the first matching row wins. Any other range always
                // starts a row of its own.
                if (range is DetailedDeviceRangeInformation ioRange)
                {
                    viewModel = returnValue.FirstOrDefault(
                        x => x.Data.Any(y => (y is DetailedDeviceRangeInformation deviceRange) && deviceRange.ModuleId == ioRange.ModuleId));
                }

                if (viewModel == null)
                {
                    // Guid.Empty marks a root row. The row keeps the description of the range that
                    // created it, and later merged ranges do not change it.
                    viewModel = new UserControl_DeviceUsageList_ViewModel(Guid.Empty) { Description = range.Description };
                    returnValue.Add(viewModel);
                }
                // The range is stored before the address check, so a merged row's Data lists every
                // range of its module, including ranges that added no address.
                viewModel.Data.Add(range);

                if (SetAddressStringForRootNode(viewModel, range) == false
                    && string.IsNullOrWhiteSpace(viewModel.AddressX)
                    && string.IsNullOrWhiteSpace(viewModel.AddressY)
                    && string.IsNullOrWhiteSpace(viewModel.AddressD))
                {
                    // The row is removed only when it holds no address, and a later range of that
                    // module then starts a new row.
                    returnValue.Remove(viewModel);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// 初始化子節點的<see cref="UserControl_DeviceUsageList_ViewModel"/>。
        /// </summary>
        /// <param name="list">根節點的集合。</param>
        private void InitializeViewModelChildNodes(BindingList<UserControl_DeviceUsageList_ViewModel> list)
        {
            // ToList takes a snapshot of the root rows because children are added to the same list
            // inside this loop. Enumerating the BindingList itself while adding to it would throw,
            // and the snapshot also keeps new children from being visited as parents.
            foreach (UserControl_DeviceUsageList_ViewModel parent in list.ToList())
            {
                // 取得正常交換輸入表列
                var inputRange = parent
                    .Data
                    .OfType<DetailedDeviceRangeInformation>()
                    .FirstOrDefault(x => x.NormalExchangeInputList != null);
                // 取得正常交換輸出表列
                var outputRange = parent
                    .Data
                    .OfType<DetailedDeviceRangeInformation>()
                    .FirstOrDefault(x => x.NormalExchangeOutputList != null);

                // Only the first detailed range with a non-null input list is used, and an empty
                // list adds no rows.
                if (inputRange != null && inputRange.NormalExchangeInputList.Any())
                {
                    foreach (var item in inputRange.NormalExchangeInputList)
                    {
                        // Each entry becomes a child linked by the parent's ID and appended after
                        // all the roots, so children of different parents follow in root order.
                        var child = new UserControl_DeviceUsageList_ViewModel(parent.ID) { Description = item.Name };
                        string address = item.GetDeviceRangeString();
                        // A root with a D address gives its children D addresses; otherwise an
                        // input entry goes in the X column.
                        if (string.IsNullOrWhiteSpace(parent.AddressD) == false)
                        {
                            // 目前正常交換功能沒有支援位元裝置所以沒有顯示Y Address
                            child.AddressD = address;
                        }
                        else
                        {
                            child.AddressX = address;
                        }
                        list.Add(child);
                    }
                }

                if (outputRange != null && outputRange.NormalExchangeOutputList.Any())
                {
                    foreach (var item in outputRange.NormalExchangeOutputList)
                    {
                        var child = new UserControl_DeviceUsageList_ViewModel(parent.ID) { Description = item.Name };
                        string address = item.GetDeviceRangeString();
                        // Outputs follow the same rule, using the Y column when the root has no D
                        // address.
                        if (string.IsNullOrWhiteSpace(parent.AddressD) == false)
                        {
                            // 目前正常交換功能沒有支援位元裝置所以沒有顯示X Address
                            child.AddressD = address;
                        }
                        else
                        {
                            child.AddressY = address;
                        }
                        list.Add(child);
                    }
                }
            }
        }

        #endregion
    }
}
