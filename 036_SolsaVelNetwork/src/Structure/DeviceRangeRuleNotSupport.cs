using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 不支援分配 IO 地址範圍的規則類別。
    /// </summary>
    public class DeviceRangeRuleNotSupport : IDeviceRangeBehavior
    {
        /// <summary>
        /// 提供無參數建構式。
        /// </summary>
        public DeviceRangeRuleNotSupport()
        {
        }

        /// <summary>
        /// 可直接取得未經五種類比值編號重新布算的站台內所有的 Rack 的所有 I/O 實體裝置，以及所有加扣裝置(例如：BlindingBlock)，保留了 size 將布算時無框框區隔時 offset 從頭連續布算的語意正確性。
        /// </summary>
        /// <param name="postProcessing">事後處理，可自行決定是否增加額外的非 I/O 實體裝置。</param>
        /// <param name="includeNormalExchange">保留區域是否包含通訊區內的裝置。</param>
        /// <returns>表示指定 I/O 類型的 Device Range 集合。</returns>
        public IList<IDeviceRangeInformation> GetStationAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing, bool includeNormalExchange)
        {
            // An empty list, never null, so callers can enumerate without a null check.
            return new List<IDeviceRangeInformation>();
        }

        /// <summary>
        /// 當 Rack 新增、移動、刪除或者修改 Module 之後進行檢查。
        /// </summary>
        public void Update()
        {
            // Nothing to recalculate: this rule keeps no address ranges.
            return;
        }

        /// <summary>
        /// 重新分配 IO、快速輸入出、Com Port 地址等等。
        /// </summary>
        public MyResult Rearrange()
        {
            // Reports success so a full rearrange across all devices does not stop on devices
            // without address ranges.
            return MyResult.OK();
        }

        /// <summary>
        /// 更新卡件相關的設定、爬資料庫等等...
        /// </summary>
        public void UpdateFunctionCard()
        {
            return;
        }

        /// <summary>
        /// 取得特定 Rack 上最後一個/右邊剩餘 IO 位址。
        /// </summary>
        /// <param name="rackIndex">站台的 Index。</param>
        /// <param name="type">位址類型。</param>
        /// <returns>該 Rack 上最後一個輸入/輸出結束 IO 位址或者是剩餘的空間。</returns>
        public uint GetEndValueOfRackIndex(int rackIndex, DataType type)
        {
            // Throws instead of returning a value because there is no address space to measure;
            // callers must not query address ranges through this rule.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// 設定特定的 ModuleBase 從指定的 IO 位址開始。
        /// </summary>
        /// <param name="rackId">站台的 Id。</param>
        /// <param name="type">資料類型。</param>
        /// <param name="value">IO 位址。</param>
        /// <param name="deviceRangeInOut">輸入輸出。</param>
        /// <returns>Ok / Fail。</returns>
        public MyResult ResetStartValue(Guid rackId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            // Throws because no start address exists to reset here.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// 按下儲存時強制更新指定裝置的 StartValue
        /// </summary>
        /// <param name="targetId"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <param name="deviceRangeInOut"></param>
        /// <returns></returns>
        public MyResult ForceResetStartValue(Guid targetId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            // Unlike ResetStartValue, this returns OK, so forced updates on save pass over these
            // devices without error.
            return MyResult.OK();
        }
        /// <summary>
        /// 設定特定的 ModuleBase 的 File 四種資料的長度
        /// </summary>
        /// <param name="moduleBase"></param>
        /// <returns></returns>
        public MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            // Throws: these devices have no data lengths to assign.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// 當新增裝置時，設定指定的裝置的開始位址，也會 Reset 該裝置的 Value。
        /// </summary>
        /// <param name="createModuleBase"></param>
        /// <returns></returns>
        public MyResult SetCreateModule(ModuleBase createModuleBase)
        {
            // Throws: creating a device under this rule must not go through address allocation.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// 當移動裝置時，指定站台*檢查空間
        /// </summary>
        /// <param name="srcRackId"></param>
        /// <param name="dstRackId"></param>
        /// <param name="moduleBase"></param>
        /// <returns></returns>
        public MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
        {
            // Throws: there is no address space to check when a device moves between racks.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// 新增裝置最快不依賴它原本的布算的值。
        /// </summary>
        /// <param name="createModuleBase"></param>
        /// <param name="targetRackId">新增<paramref name="createModuleBase"/>的目標站台Id</param>
        /// <returns></returns>
        public MyResult<string> CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase, Func<string, bool> isIgnoreEipRtuRegisterOverlapping)
        {
            // Throws; the overlap callback is never consulted.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// 設定該 module 的起始位址是否允許用戶做更動，目前的條件為在 Rack 最前方的模組或者只有一行時才可允許。
        /// </summary>
        /// <param name="rackId">rack 的 Id，用來檢查前驅 module 才可以設定 device range 的條件。</param>
        /// <param name="moduleBase">被檢查是否可變更其裝置位址範圍的指定 module。</param>
        /// <param name="deviceRangeInOut">所有呼叫處只有針對類比的輸入或者輸出做更改，要注意這樣會連帶的修改到其他相關裝置 (如：PID by IFD) 的值；不針對數位輸出入的原始碼區塊。</param>
        /// <returns>該 module 的起始位址若可由用戶自行設定則回傳真，不可由用戶自行設定則回傳假。
        /// </returns>
        public bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            // Always false: with no address range, the user can never edit a start address.
            return false;
        }

        /// <summary>
        /// 設定該 Module 的起始位址是否允許用戶做更動，目前的條件為在 Rack 最前方的模組或者只有一行時才可允許。
        /// </summary>
        /// <param name="deviceRangeInOut">所有呼叫處只有針對類比的輸入或者輸出做更改，要注意這樣會連帶的修改到其他相關裝置 (如：PID by IFD) 的值；不針對數位輸出入的原始碼區塊。</param>
        /// <returns>該 Module 的起始位址若可由用戶自行設定則回傳真，不可由用戶自行設定則回傳假。
        /// </returns>
        public bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            // Always false for the same reason as CanSetModuleStartValue.
            return false;
        }

        /// <summary>
        /// 取得第一個匹配 dataType 的描述。
        /// </summary>
        /// <param name="dataType">DataType。</param>
        /// <returns>該資料類型屬於那五類(IO, Model, File, Exchange, Others)其中之一。</returns>
        public string GetDeviceRangeDescription(DataType dataType)
        {
            // Empty string, never null, for any data type.
            return string.Empty;
        }

        /// <summary>
        /// 取得指定的資料類型，是否能控制在可接受的範圍 (該 Module Class 可提供的範圍)。
        /// </summary>
        /// <param name="dataType">資料類型。</param>
        /// <param name="startAddress">起始位址。</param>
        /// <param name="length">長度。</param>
        /// <param name="allDeviceRangeListPostProcessing">事後處理。</param>
        /// <returns>1. 允許的話回傳 OK。2. 不允許則回報錯誤碼。</returns>
        public MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length, Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
        {
            // Throws rather than reporting space as free or taken, since this rule has no address
            // range to check.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// 編譯前檢查。
        /// </summary>
        /// <returns>檢查結果。</returns>
        public List<string> Compile()
        {
            // An empty list means no compile errors for this device.
            return new List<string>();
        }
    }
}
